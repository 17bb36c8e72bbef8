using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.DichVuCong
{
    /// <summary>
    /// The approved surveying units (DanhSachDVTKView's second tab); its rows bind to the page's view model.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachDVTK_DaDuyet : ContentView
    {
        public DanhSachDVTK_DaDuyet()
        {
            InitializeComponent();
        }
    }
}
