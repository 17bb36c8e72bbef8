/*
 * Page code-behind that shows or collapses a media list row and opens or closes a modal in
 * response to MessagingCenter messages, button clicks and taps.
 */
using System;
using JalleVia.CustomLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapBienBan : ContentPage
    {
        public LapBienBan()
        {
            InitializeComponent();
            // These handlers fire only for messages sent with a string sender, which arrives as
            // the lambda argument and goes unused.
            MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", (loai) =>
            {
                // Fixes the row at 80 units while the list shows; NullMedia reverts it to Auto.
                r_hinhanh.Height = 80;
                listmedia.IsVisible = true;
            });
            MessagingCenter.Subscribe<string>(this, "NullMedia", (loai) =>
            {
                listmedia.IsVisible = false;
                r_hinhanh.Height = GridLength.Auto;
            });
            // Closes the modal exactly as CloseModal_Tapped does.
            MessagingCenter.Subscribe<string>(this, "HuyBB", (huy) =>
            {
                modalhuybb.IsVisible = false;
                DependencyService.Get<Interfaces.IHideKeyboard>().OnHide(true);
            });
        }

        private void HuyBB_Clicked(object sender, EventArgs e)
        {
            modalhuybb.IsVisible = true;
        }

        private void CloseModal_Tapped(object sender, EventArgs e)
        {
            modalhuybb.IsVisible = false;
            DependencyService.Get<Interfaces.IHideKeyboard>().OnHide(true);
        }
    }
}
