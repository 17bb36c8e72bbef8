// Stand-in for Syncfusion's SfListView: a StackLayout that makes one row from ItemTemplate for
// each item its DataSource shows, in the DataSource's order, so a reader of the visual tree
// sees the rows. Dragging is not simulated; DragStartMode is held.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    [Flags]
    public enum DragStartMode { None = 0, OnHold = 1, OnDragIndicator = 2 }

    public class SfListView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView),
            propertyChanged: (bindable, oldValue, newValue) => ((SfListView)bindable).DataSource.Source = (IEnumerable)newValue);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView),
            propertyChanged: (bindable, oldValue, newValue) => ((SfListView)bindable).ShowItems());
        public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 40d);
        public static readonly BindableProperty DragStartModeProperty = BindableProperty.Create(nameof(DragStartMode), typeof(DragStartMode), typeof(SfListView), DragStartMode.None);

        public SfListView()
        {
            Spacing = 0;
            DataSource = new global::Syncfusion.DataSource.DataSource();
            DataSource.DisplayItemsChanged += (sender, e) => ShowItems();
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public DragStartMode DragStartMode { get => (DragStartMode)GetValue(DragStartModeProperty); set => SetValue(DragStartModeProperty, value); }

        public global::Syncfusion.DataSource.DataSource DataSource { get; }

        /// <summary>
        /// Every row is rebuilt for every shown item on each change, unlike Syncfusion's
        /// SfListView, which virtualizes, creating rows only for the items in view and reusing
        /// them.
        /// </summary>
        void ShowItems()
        {
            Children.Clear();
            if (ItemTemplate == null)
                return;
            foreach (var item in DataSource.DisplayItems)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var row = (View)template.CreateContent();
                row.BindingContext = item;
                row.HeightRequest = ItemSize;
                Children.Add(row);
            }
        }
    }

    /// <summary>The handle a row is dragged by; it shows its Content.</summary>
    public class DragIndicatorView : ContentView
    {
        public static readonly BindableProperty ListViewProperty = BindableProperty.Create(nameof(ListView), typeof(SfListView), typeof(DragIndicatorView));

        public SfListView ListView { get => (SfListView)GetValue(ListViewProperty); set => SetValue(ListViewProperty, value); }
    }
}
