/*
 * Shows a paged list of construction records fetched through `_thongKe.Get_LstTTCongTrinh`,
 * filtered by one shared `Param_CongTrinh` object. On a Load navigation the filter is filled from
 * navigation parameters and the user's role, then `InitData` clears the list and loads page 1.
 * `LoadingMore` appends further pages, while search and `CapNhatData` reset the list and reload.
 * `ItemThreshold` holds the next page number, and each non-empty page is appended and moves it on
 * by one. Both loaders snapshot `DSThongKe` and drop a response if the collection was replaced
 * while the request was in flight.
 */
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using NugetNavigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using System.Windows;
using System.Linq;
using QLXayDungModule.Utils;
using FileManager;
using MediaManager;
using FFImageLoading;
using QLXayDungModule.ConfigSettings;
using PanCardView;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using Acr.UserDialogs;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    public class ListCTCapPhepViewModel : MainViewModelBase
    {
        /// <summary>
        /// Next page number to request, copied into `contrinh.PageNum` before each fetch. It starts
        /// at 1 and is reset to 1 whenever the list is rebuilt. `GetData` sets it to -1 after an
        /// empty page or an exception.
        /// </summary>
        private int _itemThreshold = 1;
        private IThongKe _thongKe;
        public int ItemThreshold { get => _itemThreshold; set => SetProperty(ref _itemThreshold, value); }
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;
        /// <summary>
        /// Shared filter for every request; search keys and unit values set here persist across
        /// later page loads until overwritten.
        /// </summary>
        private Param_CongTrinh contrinh;
        private ObservableCollection<DanhSachCacThongKe_Model> _dSThongKe;
        public ObservableCollection<DanhSachCacThongKe_Model> DSThongKe { get => _dSThongKe; set => SetProperty(ref _dSThongKe, value); }
        public ICommand RefreshCommand { get; set; }
        public ICommand XemListKiemTraCommand { get; set; }
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                // A new `Command` instance is built on each get, and the `IsBusy` check stops a
                // second tap from opening the viewer twice.
                return new Command<string>(async (string url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }
        public ListCTCapPhepViewModel(INavigationService navigationService,
                                    IThongKe thongKe,
                                    IConfigHttpService configHttpService,
                                    IConfigUserDialog configUserDialog,
                                    IConfigUtils configUtils,
                                    IConfigMedia configMedia,
                                    IConfigData configData) : base(navigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
            // The loading dialog opened here stays up until a loader's `finally` or `Destroy`
            // hides it.
            this.configUserDialog.ShowLoading("Đang xử lý", MaskType.None);
            _thongKe = thongKe;

            // Pages hold 10 items. For example, a first response of 10 items moves `ItemThreshold`
            // from 1 to 2.
            contrinh = new Param_CongTrinh()
            {
                UserID = this.configData.GetUserID(),
                DonViID = this.configData.GetDonViID().ToString(),
                RoleName = this.configData.GetRoleNameXayDung(),
                PageSize = 10,
            };
            DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>();
            XemListKiemTraCommand = new Command<long>(async (long giayphepid) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                var navigationParam = new NavigationParameters();
                navigationParam.Add("GiayPhepXayDungID", giayphepid);
                await this.NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), navigationParam);
                IsBusy = false;
            }); 
            RefreshCommand = new Command(() =>
            {
                InitData();
            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Load)
            {
                // Roles containing "TP" or "SN" filter by the unit code passed in. Other roles use
                // their own unit code and treat the "DonVi" parameter as a numeric ward ID, so a
                // non-numeric value makes `Convert.ToInt32` throw.
                if (configData.GetRoleNameXayDung().Contains("TP") || configData.GetRoleNameXayDung().Contains("SN"))
                    contrinh.MaDonVi = parameters["DonVi"].ToString();
                else
                {
                    contrinh.MaDonVi = this.configData.GetMaDonVi();
                    contrinh.PhuongXaID = Convert.ToInt32(parameters["DonVi"].ToString());
                }
                // The direct cast throws if "IsCapPhep" is missing or is not a boxed bool.
                contrinh.IsCapPhep = (bool)parameters["IsCapPhep"];
                // `InitData` is async void, so it returns at its first await and `IsPhanTrang` is
                // set before the first page arrives.
                InitData();
                IsPhanTrang = true;
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private async void Get_GetData_QD()
        {
            try
            {
                IsLoadingInit = true;
                contrinh.PageNum = ItemThreshold;
                // Snapshot of the current collection. A search or refresh that swaps `DSThongKe`
                // during the await makes this response stale, so it is discarded.
                var danhSach = DSThongKe;
                var listRequest = await _thongKe.Get_LstTTCongTrinh(contrinh);
                if (danhSach != DSThongKe)
                    return;
                if (listRequest?.Count > 0)
                {
                    foreach (var p in listRequest)
                    {
                        DSThongKe.Add(p);
                    }
                    // Only a non-empty page advances the page number, so an empty reply keeps the
                    // same page for any retry.
                    ItemThreshold++;
                }
                else IsPhanTrang = false;
                if (DSThongKe?.Count > 0)
                    IsHaveData = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (DSThongKe?.Count > 0)
                    IsHaveData = true;
                IsLoadingInit = false;
                // Hides the dialog shown by the search or update command that started this load.
                configUserDialog.HideLoading();
            }
        }
        /// <summary>
        /// `ItemsTresholdReached` is started without being awaited; its own `IsLoading` flag keeps
        /// concurrent loads out.
        /// </summary>
        public Command LoadingMore => new Command(() => { ItemsTresholdReached(); });
        public Command GoChat => new Command<DanhSachCacThongKe_Model>(async (obj) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                configUserDialog.ShowLoading("Đang xử lý", MaskType.None);
                await OnNavigationCallChat(configData, configUtils, obj.DiaChi, "6", obj.ID);
                // `IsBusy` is cleared here and again in `finally`, so an exception from the chat
                // navigation cannot leave the page locked.
                IsBusy = false;
            }
            catch (Exception)
            {
            }
            finally
            {
                configUserDialog.HideLoading();
                IsBusy = false;
            }
        });
        public Command GoChiTiet => new Command<DanhSachCacThongKe_Model>(async (DanhSachCacThongKe_Model obj) =>
        {        
            if (IsBusy) return;
            IsBusy = true;
            var navigationParam = new NavigationParameters();
            navigationParam.Add("objThongTin", obj);
            IsBusy = false;
        });
        public Command XemFileGiayPhep => new Command<string>(async (string obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(obj, false);
            IsBusy = false;
        });
        public Command CapNhatData => new Command(() =>
        {
            configUserDialog.ShowLoading("Đang xử lý", MaskType.None);
            // A new collection is assigned instead of clearing the old one, which makes any
            // in-flight response see a different reference and skip its append.
            DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>();
            ItemThreshold = 1;
            Get_GetData_QD();
        });
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((string key) =>
                {
                    configUserDialog.ShowLoading("Đang xử lý", MaskType.None);
                    // The key stays in `contrinh`, so later pages loaded by `LoadingMore` keep the
                    // same search filter.
                    contrinh.KeySearch = key;
                    ItemThreshold = 1;
                    DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>();
                    Get_GetData_QD();
                });
            }
        }
        async void InitData()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, MaskType.Gradient);
            try
            {
                DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>();
                ItemThreshold = 1;
                // `IsHaveData` becomes true only when the first page returned items; failures are
                // logged and leave it unchanged.
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(ListCTCapPhepViewModel), nameof(InitData));
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }

        async Task ItemsTresholdReached()
        {
            // `IsLoading` stops overlapping page fetches when the threshold is reached several
            // times in a row.
            if (IsLoading) return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }
        async Task<bool> GetData()
        {
            try
            {
                contrinh.PageNum = ItemThreshold;
                var danhSach = DSThongKe;
                var listRequest = await _thongKe.Get_LstTTCongTrinh(contrinh);
                // A stale response leaves the list untouched and reports whether the current list
                // already has items.
                if (danhSach != DSThongKe)
                    return DSThongKe.Count > 0;
                if (listRequest?.Count > 0)
                {
                    foreach (var p in listRequest)
                    {
                        DSThongKe.Add(p);
                    };
                    ItemThreshold++;
                    // For example, page 2 returning items appends them and moves `ItemThreshold`
                    // to 3.
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachGiayPhepXDViewModel", nameof(GetData));
            }
            // Reached after an empty page or a caught exception; the -1 is then sent as `PageNum`
            // on the next load-more call.
            ItemThreshold = -1;
            return false;
        }

        public override void Destroy()
        {
            // Closing the page mid-load would otherwise leave the loading dialog on screen, since
            // the pending loader's `finally` may not have run yet.
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
