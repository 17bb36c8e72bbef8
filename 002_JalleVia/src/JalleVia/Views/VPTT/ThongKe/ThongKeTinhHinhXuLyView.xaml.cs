/*
 * Hosts a compiled XAML page whose two web-navigation handlers show and hide a busy indicator, so
 * it is visible only from the start of a navigation until it ends.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.Views.VPTT.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeTinhHinhXuLyView : ContentPage
    {
        public ThongKeTinhHinhXuLyView()
        {
            InitializeComponent();
        }
        private void webOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            activityView.IsVisible = true;
            activityView.IsRunningActivity = true;
        }

        private void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            // Navigated fires whatever the result, so failed or cancelled loads also hide the
            // indicator.
            activityView.IsVisible = false;
            activityView.IsRunningActivity = false;
        }
    }
}
