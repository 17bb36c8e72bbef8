/*
 * Code-behind for the dashboard page, which builds its XAML-defined content and hooks a handler to
 * run each time the page appears.
 */
using JalleVia.Models.Main.DashBoard;
using JalleVia.Service.Common;
using JalleVia.Services.Main;
using JalleVia.ViewModels.Main;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
        public DashBoard()
        {
            InitializeComponent();

            // Page_Appearing runs on every appearance of the page, not only the first.
            this.Appearing += Page_Appearing;
        }

        /// <summary>
        /// Page_Appearing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Page_Appearing(object sender, EventArgs e)
        {
            try
            {
               
            }
            catch (Exception ex)
            {
                // Any exception is reported in an alert showing its stack trace, with the constant
                // close-button text.
                await App.Current.MainPage.DisplayAlert("Thông báo", ex.StackTrace, Constants.Dialog.TEXT_CLOSE);
            }
        }
    }
}
