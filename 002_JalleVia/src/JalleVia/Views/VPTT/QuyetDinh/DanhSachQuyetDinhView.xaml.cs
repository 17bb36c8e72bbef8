/*
 * Code-behind for a Xamarin.Forms page whose handlers only flip visibility: a switch shows or
 * hides the tknc element, and tap handlers open and close the modal element.
 */
using JalleVia.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachQuyetDinhView : ContentPage
    {
        public DanhSachQuyetDinhView()
        {
            InitializeComponent();
        }

        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            // The direct cast throws if this handler is wired to anything but a Switch.
            var swith = (Switch)sender;
            tknc.IsVisible = swith.IsToggled;
        }

        private void OpenModal_Tapped(object sender, EventArgs e)
        {
            modal.IsVisible = true;
        }
        private void CloseModal_Tapped(object sender, EventArgs e)
        {
            // Only hides the modal, so it keeps any state it held and shows it again when
            // reopened.
            modal.IsVisible = false;
        }
    }
}
