/*
 * A reusable header view exposes three bindable string properties, and each one's change callback
 * copies the new value into the Text of a matching element from the XAML layout. Values flow one
 * way: a binding or setter calls SetValue, Xamarin.Forms raises the static callback, and the
 * callback writes the element's text. A null new value is ignored, so the element keeps its
 * previous text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderListView : ContentView
    {
        public HeaderListView()
        {
            // Must run before any callback touches the named elements, because it assigns them
            // from the XAML.
            InitializeComponent();
        }
        /// <summary>
        /// Registered under the name TitleName, so bindings and styles use the same name as the
        /// wrapper property.
        /// </summary>
        public static BindableProperty TitleProperty =
        BindableProperty.Create("TitleName", typeof(string), typeof(HeaderListView), null, propertyChanged: TitlePropertyChanged);
        
        public static BindableProperty QuaHanProperty =
        BindableProperty.Create("QuaHan", typeof(string), typeof(HeaderListView), null, propertyChanged: QuaHanPropertyChanged);
        
        public static BindableProperty ConHanProperty =
        BindableProperty.Create("ConHan", typeof(string), typeof(HeaderListView), null, propertyChanged: ConHanPropertyChanged);

        public string QuaHan
        {
            get { return (string)GetValue(QuaHanProperty); }
            set { SetValue(QuaHanProperty, value); }
        }
        public string ConHan
        {
            get { return (string)GetValue(ConHanProperty); }
            set { SetValue(ConHanProperty, value); }
        }
        public string TitleName
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Xamarin.Forms calls this only when the stored value changes, so setting the same string
        /// again leaves the text untouched.
        /// </summary>
        private static void QuaHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as HeaderListView;
            if (control != null && newValue != null)
            {
                control.quaHan.Text = newValue.ToString();
            }
        }


        private static void ConHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as HeaderListView;
            if (control != null && newValue != null)
            {
                control.conHan.Text = newValue.ToString();
            }
        }


        /// <summary>
        /// Same pattern as the callbacks above, writing to the title element.
        /// </summary>
        private static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as HeaderListView;
            if (control != null && newValue != null)
            {
                control.title_Name.Text = newValue != null ? newValue.ToString() : null;
            }
        }
    }
}
