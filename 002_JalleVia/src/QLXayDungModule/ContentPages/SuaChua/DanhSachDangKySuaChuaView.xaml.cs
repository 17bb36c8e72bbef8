/*
 * Supplies the code for a Xamarin.Forms page whose layout is declared in XAML, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.SuaChua
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachDangKySuaChuaView : ContentPage
    {
        public DanhSachDangKySuaChuaView()
        {
            // Builds the XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
