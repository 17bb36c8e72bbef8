/*
 * A search box view that pushes the typed text to a bound KeySearch and runs the bound
 * TappedTimKiem command when the search button is clicked. Outside code can clear the box by
 * setting KeySearch to null or empty.
 */
namespace JalleVia.CustomLayout
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiem_DanhBa : Xamarin.Forms.ContentView
    {
        public TimKiem_DanhBa()
        {
            InitializeComponent();
            // Starting at empty means a first click with nothing typed still compares "" with the
            // default null KeySearch, so the command runs once with "".
            this.inputTimKiem.Text = "";
        }
        public static readonly BindableProperty TappedTimKiemProperty = BindableProperty.Create("TappedTimKiem", typeof(Command), typeof(TimKiem_DanhBa), null, BindingMode.OneWay);

        static void KeySearchChangeProperty(BindableObject bindable, object oldValue, object newValue)
        {
            TimKiem_DanhBa uc = (TimKiem_DanhBa)bindable;
            // Only null or empty new values reach the entry, and then they clear it; any other
            // value leaves the typed text as it is.
            if (uc != null && string.IsNullOrEmpty(newValue as string))
            {
                uc.inputTimKiem.Text = string.Empty;
            }
        }

        public static readonly BindableProperty KeySearchProperty = BindableProperty.Create("KeySearch", typeof(string), typeof(TimKiem_DanhBa), null, BindingMode.TwoWay, null, KeySearchChangeProperty);

        public Command TappedTimKiem
        {
            get { return (Command)GetValue(TappedTimKiemProperty); }
            set { SetValue(TappedTimKiemProperty, value); }
        }

        public string KeySearch
        {
            get { return (string)GetValue(KeySearchProperty); }
            set { SetValue(KeySearchProperty, value); }
        }

        void btnTimKiem_Clicked(object sender, EventArgs e)
        {
            string OldKey = inputTimKiem.Text;
            // A repeated click with unchanged text does nothing: entry "abc" with KeySearch
            // already "abc" skips the command.
            if (TappedTimKiem != null && KeySearch != OldKey)
            {
                // KeySearch is set first so the command receives the new key.
                KeySearch = OldKey;
                this.TappedTimKiem.Execute(KeySearch);
            }
        }
    }
}
