/*
 * Code-behind for a Xamarin.Forms page whose XAML-defined ModalRight panel is toggled by the
 * option-menu handler, hidden by the close handler, and reset on each appearance.
 */
using System;
using JalleVia.Models;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatLichSu : ContentPage
    {
        public ChatLichSu()
        {
            InitializeComponent();
        }

        private void GoOptionMenu(object sender, EventArgs e)
        {
            ModalRight.IsVisible = !ModalRight.IsVisible;
        }

        private void ClosedModal(object sender, EventArgs e)
        {
            ModalRight.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            // Hides a panel left open on an earlier visit before the page shows again.
            ModalRight.IsVisible = false;
            base.OnAppearing();
        }
    }
}
