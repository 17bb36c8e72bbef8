/*
 * A reusable view that shows a bound string in its label, prefixed by a fixed caption. Setting the
 * bindable property runs a static callback, and that callback rewrites the label text from the new
 * value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThoiGianCapNhatView : ContentView
    {
        public ThoiGianCapNhatView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The "" default does not run the callback, so the label keeps its XAML text until a value
        /// is first set. Setting an equal value does not run it either.
        /// </summary>
        public static readonly BindableProperty ThoiGianProperty =
       BindableProperty.Create(nameof(ThoiGian),
                                typeof(string),
                                typeof(ThoiGianCapNhatView),
                                "",
                                BindingMode.TwoWay,
                                propertyChanged:ThoiGianPropertyChanged);

        private static void ThoiGianPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ThoiGianCapNhatView)bindable;
            if (control != null)
            {
                // A null value leaves the label showing the previous text rather than clearing it.
                if(newValue != null)
                {
                    string sThoiGian = newValue.ToString();
                    control.lblThoiGian.Text = "Thời gian cập nhật: " + sThoiGian;
                }
            }
        }

        public string ThoiGian
        {
            get { return (string)GetValue(ThoiGianProperty); }
            set { SetValue(ThoiGianProperty, value); }
        }
    }
}
