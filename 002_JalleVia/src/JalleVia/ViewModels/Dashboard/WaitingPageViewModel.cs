/*
 * Runs the steps that follow a successful login while a progress value from 0 to 100 is shown,
 * then opens the main page stack. AfterLogin gets an auth token, starts App._client, saves the
 * login and avatar, registers the push token, stores module settings from two server statistics
 * calls, starts message sync and then navigates. If the token call returns 0 or less, or an
 * awaited step throws, it navigates back and shows an error dialog.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.HttpConnect;
using JalleVia.Models.SQLite.Login;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NugetNavigation;
using System.Diagnostics;
using JalleVia.Models.SQLite.SettingModule;
using JalleVia.Models.Main;
using ShareXayDung.Models;
using JalleVia.ViewModels.MenuLeft;
using Acr.UserDialogs;
using Xamarin.Forms;
using JalleVia.Interfaces;
using Xamarin.Essentials;

namespace JalleVia.ViewModels.Dashboard
{
    public class WaitingPageViewModel : ViewModelBase
    {
        #region "Aic"
        private Ilogin _sqllogin;
        private ISettingSQLite _settingSQLite;
        private ICommon _common;
        private IAppSettings _appSetting;
        /// <summary>
        /// Created here as its own ConnectServices; InsertTokenAsync still reads senderID from
        /// App._connectAPI.
        /// </summary>
        private ConnectServices _connectAPI;
        #endregion

        #region "Khai báo biến"
        private string _progress = "0";
        public string Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                SetProperty(ref _progress, value);
            }
        }
        #endregion

        public WaitingPageViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings, ISettingSQLite settingSQLite, Ilogin ilogin) : base(navigationService)
        {
            _sqllogin = ilogin;
            _settingSQLite = settingSQLite;
            _common = common;
            _appSetting = appSettings;
            _connectAPI = new ConnectServices();
        }


        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // Work starts only on a new navigation that carries a UserInfo entry; otherwise
                // the page just stays open.
                if (navigationType == NavigationType.New)
                {
                    if (parameters.ContainsKey("UserInfo"))
                    {
                        // Not awaited; AfterLogin handles its own failures by navigating back.
                        AfterLogin((DangKyUser)parameters["UserInfo"]);
                    }
                }
            }
            catch (Exception ex) { }
            await base.OnNavigationAsync(parameters, navigationType);
        }

        private async void AfterLogin(DangKyUser userInfo)
        {
            try
            {
                int check = await _connectAPI.GetTokenAuthentication();
                // A value above 0 means the token was obtained; 0 or less sends the user back with
                // an error.
                if (check > 0)
                {
                    string _userName = _appSetting.UserName;

                    // Uses the Token_Old stored so far, because InsertTokenAsync, which may
                    // replace it, runs later.
                    App._client = new SignalRClient(_connectAPI.urlRealtime, _appSetting.UserID.ToString(), _appSetting.Token_Old);
                    App._client.Start();
                    Progress = "0";

                    // Null when the user has no image; otherwise the value is Url_Web followed by
                    // the ReplaceImg result.
                    string _imgURL = string.IsNullOrEmpty(userInfo.UrlImage) ? null : _connectAPI.Url_Web + _common.ReplaceImg(userInfo.UrlImage);
                    _appSetting.URLAvatar = _imgURL;
                    string _base64 = _common.ConvertURLToBase64(_imgURL);
                    _appSetting.Base64Avatar = _base64;

                    LoginObject _current = new LoginObject()
                    {
                        FullName = userInfo.FullName,
                        UseName = _userName,
                        PassWord = _appSetting.Password,
                        AvataBase64 = _base64
                    };
                    // The stored login holds the user name and avatar Base64 read from app
                    // settings; its password goes to the secure store.
                    await _sqllogin.SaveItemAsync(_current);
                    // Progress moves through the steps 0, 20, 50, 90 and 100 as a string.
                    Progress = "20";
                    // Not awaited, so token registration runs alongside the statistics calls
                    // below.
                    InsertTokenAsync(userInfo.UserID, userInfo.DonViID);
                    // Module statistics are fetched only when the user has a role name.
                    if (!string.IsNullOrEmpty(_appSetting.RoleName))
                    {
                        App_ThongKe_CTNV_Tong_Result _ListModuleCongViec = await _connectAPI.ThongKe_GiaoViec_Tong(_appSetting.PortalID.ToString(), _appSetting.DonViID.ToString(), _appSetting.RoleName);
                        if (_ListModuleCongViec != null)
                        {
                            await _settingSQLite.SaveSettingModules_GiaoViec(_ListModuleCongViec, _userName);
                        }
                    }
                    Progress = "50";
                    List<DashBoardModel> _listDas = await _connectAPI.ThongKeTong_DashBoard(_appSetting?.UserID.ToString(), _appSetting?.DonViID.ToString(), "", _appSetting.UserName);
                    // Dashboard modules are saved only when the list is non-empty; null or empty
                    // leaves the stored settings untouched.
                    if (_listDas?.Count > 0)
                    {
                        await _settingSQLite.SaveSettingModules(_listDas, _userName);
                    }
                    Progress = "90";
                    // Called without waiting on a result; the day's message details are fetched on
                    // a background thread with today's date in yyyy-MM-dd form.
                    _connectAPI.GetAllMessage(_appSetting.UserID, _appSetting.DonViID);
                    Task.Run(() =>
                    {
                        _connectAPI.GetAllMessage_details(DateTime.Now.ToString("yyyy-MM-dd"), "");
                    });
                    App.IsHistory = 1;
                    Progress = "100";
                    NavigationParameters nav = new NavigationParameters();
                    nav.Add("IsDongBo", false);
                    // Replaces this page with a three-page stack: master-detail, tabbed page, then
                    // the dashboard, with IsDongBo set to false.
                    await NavigationService.NavigateToAsync(new List<Type>() { typeof(MasterDetailPageViewModel), typeof(MainTabbedPageViewModel), typeof(Dashboard_MainViewModel)}, nav);
                }
                else
                {
                    // Navigates back to the login page first and then shows the error dialog on
                    // top of it.
                    await NavigationService.NavigateBackAsync();
                    await _common.ConfirmYes("Thông báo", "Có lỗi xảy ra. Vui lòng thử lại.", "Đồng ý");
                }
            }
            catch (Exception ex)
            {
                Debugger.Break();
                await NavigationService.NavigateBackAsync();
                await _common.ConfirmYes("Thông báo", "Có lỗi xảy ra. Vui lòng thử lại.", "Đồng ý");
            }
        }

        /// <summary>
        /// Gets the device push token, stores it when present, and sends it to the server even when
        /// it is empty. Async void: a failure is caught here, since AfterLogin does not await it.
        /// </summary>
        private async void InsertTokenAsync(long userID, long donViID)
        {
            try
            {
                string token = await DependencyService.Get<ITextToPlatform>().Speak(App._connectAPI.senderID);
                if (!string.IsNullOrEmpty(token))
                {
                    _appSetting.Token_Old = token;
                }
                await _connectAPI.InsertToken(userID, donViID, token);
            }
            catch (Exception ex) { }
        }
    }

}
