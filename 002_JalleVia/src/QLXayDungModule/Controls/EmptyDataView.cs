/*
 * Forwards three bindable properties to controls built in the constructor: Text goes to the label,
 * RefreshCommand to the reload button and IsShow to the visibility of the StackLayout content. The
 * callbacks run only when a value changes. A default is therefore never pushed, and the inner
 * controls keep their own starting state until a caller sets something else.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.Controls
{
    /// <summary>
    /// Shown where a list has no rows: Text (e.g. "Không tìm thấy dữ liệu") and a reload button
    /// that runs RefreshCommand. Its content shows only while IsShow is true; the view's own
    /// IsVisible stays the caller's.
    /// </summary>
    public class EmptyDataView : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(EmptyDataView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((EmptyDataView)bindable).label.Text = (string)newValue);

        /// <summary>
        /// The button's Command also drives its enabled state through CanExecute, so a command that
        /// cannot run greys out the reload button.
        /// </summary>
        public static readonly BindableProperty RefreshCommandProperty =
            BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(EmptyDataView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((EmptyDataView)bindable).button.Command = (ICommand)newValue);

        /// <summary>
        /// The default is true, matching the content's own starting visibility, so the view only
        /// ever has to act when IsShow turns false or back to true.
        /// </summary>
        public static readonly BindableProperty IsShowProperty =
            BindableProperty.Create(nameof(IsShow), typeof(bool), typeof(EmptyDataView), true,
                propertyChanged: (bindable, oldValue, newValue) => ((EmptyDataView)bindable).Content.IsVisible = (bool)newValue);

        private readonly Label label;
        private readonly Button button;

        public EmptyDataView()
        {
            label = new Label { HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Gray };
            button = new Button { Text = "Tải lại", BackgroundColor = Color.Transparent, TextColor = Color.FromHex("#1E88E5") };
            // The width of 200 keeps the label's text within a narrow centred column.
            Content = new StackLayout
            {
                WidthRequest = 200,
                Children = { label, button }
            };
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ICommand RefreshCommand
        {
            get => (ICommand)GetValue(RefreshCommandProperty);
            set => SetValue(RefreshCommandProperty, value);
        }

        public bool IsShow
        {
            get => (bool)GetValue(IsShowProperty);
            set => SetValue(IsShowProperty, value);
        }
    }
}
