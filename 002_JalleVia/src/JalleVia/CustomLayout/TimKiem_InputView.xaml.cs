/*
 * A search box: the entry's clear button shows only while the entry has text, the PlaceholderText
 * bindable property is copied into the entry's placeholder, and the search button runs the bound
 * TappedTimKiem command with the current text. The clear button empties the entry, which raises
 * TextChanged and hides the button again.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiem_InputView : ContentView
    {
        public TimKiem_InputView()
        {
            InitializeComponent();

            inputTimKiem.Text = "";
            inputTimKiem.TextChanged += EventChangeText;
            btnClear.IsVisible = false;
        }

        private void EventChangeText(object sender, TextChangedEventArgs e)
        {
            if(!string.IsNullOrEmpty(inputTimKiem.Text))
            {
                btnClear.IsVisible = true;
            }
            else
            {
                btnClear.IsVisible = false;
            }
        }

        static void PlaceholderTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as TimKiem_InputView;
            // A null new value leaves the previous placeholder in place.
            if (control != null && newValue != null)
            {
                control.inputTimKiem.Placeholder = newValue.ToString();
            }
        }

        public static readonly BindableProperty TappedTimKiemProperty =
           BindableProperty.Create("TappedTimKiem", typeof(ICommand), typeof(TimKiem_InputView), null, BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderTextProperty =
          BindableProperty.Create("PlaceholderText", typeof(string), typeof(TimKiem_InputView), null, BindingMode.TwoWay, propertyChanged: PlaceholderTextPropertyChanged);

        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }

        public ICommand TappedTimKiem
        {
            get { return (ICommand)GetValue(TappedTimKiemProperty); }
            set { SetValue(TappedTimKiemProperty, value); }
        }

        void btnTimKiem_Clicked(object sender, EventArgs e)
        {
            string value = inputTimKiem.Text;
            
            // With no command bound, tapping search does nothing.
            if(TappedTimKiem != null)
            {
                TappedTimKiem.Execute(value);
            }
            
        }

        void btnClear_Clicked(object sender, EventArgs e)
        {
            // This raises TextChanged, so EventChangeText hides btnClear.
            inputTimKiem.Text = "";
        }
    }
}
