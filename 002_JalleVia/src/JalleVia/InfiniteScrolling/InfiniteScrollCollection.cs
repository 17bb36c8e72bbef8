using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace JalleVia.InfiniteScrolling
{
    /// <summary>
    /// A list that fetches its next page itself: LoadMoreAsync asks OnLoadMore for the next items
    /// and appends them, while OnCanLoadMore says whether there is a next page (no OnCanLoadMore
    /// means there is). One load runs at a time; IsLoadingMore and LoadingMore tell a view when.
    /// </summary>
    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader, IInfiniteScrollLoading
    {
        private bool isLoadingMore;

        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }

        public Func<bool> OnCanLoadMore { get; set; }

        public event EventHandler<LoadingMoreEventArgs> LoadingMore;

        public bool CanLoadMore => OnCanLoadMore?.Invoke() ?? true;

        public bool IsLoadingMore
        {
            get => isLoadingMore;
            private set
            {
                if (isLoadingMore != value)
                {
                    isLoadingMore = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(IsLoadingMore)));
                    LoadingMore?.Invoke(this, new LoadingMoreEventArgs(value));
                }
            }
        }

        public async Task LoadMoreAsync()
        {
            if (IsLoadingMore || OnLoadMore == null)
            {
                return;
            }
            IsLoadingMore = true;
            try
            {
                var items = await OnLoadMore();
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        Add(item);
                    }
                }
            }
            finally
            {
                IsLoadingMore = false;
            }
        }

        /// <summary>Adds a page of items at the end.</summary>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                return;
            foreach (var item in items)
                Add(item);
        }
    }
}
