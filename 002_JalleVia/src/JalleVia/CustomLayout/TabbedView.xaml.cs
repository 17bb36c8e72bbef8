/*
 * Implements a three-button tab strip: bindable properties give each button its caption, name the
 * selected tab as the string "1", "2" or "3", and supply a command to run when the user picks a
 * different tab. Setting TapActive runs a static callback that restyles the buttons and decides
 * whether the third one is shown. OnPropertyChanged copies each caption property into its button's
 * Text. The click handlers restyle the buttons at once and pass the tab number to the command, but
 * they leave TapActive unchanged, so the same-tab guard compares against whatever value was last
 * set on TapActive.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedView : ContentView
    {
        /// <summary>
        /// Caption for the third button; when it is empty, the next TapActive change hides that
        /// button and the strip shows two tabs.
        /// </summary>
        public static readonly BindableProperty TextTap3Property = BindableProperty.Create(
            "TextTap3",
            typeof(string),
            typeof(TabbedView),
            "");

        /// <summary>
        ///     Text hiển thị của Tap 1
        /// </summary>
        public static readonly BindableProperty TextTap1Property = BindableProperty.Create(
            "TextTap1",
            typeof(string),
            typeof(TabbedView),
            "");

        /// <summary>
        ///     Text hiển thị của Tap 2
        /// </summary>
        public static readonly BindableProperty TextTap2Property = BindableProperty.Create(
            "TextTap2",
            typeof(string),
            typeof(TabbedView),
            "");

        /// <summary>
        ///     Số tap đang chọn
        /// </summary>
        public static readonly BindableProperty TapActiveProperty = BindableProperty.Create(
            "TapActive",
            typeof(string),
            typeof(TabbedView),
            "",
            propertyChanged: TapActivePropertyChanged);

        /// <summary>
        ///     Event khi tap thay đổi
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(
            "TappedCommand",
            typeof(ICommand),
            typeof(TabbedView));

        public TabbedView()
        {
            // Creates the XAML-declared buttons TextTap1_Btn, TextTap2_Btn and TextTap3_Btn that
            // every method below reads and restyles.
            InitializeComponent();
        }

        /// <summary>
        ///     Text hiển thị của Tap 3
        /// </summary>
        public string TextTap3
        {
            get => (string) GetValue(TextTap3Property);
            set => SetValue(TextTap3Property, value);
        }

        /// <summary>
        ///     Text hiển thị của Tap 1
        /// </summary>
        public string TextTap1
        {
            get => (string) GetValue(TextTap1Property);
            set => SetValue(TextTap1Property, value);
        }

        /// <summary>
        ///     Text hiển thị của Tap 2
        /// </summary>
        public string TextTap2
        {
            get => (string) GetValue(TextTap2Property);
            set => SetValue(TextTap2Property, value);
        }

        /// <summary>
        ///     Số tap đang chọn
        /// </summary>
        public string TapActive
        {
            get => (string) GetValue(TapActiveProperty);
            set => SetValue(TapActiveProperty, value);
        }

        /// <summary>
        ///     Event khi tap thay đổi
        /// </summary>
        public ICommand TappedCommand
        {
            get => (ICommand) GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        /// <summary>
        /// Runs only when TapActive takes a value different from its current one. If TapActive is
        /// never set away from its empty default, no button is highlighted and the third button's
        /// visibility is never checked.
        /// </summary>
        private static void TapActivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TabbedView custom && newValue != null)
            {
                // Only "1", "2" and "3" change colours: the chosen button gets white text on
                // #1E88E5 and the other two get #1E88E5 text on a transparent background. Any
                // other value, for example "0", leaves the colours as they were but still reaches
                // the visibility check below.
                switch (newValue.ToString())
                {
                    case "1":
                        custom.TextTap1_Btn.TextColor = Color.White;
                        custom.TextTap1_Btn.BackgroundColor = Color.FromHex("#1E88E5");
                        custom.TextTap2_Btn.TextColor = Color.FromHex("#1E88E5");
                        custom.TextTap2_Btn.BackgroundColor = Color.Transparent;
                        custom.TextTap3_Btn.TextColor = Color.FromHex("#1E88E5");
                        custom.TextTap3_Btn.BackgroundColor = Color.Transparent;
                        break;
                    case "2":
                        custom.TextTap2_Btn.TextColor = Color.White;
                        custom.TextTap2_Btn.BackgroundColor = Color.FromHex("#1E88E5");
                        custom.TextTap1_Btn.TextColor = Color.FromHex("#1E88E5");
                        custom.TextTap1_Btn.BackgroundColor = Color.Transparent;
                        custom.TextTap3_Btn.TextColor = Color.FromHex("#1E88E5");
                        custom.TextTap3_Btn.BackgroundColor = Color.Transparent;
                        break;
                    case "3":
                        custom.TextTap3_Btn.TextColor = Color.White;
                        custom.TextTap3_Btn.BackgroundColor = Color.FromHex("#1E88E5");
                        custom.TextTap1_Btn.TextColor = Color.FromHex("#1E88E5");
                        custom.TextTap1_Btn.BackgroundColor = Color.Transparent;
                        custom.TextTap2_Btn.TextColor = Color.FromHex("#1E88E5");
                        custom.TextTap2_Btn.BackgroundColor = Color.Transparent;
                        break;
                }

                // Visibility is decided only at this point, so the order of assignments matters:
                // with TapActive set before TextTap3, the button is hidden, and a caption set
                // afterwards does not make it visible again, because this class never sets
                // IsVisible back to true.
                if (string.IsNullOrEmpty(custom.TextTap3))
                {
                    custom.TextTap3_Btn.IsVisible = false;
                }
                else
                {
                    // The font size of all three buttons changes only when the third caption is
                    // present, so a two-tab strip keeps the sizes given in XAML.
                    custom.TextTap1_Btn.FontSize = 14;
                    custom.TextTap2_Btn.FontSize = 14;
                    custom.TextTap3_Btn.FontSize = 14;
                }
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // The base call runs first so the normal bindable-object change notification still
            // fires. The name checks below then copy only the caption whose property actually
            // changed.
            base.OnPropertyChanged(propertyName);
            if (propertyName == TextTap1Property.PropertyName)
            {
                TextTap1_Btn.Text = TextTap1;
            }

            if (propertyName == TextTap2Property.PropertyName)
            {
                TextTap2_Btn.Text = TextTap2;
            }

            if (propertyName == TextTap3Property.PropertyName)
            {
                TextTap3_Btn.Text = TextTap3;
            }
        }

        private void TextTap1_Btn_Clicked(object sender, EventArgs e)
        {
            // With no command bound, a click does nothing, not even the restyle. A click on the
            // tab that TapActive already names is ignored as well.
            if (TappedCommand != null && TapActive != "1")
            {
                TextTap1_Btn.TextColor = Color.White;
                TextTap1_Btn.BackgroundColor = Color.FromHex("#1E88E5");
                TextTap2_Btn.TextColor = Color.FromHex("#1E88E5");
                TextTap2_Btn.BackgroundColor = Color.Transparent;
                TextTap3_Btn.TextColor = Color.FromHex("#1E88E5");
                TextTap3_Btn.BackgroundColor = Color.Transparent;
                // Sends the tab number in the same string form that TapActive accepts, so a
                // handler can write the argument straight back to TapActive.
                TappedCommand.Execute("1");
            }
        }

        private void TextTap2_Btn_Clicked(object sender, EventArgs e)
        {
            // Same guard as the first handler, for tab "2": the click is ignored when no command
            // is bound or when TapActive is already "2".
            if (TappedCommand != null && TapActive != "2")
            {
                TextTap2_Btn.TextColor = Color.White;
                TextTap2_Btn.BackgroundColor = Color.FromHex("#1E88E5");
                TextTap1_Btn.TextColor = Color.FromHex("#1E88E5");
                TextTap1_Btn.BackgroundColor = Color.Transparent;
                TextTap3_Btn.TextColor = Color.FromHex("#1E88E5");
                TextTap3_Btn.BackgroundColor = Color.Transparent;
                TappedCommand.Execute("2");
            }
        }

        private void TextTap3_Btn_Clicked(object sender, EventArgs e)
        {
            // Same guard, for tab "3". This click cannot occur once the button has been hidden
            // because of an empty TextTap3.
            if (TappedCommand != null && TapActive != "3")
            {
                TextTap3_Btn.TextColor = Color.White;
                TextTap3_Btn.BackgroundColor = Color.FromHex("#1E88E5");
                TextTap1_Btn.TextColor = Color.FromHex("#1E88E5");
                TextTap1_Btn.BackgroundColor = Color.Transparent;
                TextTap2_Btn.TextColor = Color.FromHex("#1E88E5");
                TextTap2_Btn.BackgroundColor = Color.Transparent;
                // Runs after the restyle, so the new highlight is already in place when the
                // command's handler runs.
                TappedCommand.Execute("3");
            }
        }
    }
}
