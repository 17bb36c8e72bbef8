/*
 * Declares a check, given the current item, for whether more should load.
 */
namespace JalleVia.Services.InfiniteScrolling
{
    public interface IInfiniteScrollDetector
    {
        bool ShouldLoadMore(object currentItem);
    }
}
