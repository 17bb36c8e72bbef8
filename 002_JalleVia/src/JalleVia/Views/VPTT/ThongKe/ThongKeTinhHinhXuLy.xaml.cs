/*
 * Shows a busy indicator during web navigation: the navigating handler shows and starts
 * activityView, and the navigated handler hides and stops it.
 */
using JalleVia.CustomLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeTinhHinhXuLy : ContentPage
    {
        public ThongKeTinhHinhXuLy()
        {
            InitializeComponent();
        }

        void webOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            activityView.IsVisible = true;
            activityView.IsRunningActivity = true;
        }

        /// <summary>
        /// e.Result isn't checked, so a failed load also hides the indicator.
        /// </summary>
        void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            activityView.IsVisible = false;
            activityView.IsRunningActivity = false;
        }
    }
}
