/*
 * Drives a dashboard of construction statistics. On first navigation it shows values cached in the
 * Akavache local-machine store, keyed by user ID, then refreshes them from the server when the
 * device has internet and writes the new values back to the cache. The role name from configData
 * decides two things: which sections the constructor turns on, and which server calls
 * GetDataServer makes. The commands share the IsBusy flag as a guard. They turn a tapped row or a
 * type string into NavigationParameters and open a list page, often through the OnGoDanhSach
 * helpers, which add the TuNgay/DenNgay period from the loaded ThongKeCongTrinh.
 */
using Akavache;
using NugetNavigation;
using QLXayDungModule.CommonsView.ThongKe_ChuaKiemTra;
using QLXayDungModule.CommonsView.ThongKe_GiamSat;
using QLXayDungModule.CommonsView.ThongKe_KhongDanhKy;
using QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh;
using QLXayDungModule.CommonsView.ThongKe_PhanAnhXD;
using QLXayDungModule.CommonsView.ThongKe_QuyetDinh;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.ThongKe_CapPhepXD;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages
{
    /// <summary>
    /// Sets its section flags once in the constructor from the role. It keeps the last loaded
    /// statistics in bindable properties that both the cache read and the server refresh assign.
    /// </summary>
    public class DashboardMainViewModel : MainViewModelBase
    {
        /// <summary>
        /// Injected services are stored once in the constructor; configUserDialog shows and hides
        /// the loading overlay during the server refresh.
        /// </summary>
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        /// <summary>
        /// configData supplies the user ID, unit codes and role name used for cache keys, request
        /// parameters and section visibility.
        /// </summary>
        private IConfigData configData;
        private readonly IConfigMedia configMedia;
        private readonly IConfigCommon configCommon;

        /// <summary>
        /// Source of the reminder list and the count used by ChuaKiemTra.
        /// </summary>
        private IThongKe _thongkedb;
        /// <summary>
        /// Source of the ThongKeCongTrinh statistics object, whose TuNgay/DenNgay are forwarded to
        /// every list page opened through the helpers.
        /// </summary>
        private IThongKeXayDungDb thongKeXayDungDb;

        /// <summary>
        /// The LOAITHONGKE constants are matched against a string command parameter or an item's
        /// LoaiStr in the switch statements below; a value matching none of them makes the command
        /// do nothing.
        /// </summary>
        public const string LOAITHONGKE_KIEMTRA_VIPHAMKHONGPHEP = "ViPhamKhongPhep";

        public const string LOAITHONGKE_KIEMTRA_VIPHAMSAIPHEP = "ViPhamSaiPhep";

        public const string LOAITHONGKE_SUACHUAKHONGDANGKY = "SuaChuaKhongDK";

        public const string LOAITHONGKE_XAYDUNGKHONGPHEP = "XayDungKhongPhep";



        /// <summary>
        /// These two keys select the TinhTrang string sent by the decision commands: DaThucHien
        /// sends "2" and ChuaThucHien sends "1".
        /// </summary>
        public const string LOAITHONGKE_QUYETDINH_DATHUCHIEN = "DaThucHien";

        public const string LOAITHONGKE_QUYETDINH_CHUATHUCHIEN = "ChuaThucHien";



        /// <summary>
        /// The five permit keys map to flag combinations passed to OnGoDanhSachCongTrinhDaCapPhep;
        /// see CapPhepCommand.
        /// </summary>
        public const string LOAITHONGKE_CAPPHEPXAYDUNG_KHOICONG = "KhoiCong";

        public const string LOAITHONGKE_CAPPHEPXAYDUNG_CAPPHEP = "CapPhep";

        public const string LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT = "KiemTraCT";

        public const string LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_VIPHAM = "KiemTraCTViPham";

        public const string LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_KHONGVIPHAM = "KiemTraCTKhongViPham";

        #region Properties

        /// <summary>
        /// Filled from the cache on first navigation and replaced by the server result only when
        /// that result has at least one row.
        /// </summary>
        private ObservableCollection<ThongKe_lstNhacViec> _danhSachNhacViec;
        public ObservableCollection<ThongKe_lstNhacViec> DanhSachNhacViec
        {
            get => _danhSachNhacViec;
            set => SetProperty(ref _danhSachNhacViec, value);
        }
        /// <summary>
        /// Also read by the navigation helpers for the date range, so it must be loaded before
        /// those commands send non-null dates.
        /// </summary>
        private ThongKeThongTinCongTrinhResult _thongKeCongTrinh;
        public ThongKeThongTinCongTrinhResult ThongKeCongTrinh
        {
            get => _thongKeCongTrinh;
            set => SetProperty(ref _thongKeCongTrinh, value);
        }

        /// <summary>
        /// IsShowDown, IsNhacViec, IsChuaKT and IsGiamSat start false and are only set to true in
        /// the constructor's role switch; nothing here clears them again.
        /// </summary>
        private bool _isShowDown;

        public bool IsShowDown
        {
            get => _isShowDown;
            set => SetProperty(ref _isShowDown, value);
        }


        private bool _isNhacViec;

        public bool IsNhacViec
        {
            get => _isNhacViec;
            set => SetProperty(ref _isNhacViec, value);
        }

        private bool _isChuaKT;

        public bool IsChuaKT
        {
            get => _isChuaKT;
            set => SetProperty(ref _isChuaKT, value);
        }
        

        private bool _isGiamSat;

        public bool IsGiamSat
        {
            get => _isGiamSat;
            set => SetProperty(ref _isGiamSat, value);
        }

        /// <summary>
        /// Count fetched only for the QH role; other roles keep 0.
        /// </summary>
        private int _chuaKiemTra;

        public int ChuaKiemTra
        {
            get => _chuaKiemTra;
            set => SetProperty(ref _chuaKiemTra, value);
        }

        #endregion

        #region Command
        /// <summary>
        /// Assigned in the constructor, unlike the other commands, which are expression-bodied and
        /// create a new Command on each read.
        /// </summary>
        public ICommand SendMenuPresented { get; private set; }

        public ICommand Go_DSGiamSatDonVi => new Command(async () =>
        {
            await NavigationService.NavigateToAsync<GiamSatTheoDonViViewModel>();
        });

        public ICommand Go_DSChuaKiemTra => new Command(async () =>
        {
            await NavigationService.NavigateToAsync<ChuaKiemTraListViewModel>();
        });

        /// <summary>
        /// Opens the reminder list for items still within their time limit; a row whose ConHan is 0
        /// is ignored, as is a tap while another command is running.
        /// </summary>
        public ICommand Go_ListPhanAnh_CH_Command => new Command<ThongKe_lstNhacViec>(async (obj) =>
        {
            if (IsBusy || obj.ConHan == 0) return;

            IsBusy = true;

            NavigationParameters param = new NavigationParameters();
            param.Add("IsConHan", true);

            // MaLoai "PA" sends IsChuaQD false and any other code sends true. For example, a row
            // with MaLoai "PA" and ConHan 3 navigates with IsConHan true and IsChuaQD false.
            if (obj.MaLoai == "PA")
            {

                param.Add("IsChuaQD", false);
            }
            else
            {
                param.Add("IsChuaQD", true);
            }

            await NavigationService.NavigateToAsync<Lst_ThongKe_PhanAnhViewModel>(param);

            IsBusy = false;
        });

        /// <summary>
        /// Same as the ConHan command but for overdue items: it requires QuaHan above 0 and sends
        /// IsConHan false, with IsChuaQD chosen by MaLoai in the same way.
        /// </summary>
        public ICommand Go_ListPhanAnh_QH_Command => new Command<ThongKe_lstNhacViec>(async (obj) =>
        {
            if (IsBusy || obj.QuaHan == 0) return;

            IsBusy = true;

            NavigationParameters param = new NavigationParameters();
            param.Add("IsConHan", false);
            if (obj.MaLoai == "PA")
            {

                param.Add("IsChuaQD", false);
            }
            else
            {
                param.Add("IsChuaQD", true);
            }

            await NavigationService.NavigateToAsync<Lst_ThongKe_PhanAnhViewModel>(param);

            IsBusy = false;
        });

        /// <summary>
        /// Go_PhatHanh and Go_ThucHien open the same decision list for the row's unit and differ
        /// only in IsQuyetDinh (true here, false in Go_ThucHien).
        /// </summary>
        public ICommand Go_PhatHanh => new Command<ThucHienQuyetDinhByDonVi>((obj) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            NavigationParameters param = new NavigationParameters();
            param.Add("DonVi", obj.MaDonVi);
            param.Add("IsQuyetDinh", true);
            // The navigation task is not awaited in these row commands, so IsBusy returns to false
            // as soon as the call is started.
            NavigationService.NavigateToAsync<DanhSachQuyetDinhViewModel>(param);

            IsBusy = false;
        });

        public ICommand Go_ThucHien => new Command<ThucHienQuyetDinhByDonVi>((obj) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            NavigationParameters param = new NavigationParameters();
            param.Add("DonVi", obj.MaDonVi);
            param.Add("IsQuyetDinh", false);
            NavigationService.NavigateToAsync<DanhSachQuyetDinhViewModel>(param);

            IsBusy = false;
        });

        /// <summary>
        /// Opens the project-inspection list filtered only by the row's unit code.
        /// </summary>
        public ICommand Go_KiemTra => new Command<List_KiemTra_ThongKe>((obj) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            NavigationParameters param = new NavigationParameters();
            param.Add("DonVi", obj.MaDonVi);
            NavigationService.NavigateToAsync<ListThongKeKiemTraCongTrinhViewModel>(param);

            IsBusy = false;
        });

        /// <summary>
        /// Go_KhongPhep and Go_SaiPhep open the same violation list and pass LoaiKiemTra "KP" or
        /// "SP" to tell the two kinds apart.
        /// </summary>
        public ICommand Go_KhongPhep => new Command<List_KiemTra_ThongKe>((obj) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            NavigationParameters param = new NavigationParameters();
            param.Add("DonVi", obj.MaDonVi);
            param.Add("LoaiKiemTra", "KP");
            NavigationService.NavigateToAsync<ListThongKeKiemTraViPhamViewModel>(param);

            IsBusy = false;
        });

        public ICommand Go_SaiPhep => new Command<List_KiemTra_ThongKe>((obj) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            NavigationParameters param = new NavigationParameters();
            param.Add("DonVi", obj.MaDonVi);
            param.Add("LoaiKiemTra", "SP");
            NavigationService.NavigateToAsync<ListThongKeKiemTraViPhamViewModel>(param);

            IsBusy = false;
        });

        /// <summary>
        /// Opens the permitted-projects list for one unit with IsCapPhep true, without the date
        /// range the helper adds.
        /// </summary>
        public ICommand Go_CapPhep => new Command<List_CapPhep_ThongKe>((obj) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            NavigationParameters param = new NavigationParameters();
            param.Add("DonVi", obj.MaDonVi);
            param.Add("IsCapPhep", true);
            NavigationService.NavigateToAsync<DanhSachCongTrinhDaCapPhepViewModel>(param);

            IsBusy = false;
        });



        /// <summary>
        /// Maps a permit key to flags. CapPhep sends all defaults. KhoiCong sets IsKhoiCong.
        /// KiemTraCT sets IsKiemTra only. KiemTraCTViPham and KiemTraCTKhongViPham also send
        /// IsViPham true or false. No unit is passed, so DonVi is null.
        /// </summary>
        public ICommand CapPhepCommand => new Command<string>(async (loaiStr) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            switch (loaiStr)
            {
                case LOAITHONGKE_CAPPHEPXAYDUNG_CAPPHEP:
                    await OnGoDanhSachCongTrinhDaCapPhep();
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KHOICONG:
                    await OnGoDanhSachCongTrinhDaCapPhep(isKhoiCong: true);
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT:
                    await OnGoDanhSachCongTrinhDaCapPhep(isKiemTra: true);
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_VIPHAM:
                    await OnGoDanhSachCongTrinhDaCapPhep(isKiemTra: true, isViPham: true);
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_KHONGVIPHAM:
                    await OnGoDanhSachCongTrinhDaCapPhep(isKiemTra: true, isViPham: false);
                    break;
            }
            IsBusy = false;
        });

        /// <summary>
        /// Same mapping as CapPhepCommand, but the tapped per-unit item supplies both the key
        /// (LoaiStr) and the unit code sent as DonVi.
        /// </summary>
        public ICommand CapPhepByDonViCommand => new Command<CongTrinhDaCapPhepByDonVi>(async (item) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            switch (item.LoaiStr)
            {
                case LOAITHONGKE_CAPPHEPXAYDUNG_CAPPHEP:
                    await OnGoDanhSachCongTrinhDaCapPhep(item);
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KHOICONG:
                    await OnGoDanhSachCongTrinhDaCapPhep(item, isKhoiCong: true);
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT:
                    await OnGoDanhSachCongTrinhDaCapPhep(item, isKiemTra: true);
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_VIPHAM:
                    await OnGoDanhSachCongTrinhDaCapPhep(item, isKiemTra: true, isViPham: true);
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_KHONGVIPHAM:
                    await OnGoDanhSachCongTrinhDaCapPhep(item, isKiemTra: true, isViPham: false);
                    break;
            }
            IsBusy = false;
        });

        /// <summary>
        /// Takes a key string; XayDungKhongPhep opens the unlicensed-construction list for all
        /// units. This command does not check or set IsBusy.
        /// </summary>
        public ICommand KhongDangKyCommand => new Command<string>(async (loaiStr) =>
        {

            switch (loaiStr)
            {
                case LOAITHONGKE_XAYDUNGKHONGPHEP:
                    await OnGoDanhSachCongTrinhXayDungKhongPhep();
                    break;
                case LOAITHONGKE_SUACHUAKHONGDANGKY:
                    break;
            }
        });

        /// <summary>
        /// Per-unit variant: for XayDungKhongPhep the item's MaDonVi becomes the DonVi parameter.
        /// </summary>
        public ICommand KhongDangKyByDonViCommand => new Command<KhongDangKyByDonVi>(async (item) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            switch (item.LoaiStr)
            {
                case LOAITHONGKE_XAYDUNGKHONGPHEP:
                    await OnGoDanhSachCongTrinhXayDungKhongPhep(item);
                    break;
                case LOAITHONGKE_SUACHUAKHONGDANGKY:
                    break;
            }
            IsBusy = false;
        });

        /// <summary>
        /// ViPhamKhongPhep and ViPhamSaiPhep each open their own violation list with no unit filter
        /// and the current date range.
        /// </summary>
        public ICommand KiemTraCommand => new Command<string>(async (loaiStr) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            switch (loaiStr)
            {
                case LOAITHONGKE_KIEMTRA_VIPHAMKHONGPHEP:
                    await OnGoDanhSachKhongPhep();
                    break;
                case LOAITHONGKE_KIEMTRA_VIPHAMSAIPHEP:
                    await OnGoDanhSachSaiPhep();
                    break;
            }
            IsBusy = false;
        });

        /// <summary>
        /// Per-unit variant of KiemTraCommand; the item's LoaiStr picks the list and its MaDonVi
        /// filters it.
        /// </summary>
        public ICommand KiemTraByDonViCommand => new Command<KiemTraTotalByDonVi>(async (item) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            switch (item.LoaiStr)
            {
                case LOAITHONGKE_KIEMTRA_VIPHAMKHONGPHEP:
                    await OnGoDanhSachKhongPhep(item);
                    break;
                case LOAITHONGKE_KIEMTRA_VIPHAMSAIPHEP:
                    await OnGoDanhSachSaiPhep(item);
                    break;
            }
            IsBusy = false;
        });




        /// <summary>
        /// Without an item the decision list gets DonVi null; the key picks TinhTrang "2" or "1"
        /// instead of the helper's default "0".
        /// </summary>
        public ICommand QuyetDinhCommand => new Command<string>(async (loaiStr) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            switch (loaiStr)
            {
                case LOAITHONGKE_QUYETDINH_DATHUCHIEN:
                    await OnGoDanhSachQuyetDinh(tinhTrangStr: "2");
                    break;
                case LOAITHONGKE_QUYETDINH_CHUATHUCHIEN:
                    await OnGoDanhSachQuyetDinh(tinhTrangStr: "1");
                    break;
            }

            IsBusy = false;
        });

        /// <summary>
        /// Per-unit variant: the item provides the LoaiStr key and the unit code.
        /// </summary>
        public ICommand QuyetDinhByDonViCommand => new Command<ThucHienQuyetDinhByDonVi>(async (item) =>
        {
            if (IsBusy) return;

            IsBusy = true;

            switch (item.LoaiStr)
            {
                case LOAITHONGKE_QUYETDINH_DATHUCHIEN:
                    await OnGoDanhSachQuyetDinh(item, tinhTrangStr: "2");
                    break;
                case LOAITHONGKE_QUYETDINH_CHUATHUCHIEN:
                    await OnGoDanhSachQuyetDinh(item, tinhTrangStr: "1"); ;
                    break;
            }

            IsBusy = false;
        });
        /// <summary>
        /// Manual refresh. It awaits the full server refresh, so IsBusy stays true until the
        /// loading overlay is hidden.
        /// </summary>
        public ICommand CapNhatData => new Command(async () =>
        {
            if (IsBusy) return;

            IsBusy = true;

            await GetDataServer();

            IsBusy = false;
        });
        #endregion



        #region Override
        /// <summary>
        /// Stores the services and then sets the section flags from the role read once here; a
        /// later role change does not update them.
        /// </summary>
        public DashboardMainViewModel(
            INavigationService navigationService,
            IThongKeXayDungDb thongKeXayDungDb,
            IThongKe thongKe, 
            IConfigHttpService configHttpService,
              IConfigUserDialog configUserDialog,
              IConfigUtils configUtils,
              IConfigMedia configMedia,
              IConfigData configData,
            IConfigCommon configCommon) : base(navigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
            this.configCommon = configCommon;
            _thongkedb = thongKe;
            this.thongKeXayDungDb = thongKeXayDungDb;
            // PX shows reminders and monitoring. QH shows all four sections. TP and SN show
            // IsShowDown and monitoring. Any other role leaves every section hidden.
            switch (this.configData.GetRoleNameXayDung())
            {
                case "PX":
                    IsNhacViec = true;
                    IsGiamSat = true;
                    break;

                case "QH":
                    IsNhacViec = true;
                    IsShowDown = true;
                    IsChuaKT = true;
                    IsGiamSat = true;
                    break;

                case "TP":
                    IsShowDown = true;
                    IsGiamSat = true;
                    break;

                case "SN":
                    IsShowDown = true;
                    IsGiamSat = true;
                    break;

                default:
                    break;
            }

            // Asks the shared configCommon service to present the menu.
            SendMenuPresented = new Command(() => { configCommon.SetPresented(); });
        }

        /// <summary>
        /// Loads data only on NavigationType.New, so returning to this page by other navigation
        /// types keeps the values already shown.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                Get_DataLocal();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// async void: callers cannot await it, and any exception is handled inside. Reads the
        /// cached reminder list and statistics for this user, then starts a server refresh.
        /// </summary>
        private async void Get_DataLocal()
        {
            try
            {
                // The user ID prefixes each cache key, so users on the same device keep separate
                // entries; for user 15 the keys are "15_lst_NhacViec" and "15_CongTrinh".
                int userID = configData.GetUserID();
                // Akavache GetObject throws when the key is absent, for example before the first
                // successful refresh. Control then jumps to the catch, and the statistics read is
                // skipped.
                var lstNhacViec = await
                    BlobCache.LocalMachine.GetObject<ObservableCollection<ThongKe_lstNhacViec>>($"{userID}_lst_NhacViec");
                // Assigned even when the cached value is null, whereas the statistics object below
                // is only replaced when non-null.
                DanhSachNhacViec = lstNhacViec;

                var congTrinhResult = await
                    BlobCache.LocalMachine.GetObject<ThongKeThongTinCongTrinhResult>($"{userID}_CongTrinh");
                if (congTrinhResult != null)
                {
                    ThongKeCongTrinh = congTrinhResult;
                }

                // The refresh is started without awaiting, so this method finishes while the
                // server calls continue; the catch branch starts the same refresh so a missing
                // cache entry does not prevent loading.
                GetDataServer();
            }
            catch (Exception)
            {
                GetDataServer();
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// Does nothing when offline, leaving cached values on screen. Online, it fetches
        /// role-specific data first and then the statistics for every role. The cache is updated as
        /// each call succeeds.
        /// </summary>
        private async Task GetDataServer()
        {
            var isConnect = await CheckInternet();
            if (isConnect)
            {
                configUserDialog.ShowLoading();
                try
                {
                    // Calls run in sequence inside one try: if an earlier call throws, the later
                    // ones are skipped. For example, a failing reminder request for QH also skips
                    // the count and the statistics. The exception is swallowed and only the
                    // overlay is hidden.
                    switch (configData.GetRoleNameXayDung())
                    {
                        case "QH":
                            await Get_lstThongKeNhacViec();
                            await Get_SoCongTrinhChuaKiemTra();
                            break;
                        case "PX":
                            await Get_lstThongKeNhacViec();
                            break;
                    }
                    await Get_ThongKeCongTrinh();
                }
                catch (Exception)
                {
                }
                finally 
                {
                    configUserDialog.HideLoading();
                }
            }
            
        }


        /// <summary>
        /// Builds the request from the user, unit and ward codes in configData and caches the
        /// result under the same key Get_DataLocal reads.
        /// </summary>
        private async Task Get_lstThongKeNhacViec()
        {
            Param_NhacViec param = new Param_NhacViec
            {
                UserID = configData.GetUserID(),
                MaDonVi = configData.GetMaDonVi(),
                DonViID = configData.GetDonViID().ToString(),
                MaPhuongXa = configData.GetMaPhuongXa()
            };
            var result = await _thongkedb.Get_lstThongKeNhacViec(param);
            // Null or empty results leave the current list, possibly from cache, and the cache
            // entry unchanged.
            if (result?.Count > 0)
            {
                DanhSachNhacViec = new ObservableCollection<ThongKe_lstNhacViec>(result);
                await BlobCache.LocalMachine.InsertObject($"{configData.GetUserID()}_lst_NhacViec", DanhSachNhacViec);
            }
        }

        /// <summary>
        /// Sends the role name and PhuongXaID along with the user and unit fields; a null result
        /// keeps the previous statistics and cache entry.
        /// </summary>
        private async Task Get_ThongKeCongTrinh()
        {
            Param_CongTrinh param = new Param_CongTrinh
            {
                UserID = configData.GetUserID(),
                MaDonVi = configData.GetMaDonVi(),
                DonViID = configData.GetDonViID().ToString(),
                RoleName = configData.GetRoleNameXayDung(),
                PhuongXaID = configData.GetPhuongXaID(),
            };
            var result = await thongKeXayDungDb.ThongTinThongKeCongTrinh(param);
            if (result != null)
            {
                ThongKeCongTrinh = result;
                await BlobCache.LocalMachine.InsertObject($"{configData.GetUserID()}_CongTrinh", ThongKeCongTrinh);
            }

        }

        /// <summary>
        /// Assigns the count unconditionally and stores it under the "_ChuaKT" key for this user.
        /// </summary>
        private async Task Get_SoCongTrinhChuaKiemTra()
        {
            Param_CongTrinh param = new Param_CongTrinh
            {
                UserID = configData.GetUserID(),
                MaDonVi = configData.GetMaDonVi(),
                DonViID = configData.GetDonViID().ToString(),
                RoleName = configData.GetRoleNameXayDung(),
            };
            var result = await _thongkedb.Get_SoCongTrinhChuaKiemTra(param);
            ChuaKiemTra = result;
            await BlobCache.LocalMachine.InsertObject($"{configData.GetUserID()}_ChuaKT", ChuaKiemTra);

        }

        /// <summary>
        /// Uses the Xamarin.Essentials Connectivity status only, without contacting the server.
        /// NetworkAccess.Internet, or any value not listed, yields true.
        /// </summary>
        private async Task<bool> CheckInternet()
        {
            switch (Connectivity.NetworkAccess)
            {
                case NetworkAccess.ConstrainedInternet: // thử lại sau
                    return false;
                case NetworkAccess.Local: // hiển thị dialog cài đặt 
                    return false;
                case NetworkAccess.None: // hiển thị dialog cài đặt 
                    return false;
                // Unknown is treated as offline too, so the refresh is skipped when the platform
                // cannot report status.
                case NetworkAccess.Unknown:
                    return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Shared target for both permit commands. A null param sends DonVi null, meaning no unit
        /// was chosen. IsViPham is added only when a value is given, so KiemTraCT alone sends no
        /// IsViPham key.
        /// </summary>
        private async Task OnGoDanhSachCongTrinhDaCapPhep(CongTrinhDaCapPhepByDonVi param = null,
            bool isKhoiCong = false, bool isKiemTra = false, bool? isViPham = null)
        {
            NavigationParameters param2 = new NavigationParameters();
            param2.Add("DonVi", param?.MaDonVi);
            param2.Add("IsKhoiCong", isKhoiCong);
            param2.Add("IsKiemTra", isKiemTra);
            // TuNgay and DenNgay come from the loaded statistics; if ThongKeCongTrinh is still
            // null both are sent as null.
            param2.Add("TuNgay", ThongKeCongTrinh?.TuNgay);
            param2.Add("DenNgay", ThongKeCongTrinh?.DenNgay);
            if (isViPham != null)
            {
                param2.Add("IsViPham", isViPham);
            }
            await NavigationService.NavigateToAsync<DanhSachCongTrinhDaCapPhepViewModel>(param2);
        }

        /// <summary>
        /// Sends the unit, or null for all, and the statistics period to the
        /// unlicensed-construction list.
        /// </summary>
        private async Task OnGoDanhSachCongTrinhXayDungKhongPhep(KhongDangKyByDonVi param = null)
        {
            NavigationParameters param2 = new NavigationParameters();
            param2.Add("DonVi", param?.MaDonVi);
            param2.Add("TuNgay", ThongKeCongTrinh?.TuNgay);
            param2.Add("DenNgay", ThongKeCongTrinh?.DenNgay);
            await NavigationService.NavigateToAsync<DanhSachXayDungKhongPhepViewModel>(param2);
        }

        /// <summary>
        /// Same parameter set as OnGoDanhSachKhongPhep, but opens the wrong-permit violation list.
        /// </summary>
        private async Task OnGoDanhSachSaiPhep(KiemTraTotalByDonVi param = null)
        {
            NavigationParameters param2 = new NavigationParameters();
            param2.Add("DonVi", param?.MaDonVi);
            param2.Add("TuNgay", ThongKeCongTrinh?.TuNgay);
            param2.Add("DenNgay", ThongKeCongTrinh?.DenNgay);
            await NavigationService.NavigateToAsync<DanhSachViPhamSaiPhepViewModel>(param2);
        }



        /// <summary>
        /// Sends the unit, or null, and the statistics period to the no-permit violation list.
        /// </summary>
        private async Task OnGoDanhSachKhongPhep(KiemTraTotalByDonVi param = null)
        {
            NavigationParameters param2 = new NavigationParameters();
            param2.Add("DonVi", param?.MaDonVi);
            param2.Add("TuNgay", ThongKeCongTrinh?.TuNgay);
            param2.Add("DenNgay", ThongKeCongTrinh?.DenNgay);
            await NavigationService.NavigateToAsync<DanhSachViPhamKhongPhepViewModel>(param2);
        }

        /// <summary>
        /// Adds TinhTrang to the usual unit and period parameters. Callers in this class always
        /// pass "1" or "2", so the "0" default only applies to calls without that argument.
        /// </summary>
        private async Task OnGoDanhSachQuyetDinh(ThucHienQuyetDinhByDonVi param = null, string tinhTrangStr = "0")
        {
            NavigationParameters param2 = new NavigationParameters();
            param2.Add("DonVi", param?.MaDonVi);
            param2.Add("TinhTrang", tinhTrangStr);
            param2.Add("TuNgay", ThongKeCongTrinh?.TuNgay);
            param2.Add("DenNgay", ThongKeCongTrinh?.DenNgay);
            await NavigationService.NavigateToAsync<DanhSachQuyetDinhViewModel>(param2);
        }
    }
}
