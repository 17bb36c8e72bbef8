/*
 * A search box control: a text entry with a clear button that is visible only while the entry
 * holds text, and a search button that passes the current text to a bound command. The entry's
 * placeholder is copied from a bindable property each time that property changes.
 */
using JalleVia.CustomRenderers;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiem_InputView : ContentView
    {
        public TimKiem_InputView()
        {
            InitializeComponent();

            //set default
            inputTimKiem.Text = "";
            // The handler is attached after the text is set to "", so that assignment does not run
            // it, and the next line hides the clear button explicitly instead.
            this.inputTimKiem.TextChanged += EventChangeText;
            this.btnClear.IsVisible = false;
        }

        private void EventChangeText(object sender, TextChangedEventArgs e)
        {
            // The check treats null and "" alike, so clearing the entry from any source hides the
            // button again.
            if (!string.IsNullOrEmpty(inputTimKiem.Text))
            {
                this.btnClear.IsVisible = true;
            }
            else
            {
                this.btnClear.IsVisible = false;
            }
        }

        #region Binding Text Placerholder for View

        static void PlaceholderTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TimKiem_InputView control = (TimKiem_InputView)bindable;
            if (control != null)
            {
                // A null new value leaves the previous placeholder in place rather than clearing
                // it.
                if (newValue != null)
                {
                    control.inputTimKiem.Placeholder = newValue.ToString();
                }
            }
        }

        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(
            "PlaceholderText", typeof(string), typeof(TimKiem_InputView), default(string),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: PlaceholderTextPropertyChanged);

        public string PlaceholderText
        {
            set { SetValue(PlaceholderTextProperty, value); }
            get { return (string)GetValue(PlaceholderTextProperty); }
        }
        #endregion

        public static readonly BindableProperty TappedTimKiemProperty = BindableProperty.Create(
             "TappedTimKiem", typeof(ICommand), typeof(TimKiem_InputView), null,
            defaultBindingMode: BindingMode.TwoWay);

        public ICommand TappedTimKiem
        {
            get { return (ICommand)GetValue(TappedTimKiemProperty); }
            set { SetValue(TappedTimKiemProperty, value); }
        }
        /// <summary>
        /// Holds the text most recently sent to the bound command.
        /// </summary>
        string valueTemp = "";
        private void btnTimKiem_Clicked(object sender, EventArgs e)
        {
            string textTemp = this.inputTimKiem?.Text;
            // With no command bound, the click does nothing and valueTemp keeps the last searched
            // text.
            if (this.TappedTimKiem != null)
            {
                this.valueTemp = textTemp;
                this.TappedTimKiem?.Execute(this.valueTemp);
            }
        }

        private void btnClear_Clicked(object sender, EventArgs e)
        {
            // Setting "" raises TextChanged, which hides the clear button through EventChangeText.
            this.inputTimKiem.Text = "";
        }
    }
}
