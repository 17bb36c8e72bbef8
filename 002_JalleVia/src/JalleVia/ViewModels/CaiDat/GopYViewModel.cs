/*
 * Sends a new GopY entry for the signed-in user and, on success, resets navigation to the main
 * dashboard stack. GoSave checks NoiDung, then calls ConnectServices.GuiGopY with two values: the
 * user name taken at construction and a name-and-phone string read from App._appSetting at send
 * time. It reports the outcome through ICommon.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.HttpConnect;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Dashboard;
using JalleVia.ViewModels.MenuLeft;
using NugetNavigation;
using NugetNavigation.Mvvm.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalleVia.ViewModels.CaiDat
{
    class GopYViewModel :ViewModelBase
    {
        ICommon _common;
        string UserName;
        public GopYViewModel(INavigationService navigationService,IAppSettings appSettings, ICommon common) : base(navigationService)
        {
            UserName = appSettings.UserName;
            _common = common;
        }
        public string HoTen { get; set; }
        public string SoDT { get; set; }
        public string NoiDung { get; set; }
        public ICommand GoSave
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
                    // An empty NoiDung stops here with a toast, releasing IsBusy before returning
                    // so the user can try again.
                    if (string.IsNullOrEmpty(NoiDung))
                    {
                        _common.Toast("Chưa nhập nội dung góp ý", 2000, 3, "style", "background");
                        IsBusy = false;
                        return;
                    }
                    var _connectAPI = new ConnectServices();
                    _common.ShowLoading("Đang xử lý");
                    // Joined with " - ", e.g. FullName "A" and SoDienThoai "0900" give "A - 0900";
                    // Reply_GopYViewModel splits its sender text on '-'.
                    string hotenvasdt = App._appSetting.FullName + " - " + App._appSetting.SoDienThoai;
                    var res = await _connectAPI.GuiGopY(UserName, hotenvasdt, NoiDung);
                    // GuiGopY yields a nullable bool here; only an explicit true counts as
                    // success, while null and false both lead to the failure alert.
                    if (res != null && res == true)
                    {
                        // Replaces the stack with these three view models in this order; the
                        // loading overlay is hidden only after this navigation completes.
                        await NavigationService.NavigateToAsync(new List<Type> {
                            typeof(MasterDetailPageViewModel),
                            typeof(MainTabbedPageViewModel),
                            typeof(Dashboard_MainViewModel)}) ;
                        _common.HideLoading();
                        _common.Alert("Thông báo", "Gửi thành công", "Đóng");
                    }
                    else
                    {
                        _common.HideLoading();
                        _common.Alert("Thông báo", "Gửi không thành công. Vui lòng thử lại sau !", "Đóng");
                    }
                    IsBusy = false;
                });
            }
        }
    }
}
