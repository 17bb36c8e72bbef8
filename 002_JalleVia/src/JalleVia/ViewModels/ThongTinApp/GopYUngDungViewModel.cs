/*
 * Sends user feedback: the text bound to txtGopY is posted with the user name read at
 * construction. On a true answer the page shows a success toast and returns to the root; otherwise
 * it shows a failure toast and stays. A loading overlay covers the call and is hidden on success,
 * failure and exception alike.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using JalleVia.Commons;
using System.Diagnostics;
using Microsoft.AppCenter.Crashes;

namespace JalleVia.ViewModels.ThongTinApp
{
    public class GopYUngDungViewModel : ViewModelBase
    {
        private string _txtGopY;
        private string username;
        public DelegateCommand SubmitGopy { get; private set; }
        public GopYUngDungViewModel(INavigationService navigationService, Commons.ICommon common, Commons.Settings.IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            SubmitGopy = new DelegateCommand(submitGopYAsync);
            // The user name is read once, so this page instance keeps using the name it started
            // with.
            username = _appSetting.UserName;
        }

        async void submitGopYAsync()
        {
            try
            {
                _common.ShowLoading("Đang xử lý");
                // The second argument is passed as null; only the user name and the text are
                // supplied.
                var data = await _connectAPI.GuiGopY(username, null, txtGopY);
                // Only a true answer counts as success; false or null shows the failure
                // toast.
                if (data == true)
                {
                    _common.Toast("Gửi thành công. Cám ơn bạn đã góp ý!", 2000, 3);
                    await NavigationService.GoBackToRootAsync();
                }
                else
                {
                    _common.Toast("Gửi không thành công. Vui lòng gửi lại sau!", 2000, 3);

                }
                // The overlay is hidden after the toast and navigation, on both branches.
                _common.HideLoading();
            }
            catch (Exception ex)
            {
                _common.HideLoading();
                Crashes.TrackError(ex);
                Debugger.Break();
            }

        }
        public string txtGopY
        {
            get { return _txtGopY; }
            set { SetProperty(ref _txtGopY, value); }
        }
        public Command LongPress => new Command(() =>
        {
           
        });

        public Command OnTap => new Command<string>(o =>
        {
            
        });
    }
}
