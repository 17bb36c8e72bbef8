using System.Collections;
using Xamarin.Forms;

namespace JalleVia.InfiniteScrolling
{
    /// <summary>
    /// On a ListView whose ItemsSource can load more (an InfiniteScrollCollection): when the last
    /// row appears and the source can load more, the next page is loaded. IsLoadingMore reports,
    /// to a binding, whether a load runs. The behaviour takes the ListView's BindingContext so
    /// that binding resolves against the page's view model.
    /// </summary>
    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        public static readonly BindableProperty IsLoadingMoreProperty =
            BindableProperty.Create(nameof(IsLoadingMore), typeof(bool), typeof(InfiniteScrollBehavior), false, BindingMode.OneWayToSource);

        private ListView listView;

        public bool IsLoadingMore
        {
            get => (bool)GetValue(IsLoadingMoreProperty);
            private set => SetValue(IsLoadingMoreProperty, value);
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            listView = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += ListViewBindingContextChanged;
            bindable.ItemAppearing += ListViewItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.BindingContextChanged -= ListViewBindingContextChanged;
            bindable.ItemAppearing -= ListViewItemAppearing;
            listView = null;
            base.OnDetachingFrom(bindable);
        }

        private void ListViewBindingContextChanged(object sender, System.EventArgs e)
        {
            BindingContext = listView?.BindingContext;
        }

        private async void ListViewItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (IsLoadingMore || !(listView?.ItemsSource is IInfiniteScrollLoader loader) || !loader.CanLoadMore)
            {
                return;
            }
            if (!(listView.ItemsSource is IList items) || items.Count == 0 || !Equals(items[items.Count - 1], e.Item))
            {
                return;
            }
            IsLoadingMore = true;
            try
            {
                await loader.LoadMoreAsync();
            }
            finally
            {
                IsLoadingMore = false;
            }
        }
    }
}
