/*
 * Code-behind for a Xamarin.Forms page whose event handlers only change visibility: a switch shows
 * or hides the tknc panel, and two tap handlers show and hide the modal element.
 */
using JalleVia.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace JalleVia.Views.VPTT.XuLy
{
    public partial class DanhSachXuLyView : ContentPage
    {
        public DanhSachXuLyView()
        {
            InitializeComponent();
           
        }
        void TKNC_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            var x = sender as Switch;
            Task.Delay(300);
            // The sender must be a Switch, or x is null here; the panel follows the switch's
            // current state.
            this.tknc.IsVisible = x.IsToggled;
        }


        void OpenModal_Tapped(System.Object sender, System.EventArgs e)
        {
            modal.IsVisible = true;
        }

        void CloseModal_Tapped(System.Object sender, System.EventArgs e)
        {
            modal.IsVisible = false;
        }
    }
}
