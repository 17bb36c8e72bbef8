/*
 * Checks the activation code sent to the user's phone during first login. On success it stores the
 * user's session settings and moves to the waiting page. The App_CheckUserNameIsFirst_Result
 * passed as "info" on navigation fills Item and Phone, and every later step reads Item, so the
 * page expects to arrive with that parameter. LoginCommand checks connectivity and the code's
 * length, then hands off to checkLoginbyUserName. That method calls the API and copies Item's
 * fields into both a DangKyUser payload and the app settings. GoKichHoat asks the same
 * registration endpoint again with the stored user name, email and phone.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using ShareXayDung.Models;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using JalleVia.Models.Main;
using JalleVia.ViewModels.Dashboard;
using Syncfusion.SfChart.XForms;
using System.Diagnostics;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Member
{
    public class Login_CodeKichHoatViewModel : ViewModelBase
    {
        string _phone;
        public string Phone { get { return _phone; } set { SetProperty(ref _phone, value); } }
        string _code;
        public string Code { get { return _code; } set { SetProperty(ref _code, value); } }
        string _title;
        public string TitleMessage { get { return _title; } set { SetProperty(ref _title, value); } }
        /// <summary>
        /// Assigned only in OnNavigationAsync; GoKichHoat and checkLoginbyUserName both expect it
        /// to be set.
        /// </summary>
        private App_CheckUserNameIsFirst_Result Item { get; set; }


        private ICommon _common { get; }
        private IAppSettings _appSetting { get; }
        public Login_CodeKichHoatViewModel(INavigationService navigationService, ICommon common, IAppSettings appSetting) : base(navigationService)
        {
            _common = common;
            _appSetting = appSetting;
        }


        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // Without the "info" key, Item and Phone stay unset; a value of another type fails
                // the cast and is swallowed by the catch below.
                if (parameters.ContainsKey("info"))
                {
                    Item = (App_CheckUserNameIsFirst_Result)parameters["info"];
                    Phone = Item.Phone;
                    TitleMessage = $"Vui lòng nhập mã xác thực. Mã xác thực đã được gửi tới số điện thoại mà bạn đã đăng ký.";
                }
            }
            catch (Exception ex)
            {
                Debugger.Break();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public Command GoBackCommand => new Command(async () =>
        {

            await NavigationService.NavigateToAsync<LoginViewModel>(PageMode.NewPage);
        });

        /// <summary>
        /// Checks run in order: connectivity, then an empty code, then a minimum length, and only
        /// after all three does the server see the code.
        /// </summary>
        public Command LoginCommand => new Command(async () =>
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng kiểm tra đường truyền mạng.", "Đóng");
                    return;

                }
                if (string.IsNullOrEmpty(Code))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng nhập mã kích hoạt.", "Đóng");
                    return;
                }
                // Code is non-empty here, so this rejects lengths 1 to 3; a four-character code
                // passes on to the server.
                if (Code?.Length <= 3)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Mã kích hoạt bao gồm 6 ký tự.", "Đóng");
                    return;
                }
                // Not awaited: checkLoginbyUserName is async void and handles its own errors, so
                // this catch only sees failures in the checks above.
                checkLoginbyUserName();
            }
            catch (Exception)
            {
                _common.HideLoading();
                Debugger.Break();
            }
        });
        public Command GoKichHoat => new Command(async () =>
        {
            if (!CrossConnectivity.Current.IsConnected)
            {

                await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng kiểm tra đường truyền mạng.", "Đóng");
                return;
            }
            // Blocks a second request while one is in flight; IsBusy is cleared only at the end of
            // this lambda.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            // Reuses the call made on the email/phone page with Item's stored values; on success
            // only the title text changes, and on failure the server's message or a generic error
            // is shown.
            UserLogin_Result kq = await App._connectAPI.Insert_UserLogin_First(Item.UserName, Item.Email, Item.Phone);
            if (kq != null)
            {
                if (kq.Success)
                {
                    TitleMessage = $"Mã xác thực đã được gửi tới số điện thoại mà bạn đăng ký.";
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", kq.Message, "Đóng");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Có lỗi xảy ra. Vui lòng thử lại.", "Đóng");
            }
            _common.HideLoading();
            IsBusy = false;
        });
        /// <summary>
        /// Sends Phone and Code to the server. A false result shows a wrong-code alert. A true
        /// result copies Item into the WaitingPage payload and into the settings. HideLoading runs
        /// on the success, wrong-code and exception paths before navigating or alerting, so the
        /// overlay does not stay over the next page or dialog.
        /// </summary>
        async void checkLoginbyUserName()
        {

            try
            {
                _common.ShowLoading("Đang xử lý");
                bool kq = await App._connectAPI.CheckCodeByUser_Login(Phone, Code);
                if (kq)
                {

                    NavigationParameters param = new NavigationParameters();
                    DangKyUser item = new DangKyUser();
                    // .Value throws if DonViID or User_PortalID is null; the catch below then
                    // hides the overlay and shows an error, with nothing navigated.
                    item.DonViID = Item.DonViID.Value;
                    item.FullName = Item.FullName;
                    item.TenDonVi = Item.MaDonVi;
                    item.ThongBao = Item.ThongBao;
                    item.UrlImage = Item.UrlImage;
                    item.UserID = Item.UserID;
                    item.User_PortalID = Item.User_PortalID.Value;
                    item.RoleName = Item.RoleName;

                    // Only the version goes to the app-wide App._appSetting; the other fields go
                    // to the injected settings instance.
                    App._appSetting.VersionCurrent = VersionTracking.CurrentVersion;
                    _appSetting.UserID = Item.UserID;
                    _appSetting.UserName = Item.UserName;
                    _appSetting.DonViID = Item.DonViID.Value;
                    _appSetting.FullName = Item.FullName;
                    _appSetting.PhuongXaID = Item.PhuongXaID;
                    // A null PhongBanID is stored as 0.
                    _appSetting.PhongBanID = Item.PhongBanID ?? 0;
                    _appSetting.RoleNameXayDung = Item.RoleNameXayDung;
                    // IsLogin and the identity fields are all written before navigation starts.
                    _appSetting.IsLogin = true;
                    _appSetting.TenDonVi = Item.MaDonVi;
                    _appSetting.MaDonViQLXD = Item.MaDonVi;
                    _appSetting.TenChucVu = Item.TenChucVu;
                    _appSetting.PortalID = Item.User_PortalID.Value;
                    _appSetting.RoleName = Item.RoleName;

                    // The DangKyUser built above travels to the waiting page under the "UserInfo"
                    // key.
                    param.Add("UserInfo", item);


                    _common.HideLoading();
                    await NavigationService.NavigateToAsync<WaitingPageViewModel>(param, PageMode.NewPage);

                }
                else
                {
                    _common.HideLoading();
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Mã kích hoạt không đúng. Vui lòng nhập lại.", "Đóng");
                }
            }
            catch (Exception)
            {
                _common.HideLoading();
                Debugger.Break();
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Có lỗi xảy ra. Vui lòng thử lại.", "Đóng");
            }
        }
    }
}
