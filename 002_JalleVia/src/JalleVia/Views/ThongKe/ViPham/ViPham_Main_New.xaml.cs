/*
 * A Xamarin.Forms page that only loads its XAML layout when constructed.
 */
using JalleVia.ViewModels.ThongKe.ViPham;
using Xamarin.Forms;

namespace JalleVia.Views.ThongKe.ViPham
{
    public partial class ViPham_Main_New : ContentPage
    {

        public ViPham_Main_New()
        {
            // Builds the XAML-declared elements, so named controls stay null until this runs.
            InitializeComponent();
        }


    }
}
