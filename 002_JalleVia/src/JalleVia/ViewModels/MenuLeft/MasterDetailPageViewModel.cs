/*
 * Holds the state behind the app's side menu: the signed-in user's name and avatar, the list of
 * menu entries, and the flag that opens or closes the menu pane. The constructor builds the
 * entries in display order from app settings, adding some only for one department ID or for two
 * role names, and subscribes to a message that refreshes the name and avatar. ChonMenuCommand
 * dispatches a tapped entry by its ID, either building navigation parameters or navigating
 * straight to the entry's view-model type. The logout entry runs Logout, which clears login state,
 * saved modules and the push token before choosing which login screen to open. A static event lets
 * any code toggle IsPresented on every live instance.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.HttpConnect;
using JalleVia.Interfaces;
using JalleVia.Models;
using JalleVia.Models.Main;
using JalleVia.Models.Member;
using JalleVia.Models.SQLite.Login;
using JalleVia.ViewModels.CaiDat;
using JalleVia.ViewModels.Dashboard;
using JalleVia.ViewModels.Dashboard.DGCanBo;
using JalleVia.ViewModels.Dashboard.GiaoViec;
using JalleVia.ViewModels.DichVuCong;
using JalleVia.ViewModels.Member;
using JalleVia.ViewModels.ThongKe;
using JalleVia.ViewModels.VPTT;
using JalleVia.ViewModels.VPTT.ThongKe;
using JalleVia.ViewModels.XuLyHoSo;
using JalleVia.Views;
using JalleVia.Views.ThongKe;
using NugetNavigation;
using QLXayDungModule.ContentPages;
using QLXayDungModule.ContentPages.SuaChua;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using Xamarin.Forms;
using Acr.UserDialogs;
using JalleVia.Models.SQLite.SettingModule;
using JalleVia.ViewModels.Modal;

namespace JalleVia.ViewModels.MenuLeft
{
    public class MasterDetailPageViewModel : ViewModelBase
    {
        private IAppSettings _appSetting { get; set; }
        private ICommon _common { get; set; }
        private Ilogin _ilogin { get; set; }
        /// <summary>
        /// Assigned once at the end of the constructor; as a plain auto-property it raises no
        /// change notification, so replacing the list later would not refresh a bound menu.
        /// </summary>
        public List<MenuLeftModel> MenuLeftList { get; set; }
        /// <summary>
        /// A per-instance connection used by CheckUser and Logout, separate from the static
        /// App._connectAPI that LogoutApp uses.
        /// </summary>
        private ConnectServices _connectAPI;
        private string _avatarbase64;
        public string AvatarBase64
        {
            get => _avatarbase64;
            set
            {
                SetProperty(ref _avatarbase64, value);
            }
        }
        private string _hoTen;
        public string HoTen
        {
            get => _hoTen;
            set
            {
                SetProperty(ref _hoTen, value);
            }
        }
        private bool _isPresented;
        public bool IsPresented
        {
            get => _isPresented;
            set
            {
                SetProperty(ref _isPresented, value);
            }
        }
        /// <summary>
        /// Static and shared by every instance: each constructor adds its own handler, so one
        /// SetIsPresented call sets IsPresented on all constructed instances.
        /// </summary>
        public static EventHandler PresentedEventHandler;

        /// <summary>
        /// The bool travels as the sender argument, not in the EventArgs. Requires at least one
        /// instance to have been constructed first, otherwise the event is null and Invoke throws.
        /// </summary>
        public static void SetIsPresented(bool isPresented)
        {
            PresentedEventHandler.Invoke(isPresented, null);
        }

        /// <summary>
        /// Unboxes the sender sent by SetIsPresented; a non-bool sender would throw
        /// InvalidCastException.
        /// </summary>
        void OnPresentedEventHandler(object sender, EventArgs e)
        {
            IsPresented = (bool)sender;
        }

        public MasterDetailPageViewModel(INavigationService navigationService, Ilogin ilogin, IAppSettings appSettings, ICommon common)
              : base(navigationService)
        {
            _appSetting = appSettings;
            _common = common;
            _ilogin = ilogin;
            // Name and avatar are read from settings once here; later changes reach the view only
            // through the "sendInfoUser" message subscribed below.
            HoTen = _appSetting.FullName;
            AvatarBase64 = _appSetting.Base64Avatar;
            _connectAPI = new ConnectServices();
            PresentedEventHandler += OnPresentedEventHandler;
            // Entries appear in the menu in the order they are added, so new entries must be
            // inserted at the intended position.
            List<MenuLeftModel> MenuLeftTams = new List<MenuLeftModel>();
            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "TC",
                TenChucNang = "Trang chủ",
                Icon = "home",
                UrlPage = typeof(MainTabbedPageViewModel)
            });
            // Compares the string form of PhongBanID with one fixed ID, so the "DVDV" entry is
            // shown only for that single department.
            if (_appSetting.PhongBanID.ToString() == "12292")
            {
                MenuLeftTams.Add(new MenuLeftModel()
                {
                    ID = "DVDV",
                    TenChucNang = "Danh sách đơn vị đo vẽ",
                    Icon = "event",
                    UrlPage = typeof(DanhSachDVTKViewModel)
                });
            }

            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "DSNV",
                TenChucNang = "Danh sách nhắc việc",
                Icon = "event",
                UrlPage = typeof(View_DSNhacViec_LCViewModel)
            });
            // A null or empty RoleName skips the block; otherwise the three task entries appear
            // only when RoleName exactly matches one of the two names, case-sensitively.
            if (!string.IsNullOrEmpty(_appSetting.RoleName))
            {
                if (_appSetting.RoleName == "GiaoViec_LD" || _appSetting.RoleName == "GiaoViec_TP")
                {
                    MenuLeftTams.Add(new MenuLeftModel()
                    {
                        ID = "DGV",
                        TenChucNang = "Công việc đã giao",
                        Icon = "chrome_reader_mode",
                        UrlPage = typeof(GiaoViecListViewModel)
                    });
                    MenuLeftTams.Add(new MenuLeftModel()
                    {
                        ID = "TheoDoi",
                        TenChucNang = "Công việc theo dõi",
                        Icon = "chrome_reader_mode",
                        UrlPage = typeof(GiaoViecTheoDoiListViewModel)
                    });
                    MenuLeftTams.Add(new MenuLeftModel()
                    {
                        ID = "DBC",
                        TenChucNang = "Công việc đã báo cáo",
                        Icon = "assignment_turned_in",
                        UrlPage = typeof(GiaoViecList_DBCViewModel)
                    });
                }
            }
            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "TKXD",
                TenChucNang = "Thống kê xây dựng",
                Icon = "insert_chart",
                UrlPage = typeof(DashboardMainViewModel)
            });
            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "TK",
                TenChucNang = "Thống kê",
                Icon = "insert_chart",
                UrlPage = typeof(ThongKeMainViewModel)
            });
            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "TK_BieuDo",
                TenChucNang = "Thống kê hồ sơ đã xử lý 3 tuần",
                Icon = "insert_chart",
                UrlPage = typeof(ThongKeHoSoDaXuLyViewModel)
            });
            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "PAXD",
                TenChucNang = "Xử lý xây dựng",
                Icon = "send",
                UrlPage = typeof(XuLyViPhamMainViewModel)
            });
            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "VPTT",
                TenChucNang = "Xử lý phản ánh",
                Icon = "send",
                UrlPage = typeof(ViPhamHomeViewModel)
            });
            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "PAHS",
                TenChucNang = "Xử lý phản ánh hồ sơ trễ hạn",
                Icon = "send",
                UrlPage = typeof(PAHSHomeViewModel)
            });
            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "DKSC",
                TenChucNang = "Xử lý đăng ký sửa chữa",
                Icon = "send",
                UrlPage = typeof(DKSCHomeViewModel)
            });
            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "DGCB",
                TenChucNang = "Xem đánh giá hài lòng",
                Icon = "speaker_notes",
                UrlPage = typeof(ListDGCanBoViewModel),
            });
            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "DSGY",
                TenChucNang = "Danh sách góp ý",
                Icon = "speaker_notes",
                UrlPage = typeof(DanhSachGopYViewModel),
            });
            // The logout entry has no UrlPage; ChonMenuCommand handles "DX" before the default
            // branch, which would otherwise navigate with a null type.
            MenuLeftTams.Add(new MenuLeftModel()
            {
                ID = "DX",
                TenChucNang = "Đăng xuất",
                Icon = "power_settings_new",
            });
            MenuLeftList = MenuLeftTams;
            // The message payload is ignored and the handler rereads settings, so a sender must
            // update Base64Avatar and FullName before sending "sendInfoUser".
            MessagingCenter.Subscribe<string>(this, "sendInfoUser", sender =>
            {
                AvatarBase64 = _appSetting.Base64Avatar;
                HoTen = _appSetting.FullName;

            });
        }
        /// <summary>
        /// A new Command is built on each get. IsBusy blocks a second tap while navigation runs,
        /// and the list gives the whole stack: this shell, the tabbed page, the dashboard, then the
        /// profile page on top.
        /// </summary>
        public ICommand ThongTinCaNhanCM
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                await NavigationService.NavigateToAsync(new List<Type>()
                    { typeof(MasterDetailPageViewModel),typeof(MainTabbedPageViewModel),
                        typeof(Dashboard_MainViewModel)
                        ,typeof(ThongTinCaNhanViewModel) });
                IsBusy = false;
            });
        }
        public ICommand ChonMenuCommand
        {
            // A null item does nothing. Every navigation here except the TK_BieuDo one lists
            // MasterDetailPageViewModel first, so the target opens inside this shell.
            get => new Command<MenuLeftModel>(async (item) =>
            {
                if (item != null)
                {
                    switch (item.ID)
                    {
                        case "DX":
                            {
                                Logout();
                            }
                            break;
                        // "DGV", "TheoDoi" and "DBC" all send the entry ID as "LoaiTK" and
                        // PortalID as "userID", so the destination list can tell which view was
                        // chosen; userID is read from the static App._appSetting, not the injected
                        // _appSetting.
                        case "DGV":
                        case "TheoDoi":
                            {
                                var navigationParameters = new NavigationParameters();
                                navigationParameters.Add("LoaiTK", item.ID);
                                navigationParameters.Add("userID", App._appSetting.PortalID.ToString());
                                await NavigationService.NavigateToAsync(new List<Type>() { typeof(MasterDetailPageViewModel), item.UrlPage }, navigationParameters);
                            }
                            break;
                        case "DBC":
                            {
                                var navigationParameters = new NavigationParameters();
                                navigationParameters.Add("LoaiTK", item.ID);
                                navigationParameters.Add("userID", App._appSetting.PortalID.ToString());
                                await NavigationService.NavigateToAsync(new List<Type>() { typeof(MasterDetailPageViewModel), item.UrlPage }, navigationParameters);
                            }
                            break;
                        case "TC":
                            {
                                // Sends "SetHome" with an empty payload before navigating, then
                                // opens the home tabs with the dashboard on top.
                                MessagingCenter.Send<string>("", "SetHome");
                                await NavigationService.NavigateToAsync(new List<Type>() { typeof(MasterDetailPageViewModel), item.UrlPage, typeof(Dashboard_MainViewModel) });
                            }
                            break;
                        case "TK_BieuDo":
                            // bắt đầu số ngày
                            double SoNgayLui = 3 * 7;
                            // số ngày hiện tại của tuần hiện tại
                            double SoNgayHienTaiCuaTuanHienTai = ((int)DateTime.Now.DayOfWeek + 7 - 1) % 7;
                            // thời gian hiện tại tính kể từ lúc bắt đầu tuần này
                            DateTime tungay = DateTime.Now.AddDays(-SoNgayHienTaiCuaTuanHienTai).Date;
                            //  trừ số ngày lùi để lùi về tuần ban đầu
                            DateTime denngay_Pre1 = tungay.AddDays(-SoNgayLui);
                            // The offset above maps Monday to 0 and Sunday to 6, so tungay is this
                            // week's Monday at midnight. On a Wednesday: (3 + 7 - 1) % 7 = 2 days
                            // back gives Monday; the range then runs from the Monday 21 days
                            // earlier to the Sunday just before this Monday, three full
                            // Monday–Sunday weeks that exclude the current week.
                            DateTime denngay = tungay.AddDays(-1);
                            // The display string uses dd/MM/yyyy (the "/" becomes the current
                            // culture's date separator), while "tungay" and "denngay" carry the
                            // same range as yyyy-MM-dd.
                            var datetime = $"{denngay_Pre1.ToString("dd/MM/yyyy")} - {denngay.ToString("dd/MM/yyyy")}";
                            var parameter = new NavigationParameters();
                            parameter.Add("LoaiThongKe", LoaiThongKeHoSoDaXuLy.ThongKeTheoLinhVuc);
                            parameter.Add("CapCode", "capHuyen");
                            parameter.Add("TuNgayDenNgay", datetime);
                            parameter.Add("tungay", denngay_Pre1.ToString("yyyy-MM-dd"));
                            parameter.Add("denngay", denngay.ToString("yyyy-MM-dd"));
                            // Navigates by an explicit view and view-model pair instead of
                            // item.UrlPage and without the shell type, unlike the other branches.
                            await NavigationService.NavigateToAsync<BieuDoThongKeHoSoDXLByLinhVucView, ThongKeHoSoDaXuLyViewModel>(parameter);
                            break;

                        default:
                            // Covers every entry without its own case, such as TKXD, TK, PAXD,
                            // VPTT, PAHS, DKSC, DGCB, DSGY, DSNV and DVDV, and navigates to
                            // UrlPage as stored.
                            await NavigationService.NavigateToAsync(new List<Type>() { typeof(MasterDetailPageViewModel), item.UrlPage });
                            break;
                    }
                }
            });
        }
        /// <summary>
        /// A static logout that works only on the app-wide settings and connection: it clears the
        /// login flag and history and removes the push token, but does not navigate, stop
        /// App._client, delete saved modules or change IsRemember. Any exception is swallowed, so
        /// steps after a failing call are skipped silently.
        /// </summary>
        public static void LogoutApp()
        {
            try
            {
                App._appSetting.IsLogin = false;
                App.IsHistory = 0;
                App._connectAPI.RemoveUserOnline(App._appSetting.UserID, App._appSetting.DonViID, App._appSetting.Token_Old);
                var devicePushService = DependencyService.Get<ITextToPlatform>(DependencyFetchTarget.GlobalInstance);
                devicePushService.DeleteToken(App._connectAPI.senderID);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Re-checks the stored credentials only while IsLogin is set. A null reply leaves state as
        /// is; a reply with complete false clears IsLogin and opens the remember-login screen when
        /// IsRemember is set, else the plain login screen. Being async void, exceptions are caught
        /// here.
        /// </summary>
        private async void CheckUser()
        {
            try
            {
                if (_appSetting.IsLogin)
                {
                    var a = await _connectAPI.CheckLogin(_appSetting.UserName, _appSetting.Password);
                    if (a == null)
                        return;
                    if (a?.complete == false)
                    {
                        _appSetting.IsLogin = false;
                        if (_appSetting.IsRemember)
                        {
                            await NavigationService.NavigateToAsync(typeof(LoginWithRememberViewModel), containNavigationPage: PageMode.ClearOnlyNavigation);
                            return;
                        }
                        await NavigationService.NavigateToAsync(typeof(LoginViewModel), containNavigationPage: PageMode.ClearOnlyNavigation);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Runs in a fixed order: clear login state and history, delete saved modules, remove the
        /// online status, delete the push token and stop the client, and only then ask whether to
        /// remember the account. IsBusy blocks a second run while the dialog is open.
        /// </summary>
        private async void Logout()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // A fresh SettingSQLite is created for each call; DeleteAllModule clears its saved
            // modules before the user is asked anything.
            ISettingSQLite _settingSQLite = new SettingSQLite();
            try
            {
                _appSetting.IsLogin = false;
                App.IsHistory = 0;
                await _settingSQLite.DeleteAllModule();
                _connectAPI.RemoveUserOnline(_appSetting.UserID, _appSetting.DonViID, _appSetting.Token_Old);
                var devicePushService = DependencyService.Get<ITextToPlatform>(DependencyFetchTarget.GlobalInstance);
                devicePushService.DeleteToken(_connectAPI.senderID);
                App._client.Stop();
                var confirm = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                {
                    Message = "Nhớ tài khoản cho lần đăng nhập sau?",
                    OkText = "Có",
                    CancelText = "Không"
                });
                // Answering yes keeps the stored login entry and opens the remember-login screen.
                if (confirm)
                {
                    _appSetting.IsRemember = true;
                    await NavigationService.NavigateToAsync(typeof(LoginWithRememberViewModel), containNavigationPage: PageMode.ClearOnlyNavigation);
                    // IsBusy is reset before each early return because these returns bypass the
                    // reset at the end of the method.
                    IsBusy = false;
                    return;
                }
                // Answering no deletes the stored entry for this user name; if the call returns a
                // non-empty list, the remember-login screen is still used.
                var data = await _ilogin.DeleteItemAsync(_appSetting.UserName);
                if (data != null)
                {
                    if (data.Count > 0)
                    {
                        _appSetting.IsRemember = true;
                        await NavigationService.NavigateToAsync(typeof(LoginWithRememberViewModel), containNavigationPage: PageMode.ClearOnlyNavigation);
                        IsBusy = false;
                        return;
                    }
                }
                // Reached when the user declined and DeleteItemAsync returned null or an empty
                // list.
                _appSetting.IsRemember = false;
                _appSetting.IsLogin = false;
                await NavigationService.NavigateToAsync(typeof(LoginViewModel), containNavigationPage: PageMode.ClearOnlyNavigation);

            }
            catch (Exception)
            {
                // Breaks only with a debugger attached; the login screen is then opened and IsBusy
                // is cleared below.
                Debugger.Break();
                // The screen follows IsRemember as it stands when the failure happens, which is
                // still the value from before logout if the exception came before either answer
                // branch set it.
                await NavigationService.NavigateToAsync(_appSetting.IsRemember ? typeof(LoginWithRememberViewModel) : typeof(LoginViewModel), containNavigationPage: PageMode.ClearOnlyNavigation);
            }
            IsBusy = false;
        }
    }
}
