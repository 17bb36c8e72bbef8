using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LichSuCongTrinhView : ContentPage
    {
    }
}
