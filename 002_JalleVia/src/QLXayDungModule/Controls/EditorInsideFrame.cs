/*
 * Keeps a bindable Text in step with an inner Editor in both directions. Typing writes Text
 * through TextChanged, and a Text set by a binding is copied into the editor by the
 * property-changed callback.
 */
using Xamarin.Forms;

namespace QLXayDungModule.Controls
{
    /// <summary>
    /// An Editor inside a thin rounded frame; Text (two-way) and Placeholder are the editor's.
    /// </summary>
    public class EditorInsideFrame : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(EditorInsideFrame), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((EditorInsideFrame)bindable).editor.Text = (string)newValue);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(EditorInsideFrame), null,
                propertyChanged: (bindable, oldValue, newValue) => ((EditorInsideFrame)bindable).editor.Placeholder = (string)newValue);

        private readonly Editor editor;

        public EditorInsideFrame()
        {
            // The placeholder colour is fixed here; no property exposes it.
            editor = new Editor { PlaceholderColor = Color.FromHex("#BDBDBD") };
            // With the two-way default mode, every keystroke reaches the bound source.
            editor.TextChanged += (sender, e) => Text = e.NewTextValue;
            Content = new Frame
            {
                HasShadow = false,
                BorderColor = Color.LightGray,
                CornerRadius = 8,
                Padding = new Thickness(5, 0),
                Content = editor
            };
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }
    }
}
