/*
 * Wraps an activity indicator in a reusable view with a two-way bindable IsRunningActivity flag,
 * default false, whose setter stores the value and starts or stops the indicator named activity.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityView : ContentView
    {
        public static readonly BindableProperty IsRunningActivityProperty =
    BindableProperty.Create("IsRunningActivity", typeof(bool), typeof(ActivityView), false, BindingMode.TwoWay);

        public bool IsRunningActivity
        {
            get { return (bool)GetValue(IsRunningActivityProperty); }
            set
            {
                SetValue(IsRunningActivityProperty, value);
                activity.IsRunning = value;
            }
        }
        public ActivityView()
        {
            // Builds the XAML children, including activity, before any property can use it.
            InitializeComponent();
        }
    }
}
