/*
 * Shows a paged list of construction works flagged as built without a permit. The constructor
 * builds one shared query object from the user's unit and role data and wires the commands. On
 * first navigation, OnNavigationAsync adds the unit and date filters and calls InitData. InitData
 * starts a fresh list from page 1, and each later GetData call, run by the threshold command,
 * appends the next page. ItemThreshold holds the next page number to fetch. Search, refresh and
 * update all restart through InitData.
 */
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using QLXayDungModule.ContentPages.ThongKe_CapPhepXD;
using Xamarin.Forms;
using QLXayDungModule.Utils;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    /// <summary>
    /// Xem danh sách công trình sai phép
    /// </summary>
    class DanhSachViPhamKhongPhepViewModel : MainViewModelBase
    {
        public const string ISKHOICONG_PARAM = "IsKhoiCong";
        /// <summary>
        /// DONVIID_PARAM, TUNGAY_PARAM and DENNGAY_PARAM are the keys OnNavigationAsync reads from
        /// the incoming navigation parameters to fill the query filters.
        /// </summary>
        public const string DONVIID_PARAM = "DonVi";
        public const string TUNGAY_PARAM = "TuNgay";
        public const string DENNGAY_PARAM = "DenNgay";

        /// <summary>
        /// Holds the next page number for GetData to request: it starts at 1, rises by one after
        /// each non-empty page, drops to -1 when a fetch returns nothing or fails, and InitData
        /// resets it to 1.
        /// </summary>
        private int _itemThreshold = 1;
        /// <summary>
        /// Item Threshold
        /// </summary>
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }

        IThongKeXayDungDb thongKeXayDungDb;
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;

        /// <summary>
        /// param
        /// </summary>
        KiemTraViPham_Param ParamService;


        /// <summary>
        /// InitData replaces this collection with a new instance rather than clearing it, and
        /// GetData compares references to notice that a reset happened while its request was
        /// awaiting.
        /// </summary>
        ObservableCollection<KiemTraViPham_LstKhongPhep_Result> _danhSachCongTrinh;
        /// <summary>
        /// Danh sách công trình vi phạm
        /// </summary>
        public ObservableCollection<KiemTraViPham_LstKhongPhep_Result> DanhSachCongTrinh
        {
            get { return _danhSachCongTrinh; }
            set { SetProperty(ref _danhSachCongTrinh, value); }
        }

        /// <summary>
        /// itemTresholdReachedCommand
        /// </summary>
        public ICommand ItemThresholdReachedCommand { get; set; }
        /// <summary>
        /// RefreshCommand
        /// </summary>
        public ICommand RefreshCommand { get; private set; }


        /// <summary>
        /// Xem list kiểm tra
        /// </summary>
        public ICommand XemListKiemTraCommand { get; set; }


        /// <summary>
        /// Chuyển sang chi tiết
        /// </summary>
        public ICommand GoChiTiet { get; private set; }


        /// <summary>
        /// Làm mới danh sách
        /// </summary>
        public ICommand CapNhatData { get; private set; }


        /// <summary>
        /// tìm kiếm
        /// </summary>
        public ICommand TimKiemCommand { get; private set; }

        /// <summary>
        /// GoChat
        /// </summary>
        public ICommand GoChat { get; private set; }


        /// <summary>
        /// The command is built anew on every read of the property; the IsBusy check keeps a second
        /// tap from opening the file viewer while one navigation is still running.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand => new Xamarin.Forms.Command<string>(async (url) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(url, false);
            IsBusy = false;
        });

        /// <summary>
        /// Khởi tạo
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="configUserDialog"></param>
        public DanhSachViPhamKhongPhepViewModel(INavigationService navigationService,
                                    IThongKeXayDungDb thongKeXayDungDb,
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

            // The dialog opened here is closed by InitData's finally block after the first load,
            // or by Destroy if the page goes away first.
            this.configUserDialog.ShowLoading("Đang xử lý", MaskType.Black);

            this.thongKeXayDungDb = thongKeXayDungDb;

            // Later code adds to this single object rather than replacing it: GetData sets PageNum
            // per request, TimKiemCommand sets KeySearch, and OnNavigationAsync sets the unit and
            // date filters. PageSize stays at 10.
            ParamService = new KiemTraViPham_Param
            {
                UserID = this.configData.GetUserID(),
                DonViID = this.configData.GetDonViID().ToString(),
                MaDonVi = this.configData.GetMaDonVi(),
                RoleName = this.configData.GetRoleNameXayDung(),
                PhuongXaID = this.configData.GetPhuongXaID(),
                PageSize = 10,
            };

            // Passes the tapped record's house number, street, ward and district to the inspection
            // history page, and keeps IsBusy set until that navigation has been awaited.
            XemListKiemTraCommand = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(async item =>
            {
                if (IsBusy) return;
                IsBusy = true;
                var navigationParams = new NavigationParameters
                {
                    { "SoNha", item.SoNha},
                    {"DuongID", item.DuongID },
                    {"TenDuong", item.TenDuong},
                    {"MaPhuong", item.MaPhuongXa},
                    {"TenPhuong", item.TenPhuongXa},
                    {"MaQuan", item.MaQuanHuyen},
                    {"TenQuan", item.TenQuanHuyen},
                };

                await NavigationService.NavigateToAsync(typeof(QLXayDungModule.ContentPages.CongTrinhXD_LichSu.LichSuKiemTraViewModel), navigationParams);
                IsBusy = false;
            });

            // Reloads from page 1 with the current filters and search key.
            RefreshCommand = new Command(() =>
            {
                InitData();
            });
            // Loads the next page; ItemsTresholdReached ignores the call while an earlier page is
            // still loading.
            ItemThresholdReachedCommand = new Command(async () => await ItemsTresholdReached());

            // NavigateToAsync is not awaited here, so IsBusy is cleared as soon as the navigation
            // starts, not when it ends.
            GoChiTiet = new Command<ShareXayDung.Models.DanhSachCacThongKe_Model>((obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                var parramDanhSach = new NavigationParameters();
                parramDanhSach.Add("objThongTin", obj);
                NavigationService.NavigateToAsync(typeof(ChiTietCongTrinhDaCapPhepViewModel), parramDanhSach);
                IsBusy = false;
            });

            CapNhatData = new Command(() => InitData());

            // The key stays on ParamService, so later pages and refreshes keep filtering by it
            // until another search replaces it.
            TimKiemCommand = new Command<string>(key =>
            {
                ParamService.KeySearch = key;
                InitData();
            });

            // The finally block hides the loading dialog and clears IsBusy whether the chat
            // navigation succeeds or throws, and the catch stops the exception from leaving the
            // command.
            GoChat = new Command<ShareXayDung.Models.DanhSachCacThongKe_Model>(async (obj) =>
            {
                try
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    this.configUserDialog.ShowLoading("Đang xử lý", MaskType.Black);

                    await OnNavigationCallChat(configData, configUtils, obj.DiaChi, "6", obj.ID);

                    IsBusy = false;
                }
                catch (Exception)
                {
                    System.Diagnostics.Debugger.Break();
                }
                finally
                {
                    this.configUserDialog.HideLoading();
                    IsBusy = false;
                }


            });

        }

        /// <summary>
        /// Filters are read and data loaded only on the first navigation. TuNgay and DenNgay are
        /// cast straight from the parameters, so each must hold a boxed DateTime or null.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.First)
            {
                if (parameters.ContainsKey(DONVIID_PARAM))
                {
                    ParamService.MaDonViThongKe = parameters[DONVIID_PARAM]?.ToString();
                }

                ParamService.TuNgay = (DateTime?)parameters[TUNGAY_PARAM];
                ParamService.DenNgay = (DateTime?)parameters[DENNGAY_PARAM];

                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Being async void, callers cannot await it, so every failure is caught and logged here.
        /// The new collection and ItemThreshold = 1 make GetData fetch page 1 into an empty list,
        /// and IsHaveData records whether that page had any rows.
        /// </summary>
        async void InitData()
        {
            IsLoadingInit = true;

            configUserDialog.ShowLoading(null, MaskType.None);
            try
            {
                DanhSachCongTrinh = new ObservableCollection<KiemTraViPham_LstKhongPhep_Result>();

                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachViPhamKhongPhepViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }

        /// <summary>
        /// IsLoading guards only these incremental loads. Unlike InitData, this keeps the current
        /// list and appends to it.
        /// </summary>
        async Task ItemsTresholdReached()
        {
            if (IsLoading)
            {
                return;
            }

            IsLoading = true;
            await GetData();
            IsLoading = false;
        }



        /// <summary>
        /// Returns whether the list holds data after the call. The collection reference is captured
        /// before the await. If InitData swaps in a new list while the request is in flight (for
        /// example, a search during a page-2 load), the stale page is dropped instead of being
        /// mixed into the new results.
        /// </summary>
        async Task<bool> GetData()
        {
            var danhSach = DanhSachCongTrinh;
            try
            {
                // For example, after two pages have loaded, ItemThreshold is 3, so page 3 is
                // requested.
                ParamService.PageNum = ItemThreshold;

                var result = await thongKeXayDungDb.KiemTraViPham_LstKhongPhep(ParamService);
                if (danhSach != DanhSachCongTrinh)
                    return DanhSachCongTrinh.Count > 0;

                if (result?.Count > 0)
                {
                    foreach (var item in result)
                    {
                        DanhSachCongTrinh.Add(item);
                    }

                    // Only a page with rows advances the counter, so a failed or empty fetch never
                    // skips ahead.
                    ItemThreshold += 1;

                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachViPhamKhongPhepViewModel", "GetData");
            }

            // The same reset check applies after an exception or an empty page, so the counter of
            // a newer load is not overwritten.
            if (danhSach != DanhSachCongTrinh)
                return DanhSachCongTrinh.Count > 0;
            // An empty page or an error ends paging by setting the counter to -1 until the next
            // InitData.
            ItemThreshold = -1;
            return false;
        }


        /// <summary>
        /// Closes any loading dialog that is still open, such as the one the constructor opened if
        /// no load has finished yet.
        /// </summary>
        public override void Destroy()
        {
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
