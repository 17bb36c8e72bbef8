/*
 * A dashboard tile view with five string bindable properties whose changes are copied into named
 * elements of its compiled XAML layout. Each property's static change callback casts the bindable
 * back to this view and writes the new value into one element. SoTongText and QuaHanText go to the
 * spans spanTong and spanQuaHan, TenModuleText to lblTenModule and IconSource to imgModule.
 * IsVisibleTong instead hides lblSoTong and changes the image margin.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrameDashboard_MainView : ContentView
    {
        /// <summary>
        /// All five properties default to an empty string and bind one way. Xamarin.Forms runs a
        /// change callback only when the new value differs from the current one, so assigning an
        /// empty string to a fresh view does not run it.
        /// </summary>
        public static readonly BindableProperty IsVisibleTongProperty = BindableProperty.Create("IsVisibleTong", typeof(string), typeof(FrameDashboard_MainView), "", BindingMode.OneWay, null, IsVisibleTongPropertyChanged, null, null, null);
        public static readonly BindableProperty SoTongTextProperty = BindableProperty.Create("SoTongText", typeof(string), typeof(FrameDashboard_MainView), "", BindingMode.OneWay, null, SoTongTextPropertyChanged, null, null, null);
        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create("IconSource", typeof(string), typeof(FrameDashboard_MainView), "", BindingMode.OneWay, null, IconSourcePropertyChanged, null, null, null);
        public static readonly BindableProperty QuaHanTextProperty = BindableProperty.Create("QuaHanText", typeof(string), typeof(FrameDashboard_MainView), "", BindingMode.OneWay, null, QuaHanTextPropertyChanged, null, null, null);
        public static readonly BindableProperty TenModuleTextProperty = BindableProperty.Create("TenModuleText", typeof(string), typeof(FrameDashboard_MainView), "", BindingMode.OneWay, null, TenModuleTextPropertyChanged, null, null, null);
        public FrameDashboard_MainView()
        {
            // Creates the XAML elements that the change callbacks write to, so a callback can
            // reach them only after this has run.
            InitializeComponent();
        }


        private static void IsVisibleTongPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The cast fails for a bindable that is not this view, and the check below then skips
            // the update.
            var _FrameDashboard_MainView = bindable as FrameDashboard_MainView;
            if (_FrameDashboard_MainView != null)
            {
                // Any non-empty string, even "false", hides lblSoTong and sets the image margin to
                // 20 above and 5 below. There is no else branch, so a later null or empty value
                // leaves the label hidden and the margin unchanged.
                if (newValue != null && !string.IsNullOrEmpty((string)newValue))
                {
                    _FrameDashboard_MainView.lblSoTong.IsVisible = false;
                    _FrameDashboard_MainView.imgModule.Margin = new Thickness(0, 20, 0, 5);
                }
            }
        }

        /// <summary>
        /// Carries a flag in a string; only empty versus non-empty affects the layout.
        /// </summary>
        public string IsVisibleTong
        {
            set
            {
                SetValue(IsVisibleTongProperty, value);
            }
            get
            {
                return (string)GetValue(IsVisibleTongProperty);
            }
        }

        public string SoTongText
        {
            set
            {
                SetValue(SoTongTextProperty, value);
            }
            get
            {
                return (string)GetValue(SoTongTextProperty);
            }
        }
        private static void SoTongTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _FrameDashboard_MainView = bindable as FrameDashboard_MainView;
            if (_FrameDashboard_MainView != null)
            {
                // A null value is skipped, so the span keeps its previous text instead of being
                // cleared.
                if (newValue != null)
                {
                    _FrameDashboard_MainView.spanTong.Text = (string)newValue;
                }
            }
        }

        public string IconSource
        {
            set
            {
                SetValue(IconSourceProperty, value);
            }
            get
            {
                return (string)GetValue(IconSourceProperty);
            }
        }
        private static void IconSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _FrameDashboard_MainView = bindable as FrameDashboard_MainView;
            if (_FrameDashboard_MainView != null)
            {
                if (newValue != null)
                {
                    // The string becomes an ImageSource through Xamarin.Forms' implicit
                    // conversion, which accepts either a file name or an absolute URI.
                    _FrameDashboard_MainView.imgModule.Source = (string)newValue;
                }
            }
        }
        public string QuaHanText
        {
            set
            {
                SetValue(QuaHanTextProperty, value);
            }
            get
            {
                return (string)GetValue(QuaHanTextProperty);
            }
        }
        private static void QuaHanTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _FrameDashboard_MainView = bindable as FrameDashboard_MainView;
            if (_FrameDashboard_MainView != null)
            {
                // As with the other text properties, null leaves the earlier span text in place.
                if (newValue != null)
                {
                    _FrameDashboard_MainView.spanQuaHan.Text = (string)newValue;
                }
            }
        }

        public string TenModuleText
        {
            set
            {
                SetValue(TenModuleTextProperty, value);
            }
            get
            {
                return (string)GetValue(TenModuleTextProperty);
            }
        }
        private static void TenModuleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _FrameDashboard_MainView = bindable as FrameDashboard_MainView;
            if (_FrameDashboard_MainView != null)
            {
                // Null is ignored here too, so lblTenModule keeps the last non-null name it was
                // given.
                if (newValue != null)
                {
                    _FrameDashboard_MainView.lblTenModule.Text = (string)newValue;
                }
            }
        }


    }
}
