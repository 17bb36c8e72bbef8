/*
 * Sets up the mobile app and routes incoming messages and notification taps. The constructor first
 * builds the dependency container once, then creates the shared static services, sets colour
 * resources and attaches connectivity and message handlers, and last picks the first screen from
 * the login and remember flags. Chat messages arriving as string dictionaries become objdata
 * items. These are written into a per-user Realm database and then forwarded through
 * MessagingCenter to whichever chat page is on screen, or shown as a snackbar. Tapped
 * notifications go through OpenNoifi, which opens a task list, a document or a chat, or sends a
 * signed-out user to a login page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Akavache;
using Autofac;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Dependencys;
using JalleVia.HttpConnect;
using JalleVia.Models.Chats;
using ShareXayDung.Models;
using JalleVia.Models.Realm_data;
using JalleVia.Models.SQLite.GiaoViec;
using JalleVia.Models.SQLite.Login;
using JalleVia.Models.SQLite.NhacViec;
using JalleVia.Models.SQLite.SettingModule;
using JalleVia.Models.SQLite.ThongKe;
using JalleVia.ViewModels;
using JalleVia.ViewModels.Dashboard;
using JalleVia.ViewModels.Dashboard.GiaoViec;
using JalleVia.ViewModels.Member;
using JalleVia.ViewModels.MenuLeft;
using FFImageLoading.Forms;
using MediaManager;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using NugetNavigation;
using Plugin.Clipboard;
using Plugin.Connectivity;
using Plugin.FirebasePushNotification;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.SuaChua;
using QLXayDungModule.Utils;
using Realms;
using ShareXayDung.Enums;
using Syncfusion.Licensing;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ShareXayDung.Interfaces;
using QLXayDungModule.CallApi;
using QLXayDungModule.Interfaces;
using QLXayDungModule.Controls;
using AppDashBoard.DatabaseOnService;
using Plugin.FilePicker.Abstractions;
using JalleVia.Services.Notifications;

namespace JalleVia
{
    public partial class App : Application
    {
        /// <summary>
        /// When this event is raised, its sender is read as an IDictionary&lt;string, string&gt; of
        /// notification data. OnStart attaches the handler, which refreshes unread counts and then
        /// opens the page the data points to.
        /// </summary>
        public static EventHandler OnNotifyOpened;
        /// <summary>
        /// When this event is raised, its sender is read as an IDictionary&lt;string, string&gt; of
        /// message data. OnInitialized attaches the handler, which picks between a task
        /// notification and a chat message.
        /// </summary>
        public static EventHandler OnReceiverMessage;
        public static bool IsDanhBa = false;
        /// <summary>
        /// The unit ids and position ids chosen on the unit/position filter page; the directory and
        /// the chat member lists read them when they are shown again.
        /// </summary>
        public static List<string> listSearches = new List<string>();
        public static List<string> listSearches_CV = new List<string>();
        /// <summary>Set while a task list that reloads on appearing is on screen (GiaoViec_TP_ListView).</summary>
        public static bool IsDiChuyenManHinh;
        public static int ScreenHeight { get; set; }
        public static int IsHistory = 0;
        /// <summary>
        /// The SQLite database file of the caches; the platform head sets it before the app starts.
        /// </summary>
        public static string sqlitepath;
        /// <summary>
        /// These four shared services are created in OnInitialized, before any handler or
        /// navigation step reads them, so they are null until the constructor has run.
        /// </summary>
        public static IAppSettings _appSetting;
        public static ConnectServices _connectAPI;
        public static IDependency _dependency;
        public static ICommon _common;
        /// <summary>
        /// Resolved through DependencyService in OnInitialized and used for every in-app snackbar
        /// shown by the handlers below.
        /// </summary>
        private static ICrossLocalNotifications crossLocalNotifications;
        /// <summary>
        /// Joined with iosKey into the single "android=...;ios=..." string passed to
        /// AppCenter.Start in OnStart.
        /// </summary>
        private const string androidKey = "<android-app-secret>";
        private const string iosKey = "<ios-app-secret>";
        #region Create/destroy
        /// <summary>
        /// Chains to the other constructor with null; that constructor never reads its argument and
        /// works on the shared ServiceLocator.Instance.
        /// </summary>
        public App() : this(null)
        {
            
        }
        
        /// <summary>
        /// The order matters. OnInitialized ends in InitNavigation, which resolves
        /// INavigationService from the container, so registration and Build must finish first.
        /// </summary>
        public App(ServiceLocator initializer)
        {
            this.BuildDependencies();
            this.OnInitialized();
        }
        #endregion


        #region IOC - BuildDependencies
        /// <summary>
        /// Replaced with a new SignalRClient at start-up when logged in, and each time connectivity
        /// returns to Internet while logged in. OnResume restarts whichever instance is held.
        /// </summary>
        public static SignalRClient _client;
        /// <summary>
        /// The three handler fields keep the exact delegate that was attached to a static event. A
        /// later App instance can then remove it with -= before attaching its own, so the handlers
        /// do not pile up.
        /// </summary>
        private static EventHandler _receiverMessageHandler;
        private static EventHandler<ConnectivityChangedEventArgs> _connectivityChangedHandler;
        private static EventHandler _notifyOpenedHandler;
        /// <summary>
        /// Registers every service interface with its implementation, then the view models, builds
        /// the container and hands it to the navigation service. The Built check makes any later
        /// call do nothing.
        /// </summary>
        void BuildDependencies()
        {
            try
            {
                // ServiceLocator.Instance is shared across App instances, so a second construction
                // returns here and keeps the container already built.
                if (ServiceLocator.Instance.Built) return; // avoid re-building DI container

                // Local repositories and API clients for the construction module; the
                // PhanAnhVPXDDb type backs both the lookup and the processing interfaces.
                ServiceLocator.Instance.Register<IXacNhanCongTrinhServiceAPI, XacNhanCongTrinhServiceAPI>();
                ServiceLocator.Instance.Register<IDangKySuaChuaDb, DangKySuaChuaRepository>();
                ServiceLocator.Instance.Register<ITraCuuPhanAnhVPXDDb, PhanAnhVPXDDb>();
                ServiceLocator.Instance.Register<IXuLyPhanAnhVPXDDb, PhanAnhVPXDDb>();
                ServiceLocator.Instance.Register<IGiayPhepXayDungDb, GiayPhepXayDungDb>();
                ServiceLocator.Instance.Register<IThongKeXayDungDb, ThongKeXayDungDb>();
                ServiceLocator.Instance.Register<IThongKe, ThongKeDb>();
                ServiceLocator.Instance.Register<ILichSuCongTrinhDb, LichSuCongTrinhDb>();

                ServiceLocator.Instance.Register<IMapXayDungAPI, MapXayDungAPI>();

                ServiceLocator.Instance.Register<IDanhMucDb, DanhMucDb>();

                // The one ConfigSetting type is registered under eight configuration interfaces,
                // so they all resolve to the same implementation type.
                ServiceLocator.Instance.Register<IConfigData, ConfigSetting>();
                ServiceLocator.Instance.Register<IConfigUserDialog, ConfigSetting>();
                ServiceLocator.Instance.Register<IConfigPermission, ConfigSetting>();
                ServiceLocator.Instance.Register<IConfigMedia, ConfigSetting>();
                ServiceLocator.Instance.Register<IConfigHttpService, ConfigSetting>();
                ServiceLocator.Instance.Register<IConfigFileManager, ConfigSetting>();
                ServiceLocator.Instance.Register<IConfigCommon, ConfigSetting>();
                ServiceLocator.Instance.Register<IConfigUtils, ConfigSetting>();

                ServiceLocator.Instance.Register<IHttpService, HttpService>();
                ServiceLocator.Instance.Register<IAppSettings, AppSettings>();
                ServiceLocator.Instance.Register<IDependency, Dependency>();
                ServiceLocator.Instance.Register<ICommon, Common>();

                ServiceLocator.Instance.Register<Ilogin, LoginSQLite>();
                ServiceLocator.Instance.Register<ISettingSQLite, SettingSQLite>();
                ServiceLocator.Instance.Register<INhacViec, NhacViec>();
                ServiceLocator.Instance.Register<IGiaoViecSQL, GiaoViecSQL>();
                ServiceLocator.Instance.Register<IChiDaoSQL, ChiDaoSQL>();
                ServiceLocator.Instance.Register<IIso_DonViSQL, Iso_DonViSQL>();
                ServiceLocator.Instance.Register<IIso_ThuTucSQL, Iso_ThuTucSQL>();
                ServiceLocator.Instance.Register<IViPhamTratTu_DonVi, ViPhamTratTu_DonViSQL>();
                ServiceLocator.Instance.Register<IViPhamTratTu_LoaiVPSQL, ViPhamTratTu_LoaiVPSQL>();
                ServiceLocator.Instance.Register<IViPhamTratTu_PhanAnhSQL, ViPhamTratTu_PhanAnhSQL>();
                ServiceLocator.Instance.Register<IPhanAnhHoSo_LoaiVPSQL, PhanAnhHoSo_LoaiVPSQL>();
                ServiceLocator.Instance.Register<INhacViecKNTC_Sqlite, NhacViecKNTC_Sqlite>();
                ServiceLocator.Instance.Register<INhacViecIso_SQL, NhacViecIso_SQL>();
                ServiceLocator.Instance.Register<INhacViecCD_SQL, NhacViecCD_SQL>();
                ServiceLocator.Instance.Register<NugetNavigation.INavigationService, NugetNavigation.NavigationService>();
                // View models have to be registered before Build, because the container cannot
                // take new registrations once it is built.
                ServiceLocator.Instance.RegisterViewModels(); //Can co dong nay de dang ky cac ViewModel
                ServiceLocator.Instance.Build();
                // Init takes the built container and this assembly, so it can only run after
                // Build.
                NugetNavigation.NavigationService.Init(ServiceLocator.Instance.Container, System.Reflection.Assembly.GetExecutingAssembly());
            }
            catch (Exception e)
            {
                // Any registration failure breaks into the debugger and is then swallowed, which
                // leaves the container unbuilt and later resolves can fail.
                Debugger.Break();
            }
        }
        #endregion

        /// <summary>
        /// Called from the constructor. It runs top to bottom with no awaits: license, XAML, shared
        /// services, colour resources, the two handlers and finally InitNavigation.
        /// </summary>
        protected async void OnInitialized()
        {
#pragma warning disable CS0618 // Type or member is obsolete
            SyncfusionLicenseProvider.RegisterLicense("<syncfusion-license-key>");
#pragma warning restore CS0618 // Type or member is obsolete
            // XAML resources are loaded here, before the colour keys below are set. Any same-named
            // key from XAML is then overwritten by these assignments.
            this.InitializeComponent();
            _appSetting = new AppSettings();
            _connectAPI = new ConnectServices();
            _dependency = new Dependency();
            _common = new Common();
            // Stored in the static field so the connectivity, message and snackbar callbacks below
            // can reach the notification manager.
            crossLocalNotifications = DependencyService.Get<ICrossLocalNotifications>();
            Application.Current.Resources["ColorBlue"] = Color.FromHex("#1976D2");
            Application.Current.Resources["ColorWhite"] = Color.FromRgba(255, 255, 255, 255);
            Application.Current.Resources["ColorOrange"] = Color.FromHex("#FA8231");
            Application.Current.Resources["ColorBlueBackground"] = Color.FromHex("#009CF2");
            Application.Current.Resources["ColorGreyBackground"] = Color.FromHex("#9E9E9E");
            Application.Current.Resources["ColorGreyBorder"] = Color.FromHex("#BFBFBF");
            Application.Current.Resources["ColorGreyText"] = Color.FromHex("#727472");
            Application.Current.Resources["ColorHanXuLy_ThongKe"] = Color.Red;
            Application.Current.Resources["ColorNgayNhan_ThongKe"] = Color.FromHex("#2196F3");
            Application.Current.Resources["ColorTitle_ThongKe"] = Color.FromHex("#0288D1");
            Application.Current.Resources["ColorTitleThongKeMain"] = Color.FromHex("#7E57C2");
            Application.Current.Resources["ColorTongCongBackground"] = Color.FromHex("#32C0DE");
            // Alpha runs from 0 to 255, so 15 is almost fully transparent. The login tint at 180
            // and the gray at 216 are mostly opaque.
            Application.Current.Resources["ColorTransparentWhite"] = Color.FromRgba(255, 255, 255, 15);
            Application.Current.Resources["LoginPageWhiteTrans"] = Color.FromRgba(255, 255, 255, 180);
            Application.Current.Resources["ColorTransparentGray"] = Color.FromRgba(97, 97, 97, 216);
            // On Android the window resizes when the soft keyboard opens, so the layout shrinks
            // instead of being covered.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application
                     .UseWindowSoftInputModeAdjust(Xamarin.Forms.Application.Current
                     .On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
            // Removes the delegate a previous App attached before a new one is created and
            // attached below.
            Connectivity.ConnectivityChanged -= _connectivityChangedHandler;
            _connectivityChangedHandler = ((sender, args) =>
            {
                // None and Unknown show the same styled "no connection" toast. Internet shows a
                // plain toast and, when logged in, reloads messages and restarts realtime.
                // ConstrainedInternet warns of an unstable link. Local matches no case and shows
                // nothing.
                var access = args.NetworkAccess;
                switch (access)
                {
                    case Xamarin.Essentials.NetworkAccess.None:
                        _common.Toast("Không tìm thấy kết nối", 5000, 1, "style", "background");
                        break;
                    case Xamarin.Essentials.NetworkAccess.Unknown:
                        _common.Toast("Không tìm thấy kết nối", 5000, 1, "style", "background");
                        break;
                    case Xamarin.Essentials.NetworkAccess.Internet:
                        _common.Toast("Đã kết nối", 5000, 1, "", "");
                        if (_appSetting.IsLogin)
                        {
                            // Neither message reload is awaited, so the new SignalR client is
                            // started before they finish.
                            _connectAPI.GetAllMessage(_appSetting.UserID, _appSetting.DonViID);
                            _connectAPI.GetAllMessageUnreadByUserId(_appSetting.DonViID, _appSetting.UserID);
                            // The client is built from the realtime URL, the user id as a string
                            // and Token_Old, the same arguments InitNavigation uses.
                            _client = new SignalRClient(_connectAPI.urlRealtime, _appSetting.UserID.ToString(), _appSetting.Token_Old);
                            _client.Start();
                        }
                        break;
                    case Xamarin.Essentials.NetworkAccess.ConstrainedInternet:
                        _common.Toast("Kết nối không ổn định", 5000, 1, "style", "background");
                        break;
                }
            });
            Connectivity.ConnectivityChanged += _connectivityChangedHandler;
            OnReceiverMessage -= _receiverMessageHandler;
            // The sender is cast with "as", so a non-dictionary gives null and the first
            // ContainsKey throws into the catch below. A non-empty "key" marks a task
            // notification; anything else is treated as a chat message.
            _receiverMessageHandler = (async (data, e) =>
            {
                #region Code nhận thông báo sau 1 thời gian đóng app IOS
                System.Collections.Generic.IDictionary<string, string> valueItem = data as System.Collections.Generic.IDictionary<string, string>;
                try
                {
                    if(valueItem.ContainsKey("key") && !string.IsNullOrEmpty(valueItem["key"]))
                    {
                        var keyNotifi = (valueItem["key"]);
                        string mess = "";
                        // "text" is optional and defaults to an empty string. "title" is read by
                        // indexer, so a task payload without it throws a KeyNotFoundException and
                        // is caught below.
                        if (valueItem.ContainsKey("text"))
                        {
                            mess = valueItem["text"];
                        }
                        string title = (valueItem["title"]);
                        if (!string.IsNullOrEmpty(keyNotifi))
                            crossLocalNotifications.LocalNotifyManager.PushSnackbar(title, mess, "", re =>
                            {
                                // The callback runs when the user acts on the snackbar, and only a
                                // Clicked action navigates.
                                if (re?.Action == NotificationAction.Clicked)
                                {
                                    // Key "GV" opens the task list through GoGiaoViec, and any
                                    // other key goes to goPage_VPTT. GoPageDKSC is then called
                                    // with the same key and navigates only for the ThamDinh and
                                    // DuyetVPXD values.
                                    if (keyNotifi != "GV")
                                    {
                                        goPage_VPTT(valueItem);
                                    }                                        
                                    else
                                        GoGiaoViec();
                                    GoPageDKSC(keyNotifi);
                                }
                            });

                    }
                    else
                    {
                        #region load list chat & active detail
                        // Every field is read by indexer, so a payload missing any of these eleven
                        // keys throws and is caught below. receiver_sender is set to "receiver" to
                        // mark the message as incoming.
                        objdata item = new objdata()
                        {
                            avatar = valueItem["avatar"],
                            flagGroup = valueItem["flagGroup"],
                            text = valueItem["text"],
                            fullName = valueItem["fullName"],
                            groupCode = valueItem["groupCode"],
                            groupId = valueItem["groupId"],
                            groupName = valueItem["groupName"],
                            imgFlag = valueItem["imgFlag"],
                            messageId = valueItem["messageId"],
                            receiver_sender = "receiver",
                            userID = valueItem["userID"],
                        };
                        _client_OnNewMessage(item);
                        #endregion
                    }
                }
                catch (Exception)
                {
                    // Any failure in either branch breaks into the debugger and is swallowed, so
                    // the message is dropped without a snackbar.
                    Debugger.Break();
                }
                #endregion
            });
            OnReceiverMessage += _receiverMessageHandler;

            // Runs last, because it reads _appSetting and _connectAPI, which are created above.
            this.InitNavigation();

        }

        /// <summary>
        /// Logs out when the stored VersionCurrent differs from the installed version. After a
        /// version change, a user still flagged as logged in fails both login-state branches and
        /// ends on LoginViewModel.
        /// </summary>
        async void InitNavigation()
        {
            var _versionCode = VersionTracking.CurrentVersion;
            bool checkVersion = true;
            if (_versionCode != _appSetting.VersionCurrent)
            {
                MasterDetailPageViewModel.LogoutApp();
                checkVersion = false;
            }
            // With a valid login on the same version, the realtime client starts and the master,
            // tabbed and dashboard view models are navigated to together in this order.
            if (_appSetting.IsLogin && checkVersion)
            {
                _client = new SignalRClient(_connectAPI.urlRealtime, _appSetting.UserID.ToString(), _appSetting.Token_Old);
                _client.Start();
                var taoMoi = new List<Type>()
                {
                    typeof(MasterDetailPageViewModel),
                    typeof(MainTabbedPageViewModel),
                    typeof(Dashboard_MainViewModel),
                };
                await ServiceLocator.Instance.Resolve<NugetNavigation.INavigationService>().NavigateToAsync(taoMoi);
            }

            else if (!_appSetting.IsLogin && _appSetting.IsRemember)
                await ServiceLocator.Instance.Resolve<NugetNavigation.INavigationService>().NavigateToAsync(typeof(LoginWithRememberViewModel));
            else
                await ServiceLocator.Instance.Resolve<NugetNavigation.INavigationService>().NavigateToAsync(typeof(LoginViewModel));
        }

        /// <summary>
        /// Stores an incoming chat message and hands it to the screen. On the main thread it opens
        /// the Realm file named after the user, updates or creates the group summary and saves the
        /// message itself. It then routes the message by the current page's type name.
        /// </summary>
        private void _client_OnNewMessage(objdata item)
        {
            try
            { 
                if (item != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                      try
                      {
                        var _realm = Realm.GetInstance(_appSetting.UserName + ".db");
                        var page = NugetNavigation.PageUtilities.GetCurrentPage(Application.Current.MainPage);
                        string _curentPage = page.ToString();
                        // The current page name is the text after the last dot of its type name;
                        // for example, "JalleVia.Views.ChatingPrivated" gives "ChatingPrivated",
                        // which is compared with the names below.
                        string _currentPageName = _curentPage.Substring(_curentPage.LastIndexOf(".") + 1);
                        string text_history = item.text;
                        // imgFlag "0" is plain text. A reply carries the quoted part and the
                        // answer joined by '☹', and the preview keeps only the last part:
                        // "quoted☹answer" gives "answer". Any other imgFlag replaces the preview
                        // with the title from GetTitleByImgFlag.
                        if (item.imgFlag == "0")
                        {
                            
                            if (item.isReplay == "1")
                            {
                                text_history = item.text.Split('☹').Last();
                            }

                        }
                        else
                        {
                            text_history = _common.GetTitleByImgFlag(item.imgFlag);
                        }

                        // groupId is parsed to a long to look up the group by primary key. A parse
                        // failure throws into the catch below, and a missing group gives null.
                        var data = _realm.Find<TinNhanGroup>(Convert.ToInt64(item.groupId));
                        if (data != null)
                        {
                            // Realm objects can only change inside Write. The count read before
                            // the write goes up by one, so 2 unread becomes 3, and the time,
                            // preview and message id move to this message.
                            var countRead = data.unReadCount;
                            _realm.Write(() =>
                            {
                                data.unReadCount = countRead + 1;
                                data.createDate = DateTime.Now.ToString();
                                data.message = text_history;
                                data.messageid = Int64.Parse(item.messageId);
                            });
                        }

                        else
                        {

                            //đưa lên đầu danh sách.
                            TinNhanGroup item_receiver = new TinNhanGroup();
                            // For a group not yet stored, groupCode "6" uses the sender's own
                            // avatar and full name. Any other code uses GetIconGroup's icon and
                            // shows the group name as FullName.
                            item_receiver.groupId = long.Parse(item.groupId);
                            item_receiver.FullName = item.fullName;
                            if (item.groupCode != "6")
                            {
                                item_receiver.Avatar = _common.GetIconGroup(item.groupCode, item_receiver.groupId);
                                item_receiver.FullName = item.groupName;
                            }                                
                            else
                                item_receiver.Avatar = item.avatar;
                            item_receiver.createDate = DateTime.Now.ToString();
                            item_receiver.groupCode = item.groupCode;
                            item_receiver.groupName = item.groupName;
                            item_receiver.message = text_history;
                            item_receiver.senderid = long.Parse(item.userID);
                            item_receiver.imgFlag = int.Parse(item.imgFlag);
                            item_receiver.FlagIDGroup = long.Parse(item.flagGroup);
                            item_receiver.messageid = Int64.Parse(item.messageId);
                            item_receiver.NotExist = 1;// Message mới chưa có trong database
                            item_receiver.unReadCount = 1;
                            _realm.Write(() =>
                            {
                                // With update set to false Realm would throw on an existing
                                // primary key. The Find above returned null for this group, so the
                                // add goes through.
                                _realm.Add<TinNhanGroup>(item_receiver, false);

                            });
                        }
                        // Url_Web is removed from the text and avatar, so stored links are
                        // relative. StrDate is formatted as "HH:mm dd/MM" with the invariant
                        // culture, so the layout does not follow the device locale.
                        Messageobj_v2 objMessageLocal = new Messageobj_v2()
                        {
                            Message = item.text?.Replace(_connectAPI.Url_Web,""),
                            MessageID = Int64.Parse(item.messageId),
                            Avatar = item.avatar?.Replace(_connectAPI.Url_Web, ""),
                            MessageType = item.imgFlag.ToString(),
                            StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                            FullName = item.fullName,
                            groupId = long.Parse(item.groupId),
                        };
                        _realm.Write(() =>
                        {
                            // With update set to true, Realm overwrites an object that has the
                            // same primary key instead of throwing.
                            _realm.Add<Messageobj_v2>(objMessageLocal, true);
                        });
                        #region Chat
                        // Each open chat page receives the item under its own MessagingCenter key.
                        // Any other page gets a refresh of the unread counters. Outside the
                        // history list a snackbar also opens the chat when tapped, and on the
                        // history list the item is sent as "sendMessage_History".
                        if (_currentPageName.Trim() == "ChatingPrivatedView")
                            MessagingCenter.Send<objdata>(item, "sendMessage");
                        else if (_currentPageName.Trim() == "ChatNhomCaNhan")
                        {
                            MessagingCenter.Send<objdata>(item, "sendMessage_Room");
                        }
                        else if (_currentPageName.Trim() == "ChatCongViec")
                        {
                            MessagingCenter.Send<objdata>(item, "sendMessage_CV");

                        }
                        else
                        {
                            MessagingCenter.Send<string>("countReadMessage", "countReadMessage");
                            if (_currentPageName.Trim() != "ChatLichSu")
                            {
                                crossLocalNotifications.LocalNotifyManager.PushSnackbar(item.fullName, text_history, item.avatar, re =>
                                {
                                    if (re?.Action == NotificationAction.Clicked)
                                    {
                                        goPageChat(item);
                                    }
                                });
                            }
                            else
                            {
                                MessagingCenter.Send<objdata>(item, "sendMessage_History");
                            }
                        }
                        #endregion
                      }
                      catch (Exception)
                      {
                          // A failure inside the main-thread block, such as a number that will not
                          // parse, breaks into the debugger and leaves the message unrouted.
                          Debugger.Break();
                      }
                    });

                }

            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Restarts the realtime client on resume only for a logged-in user; InitNavigation or the
        /// connectivity handler created it.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if(_appSetting.IsLogin)
                _client.Start();
        }

        /// <summary>
        /// Starts AppCenter crash reporting with the per-platform keys. It then attaches the
        /// handler for the app's own OnNotifyOpened event and one for Firebase notification taps.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            AppCenter.Start("android=" + androidKey + ";" + "ios=" + iosKey, typeof(Crashes));
            
            OnNotifyOpened -= _notifyOpenedHandler;
            // The unread-count refresh is awaited so counts are current before the target page
            // opens. The full message reload then runs on a background task that is not awaited.
            _notifyOpenedHandler = (async (s, e) =>
            {
                var data = s as IDictionary<string, string>;
                await _connectAPI.GetAllMessageUnreadByUserId(_appSetting.DonViID, _appSetting.UserID);

                OpenNoifi(data);

                Task.Run(() =>
                {
                    _connectAPI.GetAllMessage(_appSetting.UserID, _appSetting.DonViID);
                });
            });
            OnNotifyOpened += _notifyOpenedHandler;
            // A "key" entry goes to GoPageDKSC. A "text" entry marks a chat notification and
            // follows the same unread refresh, open and background reload as the OnNotifyOpened
            // handler.
            CrossFirebasePushNotification.Current.OnNotificationOpened +=async (s, p) =>
            {
                if (p.Data.ContainsKey("key"))
                    GoPageDKSC((p.Data["key"]).ToString());
                if (p.Data.ContainsKey("text"))
                {
                    // A new AppSettings replaces the shared one before the unit and user ids are
                    // read.
                    _appSetting = new AppSettings();
                    try {
                        Dictionary<string, string> sd = new Dictionary<string, string>();
                        foreach (var x in p.Data)
                        {
                            // Firebase data values are objects. Each is turned into a string, with
                            // null becoming an empty string, so OpenNoifi gets a plain string
                            // dictionary.
                            sd.Add(x.Key, (x.Value == null ? "" : x.Value.ToString()));
                        }
                        await _connectAPI.GetAllMessageUnreadByUserId(_appSetting.DonViID, _appSetting.UserID);
                        OpenNoifi(sd);
                        Task.Run(() =>
                        {
                            _connectAPI.GetAllMessage(_appSetting.UserID, _appSetting.DonViID);
                        });
                    } catch (Exception e)
                    {
                        // Any error while opening from a tapped notification is only written to
                        // the console.
                        Console.WriteLine("Click Notifi Error:"+e.ToString());
                    }                    
                }
            };
        }
        /// <summary>
        /// A null payload does nothing. For a logged-in user, a non-empty "key" opens the task
        /// pages, a "DownloadFile" entry opens that document, and everything else opens the chat. A
        /// user who is not logged in goes to a login page, as in InitNavigation.
        /// </summary>
        public async void OpenNoifi(IDictionary<string, string> p)
        {
            if (p != null)
            {
                if (_appSetting.IsLogin)
                {
                    var item = new objdata();
                    if (p.ContainsKey("key"))
                    {
                        // A "key" entry that is empty falls through to opening a chat, the same as
                        // a payload with no "key" at all.
                        if (!String.IsNullOrEmpty(p["key"]?.ToString()))
                        {
                            goPage_VPTT_GiaoViec(p);
                        }
                        else
                        {
                            // These seven chat fields are read by indexer, so a missing one
                            // throws, and nothing in this method catches it.
                            item.flagGroup = p["flagGroup"];
                            item.avatar = p["avatar"];
                            item.groupCode = p["groupCode"];
                            item.groupName = p["groupName"];
                            item.fullName = p["fullName"];
                            item.groupId = p["groupId"];
                            item.userID = p["userID"];
                            goPageChat(item);
                        }
                    }
                    else if(p.ContainsKey("DownloadFile"))
                    {
                        // The null-conditional call skips opening when DocumentViewer returns
                        // null.
                        _dependency.DocumentViewer()?.ShowDocumentFile(p["DownloadFile"]);
                    }
                    else
                    {
                        item.flagGroup = p["flagGroup"];
                        item.avatar = p["avatar"];
                        item.groupCode = p["groupCode"];
                        item.groupName = p["groupName"];
                        item.fullName = p["fullName"];
                        item.groupId = p["groupId"];
                        item.userID = p["userID"];
                        goPageChat(item);
                    }
                }
                else if (!_appSetting.IsLogin && _appSetting.IsRemember)
                    await ServiceLocator.Instance.Resolve<NugetNavigation.INavigationService>().NavigateToAsync(typeof(LoginWithRememberViewModel));
                else
                    await ServiceLocator.Instance.Resolve<NugetNavigation.INavigationService>().NavigateToAsync(typeof(LoginViewModel));
            }
        }
        
        /// <summary>
        /// Key "GV" opens the task list for the user's role, and any other key goes to goPage_VPTT.
        /// The key is read by indexer, which is why OpenNoifi checks it exists first.
        /// </summary>
        public void goPage_VPTT_GiaoViec(IDictionary<string, string> item)
        {
            if ((item["key"])?.ToString() != "GV")
            {
                goPage_VPTT(item);
                return;
            }
            else
            {
                GoGiaoViec();
                return;
            }
        }

        /// <summary>
        /// Opens the task list picked by RoleName with the parameter "hanxuly" set to "CH".
        /// GiaoViec_LD and any unknown role get GiaoViec_TT_ListViewModel, GiaoViec_TP gets the TP
        /// list and GiaoViec_CV gets the CV list.
        /// </summary>
        private void GoGiaoViec()
        {
            var _params = new NavigationParameters();
            _params.Add("hanxuly", "CH");

            switch (_appSetting.RoleName)
            {
                case "GiaoViec_LD":
                    {

                        // Navigation runs on the main thread because this method is also reached
                        // from notification callbacks.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // All roles share the master, tabbed and dashboard view models and
                            // differ only in the fourth view model of this list.
                            var taoMoi = new List<Type>()
                            {
                                    typeof(MasterDetailPageViewModel),
                                    typeof(MainTabbedPageViewModel),
                                    typeof(Dashboard_MainViewModel),
                                    typeof(GiaoViec_TT_ListViewModel),
                            };
                            await ServiceLocator.Instance.Resolve<NugetNavigation.INavigationService>().NavigateToAsync(taoMoi, _params);


                        });
                        break;
                    }

                case "GiaoViec_TP":
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var taoMoi = new List<Type>()
                            {
                                    typeof(MasterDetailPageViewModel),
                                    typeof(MainTabbedPageViewModel),
                                    typeof(Dashboard_MainViewModel),
                                    typeof(GiaoViec_TP_ListViewModel),
                            };
                            await ServiceLocator.Instance.Resolve<NugetNavigation.INavigationService>().NavigateToAsync(taoMoi, _params);


                        });
                        break;
                    }

                case "GiaoViec_CV":
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var taoMoi = new List<Type>()
                            {
                                    typeof(MasterDetailPageViewModel),
                                    typeof(MainTabbedPageViewModel),
                                    typeof(Dashboard_MainViewModel),
                                    typeof(GiaoViec_CV_ListViewModel),
                            };
                            await ServiceLocator.Instance.Resolve<NugetNavigation.INavigationService>().NavigateToAsync(taoMoi, _params);


                        });
                        break;
                    }

                default:
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var taoMoi = new List<Type>()
                            {
                                    typeof(MasterDetailPageViewModel),
                                    typeof(MainTabbedPageViewModel),
                                    typeof(Dashboard_MainViewModel),
                                    typeof(GiaoViec_TT_ListViewModel),
                            };
                            await ServiceLocator.Instance.Resolve<NugetNavigation.INavigationService>().NavigateToAsync(taoMoi, _params);


                        });
                        break;
                    }
            }
        }

        /// <summary>
        /// ParseEnum turns the notification key into a KeyNotification. ThamDinh opens the
        /// appraisal list and DuyetVPXD opens the approval list, each after the master, tabbed and
        /// dashboard view models. Any other value opens nothing.
        /// </summary>
        private void GoPageDKSC(string keyNotifi)
        {
            switch (QLXayDungModule.Utils.ExtensionMethods.ParseEnum<KeyNotification>(keyNotifi))
            {
                case KeyNotification.ThamDinh:
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var taoMoi = new List<Type>()
                            {
                                    typeof(MasterDetailPageViewModel),
                                    typeof(MainTabbedPageViewModel),
                                    typeof(Dashboard_MainViewModel),
                                    typeof(DanhSachThamDinhViewModel),
                            };
                            await ServiceLocator.Instance.Resolve<NugetNavigation.INavigationService>().NavigateToAsync(taoMoi);
                        });
                        break;
                    }
                case KeyNotification.DuyetVPXD:
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var taoMoi = new List<Type>()
                            {
                                    typeof(MasterDetailPageViewModel),
                                    typeof(MainTabbedPageViewModel),
                                    typeof(Dashboard_MainViewModel),
                                    typeof(DanhSachDuyetViewModel),
                            };
                            await ServiceLocator.Instance.Resolve<NugetNavigation.INavigationService>().NavigateToAsync(taoMoi);
                        });
                        break;
                    }
            }
        }
    }
}
