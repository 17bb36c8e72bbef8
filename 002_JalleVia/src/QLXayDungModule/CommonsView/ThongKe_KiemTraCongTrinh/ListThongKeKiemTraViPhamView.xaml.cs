using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    /// <summary>
    /// The sites of a unit found building without a permit (KP) or against it (SP) (ListThongKeKiemTraViPhamViewModel).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListThongKeKiemTraViPhamView : ContentPage
    {
        public ListThongKeKiemTraViPhamView()
        {
            InitializeComponent();
        }
    }
}
