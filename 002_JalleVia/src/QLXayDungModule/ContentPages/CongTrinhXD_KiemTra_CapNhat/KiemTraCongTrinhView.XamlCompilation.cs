using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KiemTraCongTrinhView : ContentPage
    {
    }
}
