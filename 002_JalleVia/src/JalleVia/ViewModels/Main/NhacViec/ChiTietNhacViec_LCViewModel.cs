/*
 * Detail page model for one reminder: it takes the CalendarEvent passed under the "ItemNV"
 * navigation key and exposes it through ItemNV for the page to bind to.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Dependencys;
using JalleVia.Models.Main;
using FFImageLoading.Transformations;
using Microsoft.AppCenter.Crashes;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.NhacViec
{
    public class ChiTietNhacViec_LCViewModel : ViewModelBase
    {
        public ChiTietNhacViec_LCViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
         : base(navigationService, common, appSettings)
        {



        }

        private CalendarEvent _itemNV;
        public CalendarEvent ItemNV
        {
            get => _itemNV;
            set
            {
                SetProperty(ref _itemNV, value);
            }

        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // DSNhacViec_LCViewModel's XemThemCommand_Local sends the tapped event under this key.
            // If the key is missing, ItemNV keeps its current value.
            if (parameters.ContainsKey("ItemNV"))
            {
                ItemNV = (CalendarEvent)parameters["ItemNV"];




            }

        }
    }
}
