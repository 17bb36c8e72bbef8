/*
 * A Xamarin.Forms page whose tap and click handlers show or hide a file list and a file modal by
 * flipping the controls' IsVisible flags, with no other state.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanCongView : ContentPage
    {
        public PhanCongView()
        {
            InitializeComponent();
        }

        void ShowListGV_Tapped(System.Object sender, System.EventArgs e)
        {
            // Each tap toggles the list's visibility.
            lstFileGV.IsVisible = !lstFileGV.IsVisible;
        }

        void click_HideModalFile(System.Object sender, System.EventArgs e)
        {
            // Always hides, whatever its current state.
            mdl_taptin.IsVisible = false;
        }

        void click_Chonfile(System.Object sender, System.EventArgs e)
        {
            // Toggles, so a second click closes the modal.
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }
    }
}
