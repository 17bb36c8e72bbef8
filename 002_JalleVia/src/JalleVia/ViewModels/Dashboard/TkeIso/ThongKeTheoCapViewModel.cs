/*
 * Shows ISO dossier totals per unit for one level. On the first navigation it stores the level
 * from "cap". InitHub then fetches one row per unit, sums the in-time and overdue counts into two
 * totals and sorts the rows by overdue count. Tapping a row opens ThongKeIso_LinhVucViewModel with
 * the row's unit id under "phongBanId" and the level under "cap". Tapping a row's in-time or
 * overdue count opens the same page, but only when that count is above zero. CapNhatCommand
 * reloads the data with a loading overlay and a toast.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.HttpConnect;
using JalleVia.Models.ThongKeHSDaXuLy;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.TkeIso
{
    class ThongKeTheoCapViewModel : ViewModelBase
    {
        IAppSettings _appSetting;
        ICommon _common;
        ConnectServices _connectAPI;

        string keyCap;

        #region Danh Sách Thống Kê Iso
        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        private long _quaHanTong;
        public long QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }
        private long _conHanTong;
        public long ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }

        private List<ThongKeIsoTong> _listHoSo;


        public List<ThongKeIsoTong> ListHoSo
        {
            get { return _listHoSo; }
            set { SetProperty(ref _listHoSo, value); }
        }

        #endregion
        public ThongKeTheoCapViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
            : base(navigationService)
        {
            // The page starts as loading with no data and stays that way if the navigation carries
            // no "cap".
            IsLoadingInit = true;
            IsHaveData = false;
            _appSetting = appSettings;
            _common = common;
            _connectAPI = new ConnectServices();
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Initial)
            {
                // Nothing is loaded without "cap".
                if (parameters.ContainsKey("cap"))
                {
                    keyCap = parameters["cap"].ToString();
                    InitHub();
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #region Command Item
        /// <summary>
        /// Opens the next page for the tapped unit whatever its counts are. The two commands below
        /// pass the same parameters but navigate only when the tapped count is above zero.
        /// </summary>
        public Command GoDanhSach
        {
            get
            {
                return new Command<ThongKeIsoTong>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("phongBanId", obj.donViId);
                    parameters.Add("cap", keyCap);
                    await NavigationService.NavigateToAsync<ThongKeIso_LinhVucViewModel>(parameters);
                    IsBusy = false;
                });
            }
        }

        public Command GoDanhSach_CH
        {
            get
            {
                return new Command<ThongKeIsoTong>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    // A null row or a count of 0 makes this condition false, so only IsBusy
                    // toggles.
                    if (obj?.conHan > 0)
                    {
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("phongBanId", obj.donViId);
                        parameters.Add("cap", keyCap);
                        await NavigationService.NavigateToAsync<ThongKeIso_LinhVucViewModel>(parameters);
                    }
                    IsBusy = false;
                });
            }
        }

        public Command GoDanhSach_QH
        {
            get
            {
                return new Command<ThongKeIsoTong>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    // Same gate as above, applied to the overdue count.
                    if (obj?.quaHan > 0)
                    {
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("phongBanId", obj.donViId);
                        parameters.Add("cap", keyCap);
                        await NavigationService.NavigateToAsync<ThongKeIso_LinhVucViewModel>(parameters);
                    }
                    IsBusy = false;
                });
            }
        }
        #endregion
        #region CapNhat
        public Command CapNhatCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    _common.ShowLoading("Đang xử lý");
                    // InitHub runs unawaited, so IsBusy is cleared right away. Passing 1 makes
                    // InitHub itself hide the overlay and toast the outcome.
                    InitHub(1);
                    IsBusy = false;
                });
            }
        }
        #endregion
        /// <summary>
        /// A check of 1 marks a manual refresh, which gets a success or failure toast. The default
        /// 0 loads silently.
        /// </summary>
        async void InitHub(int check = 0)
        {
            try
            {
                var Listfeild = await _connectAPI.ThongKeIsotheocaptiepnhan(keyCap);
                long tongconHan = 0;
                long tongQuaHan = 0;
                // Long sums over all units. For example, overdue counts 4, 0 and 9 give QuaHanTong
                // 13.
                foreach (var item in Listfeild)
                {
                    tongconHan += item.conHan;
                    tongQuaHan += item.quaHan;
                }

                // Units with the most overdue dossiers come first, and equal overdue counts put
                // the smaller in-time count first. For example, units (quaHan 0, conHan 8), (5, 2)
                // and (5, 1) are shown as (5, 1), (5, 2), (0, 8).
                ListHoSo = Listfeild.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                QuaHanTong = tongQuaHan;
                ConHanTong = tongconHan;
                IsHaveData = true;
                // Uses the invariant culture, so the 24-hour time and day/month/year order come
                // out the same whatever the device's locale.
                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                IsLoadingInit = false;

                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3, "", "");
                }
            }
            catch
            (Exception ex)
            {
                // On failure the earlier list and totals are kept, and only the spinner is turned
                // off.
                IsLoadingInit = false;
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Không thể đồng bộ dữ liệu.", 3000, 3, "", "");
                }
            }

        }


    }
}
