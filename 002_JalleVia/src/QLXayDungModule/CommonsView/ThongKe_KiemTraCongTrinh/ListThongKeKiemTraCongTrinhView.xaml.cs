using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    /// <summary>
    /// The sites of a unit that were inspected (ListThongKeKiemTraCongTrinhViewModel).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListThongKeKiemTraCongTrinhView : ContentPage
    {
        public ListThongKeKiemTraCongTrinhView()
        {
            InitializeComponent();
        }
    }
}
