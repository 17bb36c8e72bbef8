/*
 * Defines a page, compiled from XAML, that ignores the hardware back button.
 */
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaitingPageView : ContentPage
    {
        public WaitingPageView()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so navigation does not pop this
            // page.
            return true;
        }
    }
}
