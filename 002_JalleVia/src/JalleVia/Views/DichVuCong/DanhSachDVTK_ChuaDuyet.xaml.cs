using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.DichVuCong
{
    /// <summary>
    /// The waiting surveying units (DanhSachDVTKView's first tab); its rows bind to the page's view model.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachDVTK_ChuaDuyet : ContentView
    {
        public DanhSachDVTK_ChuaDuyet()
        {
            InitializeComponent();
        }
    }
}
