/*
 * Collects the phone number and email for a first-time login, asks the server to register them,
 * and moves on to the activation-code page. Item arrives as the "info" navigation parameter and
 * prefills Email and Phone. The edited values are written back onto Item and passed forward under
 * the same key, and the code page reads Phone from it. IsBusy keeps a second tap from starting
 * another request while one runs.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using ShareXayDung.Models;
using JalleVia.Models.SQLite.Login;
using NugetNavigation;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Member
{
    public class Login_EmailPhoneViewModel : ViewModelBase
    {
        string _email;
        public string Email { get { return _email; } set { SetProperty(ref _email, value); } }
        string _phone;
        public string Phone { get { return _phone; } set { SetProperty(ref _phone, value); } }

        private ICommon _common { get; }
        private IAppSettings _appSetting { get; }
        private Ilogin _ilogin { get; }
        public Login_EmailPhoneViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings, Ilogin ilogin) : base(navigationService)
        {
            _common = common;
            _appSetting = appSettings;
            _ilogin = ilogin;
        }
        public Command GoBackCommand => new Command(async () =>
        {

            await NavigationService.NavigateToAsync<LoginViewModel>(PageMode.NewPage);
        });
        public Command LoginCommand => new Command(async () =>
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng kiểm tra đường truyền mạng.", "Đóng");
                return;
            }
            try
            {
                checkLoginbyUserName();
            }
            catch (Exception)
            {
                _common.HideLoading();
                IsBusy = false;
                System.Diagnostics.Debugger.Break();
            }
        });
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                if (parameters.ContainsKey("info"))
                {
                    Item = (App_CheckUserNameIsFirst_Result)parameters["info"];
                    Email = Item.Email;
                    Phone = Item.Phone;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        async void checkLoginbyUserName()
        {
            // IsBusy is cleared on each validation return and after the request, so a rejected
            // entry does not leave the button blocked.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (string.IsNullOrEmpty(Phone))
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Số điện thoại không được để trống.", "Đóng");
                IsBusy = false;
                return;
            }
            // Length only: a nine- or eleven-character entry is rejected, and the characters
            // themselves are not checked.
            if (Phone.Length != 10)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Số điện thoại không đúng.", "Đóng");
                IsBusy = false;
                return;
            }
            _common.ShowLoading("Đang xử lý");

            // Email is sent as entered; Item supplies the user name.
            var kq = await App._connectAPI.Insert_UserLogin_First(Item.UserName, Email, Phone);
            if (kq != null)
            {
                if (kq.Success)
                {
                    NavigationParameters param = new NavigationParameters();
                    // Writing the edited values into Item keeps the code page's Phone in step with
                    // what the server just accepted.
                    Item.Email = Email;
                    Item.Phone = Phone;
                    param.Add("info", Item);
                    await NavigationService.NavigateToAsync<Login_CodeKichHoatViewModel>(param);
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
            // Also reached after navigating, so the overlay is hidden and IsBusy cleared once the
            // navigation call returns.
            _common.HideLoading();
            IsBusy = false;
        }
        /// <summary>
        /// Only OnNavigationAsync assigns it; checkLoginbyUserName reads UserName from it, so the
        /// page expects the "info" parameter.
        /// </summary>
        public App_CheckUserNameIsFirst_Result Item { get; private set; }
    }
}
