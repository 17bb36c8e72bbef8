using System;

namespace JalleVia.InfiniteScrolling
{
    /// <summary>
    /// Raised when a load of more items starts (IsLoadingMore true) and when it ends (false).
    /// </summary>
    public class LoadingMoreEventArgs : EventArgs
    {
        public LoadingMoreEventArgs(bool isLoadingMore)
        {
            IsLoadingMore = isLoadingMore;
        }

        public bool IsLoadingMore { get; }
    }
}
