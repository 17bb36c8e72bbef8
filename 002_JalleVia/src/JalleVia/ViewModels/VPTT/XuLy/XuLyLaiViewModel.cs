/*
 * Sends a violation back to be handled again, with a reason. OnNavigationAsync stores the id and
 * the flags. GuiPhanHoiCommnand checks the reason, calls XuLyLaiViPham, broadcasts a refresh under
 * "_itemTinRac", pushes a notification to the returned tokens and navigates back. The IsHoSo mode
 * changes both the unit id that is sent and the push key.
 */
using JalleVia.Commons;
using NugetNavigation;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.XuLy
{
    public class XuLyLaiViewModel : ViewModelBase
    {
        #region GetSet

        private string _noiDungPH;
        private string _viphamid;
        private bool _isChiTiet;
        /// <summary>
        /// Becomes true only from the presence of the IsHoSo key and is never set back to false.
        /// </summary>
        private bool _isHoSo;
        /// <summary>
        /// Sent as the unit id in IsHoSo mode. It stays null if no LinhVucID was passed.
        /// </summary>
        private string _linhVucID;
        public string NoiDungPH
        {
            get => _noiDungPH;
            set => SetProperty(ref _noiDungPH, value);
        }
        #endregion
        #region Declaration
        public XuLyLaiViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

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
                    if (string.IsNullOrEmpty(NoiDungPH))
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa nhập lý do", "Đóng");
                    }
                    else
                    {
                        // For example, with IsHoSo set and LinhVucID 7, donviid is "7" and the key
                        // is "PAHS". Without IsHoSo, donviid is the user's own DonViID and the key
                        // stays "PADT". The starting "0" is replaced in both branches.
                        var donviid = "0";
                        var keyXLL = "PADT";
                        if(_isHoSo)
                        {
                            donviid = _linhVucID;
                            keyXLL = "PAHS";
                        }
                        else
                        {
                            donviid = App._appSetting.DonViID.ToString();                            
                        }

                        var ds = await App._connectAPI.XuLyLaiViPham(_viphamid, App._appSetting.UserName, donviid, NoiDungPH, _isHoSo);
                        // Any non-null reply counts as success. On null, only the overlay is
                        // hidden, no message is shown, and the page stays open.
                        if (ds != null)
                        {
                            MessagingCenter.Send(_viphamid, "_itemTinRac");
                            var lstTM = new List<string>();
                            lstTM.AddRange(ds.Select(x => x.Token));
                            await App._connectAPI.PushNotifiAsync(lstTM, "Vi phạm xử lý lại!", "Vi phạm đã được xữ lý lại", _viphamid, keyXLL);
                            _common.HideLoading();
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                            // Unlike the other handling screens in these files, the extra step
                            // here uses NavigateToAsyncWithPage(null, 1).
                            if (_isChiTiet)
                            {
                                await NavigationService.NavigateToAsyncWithPage(null, 1);
                            }
                            await NavigationService.NavigateBackAsync();
                        }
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
            if (parameters.ContainsKey("ViPhamID"))
            {
                _viphamid = parameters["ViPhamID"].ToString();
                if (parameters.ContainsKey("IsChiTiet"))
                {
                    _isChiTiet = (bool)parameters["IsChiTiet"];
                }
            }

            // Only the presence of IsHoSo is checked and its value is not read, so passing false
            // still turns the mode on.
            if(parameters.ContainsKey("IsHoSo"))
            {
                _isHoSo = true;
            }

            if(parameters.ContainsKey("LinhVucID"))
            {
                _linhVucID = parameters["LinhVucID"].ToString();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        #endregion
    }
}
