/*
 * Code-behind for a Xamarin.Forms page whose two handlers control mdl_taptin's visibility; one
 * always hides it, the other toggles it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThemGiaoViecView : ContentPage
    {
        public ThemGiaoViecView()
        {
            InitializeComponent();
        }


        private void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }
        private void click_Chonfile(object sender, EventArgs e)
        {
            // Flips the current state, so a second click closes what the first opened.
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }
    }
}
