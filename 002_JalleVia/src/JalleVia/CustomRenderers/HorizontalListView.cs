/*
 * Render rebuilds the whole strip on every change instead of patching it. ItemsSourceChanged moves
 * the collection subscription, and ItemsChanged, the template callback and the orientation
 * callback all call Render. Each call builds a fresh StackLayout, with new views and new tap
 * handlers, that replaces Content. Taps are the only writers of SelectedItem, and its two-way
 * binding sends the tapped item back to the source.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.CustomRenderers
{
    /// <summary>
    /// A scrolling strip of items: one view per item of ItemsSource, made from ItemTemplate with
    /// the item as its BindingContext, laid out along ListOrientation. Tapping an item makes it
    /// SelectedItem and then runs SelectedCommand with it. The strip is rebuilt whenever the source,
    /// its contents or the template change.
    /// </summary>
    public class HorizontalListView : ScrollView
    {
        /// <summary>
        /// Any IEnumerable is accepted. Only a source that also implements
        /// INotifyCollectionChanged, such as ObservableCollection, triggers a rebuild when its
        /// items change.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(HorizontalListView), null, propertyChanged: ItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(HorizontalListView), null, propertyChanged: (bindable, oldValue, newValue) => ((HorizontalListView)bindable).Render());

        public static readonly BindableProperty ListOrientationProperty =
            BindableProperty.Create(nameof(ListOrientation), typeof(ScrollOrientation), typeof(HorizontalListView), ScrollOrientation.Horizontal, propertyChanged: (bindable, oldValue, newValue) => ((HorizontalListView)bindable).Render());

        /// <summary>
        /// TwoWay by default, so a tap updates the bound property. Setting it from code does not
        /// highlight or scroll to anything.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(HorizontalListView), null, BindingMode.TwoWay);

        public static readonly BindableProperty SelectedCommandProperty =
            BindableProperty.Create(nameof(SelectedCommand), typeof(ICommand), typeof(HorizontalListView), null);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public ScrollOrientation ListOrientation
        {
            get => (ScrollOrientation)GetValue(ListOrientationProperty);
            set => SetValue(ListOrientationProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public ICommand SelectedCommand
        {
            get => (ICommand)GetValue(SelectedCommandProperty);
            set => SetValue(SelectedCommandProperty, value);
        }

        /// <summary>
        /// Unhooking the old collection first stops a discarded list from rebuilding this view when
        /// it changes. A null or non-notifying collection is simply not subscribed.
        /// </summary>
        private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (HorizontalListView)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= list.ItemsChanged;
            }
            if (newValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += list.ItemsChanged;
            }
            list.Render();
        }

        /// <summary>
        /// The change details are ignored, so any add, remove, move or reset rebuilds every item
        /// view.
        /// </summary>
        private void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Render();
        }

        private void Render()
        {
            // This keeps the scroll direction matched to the stack direction. Any value other than
            // Vertical, e.g. Both, lays the items out horizontally.
            Orientation = ListOrientation;
            var layout = new StackLayout
            {
                Orientation = ListOrientation == ScrollOrientation.Vertical ? StackOrientation.Vertical : StackOrientation.Horizontal
            };
            // With no source or no template the strip ends up empty, because the empty layout
            // still replaces Content.
            if (ItemsSource != null && ItemTemplate != null)
            {
                foreach (var item in ItemsSource)
                {
                    var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                    var content = template.CreateContent();
                    // A template whose root is a ViewCell is unwrapped to its View. Content that
                    // is neither a View nor a ViewCell is skipped, so that item gets no view.
                    var view = content is ViewCell cell ? cell.View : content as View;
                    if (view == null)
                    {
                        continue;
                    }
                    view.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (sender, e) =>
                    {
                        // SelectedItem is set even when the command is missing or CanExecute is
                        // false. Item is captured per iteration, so each handler gets its own
                        // element.
                        SelectedItem = item;
                        if (SelectedCommand?.CanExecute(item) == true)
                        {
                            SelectedCommand.Execute(item);
                        }
                    };
                    view.GestureRecognizers.Add(tap);
                    layout.Children.Add(view);
                }
            }
            Content = layout;
        }
    }
}
