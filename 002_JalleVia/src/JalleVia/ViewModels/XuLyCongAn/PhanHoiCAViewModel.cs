/*
 * Submits the text typed into NoiDungPH through _connectAPI.LapBBPhanHon, along with an ID
 * received through navigation and the signed-in user's name from settings. OnNavigatedTo has to
 * run before the command, because the command reads the _viphamid and _isChiTiet it sets. A
 * non-empty result counts as success: a confirmation alert is shown and the page navigates back,
 * first dropping two pages when _isChiTiet is set. Exceptions are sent to App Center Crashes.
 */
using System;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.XuLyCongAn
{
    public class PhanHoiCAViewModel : ViewModelBase
    {
        #region
        private string _noiDungPH;
        public string NoiDungPH
        {
            get { return _noiDungPH; }
            set { SetProperty(ref _noiDungPH, value); }
        }
        /// <summary>
        /// The getter builds a new Command on every read and gives it no CanExecute, so the command
        /// is always enabled.
        /// </summary>
        public Command GuiPhanHoiCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // The loading indicator is shown before validation. Every path after this
                        // therefore reaches a HideLoading call, including the empty-input branch
                        // through the call after the if/else.
                        _common.ShowLoading("Đang xử lý");
                        // Null and empty content are both rejected here.
                        if (string.IsNullOrEmpty(NoiDungPH))
                        {
                            await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa nhập nội dung", "Đóng");
                        }
                        else
                        {
                            // Only a non-null, non-empty string counts as success. A null or empty
                            // result falls through with no alert and the page stays open.
                            var result = await _connectAPI.LapBBPhanHon(_viphamid, NoiDungPH, _appSetting.UserName, _appSetting.FullName);
                            if (!string.IsNullOrEmpty(result))
                            {
                                _common.HideLoading();
                                await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                                // "../../" is a relative Prism URI that removes two pages from the
                                // stack before the extra GoBackAsync below.
                                if (_isChiTiet)
                                {
                                    await NavigationService.NavigateAsync("../../");
                                }
                                await NavigationService.GoBackAsync(null, false);
                            }
                            _common.HideLoading();
                        }
                        _common.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                        Crashes.TrackError(ex);
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }

        /// <summary>
        /// Stays null if the page was opened without a "ViPhamID" parameter, and it is then passed
        /// to LapBBPhanHon as null.
        /// </summary>
        private string _viphamid;
        private bool _isChiTiet;
        #endregion
        public PhanHoiCAViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
        }



        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey("ViPhamID"))
            {
                _viphamid = parameters["ViPhamID"].ToString();
                // IsChiTiet is read only when ViPhamID is present. The direct (bool) cast throws
                // InvalidCastException if the stored value is not a boxed bool.
                if (parameters.ContainsKey("IsChiTiet"))
                {
                    _isChiTiet = (bool)parameters["IsChiTiet"];
                }
            }
        }
    }
}
