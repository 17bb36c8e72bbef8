/*
 * Code-behind for a dashboard page that sets item templates on three bindable layouts and asks
 * before closing the app on back press.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace JalleVia.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dashboard_MainView : ContentPage
    {
        public Dashboard_MainView()
        {
            // This must run first, since it creates the named layouts used below.
            InitializeComponent();
            BindableLayout.SetItemTemplate(listIso, new DataTemplate(LoadIsoItemTemplate));
            BindableLayout.SetItemTemplate(listChiTieu, new DataTemplate(LoadDataTemplate));
            BindableLayout.SetItemTemplate(csel_nhacviec, CreateReminderItemTemplate());




        }
        /// <summary>
        /// xử lý lệnh thêm nhắc việc
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void themNhacViec_Clicked(Object sender, EventArgs e)
        {
            // Shrinks the button to 95% over 50 ms, then restores it, as a press effect.
            await this.btnThemNhacViec.ScaleTo(0.95, 50, Easing.CubicOut);
            await this.btnThemNhacViec.ScaleTo(1, 50, Easing.CubicIn);
            
        }

        protected override bool OnBackButtonPressed()
        {
            // The dialog runs in a callback because this override must return its bool
            // synchronously.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await DisplayAlert("Thông báo", "Bạn có muốn thoát ứng dụng ?", "Đồng ý", "Đóng");
                if (answer == true)
                {
                    var closer = DependencyService.Get<JalleVia.Interfaces.ICloseApplication>();
                    // If no platform implementation is registered, closer is null and the app
                    // stays open.
                    closer?.CloseApp();
                }
            });
            // Returning true consumes the back press.
            return true;
        }
    }
}
