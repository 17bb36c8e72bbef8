/*
 * Code-behind for a Xamarin.Forms content page whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.NhacViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachNhacViecXLView : ContentPage
    {
        public DanhSachNhacViecXLView()
        {
            // Loads the XAML-defined controls; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
