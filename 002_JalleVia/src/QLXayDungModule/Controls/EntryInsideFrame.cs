/*
 * Wraps an Entry and keeps three bindable properties in step with it. Text flows both ways: typing
 * writes Text through TextChanged, and a bound Text is copied into the entry. Placeholder and
 * Keyboard flow one way, into the entry only, through property-changed callbacks.
 */
using Xamarin.Forms;

namespace QLXayDungModule.Controls
{
    /// <summary>
    /// An Entry inside a thin rounded frame; Text (two-way), Placeholder and Keyboard are the entry's.
    /// </summary>
    public class EntryInsideFrame : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(EntryInsideFrame), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((EntryInsideFrame)bindable).entry.Text = (string)newValue);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(EntryInsideFrame), null,
                propertyChanged: (bindable, oldValue, newValue) => ((EntryInsideFrame)bindable).entry.Placeholder = (string)newValue);

        /// <summary>
        /// The callback runs only when the value changes. Leaving Keyboard at Default therefore
        /// never touches the entry, which keeps its own default keyboard.
        /// </summary>
        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(EntryInsideFrame), Keyboard.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((EntryInsideFrame)bindable).entry.Keyboard = (Keyboard)newValue);

        private readonly Entry entry;

        public EntryInsideFrame()
        {
            // The placeholder colour is fixed here and cannot be bound.
            entry = new Entry { PlaceholderColor = Color.FromHex("#BDBDBD") };
            // Setting Text to the value the entry already holds raises no change, so the echo from
            // the callback above stops after one round.
            entry.TextChanged += (sender, e) => Text = e.NewTextValue;
            Content = new Frame
            {
                HasShadow = false,
                BorderColor = Color.LightGray,
                CornerRadius = 8,
                Padding = new Thickness(5, 0),
                Content = entry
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

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }
    }
}
