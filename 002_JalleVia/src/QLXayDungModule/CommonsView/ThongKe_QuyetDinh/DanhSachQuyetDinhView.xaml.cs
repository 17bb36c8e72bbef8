using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    /// <summary>
    /// The penalty decisions issued, or carried out, in a unit (DanhSachQuyetDinhViewModel).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachQuyetDinhView : ContentPage
    {
        public DanhSachQuyetDinhView()
        {
            InitializeComponent();
        }
    }
}
