using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using QLTB.Models;
using QLXayDungModule.Model;
using System.Reactive.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static CarouselView.FormsPlugin.Abstractions.IndicatorsShape;
using MediaFile = Plugin.Media.Abstractions.MediaFile;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachGiayPhepXDView : ContentPage
    {
    }
}
