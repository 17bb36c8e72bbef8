/*
 * Sends a written reply for one violation. OnNavigationAsync stores the violation id and the
 * IsChiTiet flag. GuiPhanHoiCommnand checks the text, calls LapBBPhanHon with the user's name and
 * full name, shows the result and, on success, navigates back. IsBusy blocks a second send while
 * one is running, and the loading overlay is hidden on every path, including an exception.
 */
using JalleVia.Commons;
using NugetNavigation;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.XuLy
{
    public class LapBienBanPhanHoiViewModel : ViewModelBase
    {
        #region GetSet

        private string _noiDungPH;
        /// <summary>
        /// Set only when the ViPhamID parameter is present. Otherwise the send passes null as the
        /// id.
        /// </summary>
        private string _viphamid;
        private bool _isChiTiet;
        public string NoiDungPH
        {
            get => _noiDungPH;
            set => SetProperty(ref _noiDungPH, value);
        }
        #endregion
        #region Declaration
        public LapBienBanPhanHoiViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>
        /// A new command is built on each read of the property. IsBusy is cleared at the end
        /// whether the send succeeded, failed or threw, because the catch falls through to the
        /// reset.
        /// </summary>
        public Command GuiPhanHoiCommnand
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                ICommon _common = new Common();

                try
                {
                    _common.ShowLoading("Đang xử lý");
                    // Null and empty text are both rejected.
                    if (string.IsNullOrEmpty(NoiDungPH))
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa nhập nội dung", "Đóng");
                    }
                    else
                    {
                        var ds = await App._connectAPI.LapBBPhanHon(_viphamid, NoiDungPH, App._appSetting.UserName, App._appSetting.FullName);

                        // A non-empty string reply counts as success. On an empty reply the page
                        // stays open and a failure message is shown.
                        if (!string.IsNullOrEmpty(ds))
                        {
                            _common.HideLoading();
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                            // When IsChiTiet was passed as true, an extra
                            // NavigateToAsyncWithPage(null, 2) step runs before going back.
                            if(_isChiTiet)
                            {
                                await NavigationService.NavigateToAsyncWithPage(null, 2);
                            }
                            await NavigationService.NavigateBackAsync();
                        }
                        else
                        {
                            _common.HideLoading();
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa gửi được", "Đóng");
                        }
                        _common.HideLoading();
                    }
                    _common.HideLoading();
                }
                catch (Exception ex)
                {
                    _common.HideLoading();
                }

                IsBusy = false;
            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType = NavigationType.Forward)
        {
            // IsChiTiet is read only inside the ViPhamID branch, so it is ignored when no id is
            // passed. Its value must be a bool for the cast.
            if (parameters.ContainsKey("ViPhamID"))
            {
                _viphamid = parameters["ViPhamID"].ToString();
                if (parameters.ContainsKey("IsChiTiet"))
                {
                    _isChiTiet = (bool)parameters["IsChiTiet"];
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        #endregion
    }
}
