/*
 * Drives a dashboard screen by filling bindable properties from a per-user SQLite cache of setting
 * modules and from web API calls, and by turning taps into navigation to other view models. The
 * constructor sets placeholder chart data, reads the cache without syncing and subscribes to the
 * shared hub client's reload event. A fresh navigation loads the time-range options; picking the
 * default range through the ItemDMThoiGianHSXL setter loads the charts, while checkLogin may run
 * DongBo, which writes API results into SQLite and then rereads them through GetModuleLocal. Many
 * loaders are fire-and-forget async void methods, so their results can land in any order. The
 * commands share the IsBusy flag, and Destroy removes the hub subscription.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.HttpConnect;
using JalleVia.Models;
using JalleVia.Models.CaiDat;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.SettingModule;
using SettingModuleModel = JalleVia.Models.SQLite.SettingModule.SettingModuleModel;
using JalleVia.Models.ThongKeHSDaXuLy;
using JalleVia.Views.ThongKe;
using NugetNavigation;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Plugin.Connectivity;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard
{
    public class Dashboard_MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Computed once when the view model is built and not refreshed afterwards.
        /// </summary>
        private string _year = DateTime.Now.Year.ToString();
        public string Year { get => _year; set { SetProperty(ref _year, value); } }

        //số liệu thay đổi
        private DateTime startDayOfLastWeek;
        /// <summary>
        /// startDayOfLastWeek and endDayOfLastWeek bound the selected reporting range. Only the
        /// ItemDMThoiGianHSXL setter assigns them; GetDataBieuDo and goHSDaXuLy read them. Until a
        /// range is picked they hold default(DateTime), so a chart request made from the
        /// constructor sends the dates 0001-01-01.
        /// </summary>
        private DateTime endDayOfLastWeek;

        private string _textXemThem = "Xem Thêm";
        /// <summary>
        /// GoDongBo sets this text again on every manual sync.
        /// </summary>
        public string TextXemThem { get => _textXemThem; set { SetProperty(ref _textXemThem, value); } }

        //function
        private string _quy;
        /// <summary>
        /// Set once in the constructor from GetQuarter(DateTime.Now).
        /// </summary>
        public string Quy { get => _quy; set { SetProperty(ref _quy, value); } }

        private string _hsDaXuLy_ThoiGianStr;
        public string HSDaXuLy_ThoiGianStr { get => _hsDaXuLy_ThoiGianStr; set { SetProperty(ref _hsDaXuLy_ThoiGianStr, value); } }

        public bool _isThemViec;
        /// <summary>
        /// Set to true in OnNavigationAsync for the GiaoViec_LD and GiaoViec_TP roles. Nothing in
        /// this class sets it back to false.
        /// </summary>
        public bool IsThemViec { get => _isThemViec; set { SetProperty(ref _isThemViec, value); } }

        /// <summary>
        /// Replaced as a whole by getThoiGianHSXL when the range API returns a list; a null result
        /// keeps the previous list.
        /// </summary>
        private ObservableCollection<DM_ThoiGianHSXL> _DMThoiGianHSXL;
        public ObservableCollection<DM_ThoiGianHSXL> DMThoiGianHSXL
        {
            get => _DMThoiGianHSXL;
            set { SetProperty(ref _DMThoiGianHSXL, value); }
        }

        private DM_ThoiGianHSXL _ItemDMThoiGianHSXL;
        public DM_ThoiGianHSXL ItemDMThoiGianHSXL
        {
            get => _ItemDMThoiGianHSXL;
            // Choosing a different range copies its start and end dates into the range fields,
            // builds the caption and reloads the charts. A missing NgayBatDau or NgayKetThuc makes
            // .Value throw; the empty catch absorbs it, and the start field may already hold the
            // new date at that point.
            set
            {
                if (value != _ItemDMThoiGianHSXL)
                {
                    try
                    {
                        startDayOfLastWeek = value.NgayBatDau.Value;
                        endDayOfLastWeek = value.NgayKetThuc.Value;
                        //nếu cùng năm mới hiển thị năm ở phía sau
                        if (startDayOfLastWeek.Year == endDayOfLastWeek.Year)
                        {
                            // When both dates fall in the same year, the year is written only once
                            // at the end, as "dd/MM - dd/MM/yyyy". A range that crosses a year
                            // boundary shows each date with its own year.
                            HSDaXuLy_ThoiGianStr = startDayOfLastWeek.ToString("dd/MM") + " - " + endDayOfLastWeek.ToString("dd/MM") + "/" + endDayOfLastWeek.Year.ToString();
                        }
                        else
                        {
                            HSDaXuLy_ThoiGianStr = startDayOfLastWeek.ToString("dd/MM/yyyy") + " - " + endDayOfLastWeek.ToString("dd/MM/yyyy");
                        }
                        // Starts the chart reload before SetProperty below publishes the new item.
                        // GetDataBieuDo is async void, so this line does not wait for it.
                        GetDataBieuDo();
                    }
                    catch (Exception ) { }
                }
                // Runs even when the value is unchanged or the date handling threw, so the bound
                // selection always matches what was set.
                SetProperty(ref _ItemDMThoiGianHSXL, value);
            }
        }

        private ObservableCollection<ThongKeNhacViec> _danhSachNhacViec;
        public ObservableCollection<ThongKeNhacViec> DanhSachNhacViec
        {
            get => _danhSachNhacViec;
            set { SetProperty(ref _danhSachNhacViec, value); }
        }

        /// <summary>
        /// Starts as an empty collection so the view has a list to bind to before NhacViecOnService
        /// reads the device calendar.
        /// </summary>
        private ObservableCollection<CalendarEvent> _dsNhacViec_Local = new ObservableCollection<CalendarEvent>();
        public ObservableCollection<CalendarEvent> DSNhacViec_Local
        {
            get => _dsNhacViec_Local;
            set { SetProperty(ref _dsNhacViec_Local, value); }
        }

        //viec 1 cua
        private ThongKeHoSo_Tong _thongKeHoSo_Tong;
        /// <summary>
        /// Assigned from GetDataBieuDo's API result, and that result can be null.
        /// </summary>
        public ThongKeHoSo_Tong ThongKeHoSo_Tong { get => _thongKeHoSo_Tong; set { SetProperty(ref _thongKeHoSo_Tong, value); } }

        private ThongKeHoSo_Tong _thongKeHoSo_Tong_LastWeek;
        public ThongKeHoSo_Tong ThongKeHoSo_Tong_LastWeek { get => _thongKeHoSo_Tong_LastWeek; set { SetProperty(ref _thongKeHoSo_Tong_LastWeek, value); } }

        //biểu đồ đúng hạn
        private List<ChartDataModel> _chart_DungHan;
        /// <summary>
        /// Each chart list holds two points: the reported percentage and its remainder to 100. The
        /// constructor seeds 0 and 100, so the ring shows only the remainder until data arrives.
        /// </summary>
        public List<ChartDataModel> Chart_DungHan { get => _chart_DungHan; set { SetProperty(ref _chart_DungHan, value); } }
        //
        private List<ChartDataModel> _chart_TreHanHan;
        public List<ChartDataModel> Chart_TreHan { get => _chart_TreHanHan; set { SetProperty(ref _chart_TreHanHan, value); } }
        //biểu đồ so sánh với tuần trước
        private List<ChartDataModel> _chart_DungHan_lastWeek;
        public List<ChartDataModel> Chart_DungHan_lastWeek { get => _chart_DungHan_lastWeek; set { SetProperty(ref _chart_DungHan_lastWeek, value); } }
        //
        private List<ChartDataModel> _chart_TreHan_lastWeek;
        public List<ChartDataModel> Chart_TreHan_lastWeek { get => _chart_TreHan_lastWeek; set { SetProperty(ref _chart_TreHan_lastWeek, value); } }

        //Dashboard
        private SettingModuleModel _TTDT;
        /// <summary>
        /// These module cards are filled by GetModuleLocal from cache entries whose key is the user
        /// name plus a suffix. A card stays null until the cache holds its entry.
        /// </summary>
        public SettingModuleModel TTDT { get => _TTDT; set { SetProperty(ref _TTDT, value); } }
        private SettingModuleModel _HSTH;
        public SettingModuleModel HSTH { get => _HSTH; set { SetProperty(ref _HSTH, value); } }
        private SettingModuleModel _ANTT;
        public SettingModuleModel ANTT { get => _ANTT; set { SetProperty(ref _ANTT, value); } }
        private SettingModuleModel _HTDT;
        public SettingModuleModel HTDT { get => _HTDT; set { SetProperty(ref _HTDT, value); } }
        private SettingModuleModel _HSDD;
        public SettingModuleModel HSDD { get => _HSDD; set { SetProperty(ref _HSDD, value); } }
        private SettingModuleModel _TDCD;
        public SettingModuleModel TDCD { get => _TDCD; set { SetProperty(ref _TDCD, value); } }
        private SettingModuleModel _PCNV;
        public SettingModuleModel PCNV { get => _PCNV; set { SetProperty(ref _PCNV, value); } }
        private SettingModuleModel _PCGV;
        public SettingModuleModel PCGV { get => _PCGV; set { SetProperty(ref _PCGV, value); } }
        private List<SettingModuleModel> _ChiTieuHuyenXa;
        /// <summary>
        /// Holds both the "_Huyen" and "_Xa" cache entries in the order the cache returned them.
        /// </summary>
        public List<SettingModuleModel> ChiTieuHuyenXa { get => _ChiTieuHuyenXa; set { SetProperty(ref _ChiTieuHuyenXa, value); } }

        private List<ThongKeIsoTong> _listIsoTheoCap;
        public List<ThongKeIsoTong> ListIsoTheoCap { get => _listIsoTheoCap; set { SetProperty(ref _listIsoTheoCap, value); } }

        private string _gv_tong = "0";
        /// <summary>
        /// The task counters default to "0" so the view shows zero before the cache is read.
        /// GiaoViecTong is computed as conHan plus quaHan, and GiaoViecSDH takes the entry's own
        /// tong.
        /// </summary>
        public string GiaoViecTong { get => _gv_tong; set { SetProperty(ref _gv_tong, value); } }
        private string _gv_qH = "0";
        public string GiaoViecCH { get => _gv_cH; set { SetProperty(ref _gv_cH, value); } }
        private string _gv_cH = "0";
        public string GiaoViecQH { get => _gv_qH; set { SetProperty(ref _gv_qH, value); } }
        private string _gv_sdH = "0";
        public string GiaoViecSDH { get => _gv_sdH; set { SetProperty(ref _gv_sdH, value); } }

        private App_ThongKe_CTNV_Tong_Result _giaoViec;
        private TK_KNTC_Tong _kntc;
        /// <summary>
        /// Set from the background block in GetModuleLocal. When the API returns null, it becomes a
        /// zeroed object.
        /// </summary>
        public TK_KNTC_Tong KNTC { get => _kntc; set { SetProperty(ref _kntc, value); } }
        private SettingModuleModel _ddn;
        public SettingModuleModel DDNong { get => _ddn; set { SetProperty(ref _ddn, value); } }

        private NhacViecXLCaNhanModel _nhacViecXLCaNhan;
        /// <summary>
        /// Filled from two places: cd comes from a cache entry in GetModuleLocal, while hsmc and
        /// kntc come straight from the API in DongBo. It is created in the constructor before
        /// GetDataLocal because GetModuleLocal writes into it.
        /// </summary>
        public NhacViecXLCaNhanModel nhacViecXLCaNhan { get => _nhacViecXLCaNhan; set { SetProperty(ref _nhacViecXLCaNhan, value); } }
        ISettingSQLite _settingSQLite;
        ICommon _common;
        IAppSettings _appSetting;
        /// <summary>
        /// This class makes its own ConnectServices instance. The hub handler and checkLogin use
        /// the static App._connectAPI instead.
        /// </summary>
        ConnectServices _connectAPI;

        string malv_VPTT = "";
        /// <summary>
        /// Sent as the "param" navigation value by GoPhanAnhHS. This class never assigns it.
        /// </summary>
        string malv_PAHS = "";
        #region Khởi tạo

        /// <summary>
        /// The steps must run in this order. The charts and nhacViecXLCaNhan are created before
        /// GetDataLocal so the cache loader has objects to write into, and the hub subscription
        /// made here is removed again in Destroy.
        /// </summary>
        public Dashboard_MainViewModel(INavigationService navigationService, ICommon common, ISettingSQLite settingSQLite, IAppSettings appSettings)
           : base(navigationService)
        {
            _settingSQLite = settingSQLite;
            _appSetting = appSettings;
            _common = common;
            _connectAPI = new ConnectServices();

            Chart_DungHan = new List<ChartDataModel>
            {
                new ChartDataModel("Tổng", 0),
                new ChartDataModel("Đúng hạn", 100)
            };
            Chart_TreHan = new List<ChartDataModel>
            {
                new ChartDataModel("Tổng", 0),
                new ChartDataModel("Trễ hạn", 100)
            };

            Chart_DungHan_lastWeek = new List<ChartDataModel>
            {
                new ChartDataModel("Tổng", 0),
                new ChartDataModel("Đúng hạn", 100)
            };
            Chart_TreHan_lastWeek = new List<ChartDataModel>
            {
                new ChartDataModel("Tổng", 0),
                new ChartDataModel("Trễ hạn", 100)
            };

            nhacViecXLCaNhan = new NhacViecXLCaNhanModel();

            // false means the cache is read without a server sync. Syncing is left to checkLogin
            // during navigation.
            GetDataLocal(false);
         
            Quy = GetQuarter(DateTime.Now);

            // App._client is shared and static, so this subscription keeps the instance reachable
            // until Destroy removes it.
            InitHub();
        }
        private void InitHub()
        {
            App._client.OnReLoadData += _client_OnReLoadData; ;
        }

        /// <summary>
        /// Ignores its three arguments. It refetches the task totals for the user's portal, unit
        /// and role, saves them into SQLite, and only then rereads the cache. Awaiting the save
        /// first makes the reread see the new numbers, and no other card is refreshed.
        /// </summary>
        private async void _client_OnReLoadData(string text, long groupId, long userId)
        {
            var kq_local = await App._connectAPI.ThongKe_GiaoViec_Tong(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.RoleName);

            if (kq_local != null)
            {
                //lưu giao việc
                await _settingSQLite.SaveSettingModules_GiaoViec(kq_local, App._appSetting.UserName);
            }
            //lấy lại data giao việc
            GetDataGiaoViec_BachPage();
        }

        #endregion Khởi tạo

        /// <summary>
        /// Maps the month to a quarter label. For example, May (month 5) fails the first test and
        /// passes the second, giving "Quý II". DateTime months are always 1 to 12, so the final
        /// return covers October through December.
        /// </summary>
        public string GetQuarter(DateTime date)
        {
            if (date.Month > 0 && date.Month <= 3)
                return "Quý I";
            if (date.Month > 3 && date.Month <= 6)
                return "Quý II";
            if (date.Month > 6 && date.Month <= 9)
                return "Quý III";
            return "Quý IV";
        }

        //load lại
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // A new navigation does the full load: range options, login check and sync, and in the
            // background the reminders and the role flag. Any other navigation type, such as
            // coming back to the page, refreshes only the reminders and the cached task counters.
            if (navigationType == NavigationType.New)
            {
                // Defaults to syncing. A supplied "IsDongBo" value is read with bool.Parse, which
                // accepts "true" or "false" in any case and throws on any other text or on null.
                var isDongBo = true;
                // Not awaited. The range list and the default-range chart load run at the same
                // time as the login check.
                getThoiGianHSXL();
                if (parameters.ContainsKey("IsDongBo"))
                {
                    isDongBo = bool.Parse(parameters["IsDongBo"]?.ToString());
                }
                checkLogin(isDongBo);
                // Runs the calendar read and the role check on a thread-pool thread, so IsThemViec
                // can be raised from a background thread.
                Task.Run(() =>
                {
                    //xử lý lịch nhắc việc
                    NhacViecOnService();
                    if (!string.IsNullOrEmpty(_appSetting.RoleName))
                    {
                        if (_appSetting.RoleName == "GiaoViec_LD" || _appSetting.RoleName == "GiaoViec_TP")
                        {
                            IsThemViec = true;
                        }
                    }
                });

            }
            else
            {
                //xử lý lịch nhắc việc
                NhacViecOnService();
                GetDataGiaoViec_BachPage();
            }
            // The base class does the rest of the navigation handling; this override adds its
            // loaders before that.
            return base.OnNavigationAsync(parameters, navigationType);
        }

        //get thời gian hồ sơ đã xử lý
        async void getThoiGianHSXL()
        {
            // Every item whose isDefault is true is assigned in turn, and each assignment triggers
            // a chart reload, so the last default wins. The loop needs isDefault to have a value,
            // because .Value throws on null.
            var kq = await _connectAPI.DM_ThoiGianGetAll();
            if (kq != null)
            {
                DMThoiGianHSXL = new ObservableCollection<DM_ThoiGianHSXL>(kq);
                foreach (var item in DMThoiGianHSXL)
                {
                    if (item.isDefault.Value)
                    {
                        ItemDMThoiGianHSXL = item;
                    }
                }
            }
        }

        //get nhắc việc lên
        async void NhacViecOnService()
        {
            try
            {
                var calendars = await CrossCalendars.Current.GetCalendarsAsync();
                // Looks for a device calendar named by a fixed prefix plus the user's ID and takes
                // the first match. Without one, no local events are loaded.
                var cal = calendars.Where(ca => ca.Name == "Dashboard_BCNew_" + _appSetting.UserID.ToString()).FirstOrDefault();

                #region load nhắc việc local
                //lây lịch nhắc việc có id này
                if (cal != null)
                {
                    // The window runs from midnight today to one tick before the next midnight,
                    // which covers exactly today's events.
                    var events_local = await CrossCalendars.Current.GetEventsAsync(cal, DateTime.Now.Date, DateTime.Now.Date.AddDays(1).AddTicks(-1));
                    //đọc lịch nhắc việc ở đây
                    DSNhacViec_Local = new ObservableCollection<CalendarEvent>(events_local);
                }
                #endregion


                //đọc lịch nhắc việc ở đây
                var dateNow = DateTime.Now.ToString("yyyy-MM-dd");
                var data = await _connectAPI.InitLichCongTac(dateNow, dateNow, _appSetting.UserName);
                // The list is replaced only when the API returns at least one entry. A null or
                // empty result leaves the previous reminders on screen.
                if (data != null && data.Count > 0)
                {
                    ObservableCollection<ThongKeNhacViec> dataList = new ObservableCollection<ThongKeNhacViec>();
                    foreach (var item in data)
                    {
                        var obj = new ThongKeNhacViec();
                        obj.NoiDung = item.noidung;
                        // The display date is the meeting time followed by a space and the meeting
                        // date, and the title repeats the time.
                        obj.NgayNhacNhoStr = item.giohop + " " + item.ngayhop;
                        obj.TieuDe = item.giohop;
                        dataList.Add(obj);
                    }
                    // Publishing a new collection in one assignment raises a single change
                    // notification, instead of one per item.
                    DanhSachNhacViec = new ObservableCollection<ThongKeNhacViec>(dataList);
                }

            }
            catch (Exception ex)
            {
                // Calendar or API failures are written to the console and swallowed, so both
                // reminder lists keep their previous contents.
                Console.WriteLine("InitIso" + ex.ToString());
            }
        }

        //get data
        async void checkLogin(bool isDongBo)
        {
            // When offline, the method returns without any sync or reload. The screen keeps what
            // the constructor read from the cache.
            var con = CrossConnectivity.Current.IsConnected;
            if (!con)
            {
                return;
            }
            if (isDongBo)
            {
                try
                {
                    // Rotates the push tokens. If Token_New is set, it becomes Token_Old and is
                    // then cleared, so it is sent as new only once. For example, with Old=A and
                    // New=B the call sends B and A and then stores Old=B and New empty. With no
                    // new token, it sends an empty new token and the unchanged old one.
                    var _newToken = "";
                    var _oldToken = _appSetting.Token_Old;

                    if (!string.IsNullOrEmpty(_appSetting.Token_New))
                    {
                        _appSetting.Token_Old = _appSetting.Token_New;
                        _newToken = _appSetting.Token_New;
                        _appSetting.Token_New = "";
                    }
                    var kq = await App._connectAPI.CheckLoginByUserName(_appSetting.UserName, _newToken, _oldToken, true);
                    if (kq != null)
                    {
                        if (kq.StatusCode == "OK")
                        {
                            // A first login goes to the login page with the back stack cleared, so
                            // the dashboard cannot be reached with Back. A null ISFIRST throws,
                            // and the catch below swallows it.
                            if (kq.ISFIRST.Value)
                            {
                                await NavigationService.NavigateToAsync(typeof(ViewModels.Member.LoginViewModel), PageMode.ClearBackStack);
                                return;
                            }
                            // The returned Task is not awaited, so checkLogin finishes before the
                            // sync does.
                            DongBo();
                        }
                    }
                }
                catch (Exception ex) { }
            }
            else
            {
                // Without a sync, this only rereads the cache, the same work the constructor
                // already did.
                GetDataLocal(isDongBo);
            }
        }

        /// <summary>
        /// GetModuleLocal and GetDataBieuDo are async void, so they run concurrently and are not
        /// awaited here; only DongBo is awaited. App.IsHistory makes the two message fetches happen
        /// once, until GoDongBo sets it back to 0.
        /// </summary>
        async void GetDataLocal(bool isDongBo)
        {
            try
            {
                //load the as lan dau
                GetModuleLocal();
                GetDataBieuDo();
                if (isDongBo)
                {
                    await DongBo();
                }
                if (App.IsHistory == 0)
                {
                    // The two message tasks are discarded on purpose, so nothing waits for them or
                    // sees their results here.
                    _ = _connectAPI.GetAllMessage(_appSetting.UserID, _appSetting.DonViID);
                    _ = _connectAPI.GetAllMessage_details(DateTime.Now.ToString("yyyy-MM-dd"));
                    App.IsHistory = 1;
                }
            }
            catch (Exception e)
            {

            }

        }

        //GetData Biểu đồ
        async void GetDataBieuDo()
        {
            ////bieu do moi
            var dateStart = startDayOfLastWeek.ToString("yyyy-MM-dd");
            var dateEnd = endDayOfLastWeek.ToString("yyyy-MM-dd");

            var kq = await _connectAPI.ThongKeHoSoDaXuLy_tong(dateStart, dateEnd);
            // Percentages arrive as text such as "85,5%". Everything from the first '%' on is
            // dropped before the text is parsed.
            if (kq?.DungHan != null)
            {
                //bớt đi số %
                if (!string.IsNullOrEmpty(kq.DungHan.phantramDungHan))
                {
                    string phantramDungHan = "";
                    //hỗ trợ vsize ios
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        // On iOS the comma is turned into a dot and elsewhere the separator into
                        // the culture's decimal separator, because double.TryParse uses the current
                        // culture. For example, "85,5%" becomes "85.5" on iOS and "85,5" on a
                        // Vietnamese Android device. If the parse fails the value stays 0, so the
                        // chart shows 0 and 100.
                        phantramDungHan = kq.DungHan.phantramDungHan.Split('%')[0].Replace(",", ".");
                    }
                    else
                    {
                        phantramDungHan = kq.DungHan.phantramDungHan.Split('%')[0].Replace(",", ".").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    }
                    double percentDungHanDouble = 0;
                    double.TryParse(phantramDungHan, out percentDungHanDouble);
                    // Example: 85.5 on time gives the points 85.5 and 14.5. A missing or empty
                    // percentage leaves the previous chart in place.
                    Chart_DungHan = new List<ChartDataModel>
                    {
                        new ChartDataModel("Tổng", percentDungHanDouble),
                        new ChartDataModel("Đúng hạn", 100-percentDungHanDouble)
                    };

                }
            }
            // The overdue chart is built the same way from phantramQuaHan, with its own
            // platform-specific separator handling.
            if (kq?.TreHan != null)
            {
                if (!string.IsNullOrEmpty(kq.TreHan.phantramQuaHan))
                {
                    string phantramQuaHan = "";
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        phantramQuaHan = kq.TreHan.phantramQuaHan.Split('%')[0].Replace(",", ".");
                    }
                    else
                    {
                        phantramQuaHan = kq.TreHan.phantramQuaHan.Split('%')[0].Replace(",", ".").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    }
                    double percentTreHanDouble = 0;
                    double.TryParse(phantramQuaHan, out percentTreHanDouble);
                    // Example: 12 percent overdue gives the points 12 and 88.
                    Chart_TreHan = new List<ChartDataModel>
                    {
                        new ChartDataModel("Tổng", percentTreHanDouble),
                        new ChartDataModel("Trễ hạn", 100-percentTreHanDouble)
                    };
                }
            }
            // Assigned even when kq is null, which clears the totals while the charts keep their
            // last values.
            ThongKeHoSo_Tong = kq;
        }

        //lấy module local
        async void GetModuleLocal()
        {
            // Reads every cached entry for the user and routes each to a card by its key. The loop
            // needs a non-null list.
            var cacheGiaoViec = await _settingSQLite.GetItemsAsync(_appSetting.UserName);
            List<SettingModuleModel> huyenxa_list = new List<SettingModuleModel>();
            foreach (var item in cacheGiaoViec)
            {
                // This is a separate if rather than part of the chain below, so this entry sets
                // the personal counter and then matches none of the card keys.
                if (item.key == _appSetting.UserName + "_NhacViec_HS_KNTC_CD")
                {
                    if (!string.IsNullOrEmpty(item.tong))
                    {
                        nhacViecXLCaNhan.cd = int.Parse(item.tong);
                    }
                }

                if (item.key == _appSetting.UserName + "_TTDT")
                {
                    TTDT = item;
                }
                else if (item.key == _appSetting.UserName + "_HTDT")
                {
                    HTDT = item;
                }
                else if (item.key == _appSetting.UserName + "_ANTT")
                {
                    ANTT = item;
                }
                else if (item.key == _appSetting.UserName + "_HSTH")
                {
                    HSTH = item;
                }
                else if (item.key == _appSetting.UserName + "_HSDD")
                {
                    HSDD = item;
                }
                else if (item.key == _appSetting.UserName + "_TDCD")
                {
                    TDCD = item;
                }
                else if (item.key == _appSetting.UserName + "_PCNV")
                {
                    PCNV = item;
                }
                else if (item.key == _appSetting.UserName + "_DDN")
                {
                    DDNong = item;
                }
                else if (item.key == _appSetting.UserName + "_GiaoViec")
                {
                    // The total is computed, not read from the cache. For example, conHan "3" and
                    // quaHan "2" give GiaoViecTong "5", and the entry's tong goes to GiaoViecSDH.
                    // Text that is not an integer makes int.Parse throw.
                    var con_han = int.Parse(item.conHan);
                    var qua_han = int.Parse(item.quaHan);
                    var tong = con_han + qua_han;
                    GiaoViecTong = tong.ToString();
                    GiaoViecCH = item.conHan;
                    GiaoViecQH = item.quaHan;
                    GiaoViecSDH = item.tong;
                }
                else if (item.key == _appSetting.UserName + "_PCGV")
                {
                    PCGV = item;
                }
                else if (item.key == _appSetting.UserName + "_Huyen")
                {
                    // The district and commune entries go into the same list, which is published
                    // only at the end of the background block.
                    huyenxa_list.Add(item);
                }
                else if (item.key == _appSetting.UserName + "_Xa")
                {
                    huyenxa_list.Add(item);
                }
            }

            // Fire-and-forget: GetModuleLocal returns before KNTC, ISO and ChiTieuHuyenXa are set.
            // The lambda captures huyenxa_list, so the list built from the cache is published only
            // after both API calls finish.
            Task.Run(async () =>
            {
                var kntc_api = await _connectAPI.ThongKeKhieuNaiToCaoTong();
                if (kntc_api != null)
                {
                    KNTC = kntc_api;
                }
                else
                {
                    // A null API result becomes zero counts, so the card shows 0 instead of
                    // staying empty.
                    KNTC = new TK_KNTC_Tong { chuaXuLyDungHan = 0, chuaXuLyTreHan = 0 };
                }

                //iso
                var kq_iso = await _connectAPI.ThongKeIsoTong("");
                if (kq_iso != null)
                {
                    if (kq_iso.Count > 0)
                    {
                        foreach (var item in kq_iso)
                        {
                            // Only the two known level codes get a display name. Items with any
                            // other cap keep their own tenCap.
                            if (item.cap == "capHuyen")
                            {
                                item.tenCap = "Hồ sơ cấp Huyện";
                            }
                            else if (item.cap == "capXa")
                            {
                                item.tenCap = "Hồ sơ cấp Xã";
                            }
                        }
                        // An empty or null ISO result leaves the previous list on screen.
                        ListIsoTheoCap = new List<ThongKeIsoTong>(kq_iso);
                    }
                }
                ChiTieuHuyenXa = new List<SettingModuleModel>(huyenxa_list);
            });


        }

        //get Data giao viec bach page
        async void GetDataGiaoViec_BachPage()
        {
            // Rereads only the task-assignment and PCGV entries, using the same math as
            // GetModuleLocal. Back navigation and the hub handler use this method so the other
            // cards stay as they are.
            var cacheGiaoViec = await _settingSQLite.GetItemsAsync(_appSetting.UserName);
            if (cacheGiaoViec != null)
            {
                if (cacheGiaoViec.Count > 0)
                {
                    foreach (var item in cacheGiaoViec)
                    {
                        if (item.key == _appSetting.UserName + "_GiaoViec")
                        {
                            var con_han = int.Parse(item.conHan);
                            var qua_han = int.Parse(item.quaHan);
                            var tong = con_han + qua_han;
                            GiaoViecTong = tong.ToString();
                            GiaoViecCH = item.conHan;
                            GiaoViecQH = item.quaHan;
                            GiaoViecSDH = item.tong;
                        }
                        else if (item.key == _appSetting.UserName + "_PCGV")
                        {
                            PCGV = item;
                        }
                    }
                }

            }
        }

        //DB từng role
        async Task DongBo()
        {
            try
            {
                var con = CrossConnectivity.Current.IsConnected;
                if (!con)
                {
                    return;
                }
                var userName = _appSetting.UserName;
                
                //số lượng xử lý ngày hiện tại
                var kq_xlcv = await _connectAPI.getsoluong_xlcv(userName);
                if (kq_xlcv != null)
                {
                    // These two counts are not cached, so they appear only after a successful
                    // sync.
                    nhacViecXLCaNhan.hsmc = kq_xlcv.hsmc;
                    nhacViecXLCaNhan.kntc = kq_xlcv.kntc;
                }

                // Without a role, the task totals are not fetched and the cached ones stay.
                if (!string.IsNullOrEmpty(_appSetting.RoleName))
                {
                    var kq_local = await _connectAPI.ThongKe_GiaoViec_Tong(_appSetting.PortalID.ToString(), _appSetting.DonViID.ToString(), _appSetting.RoleName);

                    if (kq_local != null)
                    {
                        //lưu giao việc
                        await _settingSQLite.SaveSettingModules_GiaoViec(kq_local, userName);
                    }
                }

                var kq = await _connectAPI.ThongKeTong_DashBoard(_appSetting.UserID.ToString(), _appSetting.DonViID.ToString(), "", _appSetting.UserName);
                if (kq != null)
                {
                    // An empty module list is not saved, so the existing cached cards survive a
                    // sync that returns nothing.
                    if (kq.Count > 0)
                    {
                        await _settingSQLite.SaveSettingModules(kq, userName);
                    }
                }
                GetModuleLocal();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error Đồng bộ: " + ex.ToString());
            }
        }


        #region Commands

        /// <summary>
        /// Every command below checks and sets the shared IsBusy flag, so a second tap while a
        /// navigation is running is ignored. Each getter also builds a new Command on every read.
        /// </summary>
        public ICommand GoNhacViecXLCaNhan
        {
            get
            {
                return new Command<object>(async (value) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    // "0" opens the directive reminders page. Any other value is passed on as
                    // resourceCodeParam, and a null value throws at ToString.
                    if (value.ToString() == "0")
                    {
                        await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.ChiDao.NhacViecCD_MainViewModel));
                    }
                    else
                    {
                        var navigationParameters = new NavigationParameters();
                        navigationParameters.Add("resourceCodeParam", value.ToString());
                        await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.NhacViec.DanhSachNhacViecXLViewModel), navigationParameters);
                    }
                    IsBusy = false;
                });
            }
        }

        public ICommand GoDongBo
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var con = CrossConnectivity.Current.IsConnected;
                    // When offline, the command shows a five-second toast and clears IsBusy before
                    // returning, so it can be tapped again.
                    if (!con)
                    {
                        _common.Toast("Không có đường truyền mạng.", 5000, 3, "style", "background");
                        IsBusy = false;
                        return;
                    }
                    _common.ShowLoading("Đang xử lý");

                    TextXemThem = "Xem thêm";
                    // Resetting IsHistory lets the next GetDataLocal call fetch the message lists
                    // again.
                    App.IsHistory = 0;
                    // The chart reload and the reminder reload are fire-and-forget, so the success
                    // toast can appear before they finish. Only DongBo is awaited before the
                    // loading view is hidden.
                    GetDataBieuDo();
                    await DongBo();
                    NhacViecOnService();
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.");
                    IsBusy = false;
                });
            }
        }

        public ICommand GoChiDao
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.ChiDao.ChiDao_MainViewModel));
                    IsBusy = false;
                });
            }
        }
        //go iso
        public ICommand GoIso
        {
            get
            {
                // The tapped item is ignored; every tap opens the same ISO page.
                return new Command<Models.Main.ThongKeIso_Tong>(async (item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.Iso.Iso_MainViewModel));
                    IsBusy = false;
                });
            }
        }
        //go Tin nóng
        public ICommand GoTinNong
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.DuongDayNong.TinNong_ListViewModel));
                    IsBusy = false;
                });
            }
        }
        //GoVPTT

        public ICommand GoVPTT
        {
            get
            {
                return new Command<string>(async (string loai) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    //LoaiTK: Tiếp công dân/Tổng số đơn
                    var navigationParameters = new NavigationParameters();

                    // The parameter must hold at least three comma-separated parts, param, LoaiTK
                    // and TenLoai, or the indexing throws. For example, "a,b,c" sends a, b and c
                    // under those keys.
                    var loais = loai.Split(',');
                    navigationParameters.Add("param", loais[0]);
                    navigationParameters.Add("LoaiTK", loais[1]);
                    navigationParameters.Add("TenLoai", loais[2]);

                    await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.ViPhamTratTu.VPTT_MainViewModel), navigationParameters);
                    IsBusy = false;
                });
            }
        }

        //GoPhanAnhHS
        public ICommand GoPhanAnhHS
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var navigationParameters = new NavigationParameters();
                    navigationParameters.Add("param", malv_PAHS);
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.PhanAnhHoSo.PhanAnhHS_MainViewModel), navigationParameters);
                    IsBusy = false;
                });
            }
        }

        public ICommand GoTkDatDai
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.DatDai.DatDaiMainViewModel));
                    IsBusy = false;
                });
            }
        }


        public ICommand GoKNTC
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.KhieuNaiToCao.KhieuNaiToCao_MainViewModel));
                    IsBusy = false;
                });
            }
        }
        //go hos xu ly
        public ICommand goHSDaXuLy
        {
            get
            {
                return new Command<string>(async (string item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;

                    var navigationParameters = new NavigationParameters();

                    // "DH" opens the on-time view grouped by level, and "TH" opens the overdue
                    // list. Both receive the current range dates. Any other value navigates
                    // nowhere but still clears IsBusy, and a null value throws at Equals.
                    if (item.Equals("DH"))
                    {
                        navigationParameters.Add("LoaiTKKey", "GQDH");
                        navigationParameters.Add("LoaiThongKe", LoaiThongKeHoSoDaXuLy.ThongKeTheoCap);
                        navigationParameters.Add("tungay", startDayOfLastWeek.ToString("yyyy-MM-dd"));
                        navigationParameters.Add("denngay", endDayOfLastWeek.ToString("yyyy-MM-dd"));
                        await NavigationService.NavigateToAsync<ThongKeHoSoDaXuLyTheoCapView, ViewModels.ThongKe.ThongKeHoSoDaXuLyViewModel>(navigationParameters);
                    }
                    else if (item.Equals("TH"))
                    {
                        navigationParameters.Add("LoaiTKKey", "GQQH");
                        // This branch passes the raw string "TH" as LoaiThongKe, while the "DH"
                        // branch passes an enum value.
                        navigationParameters.Add("LoaiThongKe", item); ;//chuyen loại thống kê qua
                        navigationParameters.Add("tungay", startDayOfLastWeek.ToString("yyyy-MM-dd"));
                        navigationParameters.Add("denngay", endDayOfLastWeek.ToString("yyyy-MM-dd"));
                        await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.HoSoDaXuLy.HoSoDaXuLy_DanhSachViewModel), navigationParameters);
                    }
                    IsBusy = false;
                });
            }
        }

        //go hài lòng
        public ICommand GoBieuDo_MDHL
        {
            get
            {
                return new Command<string>(async (string item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    // All four keys share the same base URL. The "_DD" keys send UserName_DatDai
                    // and the plain keys send UserName_HaiLong. TKQ paths show result delivery and
                    // NHS paths show filing. An unknown key does nothing.
                    if (item == "traketqua_DD")
                    {
                        var navigationParameters = new NavigationParameters();
                        navigationParameters.Add("UrlWeb", _connectAPI.Url_HaiLong + "/Admin/ThongKeDashboard/TyLeHaiLongTKQ?UserName=" + _connectAPI.UserName_DatDai);
                        navigationParameters.Add("Title", "Tỷ lệ đánh giá hài lòng trả kết quả");

                        await NavigationService.NavigateToAsync(typeof(ViewModels.WebView.WebView_ThongKeViewModel), navigationParameters);
                    }
                    else if (item == "nophoso_DD")
                    {
                        var navigationParameters = new NavigationParameters();
                        navigationParameters.Add("UrlWeb", _connectAPI.Url_HaiLong + "/Admin/ThongKeDashboard/TyLeHaiLongNHS?UserName=" + _connectAPI.UserName_DatDai);
                        navigationParameters.Add("Title", "Tỷ lệ đánh giá hài lòng nộp hồ sơ");
                        await NavigationService.NavigateToAsync(typeof(ViewModels.WebView.WebView_ThongKeViewModel), navigationParameters);
                    }
                    else if (item == "traketqua")
                    {
                        var navigationParameters = new NavigationParameters();
                        navigationParameters.Add("UrlWeb", _connectAPI.Url_HaiLong + "/Admin/ThongKeDashboard/TyLeHaiLongTKQ?UserName=" + _connectAPI.UserName_HaiLong);
                        navigationParameters.Add("Title", "Tỷ lệ đánh giá hài lòng trả kết quả");

                        await NavigationService.NavigateToAsync(typeof(ViewModels.WebView.WebView_ThongKeViewModel), navigationParameters);
                    }
                    else if (item == "nophoso")
                    {
                        var navigationParameters = new NavigationParameters();
                        navigationParameters.Add("UrlWeb", _connectAPI.Url_HaiLong + "/Admin/ThongKeDashboard/TyLeHaiLongNHS?UserName=" + _connectAPI.UserName_HaiLong);
                        navigationParameters.Add("Title", "Tỷ lệ đánh giá hài lòng nộp hồ sơ");
                        await NavigationService.NavigateToAsync(typeof(ViewModels.WebView.WebView_ThongKeViewModel), navigationParameters);
                    }
                    IsBusy = false;
                });
            }
        }

        #region Địa điểm họp
        public ICommand ThemNhacViecCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Modal.Modal_ThemNhacViecViewModel));
                    IsBusy = false;
                });
            }
        }

        public ICommand XemThemCommand_Local
        {
            get
            {
                // Converts a device calendar event into a ThongKeNhacViec so the same detail modal
                // serves both sources. The time uses the invariant culture, so an event at 14:30
                // shows as 14:30 followed by dd/MM/yyyy.
                return new Command<CalendarEvent>(async (CalendarEvent obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var navigationParameters = new NavigationParameters();
                    var item = new ThongKeNhacViec();
                    item.NoiDung = obj.Description;
                    item.TieuDe = obj.Name;
                    item.NgayNhacNhoStr = obj.Start.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                    navigationParameters.Add("NhacViecObj", item);
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Modal.Model_CTNhacViecViewModel), navigationParameters);
                    IsBusy = false;
                });
            }
        }

        public ICommand XemThemCommand_NhacViec
        {
            get
            {
                return new Command<ThongKeNhacViec>(async (ThongKeNhacViec obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var navigationParameters = new NavigationParameters();

                    // Server reminders are already ThongKeNhacViec objects, so they are passed on
                    // unchanged.
                    navigationParameters.Add("NhacViecObj", obj);
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Modal.Model_CTNhacViecViewModel), navigationParameters);
                    IsBusy = false;
                });
            }
        }

        #endregion Vị trí vân giao nhiệm vụ hôm nay

        public ICommand GoNhiemVu
        {
            get
            {
                return new Command<string>(async (string item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;

                    // Only the first comma-separated part is used, as DonViID. A null or empty
                    // value does nothing.
                    if (!string.IsNullOrEmpty(item))
                    {
                        var itemArr = item?.Split(',');
                        var navigationParameters = new NavigationParameters();
                        navigationParameters.Add("DonViID", itemArr[0]);
                        await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.NhiemVu.NhiemVuListByDonViViewModel), navigationParameters);
                    }

                    IsBusy = false;
                });
            }
        }

        public ICommand GoPCGiaoViec
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.GiaoViec.GiaoViec_MainViewModel));
                    IsBusy = false;
                });
            }
        }

        public ICommand GoChiTieuByDonVi
        {
            get
            {
                return new Command<string>(async (string donviID) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var navigationParameters = new NavigationParameters();
                   
                    // The value the command receives is sent under the key CapDonVi.
                    navigationParameters.Add("CapDonVi", donviID);

                    await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.ChiTieu.ListChiTieuTheoDonViViewModel), navigationParameters);
                    IsBusy = false;
                });
            }
        }


        public ICommand GoHSTH_Dang
        {
            get
            {
                return new Command<long>(async (long item) =>
                {
                    // A zero item returns before IsBusy is touched, so it never sets the busy
                    // flag.
                    if (item == 0 || IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;

                    var navigationParameters = new NavigationParameters();
                    navigationParameters.Add("nguoixuly", item);
                    navigationParameters.Add("loai", "DANGGIAIQUYET");
                    
                    IsBusy = false;
                });
            }
        }

        public Command GoHSTH_Da
        {
            get
            {
                return new Command<long>(async (long item) =>
                {
                    // Same guard as GoHSTH_Dang: a zero item returns before the busy flag is set.
                    if (item == 0 || IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var navigationParameters = new NavigationParameters();
                    navigationParameters.Add("nguoixuly", item);
                    navigationParameters.Add("loai", "DAGIAIQUYET");
                
                    IsBusy = false;
                });
            }
        }

        public Command GoGiaoViec
        {
            get
            {
                return new Command<string>(async (string item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var navigationParameters = new NavigationParameters();
                    navigationParameters.Add("hanxuly", item);
                    // The role picks the list page. GiaoViec_CV and any unrecognized or empty role
                    // all land on the CV list, and every page gets the same hanxuly value.
                    switch (_appSetting.RoleName)
                    {
                        case "GiaoViec_LD":
                            await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.GiaoViec.GiaoViec_TT_ListViewModel), navigationParameters);
                            break;
                        case "GiaoViec_TP":
                            await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.GiaoViec.GiaoViec_TP_ListViewModel), navigationParameters);
                            break;
                        case "GiaoViec_CV":
                            await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.GiaoViec.GiaoViec_CV_ListViewModel), navigationParameters);
                            break;
                        default:
                            await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.GiaoViec.GiaoViec_CV_ListViewModel), navigationParameters);
                            break;
                    }
                    IsBusy = false;
                });
            }
        }
        //thêm giao việc
        public Command GoThemGiaoViec
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.GiaoViec.ThemGiaoViecViewModel));
                    IsBusy = false;
                });
            }
        }
        public Command GoDDNong
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.DuongDayNong.DDNong_MainViewModel));
                    IsBusy = false;
                });
            }
        }
        //goCapIso
        public ICommand GoCapIso
        {
            get
            {
                return new Command<string>(async (string param) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var navigationParameters = new NavigationParameters();
                    navigationParameters.Add("cap", param);
                    // "capXa" opens the per-level statistics. Every other value is treated as the
                    // district level and also gets an empty phongBanId.
                    if (param == "capXa")
                    {
                        await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.TkeIso.ThongKeTheoCapViewModel), navigationParameters);
                    }
                    else
                    {
                        //cap huyen
                        navigationParameters.Add("phongBanId", "");
                        await NavigationService.NavigateToAsync(typeof(ViewModels.Dashboard.TkeIso.ThongKeIso_LinhVucViewModel), navigationParameters);
                    }

                    IsBusy = false;
                });
            }
        }

        #endregion Commands
        /// <summary>
        /// Removing the handler stops hub reloads from reaching this view model after the page is
        /// gone and lets it be collected.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            App._client.OnReLoadData -= _client_OnReLoadData;
        }
    }
}
