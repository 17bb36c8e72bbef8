namespace JalleVia.Services.InfiniteScrolling
{
    // Older pages and view models name the infinite-scroll list and behaviour under
    // JalleVia.Services.InfiniteScrolling; these are the same types as in JalleVia.InfiniteScrolling.
    public class InfiniteScrollCollection<T> : JalleVia.InfiniteScrolling.InfiniteScrollCollection<T> { }

    public class InfiniteScrollBehavior : JalleVia.InfiniteScrolling.InfiniteScrollBehavior { }
}
