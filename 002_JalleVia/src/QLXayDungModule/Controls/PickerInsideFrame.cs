/*
 * Mirrors Items, SelectedItem and Placeholder into an inner Picker through property-changed
 * callbacks, and sends the user's choice back through SelectedIndexChanged. ItemDisplay differs:
 * it is a plain property that reads and writes the picker's ItemDisplayBinding directly, so it can
 * be set but not bound.
 */
using System.Collections;
using Xamarin.Forms;

namespace QLXayDungModule.Controls
{
    /// <summary>
    /// A Picker inside a thin rounded frame: Items are shown by ItemDisplay, SelectedItem is two-way,
    /// Placeholder is the picker's title.
    /// </summary>
    public class PickerInsideFrame : ContentView
    {
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(IList), typeof(PickerInsideFrame), null,
                propertyChanged: (bindable, oldValue, newValue) => ((PickerInsideFrame)bindable).picker.ItemsSource = (IList)newValue);

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(PickerInsideFrame), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((PickerInsideFrame)bindable).picker.SelectedItem = newValue);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(PickerInsideFrame), null,
                propertyChanged: (bindable, oldValue, newValue) => ((PickerInsideFrame)bindable).picker.Title = (string)newValue);

        private readonly Picker picker;

        public PickerInsideFrame()
        {
            picker = new Picker();
            // When the index drops to -1, the picker's SelectedItem is null, and that null is
            // passed back to the bound source.
            picker.SelectedIndexChanged += (sender, e) => SelectedItem = picker.SelectedItem;
            Content = new Frame
            {
                HasShadow = false,
                BorderColor = Color.LightGray,
                CornerRadius = 8,
                Padding = new Thickness(5, 0),
                Content = picker
            };
        }

        public IList Items
        {
            get => (IList)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        /// <summary>How an item is shown (the picker's ItemDisplayBinding).</summary>
        public BindingBase ItemDisplay
        {
            get => picker.ItemDisplayBinding;
            set => picker.ItemDisplayBinding = value;
        }
    }
}
