/*
 * Loads a paged list of building-violation results from thongKeXayDungDb.KiemTraViPham_LstSaiPhep
 * and exposes it as DanhSachCongTrinh for a list view. One request object, ParamService, carries
 * the user, unit, date range, search key and page number for every query. Appearing navigation,
 * refresh, update and search all go through InitData, which replaces the list and restarts at page
 * 1. The threshold command then appends later pages through GetData. The other commands guard with
 * IsBusy and navigate to inspection history, the permit detail page, a chat screen or a file
 * viewer.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using QLXayDungModule.Utils;
using Acr.UserDialogs;
using NugetNavigation;
using Xamarin.Forms;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using QLXayDungModule.ContentPages.ThongKe_CapPhepXD;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    internal class DanhSachViPhamSaiPhepViewModel:MainViewModelBase
    {
        #region Params + Fields
        public const string ISKHOICONG_PARAM = "IsKhoiCong";
        /// <summary>
        /// Navigation keys read in OnNavigationAsync; DonVi is optional, while the two date keys
        /// are read without a presence check.
        /// </summary>
        public const string DONVIID_PARAM = "DonVi";
        public const string TUNGAY_PARAM = "TuNgay";
        public const string DENNGAY_PARAM = "DenNgay";

        private ShareXayDung.Interfaces.IThongKeXayDungDb thongKeXayDungDb;
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;
        /// <summary>
        /// Shared request state for every query; a search key stored here stays applied to later
        /// refreshes and page loads until another search replaces it.
        /// </summary>
        private ShareXayDung.Models.KiemTraViPham_Param ParamService;

        /// <summary>
        /// Doubles as the next page number to request: it is reset to 1 on reload, incremented
        /// after each non-empty page, and set to -1 once a page comes back empty or fails.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set
            {
                SetProperty(ref _itemThreshold, value);
            }
        }
        #endregion

        #region Properties

        ObservableCollection<KiemTraViPham_LstSaiPhep_Result> _danhSachCongTrinh;
        public ObservableCollection<KiemTraViPham_LstSaiPhep_Result> DanhSachCongTrinh
        {
            get
            {
                return _danhSachCongTrinh;
            }
            set
            {
                SetProperty(ref _danhSachCongTrinh, value);
            }
        }
        #endregion

        #region Command
        public ICommand ItemThresholdReachedCommand { set; get; }
        public ICommand RefreshCommand { private set; get; }
        public ICommand XemListKiemTraCommand { set; get; }
        public ICommand GoChiTiet { private set; get; }
        public ICommand CapNhatData { private set; get; }
        public ICommand TimKiemCommand { private set; get; }
        public ICommand GoChat { private set; get; }
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                // A new Command is built on every read of this property; IsBusy keeps overlapping
                // taps from opening the viewer twice.
                return new Command<string>(async (url) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url);
                    IsBusy = false;
                });
            }
        }

        #endregion
        public DanhSachViPhamSaiPhepViewModel(INavigationService navigationService,ShareXayDung.Interfaces.IThongKeXayDungDb thongKeXayDungDb, IConfigHttpService configHttpService, IConfigUserDialog configUserDialog, IConfigUtils configUtils, IConfigMedia configMedia, IConfigData configData) : base(navigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;

            // The loading indicator shown here is hidden by InitData's finally block or by
            // Destroy.
            this.configUserDialog.ShowLoading("Đang xử lý", MaskType.None);
            this.thongKeXayDungDb = thongKeXayDungDb;
            // PageSize 10 with PageNum taken from ItemThreshold means page 3 asks for the third
            // block of ten results.
            ParamService = new ShareXayDung.Models.KiemTraViPham_Param
            {
                UserID = this.configData.GetUserID(),
                DonViID = this.configData.GetDonViID().ToString(),
                MaDonVi = this.configData.GetMaDonVi(),
                RoleName = this.configData.GetRoleNameXayDung(),
                PhuongXaID = this.configData.GetPhuongXaID(),
                PageSize = 10 // Phân trang thống kê
            };

            XemListKiemTraCommand = new Command<long>(async (giayphepid) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var parameters = new NavigationParameters();
                parameters.Add("GiayPhepXayDungID", giayphepid);
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), parameters);
                IsBusy = false;

            });
            // Refresh and CapNhatData both rebuild the list from page 1 with the current filters.
            RefreshCommand = new Command(() =>
            {
                InitData();
            });
            ItemThresholdReachedCommand = new Command(async () =>
           {
               await ItemsTresholdReached();
           });
            GoChiTiet = new Command<DanhSachCacThongKe_Model>((obj) =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                NugetNavigation.NavigationParameters parameters = new NugetNavigation.NavigationParameters();
                parameters.Add("objThongTin", obj);

                NavigationService.NavigateToAsync(typeof(QLXayDungModule.ContentPages.ThongKe_CapPhepXD.ChiTietCongTrinhDaCapPhepViewModel), parameters);
                IsBusy = false;
            });
            CapNhatData = new Command(() =>
            {
                InitData();
            });
            // Search only changes KeySearch; the unit and dates set at navigation are kept.
            TimKiemCommand = new Command<string>((key) =>
            {
                ParamService.KeySearch = key;
                InitData();
            });
            // Any exception pauses an attached debugger, and the finally block always hides the
            // dialog and clears IsBusy so the command stays usable.
            GoChat = new Command<DanhSachCacThongKe_Model>(async (obj) =>
            {
                try
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    this.configUserDialog.ShowLoading("Đang xử lý", MaskType.None);
                    await OnNavigationCallChat(configData, configUtils, obj.DiaChi, "6", obj.ID);
                    IsBusy = false;
                }
                catch (Exception e)
                {
                    Debugger.Break();
                }
                finally
                {
                    this.configUserDialog.HideLoading();
                    IsBusy = false;
                }
            });
           
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Filters are reapplied and the list reloaded each time the page appears, not only on
            // first navigation.
            if (navigationType == NavigationType.Appearing)
            {
                if (parameters.ContainsKey(DONVIID_PARAM))
                {
                    ParamService.MaDonViThongKe = parameters[DONVIID_PARAM]?.ToString();
                }

                // The cast succeeds only when the stored value is a DateTime or null; any other
                // type throws here before InitData runs.
                ParamService.TuNgay = (DateTime?)parameters[TUNGAY_PARAM];
                ParamService.DenNgay = (DateTime?)parameters[DENNGAY_PARAM];
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// async void, so all exceptions are caught and logged inside; callers cannot await
        /// completion.
        /// </summary>
        async void InitData()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, MaskType.Gradient);
            try
            {
                // A fresh collection, not Clear, lets an in-flight GetData detect that it belongs
                // to an older load.
                DanhSachCongTrinh = new System.Collections.ObjectModel.ObservableCollection<KiemTraViPham_LstSaiPhep_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachViPhamSaiPhepViewModel), nameof(InitData));
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }
        /// <summary>
        /// IsLoading stops repeated threshold events from requesting the same page twice while one
        /// is pending.
        /// </summary>
        private async Task ItemsTresholdReached()
        {
            if (IsLoading)
                return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }
        async Task<bool> GetData()
        {
            // Keeps the collection that was current when the request started, so results can be
            // matched to the load that asked for them.
            var danhSach = DanhSachCongTrinh;
            try
            {
                ParamService.PageNum = ItemThreshold;
                var lstInfo = await thongKeXayDungDb.KiemTraViPham_LstSaiPhep(ParamService);
                // If InitData swapped the list during the await, as after a search, these results
                // are stale and dropped; the return value only reports whether the new list has
                // items.
                if (danhSach != DanhSachCongTrinh)
                    return DanhSachCongTrinh.Count > 0;
                // Example: page 1 returns 10 items, all are appended, ItemThreshold becomes 2 and
                // true marks the list as having data.
                if (lstInfo?.Count > 0)
                {
                    foreach (var item in lstInfo)
                    {
                        DanhSachCongTrinh.Add(item);
                    }
                    ItemThreshold++;
                    return true;
                }
                ;
            }
            catch (Exception e)
            {
                WriteLogApp.ExceptionLog(e,
              nameof(DanhSachViPhamSaiPhepViewModel), nameof(GetData));
            }
            // An empty page or a caught exception ends paging here unless a newer load has already
            // replaced the list.
            if (danhSach != DanhSachCongTrinh)
                return DanhSachCongTrinh.Count > 0;
            ItemThreshold = -1;
            return false;
        }
        public override void Destroy()
        {
            // Hides any loading dialog still shown by the constructor or a pending load when the
            // page is torn down.
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
