/*
 * Declares a loader exposing whether more can load, plus an async load.
 */
using System.Threading.Tasks;

namespace JalleVia.Services.InfiniteScrolling
{
    public interface IInfiniteScrollLoader
    {
        bool CanLoadMore { get; }

        Task LoadMoreAsync();
    }
}
