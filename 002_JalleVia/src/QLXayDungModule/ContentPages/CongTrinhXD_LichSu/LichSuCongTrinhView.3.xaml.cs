using Newtonsoft.Json;
using QLXayDungModule.CommonsView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LichSuCongTrinhView : ContentPage
    {
    }
}
