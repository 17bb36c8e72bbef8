/*
 * Drives the login screen for entering a user name, with a password field and two flags bound to
 * the view. The login command first checks network connectivity and shows an alert if offline.
 * Otherwise it hands UserName to checkLoginbyUserName, which asks App._connectAPI about the
 * account and then navigates or alerts. IsQuayLai is seeded from the stored IsRemember setting
 * when the view model is built. GoBackLoginRemember switches to the remembered-accounts page,
 * guarded by IsBusy.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using NugetNavigation;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Member
{
    public class LoginViewModel : ViewModelBase
    {
        private string _userName;
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }
        private string _password;
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }




        private bool _isChecked = true;

        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        private bool _isQuayLai;
        public bool IsQuayLai
        {
            get { return _isQuayLai; }
            set { SetProperty(ref _isQuayLai, value, "IsQuayLai"); }
        }



        ICommon _common;
        IAppSettings _appSetting;

        public LoginViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
           : base (navigationService)
        {
            _common = common;
            _appSetting = appSettings;
            // Read once at construction, so later changes to IsRemember are not reflected here.
            IsQuayLai = _appSetting.IsRemember;

        }

        /// <summary>
        /// Expression-bodied, so every read of this property creates a new Command.
        /// </summary>
        public Command LoginCommand => new Command(async () =>
        {
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng kiểm tra đường truyền mạng.", "Đóng");
                return;
            }
            try
            {
                // Only UserName is sent to the check; Password is not used by this call.
                checkLoginbyUserName(UserName);
            }
            catch (Exception)
            {
                // On failure the loading overlay and busy flag are reset; Debugger.Break pauses
                // only when a debugger is attached.
                _common.HideLoading();
                IsBusy = false;
                System.Diagnostics.Debugger.Break();
            }
        });

        /// <summary>
        /// Public so LoginWithRememberViewModel can run the same check and routing on its own
        /// instance.
        /// </summary>
        public async void checkLoginbyUserName(string userName)
        {
            _common.ShowLoading("Đang xử lý");
            var a = await App._connectAPI.CheckLoginByUserName(userName, "", "", false);
            // A null result or one whose ISFIRST has no value ends in the alert. ISFIRST true goes
            // to Login_EmailPhoneViewModel and false goes to Login_CodeKichHoatViewModel. Both
            // targets get the result under the key "info".
            if (a != null && a.ISFIRST.HasValue == true)
            {
                if (a.ISFIRST.Value == true)
                {
                    NavigationParameters parameter = new NavigationParameters();
                    parameter.Add("info", a);
                    await NavigationService.NavigateToAsync<Login_EmailPhoneViewModel>(parameter);
                }
                else
                {
                    NavigationParameters parameter = new NavigationParameters();
                    parameter.Add("info", a);
                    await NavigationService.NavigateToAsync<Login_CodeKichHoatViewModel>(parameter);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Tài khoản không đúng.", "Đóng");
            }
            // Runs after the navigation or the alert completes, in whichever branch was taken.
            _common.HideLoading();
        }

        public ICommand GoBackLoginRemember => new Command(async () =>
        {
            // Drops repeated taps while a navigation is already in progress.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            await NavigationService.NavigateToAsync<LoginWithRememberViewModel>(PageMode.Reset);

            IsBusy = false;
        });

    }
}
