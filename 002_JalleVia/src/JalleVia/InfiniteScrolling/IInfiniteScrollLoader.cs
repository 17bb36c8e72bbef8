/*
 * Reports whether more items remain and loads the next batch asynchronously.
 */
using System.Threading.Tasks;

using Xamarin.Forms;

namespace JalleVia.InfiniteScrolling
{
    public interface IInfiniteScrollLoader
    {
        bool CanLoadMore { get; }
        Task LoadMoreAsync();
    }
}
