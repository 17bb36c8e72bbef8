/*
 * Holds the address of the server's combined violation statistics web page for a web view to bind
 * to. The address is built once in the constructor from Url_Web plus a fixed path.
 */
using JalleVia.Commons;
using JalleVia.Models;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.VPTT;
using NugetNavigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.ThongKe
{
    class ThongKeTinhHinhXuLyViewModel:ViewModelBase
    {

        public ThongKeTinhHinhXuLyViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            UrlWebView = App._connectAPI.Url_Web + "/ThongKe/ThongKeViPhamTongHop";
        }

        private string _urlWebView;
        public string UrlWebView
        {
            get => _urlWebView;
            set => SetProperty(ref _urlWebView, value);
        }

    }
}
