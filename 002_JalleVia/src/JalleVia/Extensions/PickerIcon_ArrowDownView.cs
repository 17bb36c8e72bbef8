/*
 * Builds its whole layout in code: a transparent frame holding a two-column grid, with a Picker on
 * the left and an arrow image button on the right. The public bindable properties forward to that
 * inner picker. ItemsSource and PlaceholderText are forwarded through change callbacks, and
 * PlaceholderText also through its setter. ItemDisplay is forwarded only through its setter. Each
 * change of the picker's selected index passes the picker's SelectedItem to the TappedSelectedItem
 * command. The arrow button moves focus to the picker so that it opens.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq.Expressions;
using Xamarin.Forms;

namespace JalleVia.Extensions
{
    public class PickerIcon_ArrowDownView : ContentView
    {
        public static readonly BindableProperty PlaceholderTextProperty =
            BindableProperty.Create("PlaceholderText", typeof(string), typeof(PickerIcon_ArrowDownView), propertyChanged: PlaceholderTextPropertyChanged, defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// Every forwarded property writes to this inner picker. AddViews replaces it, so the
        /// displayed picker is the one created there.
        /// </summary>
        private Picker _viewPicker { get; set; }

        private static void PlaceholderTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as PickerIcon_ArrowDownView;
            // Values arriving on another kind of bindable object are ignored.
            if (control == null)
            {
                return;
            }

            // The picker's title serves as the placeholder text.
            control._viewPicker.Title = (string)newValue;
        }

        /// <summary>
        /// Has no change callback, so a value set through a binding does not reach the picker. Only
        /// the CLR setter below copies it across.
        /// </summary>
        private static readonly BindableProperty ItemDisplayProperty = BindableProperty.Create<PickerIcon_ArrowDownView, BindingBase>
            (w => w.ItemDisplay, null, BindingMode.OneWay);

        /// <summary>
        /// Typed as a non-generic IList and handed to the picker as it is.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(
                propertyName: nameof(ItemsSource),
                returnType: typeof(System.Collections.IList),
                declaringType: typeof(PickerIcon_ArrowDownView),
                propertyChanged: ItemsChanged,
                defaultBindingMode: BindingMode.OneWay
                );

        public System.Collections.IList ItemsSource
        {
            get => (System.Collections.IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set
            {
                SetValue(PlaceholderTextProperty, value);
                // Setting the property through this setter also triggers the change callback,
                // which assigns the same title again. Bindings skip this setter and rely on the
                // callback alone.
                _viewPicker.Title = value;
            }
        }

        public BindingBase ItemDisplay
        {
            get { return (BindingBase)GetValue(ItemDisplayProperty); }
            set
            {
                SetValue(ItemDisplayProperty, value);
                // The only place where the display binding is applied to the picker.
                _viewPicker.ItemDisplayBinding = value;
            }
        }

        public static readonly BindableProperty TappedSelectedItemProperty =
            BindableProperty.Create(nameof(TappedSelectedItem)
                  , typeof(ICommand)
                  , typeof(TimKiem_InputView), defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Thực hiện sự kiện khi chọn item
        /// </summary>
        public ICommand TappedSelectedItem
        {
            get { return (ICommand)GetValue(TappedSelectedItemProperty); }
            set { SetValue(TappedSelectedItemProperty, value); }
        }

        public event EventHandler EventTimKiem;
        private static void ItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as PickerIcon_ArrowDownView;
            if (control == null)
            {
                return;
            }

            // The same list instance is given to the picker, and a null value clears its items.
            control._viewPicker.ItemsSource = (System.Collections.IList)newValue;
        }

        public PickerIcon_ArrowDownView()
        {
            // AddViews assigns a new, styled picker to _viewPicker, and that picker is the one
            // wired to events and shown.
            _viewPicker = new Picker();
            AddViews();
        }

        private void AddViews()
        {
            Frame frameWraper = new Frame
            {
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                Padding = 5,
                Margin = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            var grid = new Grid
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(5, 0, 0, 0)
            };
            // A single row. Column 0 takes the remaining width for the picker, and column 1 is
            // fixed at 30 units for the arrow.
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 30 });

            _viewPicker = new Xamarin.Forms.Picker
            {
                BackgroundColor = Color.Transparent,
                Margin = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var arrowDownImageButton = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                Source = "arrowdown_gray_32dp.png",
                Margin = 2,
                Padding = 5,
                HorizontalOptions = LayoutOptions.End
            };

            // When the selection is cleared to index -1, SelectedItem is null and the command
            // receives null.
            _viewPicker.SelectedIndexChanged += (sender, e) =>
            {
                OnTimKiemHoSo(sender, e, _viewPicker.SelectedItem);
            };

            arrowDownImageButton.Clicked += (sender, e) =>
            {
                // Unfocusing first means a tap still opens the picker when it already reports
                // focus; without it, Focus alone would not reopen it.
                if (_viewPicker.IsFocused) _viewPicker.Unfocus();
                _viewPicker.Focus();
            };


            // Arguments are the view, its column and its row: the picker goes in column 0 and the
            // arrow in column 1, both in row 0.
            grid.Children.Add(_viewPicker, 0, 0);
            grid.Children.Add(arrowDownImageButton, 1, 0);
            frameWraper.Content = grid;

            // The frame becomes the entire visible content of this view.
            Content = frameWraper;
        }

        void OnTimKiemHoSo(object sender, EventArgs e, object param)
        {
            // With no command bound, selection changes are ignored.
            if (TappedSelectedItem != null) { TappedSelectedItem.Execute(param); }
        }
    }
}
