/*
 * Code-behind for a Xamarin.Forms content page that does nothing beyond loading its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapBienBanPhanHoi : ContentPage
    {
        public LapBienBanPhanHoi()
        {
            InitializeComponent();
        }
    }
}
