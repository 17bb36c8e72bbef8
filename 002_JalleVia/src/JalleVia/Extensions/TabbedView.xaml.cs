/*
 * A two-button tab switcher. TextTap1 and TextTap2 supply the labels of the two buttons. TapActive
 * names the selected tab as "1" or "2" and highlights that button. A click recolors both buttons
 * and passes the clicked tab's number to TappedCommand. The highlight colors are shared static
 * values read from application resources.
 */
using JalleVia.CustomRenderers;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedView : ContentView
    {
        /// <summary>
        /// These are read once, when the type is first initialized, so the "ColorTertiary" and
        /// "ColorSecondary" resources must already be in Application.Current.Resources by then.
        /// </summary>
        private static readonly Color colorVang = (Color)Application.Current.Resources["ColorTertiary"];
        private static readonly Color color_bg = (Color)Application.Current.Resources["ColorSecondary"];

        public static BindableProperty TextTap1Property =
            BindableProperty.Create("TextTap1",
            typeof(string),
            typeof(TabbedView),
            null,
            BindingMode.OneWay,
            null,
            TextTap1PropertyChange);

        public static BindableProperty TextTap2Property =
            BindableProperty.Create("TextTap2",
            typeof(string),
            typeof(TabbedView),
            null,
            BindingMode.OneWay,
            null,
            TextTap2PropertyChange);

        /// <summary>
        /// The default is "", which matches neither tab, so with a command set both buttons respond
        /// to clicks until a value is assigned.
        /// </summary>
        public static readonly BindableProperty TapActiveProperty = BindableProperty.Create("TapActive", typeof(string), typeof(TabbedView), "", BindingMode.TwoWay,
            propertyChanged: TapActivePropertyChanged);

        /// <summary>
        /// Both click handlers do nothing while this is null.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create("TappedCommand", typeof(ICommand), typeof(TabbedView), null, BindingMode.TwoWay);


        public TabbedView()
        {
            InitializeComponent();
        }

        public string TextTap1
        {
            get { return (string)GetValue(TextTap1Property); }
            set { SetValue(TextTap1Property, value); }
        }


        public string TextTap2
        {
            get { return (string)GetValue(TextTap2Property); }
            set { SetValue(TextTap2Property, value); }
        }

        /// <summary>
        /// This only sets the colors of the chosen button; the other button keeps whatever colors
        /// it already had.
        /// </summary>
        private static void TapActivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TabbedView item = (TabbedView)bindable;
            if (item != null && newValue != null)
            {
                // Any value other than "1", such as "2" or "x", takes the second branch and
                // highlights button 2.
                if (newValue.ToString() == "1")
                {
                    item.TextTap1_Btn.TextColor = colorVang;
                    item.TextTap1_Btn.BackgroundColor = color_bg;

                }
                else
                {
                    item.TextTap2_Btn.TextColor = colorVang;
                    item.TextTap2_Btn.BackgroundColor = color_bg;
                }

            }
        }
        public string TapActive
        {
            get
            {
                return (string)GetValue(TapActiveProperty);
            }
            set
            {
                SetValue(TapActiveProperty, value);
            }
        }

        public ICommand TappedCommand
        {
            get
            {
                return (ICommand)GetValue(TappedCommandProperty);
            }
            set
            {
                SetValue(TappedCommandProperty, value);
            }
        }

        /// <summary>
        /// A null label is ignored, so the button keeps its previous text instead of being cleared.
        /// </summary>
        private static void TextTap1PropertyChange(BindableObject bindable, object oldValue, object newValue)
        {
            TabbedView item = (TabbedView)bindable;
            if (item != null && newValue != null)
            {
                item.TextTap1_Btn.Text = newValue.ToString();
            }
        }

        private static void TextTap2PropertyChange(BindableObject bindable, object oldValue, object newValue)
        {
            TabbedView item = (TabbedView)bindable;
            if (item != null && newValue != null)
            {
                item.TextTap2_Btn.Text = newValue.ToString();
            }
        }

        /// <summary>
        /// TapActive is not written here, so the guard always compares against the value last set
        /// from outside; if it is still "2" after this click, clicking button 1 again runs the
        /// command again.
        /// </summary>
        private void TextTap1_Btn_Clicked(object sender, EventArgs e)
        {
            // Clicking the tab that TapActive already names does nothing, and neither does any
            // click without a command.
            if (TappedCommand != null && TapActive != "1")
            {
                TextTap1_Btn.TextColor = colorVang;
                TextTap1_Btn.BackgroundColor = color_bg;
                // The other tab is shown as unselected by drawing its text in the background color
                // on a transparent fill.
                TextTap2_Btn.TextColor = color_bg;
                TextTap2_Btn.BackgroundColor = Color.Transparent;
                TappedCommand.Execute("1");
            }
        }

        private void TextTap2_Btn_Clicked(object sender, EventArgs e)
        {
            // This mirrors the button 1 handler, with the roles of the two buttons swapped.
            if (TappedCommand != null && TapActive != "2")
            {
                TextTap2_Btn.TextColor = colorVang;
                TextTap2_Btn.BackgroundColor = color_bg;
                TextTap1_Btn.TextColor = color_bg;
                TextTap1_Btn.BackgroundColor = Color.Transparent;
                TappedCommand.Execute("2");
            }

        }
    }
}
