/*
 * Decides from the current item whether the next page should load.
 */
using Xamarin.Forms;

namespace JalleVia.InfiniteScrolling
{
    public interface IInfiniteScrollDetector
    {
        bool ShouldLoadMore(object currentItem);
    }
}
