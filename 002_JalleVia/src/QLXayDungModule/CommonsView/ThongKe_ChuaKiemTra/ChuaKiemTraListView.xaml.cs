using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_ChuaKiemTra
{
    /// <summary>
    /// The permitted sites not yet inspected (ChuaKiemTraListViewModel).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChuaKiemTraListView : ContentPage
    {
        public ChuaKiemTraListView()
        {
            InitializeComponent();
        }
    }
}
