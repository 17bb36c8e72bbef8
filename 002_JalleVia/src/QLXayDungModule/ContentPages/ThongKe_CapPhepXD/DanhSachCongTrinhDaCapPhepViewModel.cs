/*
 * Loads a paged list of CongTrinhDaCapPhep_Result rows from IThongKeXayDungDb into
 * DanhSachCongTrinh and offers commands that navigate to detail, history, chat and file views.
 * OnNavigationAsync copies the navigation filters into ParamService and calls InitData, which
 * replaces the collection and loads the first page. Later pages come from
 * ItemThresholdReachedCommand through GetData, which uses ItemThreshold as the next page number.
 * Each load keeps the collection instance it started with and compares it afterwards, so results
 * from a superseded load are dropped.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    public class DanhSachCongTrinhDaCapPhepViewModel : MainViewModelBase
    {
        /// <summary>
        /// Navigation parameter keys. IsKhoiCong and IsKiemTra are read without a ContainsKey check
        /// and unboxed straight to bool, so the caller must pass bools under them. TuNgay and
        /// DenNgay are cast to DateTime?, so they may hold null.
        /// </summary>
        public const string ISKHOICONG_PARAM = "IsKhoiCong";
        public const string ISKIEMTRA_PARAM = "IsKiemTra";
        public const string ISVIPHAM_PARAM = "IsViPham";
        public const string DONVIID_PARAM = "DonVi";
        public const string TUNGAY_PARAM = "TuNgay";
        public const string DENNGAY_PARAM = "DenNgay";

        private readonly IThongKeXayDungDb thongKeXayDungDb;
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;
        /// <summary>
        /// Shared filter and paging state sent with every query. InitData, GetData and
        /// TimKiemCommand all change it, and PageSize is fixed at 10 rows per page.
        /// </summary>
        private CongTrinhDaCapPhep_Param ParamService;
        /// <summary>
        /// Selects the query GetData runs: true uses the inspection/violation list, false uses the
        /// list filtered by permit and construction start.
        /// </summary>
        private bool isKiemTra;
        private ObservableCollection<CongTrinhDaCapPhep_Result> _danhSachCongTrinh;
        /// <summary>
        /// Holds the next page number. InitData resets it to 1, each non-empty page increments it,
        /// and an empty or failed page sets it to -1.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            set { SetProperty(ref _itemThreshold, value); }
            get { return _itemThreshold; }
        }
        public ObservableCollection<CongTrinhDaCapPhep_Result> DanhSachCongTrinh
        {
            set { SetProperty(ref _danhSachCongTrinh, value); }
            get { return _danhSachCongTrinh; }
        }
        public ICommand ItemThresholdReachedCommand { get; set; }
        public ICommand RefreshCommand { private set; get; }
        public ICommand XemListKiemTraCommand { set; get; }
        public ICommand GoChiTiet { private set; get; }
        public ICommand CapNhatData { private set; get; }
        public ICommand TimKiemCommand { private set; get; }
        public ICommand GoChat { private set; get; }
        /// <summary>
        /// Builds a new Command on every get. The IsBusy guard ignores taps while another busy
        /// action runs, and false is passed as the second argument of the file-viewer call.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    await OnNavigationFileViewerAlfresco(url, false);

                    IsBusy = false;
                });
            }
        }
        public DanhSachCongTrinhDaCapPhepViewModel(INavigationService navigationService,
                                                    IThongKeXayDungDb thongKeXayDungDb,
                                                    IConfigHttpService configHttpService,
                                                    IConfigUserDialog configUserDialog,
                                                    IConfigUtils configUtils,
                                                    IConfigMedia configMedia,
                                                    IConfigData configData)
            : base(navigationService)
        {
            this.thongKeXayDungDb = thongKeXayDungDb;
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
            // Takes the user, unit and role values from configData once, at construction, so they
            // do not change for the life of this view model.
            ParamService = new CongTrinhDaCapPhep_Param
            {
                UserID = this.configData.GetUserID(),
                DonViID = this.configData.GetDonViID().ToString(),
                MaDonVi = this.configData.GetMaDonVi(),
                RoleName = this.configData.GetRoleNameXayDung(),
                PhuongXaID = this.configData.GetPhuongXaID(),
                PageSize = 10
            };
            // Opens the inspection history for the tapped permit id under the key
            // GiayPhepXayDungID and keeps IsBusy set until that navigation completes.
            XemListKiemTraCommand = new Command<long>(async (giayphepid) =>
            {
                if (IsBusy) return;
                IsBusy = true;

                INavigationParameters parametter = new NavigationParameters();
                parametter.Add("GiayPhepXayDungID", giayphepid);
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), parametter);

                IsBusy = false;
            });
            RefreshCommand = new Command(() =>
            {
                InitData();
            });

            ItemThresholdReachedCommand = new Command(async () =>
            {
                await ItemsTresholdReached();
            });

            // The navigation call is not awaited, so IsBusy is cleared as soon as navigation
            // starts and the guard only blocks re-entry during this synchronous part.
            GoChiTiet = new Command<DanhSachCacThongKe_Model>((obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;

                var parametter = new NavigationParameters();
                parametter.Add("objThongTin", obj);
                NavigationService.NavigateToAsync(typeof(ChiTietCongTrinhDaCapPhepViewModel), parametter);

                IsBusy = false;
            });

            CapNhatData = new Command(() => InitData());
            // The search key stays in ParamService, so later pages and refreshes keep filtering by
            // it until another search replaces it. The list reloads from page 1.
            TimKiemCommand = new Command<string>((key) =>
            {
                ParamService.KeySearch = key;
                InitData();
            });
            // Exceptions are swallowed and clear IsBusy. The finally block hides the loading
            // dialog on every path, including the early return when busy.
            GoChat = new Command<DanhSachCacThongKe_Model>(async (obj) =>
            {
                try
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    configUserDialog.ShowLoading("Đang xử lý", MaskType.Black);

                    await OnNavigationCallChat(configData, configUtils, obj.DiaChi, "6", obj.ID);

                    IsBusy = false;
                }
                catch (Exception)
                {
                    configUserDialog.HideLoading();
                    IsBusy = false;
                }
                finally
                {
                    configUserDialog.HideLoading();
                }
            });
        }
        /// <summary>
        /// Only the Add navigation type reads parameters and loads data, so returning to this page
        /// does not reload or reset the list.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Add)
            {
                if (parameters.ContainsKey(DONVIID_PARAM))
                    ParamService.MaDonViThongKe = parameters[DONVIID_PARAM]?.ToString();
                ParamService.IsKhoiCong = (bool)parameters[ISKHOICONG_PARAM];
                if (parameters.ContainsKey(ISVIPHAM_PARAM))
                    ParamService.IsViPham = (bool)parameters[ISVIPHAM_PARAM];
                isKiemTra = (bool)parameters[ISKIEMTRA_PARAM];
                ParamService.TuNgay = (DateTime?)parameters[TUNGAY_PARAM];
                ParamService.DenNgay = (DateTime?)parameters[DENNGAY_PARAM];

                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Fire-and-forget: callers do not await this, so two quick refreshes can run at once; a
        /// load whose collection has since been replaced discards its rows.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, MaskType.None);
            try
            {
                // This new instance works as a token: GetData and the check below compare against
                // it to tell whether another InitData has replaced the list meanwhile.
                var danhSach = new ObservableCollection<CongTrinhDaCapPhep_Result>();
                DanhSachCongTrinh = danhSach;
                ItemThreshold = 1;

                var coDuLieu = await GetData();
                // IsHaveData is set only by the load that still owns the current collection, so an
                // older, slower load cannot overwrite the flag.
                if (danhSach == DanhSachCongTrinh)
                    IsHaveData = coDuLieu;
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachCongTrinhDaCapPhepViewModel), nameof(InitData));
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }
        /// <summary>
        /// IsLoading stops overlapping page requests from threshold events that fire while a page
        /// is still loading.
        /// </summary>
        private async Task ItemsTresholdReached()
        {
            if (IsLoading) return;
            IsLoading = true;

            await GetData();

            IsLoading = false;
        }
        private async Task<bool> GetData()
        {
            try
            {
                // The page number comes from ItemThreshold. For example, InitData sets 1, page 1
                // returns rows and ItemThreshold becomes 2, so the next threshold event requests
                // page 2.
                ParamService.PageNum = ItemThreshold;
                var danhSach = DanhSachCongTrinh;

                var result = new System.Collections.Generic.List<CongTrinhDaCapPhep_Result>();
                if (isKiemTra)
                {
                    result = await thongKeXayDungDb.CongTrinhDaCapPhep_LstKiemTraViPham(ParamService);
                }
                else
                {
                    result = await thongKeXayDungDb.CongTrinhDaCapPhep_LstCongTrinh_ByCapPhepAndKhoiCong(ParamService);
                }
                // If InitData replaced the collection while the query ran, these rows belong to an
                // old filter or page sequence and are discarded.
                if (danhSach != DanhSachCongTrinh)
                    return false;
                
                if (result?.Count > 0)
                {
                    foreach (var item in result)
                    {
                        DanhSachCongTrinh.Add(item);
                    }
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachCongTrinhDaCapPhepViewModel), nameof(GetData));
            }
            // Reached when the result is null or empty or the query threw. -1 marks the end of
            // paging, and false tells InitData there is no data.
            ItemThreshold = -1;
            return false;
        }
        /// <summary>
        /// Hides any loading dialog a pending InitData may still be showing when the page is torn
        /// down.
        /// </summary>
        public override void Destroy()
        {
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
