/*
 * Fetches per-violation-type statistics for the current unit on first navigation, shows them as a
 * list and sums them into four ConHan/QuaHan totals for BB and QD. Four commands open the
 * ViPham_List page with the tapped row's LoaiViPhamID, the current DonViID, an empty userName,
 * isPhanAnh false and fixed trangThai/tinhTrang codes. These keys match the ones
 * ViPham_ListViewModel.OnNavigatedTo reads. GoBackRoot returns to the root page.
 */
using System;
using System.Collections.Generic;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.VPTT;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using Xamarin.Forms;
using static JalleVia.Models.Enums.Call;

namespace JalleVia.ViewModels.ThongKe.ViPham
{
    public class ViPham_MainViewModel : ViewModelBase
    {

        #region ==========Property binding==========

        public String NgayCapNhat { get => _ngayCapNhat; set => SetProperty(ref _ngayCapNhat, value); }
        /// <summary>
        /// The four totals are sums over every row of ThongKeVPTT_LoaiViPham, filled in by
        /// GetThongKeVP_TheoLoaiVP.
        /// </summary>
        public Int64 QuaHanTong_LoaiVP_BB { get => _quaHanTong_LoaiVP_BB; set => SetProperty(ref _quaHanTong_LoaiVP_BB, value); }
        public Int64 ConHanTong_LoaiVP_BB { get => _conHanTong_LoaiVP_BB; set => SetProperty(ref _conHanTong_LoaiVP_BB, value); }
        public Int64 QuaHanTong_LoaiVP_QD { get => _quaHanTong_LoaiVP_QD; set => SetProperty(ref _quaHanTong_LoaiVP_QD, value); }
        public Int64 ConHanTong_LoaiVP_QD { get => _conHanTong_LoaiVP_QD; set => SetProperty(ref _conHanTong_LoaiVP_QD, value); }
        public List<ThongKeViPham_TheoLoai> ThongKeVPTT_LoaiViPham { get => _thongKeVPTT_LoaiViPham; set => SetProperty(ref _thongKeVPTT_LoaiViPham, value); }
        #endregion

        #region ==========Biến==========
        String _ngayCapNhat;
        Int64 _quaHanTong_LoaiVP_BB;
        Int64 _conHanTong_LoaiVP_BB;
        Int64 _quaHanTong_LoaiVP_QD;
        Int64 _conHanTong_LoaiVP_QD;
        List<ThongKeViPham_TheoLoai> _thongKeVPTT_LoaiViPham;
        #endregion

        #region ==========Methods==========

        /// <summary>
        /// Hàm khởi tạo
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="common"></param>
        /// <param name="appSettings"></param>
        public ViPham_MainViewModel(
            INavigationService navigationService,
            ICommon common,
            IAppSettings appSettings
            ) : base(navigationService, common, appSettings)
        {
            // The shimmer shows until the statistics request finishes or fails.
            IsLoadShimmer = true;
        }
        public Command GoDanhSach_LoaiVP_BB_CH
        {
            get => new Command<ThongKeViPham_TheoLoai>(async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                // The four list commands differ only in trangThai ("CH" or "QH") and tinhTrang
                // ("BB" or "QD"). Each pairs a row's type with one of the four totals' categories.
                var navigationParams = new NavigationParameters
                {
                    { "userName", "" },
                    { "trangThai", "CH" },
                    { "tinhTrang", "BB" },
                    { "loaiViPhamID", obj.LoaiViPhamID.ToString() },
                    { "donViID", _appSetting.DonViID.ToString() },
                    { "isPhanAnh",  false}
                };
                await NavigationService.NavigateAsync(new Uri("/ViPham_List", UriKind.Relative), navigationParams);
                IsBusy = false;
            });
        }
        public Command GoDanhSach_LoaiVP_BB_QH
        {
            get => new Command<ThongKeViPham_TheoLoai>(async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var navigationParams = new NavigationParameters
                {
                    { "userName", "" },
                    { "trangThai", "QH" },
                    { "tinhTrang", "BB" },
                    { "loaiViPhamID", obj.LoaiViPhamID.ToString() },
                    { "donViID", _appSetting.DonViID.ToString() },
                    { "isPhanAnh",  false}
                };
                await NavigationService.NavigateAsync(new Uri("/ViPham_List", UriKind.Relative), navigationParams);
                IsBusy = false;
            });
        }
        public Command GoDanhSach_LoaiVP_QD_CH
        {
            get => new Command<ThongKeViPham_TheoLoai>(async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var navigationParams = new NavigationParameters
                {
                    { "userName", "" },
                    { "trangThai", "CH" },
                    { "tinhTrang", "QD" },
                    { "loaiViPhamID", obj.LoaiViPhamID.ToString() },
                    { "donViID", _appSetting.DonViID.ToString() },
                    { "isPhanAnh",  false}
                };
                await NavigationService.NavigateAsync(new Uri("/ViPham_List", UriKind.Relative), navigationParams);
                IsBusy = false;
            });
        }
        public Command GoDanhSach_LoaiVP_QD_QH
        {
            get => new Command<ThongKeViPham_TheoLoai>(async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var navigationParams = new NavigationParameters
                {
                    { "userName", "" },
                    { "trangThai", "QH" },
                    { "tinhTrang", "QD" },
                    { "loaiViPhamID", obj.LoaiViPhamID.ToString() },
                    { "donViID", _appSetting.DonViID.ToString() },
                    { "isPhanAnh",  false}
                };
                await NavigationService.NavigateAsync(new Uri("/ViPham_List", UriKind.Relative), navigationParams);
                IsBusy = false;
            });
        }

        /// <summary>
        /// Go về trang chủ
        /// </summary>
        public Command GoBackRoot
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                await NavigationService.GoBackToRootAsync();
                IsBusy = false;
            });
        }
        #endregion


        /// <summary>
        /// Mở lại trang sẽ vào hàm navigating
        /// </summary>
        /// <param name="parameters"></param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only a New navigation fetches. Returning from the list page neither refetches nor
            // adds to the totals again.
            if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.New)
                GetThongKeVP_TheoLoaiVP();
        }

        async void GetThongKeVP_TheoLoaiVP()
        {
            try
            {
                // The statistics are requested by MaDonVi, converted to a string.
                var result = await _connectAPI.ThongKeViPham_LoaiVP(_appSetting.MaDonVi.ToString());
                // A null or empty result leaves the list, totals and NgayCapNhat unset, and
                // IsHaveData is not changed.
                if (result?.Count > 0)
                {
                    // NgayCapNhat is the device's local time when the data arrived, as
                    // hours:minutes day/month/year.
                    NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy");
                    ThongKeVPTT_LoaiViPham = result;
                    foreach (var item in ThongKeVPTT_LoaiViPham)
                    {
                        // Totals are added with += onto their current values, which start at 0
                        // because this runs once per New navigation. For example, rows with
                        // ConhanBB 3 and 5 give ConHanTong_LoaiVP_BB 8. Each step raises a change
                        // notification.
                        ConHanTong_LoaiVP_BB += item.ConhanBB;
                        QuaHanTong_LoaiVP_BB += item.QuaHanBB;
                        ConHanTong_LoaiVP_QD += item.ConhanQD;
                        QuaHanTong_LoaiVP_QD += item.QuaHanQD;
                    }

                    IsHaveData = true;
                }
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                // The shimmer is cleared on failure too, and the error is reported to App Center
                // Crashes.
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
