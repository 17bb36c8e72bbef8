/*
 * Popup page for a single media file. The constructor builds the XAML layout and then binds it to
 * a new ImageAlfrescoPopupViewModel.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NugetNavigation;
using Acr.UserDialogs;
using QLXayDungModule.ConfigSettings;
using JalleVia.Extensions;
using QLXayDungModule.Utils;
using JalleVia.Dependencys;
using QLXayDungModule.Models;
using Xamarin.Forms.PinchZoomImage;
using Xamarin.Forms.Maps;

namespace QLXayDungModule.ContentPages.PopupPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageAlfrescoPopup : PopupPage
    {
        public ImageAlfrescoPopup(INavigationService navigationService, string url = null, bool islocal = false)
        {
            InitializeComponent();
            // The view model starts loading the file itself, so bindings fill in after the popup
            // is created.
            BindingContext = new ImageAlfrescoPopupViewModel(navigationService, url, islocal);
        }
    }
}
