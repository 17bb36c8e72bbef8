/*
 * Code-behind for the dashboard page. It caches the bound view model when the page appears and
 * forwards a tap to that model's command, then resizes the enclosing list cell. It also intercepts
 * the back button to confirm before closing the app through a platform service.
 */
using JalleVia.Dependencys;
using JalleVia.ViewModels.Main;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
        DashBoardViewModel vm;
        public DashBoard()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cast gives null for any other binding context, so the tap handler uses
            // null-conditional calls.
            vm = BindingContext as DashBoardViewModel;



        }
        /// <summary>
        /// Hiển thị thêm các ĐGHL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void XemThemdghl_Tapped(object sender, EventArgs e)
        {
            // After the command runs, the Frame's fifth ancestor is resized only if it is a
            // ViewCell; any other visual-tree depth silently skips the resize.
            vm?.XemThemDGHLCommand?.Execute(null);
            ((sender as Frame)?.Parent?.Parent?.Parent?.Parent?.Parent as ViewCell)?.ForceUpdateSize();
        }

        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await DisplayAlert("Thông báo", "Bạn có muốn thoát ứng dụng ?", "Đồng ý", "Đóng");
                if (result)
                {
                    var closer = DependencyService.Get<ICloseApplication>();
                    if (closer != null)
                        closer.CloseApp();
                }
            });

            // Returning true cancels the default back navigation. The dialog runs afterwards, and
            // the app closes only if the user accepts and a close service is registered.
            return true;
        }
    }
}
