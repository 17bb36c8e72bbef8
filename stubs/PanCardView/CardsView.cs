// Stand-in for PanCardView (CardsView): a ContentView that shows the item at SelectedIndex,
// made from ItemTemplate. Swiping and the timed slide show are not played; SlideShowDuration is
// held.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace PanCardView
{
    public class CardsView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CardsView),
            propertyChanged: OnItemsSourceChanged);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView),
            propertyChanged: (bindable, oldValue, newValue) => ((CardsView)bindable).ShowSelectedItem());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CardsView)bindable).ShowSelectedItem());
        public static readonly BindableProperty SlideShowDurationProperty = BindableProperty.Create(nameof(SlideShowDuration), typeof(int), typeof(CardsView), 0);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public int SlideShowDuration { get => (int)GetValue(SlideShowDurationProperty); set => SetValue(SlideShowDurationProperty, value); }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (CardsView)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= view.OnItemsChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += view.OnItemsChanged;
            view.ShowSelectedItem();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => ShowSelectedItem();

        /// <summary>
        /// Only the selected item's view is built, and it is built anew from the template each time
        /// the items, the template or the index change, whereas PanCardView also prepares the
        /// neighbouring cards that a swipe brings in.
        /// </summary>
        void ShowSelectedItem()
        {
            var item = ItemsSource?.Cast<object>().ElementAtOrDefault(SelectedIndex);
            if (item == null || ItemTemplate == null)
            {
                Content = null;
                return;
            }
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var view = (View)template.CreateContent();
            view.BindingContext = item;
            Content = view;
        }
    }

    public class CarouselView : CardsView { }
}
