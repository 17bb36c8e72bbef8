/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; it adds no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeHoSoDaXuLyTheoPhongBanView : ContentPage
    {
        public ThongKeHoSoDaXuLyTheoPhongBanView()
        {
            // Builds the controls declared in the XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
