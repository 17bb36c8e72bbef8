/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.DichVuCong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachDVTK : ContentPage
    {
        public DanhSachDVTK()
        {
            // Builds the controls declared in the XAML; named elements are unset before this runs.
            InitializeComponent();
        }
    }
}
