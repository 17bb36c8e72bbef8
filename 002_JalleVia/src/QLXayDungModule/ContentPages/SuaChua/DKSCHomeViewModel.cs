/*
 * Supplies a menu screen with a bindable list of three fixed entries, and a command that opens the
 * view model type stored on the chosen entry. The constructor fills the list once, so the
 * collection is set before any binding reads it. Each execution of the command passes an empty
 * NavigationParameters to the navigation service.
 */
using JalleVia.Models.VPTT;
using NugetNavigation;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.SuaChua
{
    class DKSCHomeViewModel : ViewModelBase
    {
        ObservableCollection<ListChucNangVPTT> _chucNangViPtt;
        public ObservableCollection<ListChucNangVPTT> ChucNangViPtt
        {
            get
            {
                return _chucNangViPtt;
            }
            set
            {
                SetProperty(ref _chucNangViPtt, value, "ChucNangViPtt");
            }
        }
        public Command SelectChucNangCommand
        {
            get
            {
                // A new Command is built on every read of this getter, so the command keeps no
                // state between reads.
                return new Command<ListChucNangVPTT>(async(ListChucNangVPTT obj) => 
                {
                    var para = new NavigationParameters();
                    // The page opened is decided by the tapped entry's Navigation type; a null
                    // argument would throw here.
                    await NavigationService.NavigateToAsync(obj.Navigation, para);
                });
            }
        }

        public DKSCHomeViewModel(INavigationService navigationService) : base(navigationService)
        {
            ListChucNang();
        }
        /// <summary>
        /// Only forwards to the base class; nothing is read from the incoming parameters.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            return base.OnNavigationAsync(parameters, navigationType);
        }

        void ListChucNang()
        {
            // The list is assigned through the property setter, so it goes through SetProperty.
            // The two entries with ID 1 share a glyph but open different list view models.
            ChucNangViPtt = new ObservableCollection<ListChucNangVPTT>
            {
                new ListChucNangVPTT
                {
                    ID = 1,
                    UrlImage = "\ue895",
                    Ten = "Thẩm định đăng ký sửa chữa",
                    Detail = "Danh sách đăng ký sửa chữa cần thẩm định",
                    Navigation = typeof(DanhSachThamDinhViewModel),
                },
                new ListChucNangVPTT
                {
                    ID = 1,
                    UrlImage = "\ue895",
                    Ten = "Duyệt đăng ký sửa chữa",
                    Detail = "Danh sách đăng ký sửa chữa cần duyệt",
                    Navigation = typeof(DanhSachDuyetViewModel),
                },
                new ListChucNangVPTT
                {
                    ID = 2,
                    UrlImage = "\ue002",
                    Ten = "Tra cứu",
                    Detail = "Tra cứu các đăng ký sửa chữa",
                    Navigation = typeof(DanhSachDangKySuaChuaViewModel),
                },
            };
        }
    }
}
