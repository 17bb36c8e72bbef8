/*
 * Code-behind for a Xamarin.Forms page that builds its XAML layout, and whose switch shows or
 * hides the tknc element.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachXuLyPAHSView : ContentPage
    {
        public DanhSachXuLyPAHSView()
        {
            InitializeComponent();
        }

        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            // The cast assumes the handler is only wired to a Switch, since any other sender
            // throws InvalidCastException.
            var Tglsender = (Switch)sender;
            Task.Delay(300);
            // Visibility follows the switch: on shows tknc, off hides it.
            tknc.IsVisible = Tglsender.IsToggled;
        }
    }
}
