/*
 * Code-behind for a compiled XAML page whose handlers only flip the visibility of two named
 * elements, a file list and a file modal.
 */
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanCong : ContentPage
    {

        public PhanCong()
        {
            InitializeComponent();
        }

        private void ShowListGV_Tapped(object sender, EventArgs e)
        {
            // Each tap inverts the current state, so alternate taps show and hide the list.
            lstFileGV.IsVisible = !lstFileGV.IsVisible;
        }

        private void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }

        private void click_Chonfile(object sender, EventArgs e)
        {
            // This toggles, so a second tap also closes the modal.
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }
    }
}
