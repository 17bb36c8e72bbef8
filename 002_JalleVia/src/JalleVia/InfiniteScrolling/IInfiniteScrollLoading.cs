/*
 * Exposes whether a load is running and a LoadingMore event carrying LoadingMoreEventArgs.
 */
using System;

using Xamarin.Forms;

namespace JalleVia.InfiniteScrolling
{
    public interface IInfiniteScrollLoading
    {
        bool IsLoadingMore { get; }
        event EventHandler<LoadingMoreEventArgs> LoadingMore;
    }
}
