using System;
using JalleVia.Models;
using JalleVia.ViewModels.GiaoViec;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaoCaoView : ContentPage
    {
        public BaoCaoView()
        {
            InitializeComponent();
        }
        void ShowListGV_Tapped(object sender, EventArgs e)
        {
            // Each tap flips visibility, alternating show and hide.
            lstFileGV.IsVisible = !lstFileGV.IsVisible;
        }
        void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }
        void click_Chonfile(object sender, EventArgs e)
        {
            // Toggles, so a second tap closes the file dialog; the hide handler above only ever
            // closes it.
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }
    }
}
