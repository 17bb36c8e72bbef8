/*
 * Backs a page that forwards a violation record to a chosen ward unit. On arrival it starts
 * loading the ward list and reads the record id, an optional transfer value and a detail flag from
 * the navigation parameters. The command then checks the ward choice and the text, posts the
 * transfer, sends a push notification to the device tokens the server returns, and navigates back.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.VPTT;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.XuLyCongAn
{
    public class ChuyenCongAnViewModel : ViewModelBase
    {
        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value); }
        }
        private ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            set { SetProperty(ref _phuongItem, value); }
        }
        /// <summary>
        /// When true, a successful transfer runs NavigateAsync("../../") before the final
        /// GoBackAsync.
        /// </summary>
        private bool _isChiTiet;
        private string _noiDungChuyen;
        public string NoiDungChuyen
        {
            get { return _noiDungChuyen; }
            set { SetProperty(ref _noiDungChuyen, value); }
        }
        private string _viphamid;
        private string _chuyenvp;
        public ChuyenCongAnViewModel(INavigationService navigationService ,ICommon common,IAppSettings appSettings)
          : base(navigationService, common, appSettings)
        {
        }
        public Command ChuyenCommnand
        {
            // A new Command is built on each read. It reads the fields only when executed, so it
            // uses the values that OnNavigatedTo stored.
            get => new Command(() => Chuyen(_viphamid, _chuyenvp));
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // GetPhuong is async void and is not awaited, so the parameters are read while the
            // ward list may still be loading.
            GetPhuong();
            if (parameters.ContainsKey("ViPhamID"))
            {
                // ChuyenVP is optional; when a caller passes only ViPhamID it stays null.
                _viphamid = parameters["ViPhamID"].ToString();
                _chuyenvp = parameters["ChuyenVP"]?.ToString();
                if (parameters.ContainsKey("IsChiTiet"))
                {
                    // The direct cast requires the parameter to hold a boxed bool.
                    _isChiTiet = (bool)parameters["IsChiTiet"];
                }

            }

        }
        private async void GetPhuong()
        {
            var danhmuc = await _connectAPI.GetPhuongChuyen(2);
            // A null or empty result leaves any previous DmPhuongs in place.
            if (danhmuc?.Count > 0)
            {
                DmPhuongs = danhmuc;
            }
        }
        private async void Chuyen(string viphamid, string _chuyenqd)
        {
            try
            {
                _common.ShowLoading("Đang xử lý");
                // Checks run ward first, then content, so only the first missing field is
                // reported.
                if (PhuongItem == null)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa chọn đơn vị chuyển", "Đóng");
                }
                else if (string.IsNullOrEmpty(NoiDungChuyen))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa nhập nội dung", "Đóng");
                }
                else
                {
                    var chuyen = await _connectAPI.ChuyenCongAn(viphamid, _appSetting.UserName, _appSetting.FullName, _appSetting.DonViID.ToString(), _chuyenqd, PhuongItem.PhuongID.ToString(), NoiDungChuyen);
                    if (chuyen?.Count > 0)
                    {
                        List<string> tokens = new List<string>();
                        // One token is taken per returned row, and the notification body comes
                        // from the first row's NoiDung.
                        tokens.AddRange(chuyen.Select(x => x.Token));
                        await _connectAPI.PushNotifiAsync(tokens, "Có phản ánh được chuyển đến đơn vị", chuyen[0].NoiDung, viphamid.ToString(), "PACA");
                        _common.HideLoading();
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                        if (_isChiTiet)
                        {
                            await NavigationService.NavigateAsync("../../");
                        }
                       await NavigationService.GoBackAsync(useModalNavigation: false);
                    }
                    else
                    {
                        _common.HideLoading();
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin không thành công", "Đóng");
                    }
                }
                // This also hides the loader after a validation alert. On the success and failure
                // paths it has already been hidden once.
                _common.HideLoading();
            }
            catch (Exception ex)
            {
                // Errors are reported to App Center and break into an attached debugger. The user
                // sees no alert.
                _common.HideLoading();
                Crashes.TrackError(ex);
                Debugger.Break();
            }

        }
    }
}
