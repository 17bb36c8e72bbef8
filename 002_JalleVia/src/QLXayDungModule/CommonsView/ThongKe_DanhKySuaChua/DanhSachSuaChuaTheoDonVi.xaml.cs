/*
 * Xamarin.Forms view whose layout comes from its XAML markup, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_DanhKySuaChua
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachSuaChuaTheoDonVi : ContentView
    {
        public DanhSachSuaChuaTheoDonVi()
        {
            // Builds the XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
