/*
 * Backs a list screen of building permits with two tabs: a paged permit list filtered by an
 * inspection-type code, and a paged list of works from the no-permit service. On the first
 * navigation, the screen type, title and inspection flag are read, InitControl builds the two
 * query parameter objects from the user's config and role, and InitData loads the first permit
 * page. Each list has its own page counter; its fetch method advances the counter after a
 * non-empty page and sets it to -1 when a page is empty or fails. A reload replaces the
 * collection, and a fetch that finishes after that replacement discards its rows. The commands
 * open detail, history, map and file pages, or open an external maps app once location permission
 * and a position are obtained.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using JalleVia.Interfaces;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using QLXayDungModule.ContentPages.MapXayDung;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using ShareXayDung.Enums;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    /// <summary>
    /// Derives from MainViewModelBase, which supplies SetProperty, IsBusy, IsLoading,
    /// IsLoadingInit, IsHaveData, Title, NavigationService and the file-viewer helper used below.
    /// </summary>
    class DanhSachGiayPhepXDViewModel : MainViewModelBase
    {
        /// <summary>
        /// Keys read from the navigation parameters in OnNavigationAsync. For REFRESHPAGE_PARAM
        /// only the key's presence is checked; its value is never read.
        /// </summary>
        public const string LOAISCREENGIAYPHEPXD_PARAM = "LoaiScreenGiayPhepXD";
        public const string TITLE_PARAM = "Title";
        public const string REFRESHPAGE_PARAM = "Refresh_Page";
        /// <summary>
        /// The value equals the IsKiemTraCongTrinh property name, and the property setter passes it
        /// to SetProperty as the changed-property name.
        /// </summary>
        public const string ISKIEMTRACONGTRINH_PARAM = "IsKiemTraCongTrinh";

        private readonly IGiayPhepXayDungDb giayPhepXayDungDb;
        private readonly IDanhMucDb danhMucDb;
        private readonly IThongKe thongKeDb;
        private readonly ILichSuCongTrinhDb lichSuCongTrinhDb;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigPermission configPermission;

        /// <summary>
        /// The user context is captured once in the constructor from configData and is not reread,
        /// so every query built later uses these values.
        /// </summary>
        private readonly string maDonVi;
        private readonly int userID;
        private readonly int donViID;
        private readonly int quanHuyenID;
        private readonly int phuongXaID;
        private readonly string roleName;
        /// <summary>
        /// Chooses which list service GetData calls and which page XuLyCommand opens. It is set
        /// only from the Init navigation parameter; otherwise it keeps the enum's default value.
        /// </summary>
        public LoaiScreenGiayPhepXD ScreenGiayPhepXD;

        /// <summary>
        /// Null until InitControl runs on the Init navigation. TimKiemCommand and TapActiveCommand
        /// change it in place before reloading, so its search key and type code carry over into
        /// later page fetches.
        /// </summary>
        private GiayPhepXayDungGetLst_Param ParamService;
        /// <summary>
        /// Query for the second tab, built alongside ParamService. Its district and ward IDs are
        /// filled for every role.
        /// </summary>
        private LichSuCongTrinh_GetLstCongTrinh_Param ParamService_KiemTraKhongPhep;

        /// <summary>
        /// Each reload replaces these collections rather than clearing them. The fetch methods
        /// compare references against them to tell whether a reload happened while a request was in
        /// flight.
        /// </summary>
        private ObservableCollection<GiayPhepXayDungGetLst_Result> _giayPhepXayDungGetLst_Results;
        private ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result> _kiemTraKhongPhepLst;
        private bool _isLoadingInitPhanAnh;
        private bool _isLoadingQuanHuyen;
        private bool _isLoadingPhuongXa;
        private List<DM_PhuongXa> _phuongXas;
        private List<DM_QuanHuyen> _quanHuyens;
        private DM_QuanHuyen _selectedQuanHuyen;
        private DM_PhuongXa _selectedPhuongXa;
        private bool _isShowQuanHuyen;
        private bool _isShowPhuongXa;
        private bool _isKiemTraCongTrinh;
        private DateTime _tuNgay;
        private DateTime _denNgay;
        public ObservableCollection<GiayPhepXayDungGetLst_Result> GiayPhepXayDungGetLst_Results
        {
            get => _giayPhepXayDungGetLst_Results;
            set => SetProperty(ref _giayPhepXayDungGetLst_Results, value);
        }
        public ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result> KiemTraKhongPhepLst
        {
            get => _kiemTraKhongPhepLst;
            set => SetProperty(ref _kiemTraKhongPhepLst, value);
        }

        public bool IsLoadingInitPhanAnh
        {
            get => _isLoadingInitPhanAnh;
            set => SetProperty(ref _isLoadingInitPhanAnh, value);
        }

        /// <summary>
        /// Starts as true, so bound views treat the second tab as having data until its first load
        /// reports otherwise.
        /// </summary>
        private bool _isHaveDataKhongPhep = true;
        public bool IsHaveDataKhongPhep
        {
            get => _isHaveDataKhongPhep;
            set => SetProperty(ref _isHaveDataKhongPhep, value);
        }

        public bool IsLoadingQuanHuyen
        {
            get => _isLoadingQuanHuyen;
            set => SetProperty(ref _isLoadingQuanHuyen, value);
        }

        public bool IsLoadingPhuongXa
        {
            get => _isLoadingPhuongXa;
            set => SetProperty(ref _isLoadingPhuongXa, value);
        }
        public List<DM_PhuongXa> PhuongXas
        {
            get { return _phuongXas; }
            set => SetProperty(ref _phuongXas, value);
        }

        public List<DM_QuanHuyen> QuanHuyens
        {
            get { return _quanHuyens; }
            set => SetProperty(ref _quanHuyens, value);
        }
        /// <summary>
        /// Every assignment reloads the ward list, even one that repeats the current value. Null
        /// requests wards with the ID -2.
        /// </summary>
        public DM_QuanHuyen SelectedQuanHuyen
        {
            get => _selectedQuanHuyen;
            set
            {
                SetProperty(ref _selectedQuanHuyen, value);
                if (_selectedQuanHuyen != null)
                {
                    InitDmPhuong(_selectedQuanHuyen.QuanHuyenID);
                }
                else
                {
                    InitDmPhuong(-2);
                }
            }
        }
        public DM_PhuongXa SelectedPhuongXa
        {
            get => _selectedPhuongXa;
            set => SetProperty(ref _selectedPhuongXa, value);
        }
        /// <summary>
        /// Holds the next 1-based page to request for the permit list. For example, after InitData
        /// loads a full first page it is 2, and it becomes -1 once a page comes back empty or
        /// fails.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }

        /// <summary>
        /// Works the same way as ItemThreshold, but for the second-tab list and
        /// GetData_KiemTraKhongPhep.
        /// </summary>
        private int _itemThresholdKhongPhep = 1;
        public int ItemThresholdKhongPhep
        {
            get => _itemThresholdKhongPhep;
            set => SetProperty(ref _itemThresholdKhongPhep, value);
        }

        public bool IsShowQuanHuyen
        {
            get => _isShowQuanHuyen;
            set => SetProperty(ref _isShowQuanHuyen, value);
        }

        public bool IsShowPhuongXa
        {
            get => _isShowPhuongXa;
            set => SetProperty(ref _isShowPhuongXa, value);
        }

        /// <summary>
        /// On Init navigation this is set before InitControl runs, because InitControl derives
        /// IsUpdateCongTrinh as its negation.
        /// </summary>
        public bool IsKiemTraCongTrinh
        {
            get => _isKiemTraCongTrinh;
            set => SetProperty(ref _isKiemTraCongTrinh, value, ISKIEMTRACONGTRINH_PARAM);
        }

        /// <summary>
        /// ClearFilterCommand resets TuNgay and DenNgay to a window of the last 90 days ending at
        /// the current time.
        /// </summary>
        public DateTime TuNgay
        {
            get => _tuNgay;
            set
            {
                SetProperty(ref _tuNgay, value);
            }
        }

        public DateTime DenNgay
        {
            get => _denNgay;
            set
            {
                SetProperty(ref _denNgay, value);
            }
        }

        /// <summary>
        /// "1" selects the permit list and "2" the no-permit list. The refresh path in
        /// OnNavigationAsync and TimKiemCommand read it to pick which loader to call.
        /// </summary>
        private string _tapActive = "1";
        public string TapActive
        {
            get => _tapActive;
            set => SetProperty(ref _tapActive, value);
        }

        /// <summary>
        /// Keeps the raw tab key ("1" to "4") last passed to TapActiveCommand, whereas TapActive
        /// collapses keys 1 to 3 into "1".
        /// </summary>
        private string _tapActiveTemp = "1";
        public string TapActiveTemp
        {
            get => _tapActiveTemp;
            set => SetProperty(ref _tapActiveTemp, value);
        }

        public ICommand ItemThresholdReachedCommand { get; set; }
        public ICommand ItemThreshold_KhongPhepReachedCommand { get; set; }
        public ICommand RefreshCommand { get; private set; }
        public ICommand RefreshKhongPhepCommand { get; private set; }
        public ICommand XuLyCommand { get; private set; }
        public ICommand KiemTraXayDungKPCommand { get; private set; }
        public ICommand FilterCommand { get; private set; }
        public ICommand ClearFilterCommand { get; private set; }
        public ICommand XemListKiemTraCommand { get; private set; }
        public ICommand TapActiveCommand { get; private set; }
        /// <summary>
        /// A new Command is built each time the getter runs. The IsBusy flag keeps a second tap
        /// from opening another viewer while one navigation is awaited.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(
                async (url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }
        public ICommand XemListPhanAnh_VPXDKPCommand { get; set; }
        public ICommand XemListKiemTra_VPXDKPCommand { get; set; }
        public ICommand TimKiemCommand { get; private set; }
        public ICommand GoMapXayDung { get; private set; }
        public ICommand GoMapXayDung_GG { get; private set; }
        public ICommand GoMapXayDungKP { get; private set; }
        public ICommand GoMapXayDungKP_GG { get; private set; }
        /// <summary>
        /// Config values are read here once. InitCommand also runs here, so the commands exist
        /// before navigation, but the query parameters they use do not exist until the Init
        /// navigation.
        /// </summary>
        public DanhSachGiayPhepXDViewModel(INavigationService navigationService,
                                           IGiayPhepXayDungDb giayPhepXayDungDb,
                                           IThongKe thongKe,
                                           ILichSuCongTrinhDb lichSuCongTrinhDb,
                                           IDanhMucDb danhMucDb,
                                           IConfigUtils configUtils,
                                           IConfigData configData,
                                           IConfigUserDialog configUserDialog,
                                           IConfigPermission configPermission) : base(navigationService)
        {
            this.giayPhepXayDungDb = giayPhepXayDungDb;
            this.danhMucDb = danhMucDb;
            thongKeDb = thongKe;
            this.lichSuCongTrinhDb = lichSuCongTrinhDb;
            this.configUtils = configUtils;
            this.configData = configData;
            this.configUserDialog = configUserDialog;
            this.configPermission = configPermission;
            userID = this.configData.GetUserID();
            donViID = this.configData.GetDonViID();
            maDonVi = this.configData.GetMaDonVi();
            quanHuyenID = this.configData.GetQuanHuyenID();
            roleName = this.configData.GetRoleNameXayDung();
            phuongXaID = this.configData.GetPhuongXaID();
            InitCommand();
        }
        /// <summary>
        /// On Init, parameters are applied first because InitControl reads the inspection flag, and
        /// InitData then needs the parameters InitControl built. InitData is not awaited, so this
        /// returns while the first page is still loading.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Init)
            {
                if (parameters.ContainsKey(LOAISCREENGIAYPHEPXD_PARAM))
                    ScreenGiayPhepXD = (LoaiScreenGiayPhepXD)parameters[LOAISCREENGIAYPHEPXD_PARAM];
                if (parameters.ContainsKey(TITLE_PARAM))
                    Title = parameters[TITLE_PARAM].ToString();
                if (parameters.ContainsKey(ISKIEMTRACONGTRINH_PARAM))
                    IsKiemTraCongTrinh = (bool)parameters[ISKIEMTRACONGTRINH_PARAM];
                InitControl();
                InitData();
            }
            else
            {
                // Returning to the page with the refresh key reloads only the active tab, starting
                // again from page 1.
                if (parameters.ContainsKey(REFRESHPAGE_PARAM))
                {
                    if (TapActive.Equals("1"))
                    {
                        InitData();
                    }
                    else
                    {
                        InitData_KiemTraKhongPhep();
                    }
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Declared async void, so callers cannot await it and control returns to them at the first
        /// await. It requests location permission and then looks up the current position by two
        /// paths before opening the maps app.
        /// </summary>
        async void InitLocation(string diaChi, double? gps_lat = null, double? gps_lng = null)
        {
            await configPermission.CheckAndRequestPermissionAsync(new Permissions.LocationWhenInUse());

            ISettingPrompt settingPrompt = configUtils.GetSettingPrompt();
            // The callback covers location services being enabled through the setting prompt; the
            // direct check below covers services that are already on.
            settingPrompt.GpsSettingCallback += (sender, isEnable) => {
                if (isEnable)
                {
                    OnGetLocationCurrent(diaChi, gps_lat, gps_lng);
                }
            };

            // The result is nullable; only true continues here, while false or null leaves the
            // callback as the only way to proceed.
            bool? isHaveGPS = await configUtils.GetSettingPrompt().CheckLocationServices();
            if (isHaveGPS == true)
            {
                OnGetLocationCurrent(diaChi, gps_lat, gps_lng);
            }
        }
        Location _locationCurrent;
        /// <summary>
        /// Prefers the cached last-known position and falls back to a fresh high-accuracy fix. The
        /// result is stored in _locationCurrent, which OpenGoogleMapApp reads, and it is
        /// overwritten on every call, including with null when no fix is returned.
        /// </summary>
        public async Task OnGetLocationCurrent(string diaChi, double? gps_lat = null, double? gps_lng = null)
        {
            // lay location gan nhat
            Location location = await Geolocation.GetLastKnownLocationAsync();
            if (location is null)
            {
                // khong thay, lay moi
                Location locationNow = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.High));
                _locationCurrent = locationNow;
            }
            else
            {
                _locationCurrent = location;
            }
            // When no position is found, nothing opens from here.
            if (_locationCurrent != null)
            {
                OpenGoogleMapApp(diaChi, gps_lat, gps_lng);
            }
        }
        private void InitCommand()
        {
            ItemThresholdReachedCommand = new Command(async () => await ItemsTresholdReached());
            ItemThreshold_KhongPhepReachedCommand = new Command(async () => await ItemsTresholdReached_KiemTraKhongPhep());
            // Opens the inspection page with the flag true and no permit item, unlike the
            // permit-based inspection in XuLyCommand.
            KiemTraXayDungKPCommand = new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("IsPhanAnhXDKP", true);
                await NavigationService.NavigateToAsync(typeof(KiemTraCongTrinhViewModel), parameters);
                IsBusy = false;
            });
            // The screen type decides the target page. Any other enum value navigates nowhere but
            // still sets and clears IsBusy.
            XuLyCommand = new Command<GiayPhepXayDungGetLst_Result>(
            async (item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                switch (ScreenGiayPhepXD)
                {
                    case LoaiScreenGiayPhepXD.CapNhatCongTrinh:
                        parameters.Add("GiayPhepXayDungItem", item);
                        await NavigationService.NavigateToAsync(typeof(CapNhatCongTrinhViewModel), parameters);
                        break;
                    case LoaiScreenGiayPhepXD.KiemTra:
                        parameters.Add("GiayPhepXayDungItem", item);
                        // The false flag marks this as an inspection of an existing permit,
                        // whereas KiemTraXayDungKPCommand passes true.
                        parameters.Add("IsPhanAnhXDKP", false);
                        await NavigationService.NavigateToAsync(typeof(KiemTraCongTrinhViewModel), parameters);
                        break;
                    default:
                        break;
                }
                IsBusy = false;
            });
            // Always reloads the permit list, whichever tab is active.
            RefreshCommand = new Command(() => InitData());
            RefreshKhongPhepCommand = new Command(() =>
            {
                InitData_KiemTraKhongPhep();
            });
            // Writes the same key into both queries, then reloads only the active tab. The other
            // tab's key stays set until TapActiveCommand clears both.
            TimKiemCommand = new Command<string>((key) =>
            {
                ParamService.KeySearch = key;
                ParamService_KiemTraKhongPhep.KeySearch = key;
                if (TapActive.Equals("1"))
                {
                    InitData();
                }
                else
                {
                    InitData_KiemTraKhongPhep();
                }
            });
            // Setting SelectedQuanHuyen to null also triggers a ward reload with ID -2. Only the
            // permit list is reloaded, and because InitData is not awaited, IsBusy is cleared
            // before the load completes.
            ClearFilterCommand = new Command(() =>
            {
                if (IsBusy) return;
                IsBusy = true;
                DateTime now = DateTime.Now;
                TuNgay = now.AddDays(-90);
                DenNgay = now;
                SelectedQuanHuyen = null;
                SelectedPhuongXa = null;
                InitData();
                IsBusy = false;
            });
            // Passes the permit ID as a long under GiayPhepXayDungID. The same history page also
            // receives the address key set from XemListKiemTra_VPXDKPCommand.
            XemListKiemTraCommand = new Command<long>(async (giayphepid) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                INavigationParameters parameters = new NavigationParameters();
                parameters.Add("GiayPhepXayDungID", giayphepid);
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), parameters);
                IsBusy = false;
            });
            // Keys 1 to 3 select the permit tab with type codes CXD, DXD and HT; key 4 selects the
            // second tab. Both search keys are cleared on every tap, so an earlier search is
            // dropped. For an unknown key, the search keys and TapActiveTemp still change but
            // nothing reloads.
            TapActiveCommand = new Command<string>(async (loai) =>
            {
                ParamService.KeySearch = string.Empty;
                ParamService_KiemTraKhongPhep.KeySearch = string.Empty;
                TapActiveTemp = loai;
                switch (loai)
                {
                    case "1":
                        TapActive = "1";
                        ParamService.LoaiKiemTra = "CXD";
                        await InitData();
                        break;
                    case "2":
                        TapActive = "1";
                        ParamService.LoaiKiemTra = "DXD";
                        await InitData();
                        break;
                    case "3":
                        TapActive = "1";
                        ParamService.LoaiKiemTra = "HT";
                        await InitData();
                        break;
                    case "4":
                        TapActive = "2";
                        // Clearing the code here is harmless for the permit query, because any
                        // later tap on keys 1 to 3 sets it again before reloading.
                        ParamService.LoaiKiemTra = "";
                        await InitData_KiemTraKhongPhep();
                        break;
                    default:
                        break;
                }
            });
            XemListPhanAnh_VPXDKPCommand = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(
            async (item) =>
            {
                // Rows with no reports do nothing. This check runs before the IsBusy guard, so
                // such taps never set IsBusy.
                if (item.SoLuotPhanAnh == 0)
                {
                    return;
                }
                if (IsBusy) return;
                IsBusy = true;
                // This command and XemListKiemTra_VPXDKPCommand send the same seven address
                // fields; only the target page differs.
                INavigationParameters parameters = new NavigationParameters();
                string soNha = item.SoNha;
                long duongID = item.DuongID;
                string duongName = item.TenDuong;
                string maPhuong = item.MaPhuongXa;
                string tenPhuong = item.TenPhuongXa;
                string maQuan = item.MaQuanHuyen;
                string tenQuan = item.TenQuanHuyen;
                parameters.Add("SoNha", soNha);
                parameters.Add("DuongID", duongID);
                parameters.Add("TenDuong", duongName);
                parameters.Add("MaPhuong", maPhuong);
                parameters.Add("TenPhuong", tenPhuong);
                parameters.Add("MaQuan", maQuan);
                parameters.Add("TenQuan", tenQuan);
                await NavigationService.NavigateToAsync(typeof(LichSuPhanAnhViewModel), parameters);
                IsBusy = false;
            });
            XemListKiemTra_VPXDKPCommand = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(
            async (item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                INavigationParameters parameters = new NavigationParameters();
                string soNha = item.SoNha;
                long duongID = item.DuongID;
                string duongName = item.TenDuong;
                string maPhuong = item.MaPhuongXa;
                string tenPhuong = item.TenPhuongXa;
                string maQuan = item.MaQuanHuyen;
                string tenQuan = item.TenQuanHuyen;
                parameters.Add("SoNha", soNha);
                parameters.Add("DuongID", duongID);
                parameters.Add("TenDuong", duongName);
                parameters.Add("MaPhuong", maPhuong);
                parameters.Add("TenPhuong", tenPhuong);
                parameters.Add("MaQuan", maQuan);
                parameters.Add("TenQuan", tenQuan);
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), parameters);
                IsBusy = false;
            });
            // Sends the permit's coordinates and its address. GoMapXayDungKP below sends only
            // address_to, with no coordinates.
            GoMapXayDung = new Command<GiayPhepXayDungGetLst_Result>(async (GiayPhepXayDungGetLst_Result item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("lat_to", item.GPS_Lat);
                parameters.Add("long_to", item.GPS_Lng);
                parameters.Add("address_to", item.DiaChi);
                await NavigationService.NavigateToAsync(typeof(MapXayDungViewModel), parameters);
                IsBusy = false;
            });
            GoMapXayDungKP = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(async (item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("address_to", item.DiaChi);
                await NavigationService.NavigateToAsync(typeof(MapXayDungViewModel), parameters);
                IsBusy = false;
            });
            // Joins the address parts with '+' and adds a fixed city suffix; for example, house
            // 12, street A, ward B and district C give "12+A+B+C+TP.HCM". InitLocation is async
            // void and returns at its first await, so IsBusy is cleared before the permission and
            // location steps finish.
            GoMapXayDung_GG = new Command<GiayPhepXayDungGetLst_Result>(async (item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                string diaChi = item.SoNha + "+" + item.TenDuong + "+" + item.TenPhuong + "+" + item.TenQuan + "+" + "TP.HCM";
                InitLocation(diaChi, item.GPS_Lat, item.GPS_Lng);
                IsBusy = false;
            });
            // No coordinates are passed, so OpenGoogleMapApp always routes to the joined address
            // for these rows.
            GoMapXayDungKP_GG = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(async (item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                string diaChi = item.SoNha + "+" + item.TenDuong + "+" + item.TenPhuongXa + "+" + item.TenQuanHuyen + "+" + "TP.HCM";
                InitLocation(diaChi);
                IsBusy = false;
            });
        }
        /// <summary>
        /// Both queries use 10 rows per page, and the permit query starts on type code CXD, which
        /// matches tab key 1. Admin and Lanhdao show both pickers and load districts. Quanhuyen
        /// shows the ward picker, limits permits to the user's district and loads its wards.
        /// Phuongxa limits permits to the user's ward. Any other role gets no pickers and no area
        /// limit on the permit query. roleName must be non-null here, because Equals is called on
        /// it.
        /// </summary>
        private void InitControl()
        {
            ParamService = new GiayPhepXayDungGetLst_Param()
            {
                IsUpdateCongTrinh = !_isKiemTraCongTrinh,
                MaDonVi = maDonVi,
                UserID = userID,
                RoleNameXayDung = roleName,
                LoaiKiemTra = "CXD",
                DonViID = donViID,
                PageSize = 10,
            };
            ParamService_KiemTraKhongPhep = new LichSuCongTrinh_GetLstCongTrinh_Param()
            {
                MaDonVi = maDonVi,
                UserID = userID,
                DonViID = donViID,
                PhuongXaID = phuongXaID,
                QuanHuyenID = quanHuyenID,
                IsKiemTraView = true,
                PageSize = 10
            };
            if (roleName.Equals(UserRole.Admin.ToString()) || roleName.Equals(UserRole.Lanhdao.ToString()))
            {
                IsShowPhuongXa = true;
                IsShowQuanHuyen = true;
                InitDmQuan();
            }
            else if (roleName.Equals(UserRole.Quanhuyen.ToString()))
            {
                IsShowPhuongXa = true;
                ParamService.QuanHuyenID = quanHuyenID;
                InitDmPhuong(quanHuyenID);
            }
            else if (roleName.Equals(UserRole.Phuongxa.ToString()))
            {
                ParamService.PhuongXaID = phuongXaID;
            }
        }
        /// <summary>
        /// Declared async void and never awaited, so IsLoadingPhuongXa is the only signal that the
        /// ward list is pending. It is called from InitControl and from the SelectedQuanHuyen
        /// setter.
        /// </summary>
        private async void InitDmPhuong(long quanHuyenID)
        {
            IsLoadingPhuongXa = true;
            DM_PhuongXaParam Param = new DM_PhuongXaParam()
            {
                QuanHuyenID = quanHuyenID,
                MaDonVi = maDonVi,
                DonViID = donViID,
                UserID = userID,
            };
            PhuongXas = await danhMucDb.GetListPhuongXa(Param);
            IsLoadingPhuongXa = false;
        }
        /// <summary>
        /// Runs only for the Admin and Lanhdao roles; it fills QuanHuyens, the list behind the
        /// district picker.
        /// </summary>
        private async void InitDmQuan()
        {
            IsLoadingQuanHuyen = true;
            DM_QuanHuyenParam Param = new DM_QuanHuyenParam()
            {
                MaDonVi = maDonVi,
                DonViID = donViID,
                UserID = userID,
            };
            QuanHuyens = await danhMucDb.GetListQuanHuyen(Param);
            IsLoadingQuanHuyen = false;
        }
        /// <summary>
        /// Replaces the collection and resets the page to 1 before fetching, so GetData appends
        /// page 1 into a fresh list. IsHaveData is true only when that first page has rows. The
        /// overlay stays up until the fetch ends, whether it succeeds or throws.
        /// </summary>
        private async Task InitData()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(maskType: MaskType.None);
            try
            {
                GiayPhepXayDungGetLst_Results = new ObservableCollection<GiayPhepXayDungGetLst_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, GetType().Name, nameof(InitData));
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }
        /// <summary>
        /// The IsLoading guard stops repeated threshold events from starting overlapping page
        /// fetches. The fetch uses whatever page number ItemThreshold holds.
        /// </summary>
        private async Task ItemsTresholdReached()
        {
            if (IsLoading) return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }
        /// <summary>
        /// The screen type picks the service. A non-empty page is appended and the page counter
        /// advances; a null or empty page, or an exception, sets the counter to -1 and returns
        /// false.
        /// </summary>
        private async Task<bool> GetData()
        {
            // Holds the collection that was current when the request started, so a reload during
            // the await can be detected.
            var danhSach = GiayPhepXayDungGetLst_Results;
            try
            {
                ParamService.PageNum = ItemThreshold;
                List<GiayPhepXayDungGetLst_Result> response = null;
                if (ScreenGiayPhepXD == LoaiScreenGiayPhepXD.CapNhatCongTrinh)
                {
                    response = await giayPhepXayDungDb.GiayPhepXayDungGetLst(ParamService);
                }
                else
                {
                    response = await giayPhepXayDungDb.GiayPhepXayDung_GetLst_GetSoLuotKiemTra(ParamService);
                }
                // If InitData swapped the collection while this request was pending, the response
                // is dropped. For example, page 2 is in flight when the user switches tab; its
                // rows are not added to the new list, and the result reflects the new list's
                // count.
                if (danhSach != GiayPhepXayDungGetLst_Results)
                    return GiayPhepXayDungGetLst_Results.Count > 0;
                if (response?.Count > 0)
                {
                    foreach (GiayPhepXayDungGetLst_Result item in response)
                    {
                        GiayPhepXayDungGetLst_Results.Add(item);
                    }
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, GetType().Name, nameof(GetData));
            }
            // The same check after a failure keeps a stale request from setting -1 on the newer
            // list's counter.
            if (danhSach != GiayPhepXayDungGetLst_Results)
                return GiayPhepXayDungGetLst_Results.Count > 0;
            ItemThreshold = -1;
            return false;
        }
        /// <summary>
        /// A new Command is built on every get. The handler starts Get_LichSuKiemTra without
        /// awaiting it, so DSThongKe updates later.
        /// </summary>
        public Command Show_ListLichSu
        {
            get
            {
                return new Command<GiayPhepXayDungGetLst_Result>((GiayPhepXayDungGetLst_Result obj) =>
                {
                    Get_LichSuKiemTra(obj.SoGiayPhep);
                });
            }
        }
        private ObservableCollection<DanhSachCacThongKe_Model> _dsThongTin;
        public ObservableCollection<DanhSachCacThongKe_Model> DSThongKe
        {
            get { return _dsThongTin; }
            set => SetProperty(ref _dsThongTin, value);
        }
        /// <summary>
        /// The permit number is sent in the LoaiKiemTra field, and only the first 10 rows are
        /// fetched. Null or an empty result clears DSThongKe; an exception is logged.
        /// </summary>
        private async void Get_LichSuKiemTra(string soGiayPhep)
        {
            Param_CongTrinh Params = new Param_CongTrinh()
            {
                UserID = userID,
                DonViID = donViID.ToString(),
                RoleName = roleName,
                PageNum = 1,
                PageSize = 10,
                LoaiKiemTra = soGiayPhep,
            };
            try
            {
                List<DanhSachCacThongKe_Model> response = await thongKeDb.Get_LichSuKiemTra(Params);
                DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>(response ?? new List<DanhSachCacThongKe_Model>());
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, GetType().Name, nameof(Get_LichSuKiemTra));
            }
        }
        /// <summary>
        /// Mirrors InitData for the second tab. It writes its result to IsHaveDataKhongPhep,
        /// keeping it separate from the permit list's IsHaveData.
        /// </summary>
        private async Task InitData_KiemTraKhongPhep()
        {
            IsLoadingInit = false;
            configUserDialog.ShowLoading(maskType: MaskType.None);
            try
            {
                KiemTraKhongPhepLst = new ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>();
                ItemThresholdKhongPhep = 1;
                IsHaveDataKhongPhep = await GetData_KiemTraKhongPhep();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, GetType().Name, nameof(InitData_KiemTraKhongPhep));
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }

        /// <summary>
        /// Guarded by the same IsLoading flag as the permit list, so a page fetch on one tab blocks
        /// one on the other until it ends.
        /// </summary>
        private async Task ItemsTresholdReached_KiemTraKhongPhep()
        {
            if (IsLoading) return;
            IsLoading = true;
            await GetData_KiemTraKhongPhep();
            IsLoading = false;
        }
        /// <summary>
        /// Follows the same rules as GetData: rows are added only if KiemTraKhongPhepLst is still
        /// the same instance, the counter advances on a non-empty page, and it becomes -1 on an
        /// empty page or an error.
        /// </summary>
        private async Task<bool> GetData_KiemTraKhongPhep()
        {
            var danhSach = KiemTraKhongPhepLst;
            try
            {
                ParamService_KiemTraKhongPhep.PageNum = ItemThresholdKhongPhep;
                List<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result> response = await lichSuCongTrinhDb.LichSuCongTrinh_GetLstCongTrinh_KhongPhep(ParamService_KiemTraKhongPhep);
                // A reload during the await replaced the list, so this response is discarded.
                if (danhSach != KiemTraKhongPhepLst)
                    return KiemTraKhongPhepLst.Count > 0;
                if (response?.Count > 0)
                {
                    foreach (LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result item in response)
                    {
                        KiemTraKhongPhepLst.Add(item);
                    }
                    ItemThresholdKhongPhep++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, GetType().Name, nameof(GetData_KiemTraKhongPhep));
            }
            // Keeps a failed stale request from marking the newer list as finished.
            if (danhSach != KiemTraKhongPhepLst)
                return KiemTraKhongPhepLst.Count > 0;
            ItemThresholdKhongPhep = -1;
            return false;
        }

        /// <summary>
        /// Opens Apple Maps on iOS or Google Maps on Android, routing from the current position.
        /// The destination is the given coordinates only when both are present and greater than
        /// zero; otherwise it is the address string. Other platforms open nothing.
        /// </summary>
        async void OpenGoogleMapApp(string diaChi, double? gps_lat = null, double? gps_lng = null)
        {
            // Shows an alert and stops when no position has been stored.
            if (_locationCurrent is null)
            {
                configUserDialog.Alert("Không tìm thấy vị trí", "Vui lòng bật GPS!", "Đóng");
                return;
            }
            // ToString follows the current culture, so a decimal comma is swapped for a dot; for
            // example, 10,77 becomes 10.77, which the URL needs.
            string latCuu = _locationCurrent.Latitude.ToString().Replace(',', '.');
            string lonCuu = _locationCurrent.Longitude.ToString().Replace(',', '.');
            if (gps_lat != null && gps_lat > 0 && gps_lng != null && gps_lng > 0)
            {
                // neu co GPS
                string latMoi = gps_lat.ToString().Replace(',', '.');
                string lonMoi = gps_lng.ToString().Replace(',', '.');
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await Launcher.OpenAsync($"http://maps.apple.com/?saddr={latCuu},{lonCuu}&daddr={latMoi},{lonMoi}");
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    await Launcher.OpenAsync($"http://maps.google.com/?saddr={latCuu},{lonCuu}&daddr={latMoi},{lonMoi}");
                }
                // Returns so the address route below is not opened as well.
                return;
            }
            // khong co GPS thi dung addr             
            if (Device.RuntimePlatform == Device.iOS)
            {
                await Launcher.OpenAsync($"http://maps.apple.com/?saddr={latCuu},{lonCuu}&daddr={diaChi}");
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                await Launcher.OpenAsync($"http://maps.google.com/?saddr={latCuu},{lonCuu}&daddr={diaChi}");
            }
        }
        /// <summary>
        /// Hides the loading overlay so it does not stay on screen if the page is destroyed while a
        /// load is still running.
        /// </summary>
        public override void Destroy()
        {
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
