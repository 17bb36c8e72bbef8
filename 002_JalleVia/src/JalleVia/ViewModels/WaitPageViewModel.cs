/*
 * Runs the post-login setup while the wait page shows a progress value, and only when the page is
 * first opened with a "UserInfo" parameter. It copies the user's details into app settings and
 * saves a login record to local SQLite. It registers a push token in the background and turns
 * module settings from the API into feature flags. It starts a background message fetch, then
 * downloads dashboard data into local tables. Finally it opens the main page, and it does so even
 * if a step fails, after reporting the error to App Center.
 */
using JalleVia.Commons.Settings;
using JalleVia.Commons;
using JalleVia.Models.Member;
using Prism.Navigation;
using System;
using Prism.Logging;
using Microsoft.AppCenter.Crashes;
using System.Threading.Tasks;
using JalleVia.Dependencys;
using Xamarin.Forms;
using Newtonsoft.Json;
using JalleVia.Models.SQLite.Login;
using JalleVia.Models.VPTT;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.DashBoard.MainList;
using JalleVia.Models.SQLite.DashBoard.Vipham;
using JalleVia.Models.SQLite.DashBoard.DoanhNghiep;
using JalleVia.Models.SQLite.DashBoard.HoSoCongViec;

namespace JalleVia.ViewModels
{
    public class WaitPageViewModel : ViewModelBase
    {
        private readonly Models.SQLite.Login.Ilogin _sqllogin;
        private readonly IMainSQLite_Data _mainSQLite_Data;
        private readonly ISQLiteViPhamMain _sQLiteViPhamMain;
        private readonly ISQLiteDNMain _sQLiteDNMain;
        private readonly ISQLiteHSCongViec _sQLiteHSCongViec;
        public WaitPageViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings, Models.SQLite.Login.Ilogin ilogin, IMainSQLite_Data mainSQLite_Data, ISQLiteViPhamMain sQLiteViPhamMain, ISQLiteDNMain sQLiteDNMain, ISQLiteHSCongViec sQLiteHSCongViec) : base(navigationService, common, appSettings)
        {
            _sqllogin = ilogin;
            _mainSQLite_Data = mainSQLite_Data;
            _sQLiteViPhamMain = sQLiteViPhamMain;
            _sQLiteDNMain = sQLiteDNMain;
            _sQLiteHSCongViec = sQLiteHSCongViec;
        }
        /// <summary>
        /// Holds a percentage as text, stepped through "0", "30", "50", "70" and "95" at fixed
        /// points in AfterLogin so the page can show advancement; nothing here sets it to 100.
        /// </summary>
        string _progress = "0";
        public string Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                // Only a fresh navigation triggers the login work, so coming back to this page
                // does not repeat it.
                if (parameters.GetNavigationMode() == NavigationMode.New)
                {
                    if (parameters.ContainsKey("UserInfo"))
                    {
                        AfterLogin((UserInfo)parameters["UserInfo"]);
                    }
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Declared async void so OnNavigatedTo can start it without waiting; any exception must be
        /// caught inside, because it cannot reach the caller.
        /// </summary>
        async void AfterLogin(UserInfo userInfo)
        {
            try
            {
                // These settings must be written before the later calls that read them, for
                // example GetAllMessage, which uses _appSetting.UserID and DonViID.
                _appSetting.UserID = userInfo.UserId;
                _appSetting.DonViID = int.Parse(userInfo?.DonViId.ToString());
                _appSetting.FullName = userInfo.FullName;
                _appSetting.PortalID = userInfo.User_PortalId;
                _appSetting.UserID_LCT = userInfo.UserId_Lct;
                _appSetting.MaDonVi = userInfo.MaDonVi;
                _appSetting.RoleNameDKSC = userInfo.RoleNameDKSC;
                _appSetting.RoleName = userInfo.RoleName;
                var Avatar = !string.IsNullOrEmpty(userInfo.Avatar) ? _connectAPI.Url_Web + _common.ReplaceImg(userInfo.Avatar) : null;
                _appSetting.URLAvatar = Avatar;
                _appSetting.Base64Avatar = _common.ConvertURLToBase64(Avatar);
                // The stored login record takes the user name and password from app settings, not
                // from userInfo, so they must already be there from the login step.
                var taiKhoan = new LoginObject()
                {
                    UserID = userInfo.UserId,
                    UseName = _appSetting.UserName,
                    PassWord = _appSetting.Password,
                    DonViID = int.Parse(userInfo?.DonViId.ToString()),
                    FullName = userInfo.FullName,
                    Avatar = userInfo.Avatar,
                    AvataBase64 = _appSetting.Base64Avatar,
                    PhanQuyen = userInfo.PhanQuyen,
                    MaDonVi = userInfo.MaDonVi
                };
                
                // Started without await, so the token may not yet be in _appSetting.Token when the
                // rest of this method runs or when navigation happens.
                InsertTokenAsync(userInfo.UserId, int.Parse(userInfo.DonViId.ToString()));
                await _sqllogin.SaveItemAsync(taiKhoan);

                
                Progress = "30";
                var settingModules = await _connectAPI.GetSettingModule();
                // A null list gives a null count, which compares false, so the loop is skipped and
                // no flags change.
                if (settingModules?.Count > 0)
                {   
                    // Each module is matched by its exact key. This loop only ever sets flags to
                    // true and never clears them. If "QH_NhacViec" appears more than once, the
                    // last TenModule wins.
                    foreach (var item in settingModules)
                    {
                        if (item.KeyModule == "QH_PAHS")
                        {
                            _appSetting.IsPAHoSo = true;
                        }
                        if (item.KeyModule == "QH_CongAn")
                        {
                            _appSetting.IsCongAn = true;
                        }
                        if (item.KeyModule == "QH_DKSC")
                        {
                            _appSetting.IsDKSC = true;
                        }
                        if (item.KeyModule == "QH_GiaoViec")
                        {
                            _appSetting.IsGiaoViec = true;
                        }
                        if (item.KeyModule == "QH_NhacViec")
                        {
                            _appSetting.TitleNhacViec = item.TenModule;
                        }

                    }
                }
                

                Progress = "50";
                   
                // The task is discarded, so the message fetch runs alongside GetData, and
                // navigation does not wait for it.
                _ = Task.Run(async() => {
                    await _connectAPI.GetAllMessage(_appSetting.UserID, _appSetting.DonViID);
                });

                Progress = "70";
                // Awaited so the dashboard tables are filled before the main page opens and reads
                // them.
                await GetData(userInfo);



                
                NavigationParameters navigationParameters = new NavigationParameters();
                navigationParameters.Add("IsDongBo",false);
                

                Progress = "95";
                // The leading "/" makes Prism reset the navigation stack, so the wait page cannot
                // be reached again with back.
                await NavigationService.NavigateAsync("/MenuLeft/NavigationPage/MainPage", navigationParameters);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
                // The failure path opens the same page with the same parameter, so the user is not
                // left on the wait page.
                NavigationParameters navigationParameters = new NavigationParameters();
                navigationParameters.Add("IsDongBo", false);
                await NavigationService.NavigateAsync("/MenuLeft/NavigationPage/MainPage", navigationParameters);
            }
        }
        /// <summary>
        /// Writes one main dashboard row per item returned by the API, and some item types also
        /// write detail rows to their own tables. A null response writes nothing.
        /// </summary>
        async Task GetData(UserInfo info)
        {
            var _dataSQLite = await _connectAPI.GetData_DashBoard(userName: null, info.UserId.ToString(), info.DonViId.ToString(), info.MaDonVi, info.RoleName);
            if (_dataSQLite != null)
            {
                foreach (var data in _dataSQLite)
                {
                    MainSQLiteModelObj model = new MainSQLiteModelObj()
                    {
                        MaLoaiChucNang = data.MaLoaiChucNang,
                        ConHan = data.ConHan,
                        QuaHan = data.QuaHan,
                        SapDenHan = data.SapDenHan,
                        Tong = data.Tong,
                        GhiChu = data.GhiChu,
                        Extend = data.Extend,
                        TongGV = data.TongGV,
                        ConHanGV = data.ConHanGV,
                        QuaHanGV = data.QuaHanGV                        
                    };
                    // For "QH_DGHL" and "QH_ThongKePhanAnh", Extend is replaced by the nested data
                    // serialized as JSON, overriding the value copied above. The three statistics
                    // types send their nested data to separate stores and keep the copied Extend.
                    // Any other code keeps the fields exactly as copied.
                    switch (data.MaLoaiChucNang)
                    {

                        case "QH_DGHL":
                            model.Extend = JsonConvert.SerializeObject(data.lstHaiLong);
                            break;
                        case "QH_ThongKeViPham":
                          
                            await _sQLiteViPhamMain?.Insert_AllData(data.lstViPham);
                            break;
                        case "QH_ThongKeDN":
                            await _sQLiteDNMain?.Insert_Data(data.dnTong);
                            break;
                        case "QH_HoSoCongViec":
                            await _sQLiteHSCongViec?.Insert_AllData(data.lsthsCongViec);
                            break;
                        case "QH_ThongKePhanAnh":
                            model.Extend = JsonConvert.SerializeObject(data.dataPhanAnh_New);
                            break;

                    }
                    // The main row is inserted for every item, including those whose details also
                    // went to a separate table.
                    await _mainSQLite_Data?.Insert_Data(model);
                }
            }
        }

       
        /// <summary>
        /// Async void, not awaited by AfterLogin, so an exception is logged here.
        /// </summary>
        private async void InsertTokenAsync(long userID, long donViID)
        {
            try
            {
            // The token comes from the platform service for the API's sender ID. Settings are
            // updated only when it is non-empty, but InsertToken is called with whatever came
            // back, even null or empty.
            var t = await DependencyService.Get<IGetToken>().GetToken(_connectAPI.senderID);
            if (!string.IsNullOrEmpty(t))
            {
                _appSetting.Token = t;
            }
            await _connectAPI.InsertToken(userID, donViID, t);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async Task GetAllMessage()
        {
            await _connectAPI.GetAllMessage(_appSetting.UserID, _appSetting.DonViID);
        }
    }
}
