/*
 * Declares a loading-more flag and a LoadingMore event carrying LoadingMoreEventArgs.
 */
using System;

namespace JalleVia.Services.InfiniteScrolling
{
    public interface IInfiniteScrollLoading
    {
        bool IsLoadingMore { get; }

        event EventHandler<LoadingMoreEventArgs> LoadingMore;
    }
}
