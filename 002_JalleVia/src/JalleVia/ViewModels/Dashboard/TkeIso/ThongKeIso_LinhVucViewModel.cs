/*
 * Loads ISO statistics for one department and level from the API, totals the overdue and in-time
 * counts, and lets the user open a list for a single row. OnNavigationAsync stores the level and
 * department ids from the navigation parameters and starts InitHub silently. CapNhatCommand runs
 * InitHub again with the loading overlay and a result toast. The three GoDanhSach commands send
 * the same department, level and linhVucId to ThongKeIso_LoaiHoSoViewModel, and all of them share
 * the IsBusy guard.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.HttpConnect;
using JalleVia.Models;
using JalleVia.Models.ThongKeHSDaXuLy;
using JalleVia.Services;
using System;
using System.Threading.Tasks;
using NugetNavigation;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;

namespace JalleVia.ViewModels.Dashboard.TkeIso
{
    /// <summary>
    /// keyCap and phongBanID come from navigation and feed both the API call and every drill-down
    /// parameter set.
    /// </summary>
    class ThongKeIso_LinhVucViewModel : ViewModelBase
    {
        #region Setting
        IAppSettings _appSetting;
        ICommon _common;
        ConnectServices _connectAPI;
        #endregion
        #region Parameter
        /// <summary>
        /// These stay null unless the "cap" key was present on the first navigation.
        /// </summary>
        string keyCap;
        string phongBanID;
        #endregion
        #region Properties

        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }

        private long _quaHanTong;
        public long QuaHanTong
        {
            get => _quaHanTong;
            set => SetProperty(ref _quaHanTong, value);
        }

        private long _conHanTong;
        public long ConHanTong
        {
            get => _conHanTong;
            set => SetProperty(ref _conHanTong, value);
        }
        private List<ThongKeIsoTong> _listHoSo;
        public List<ThongKeIsoTong> ListHoSo
        {
            get => _listHoSo;
            set => SetProperty(ref _listHoSo, value);
        }
        #endregion
        #region Constructor
        public ThongKeIso_LinhVucViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService)
        {
            // The page starts in its loading state with no data, and InitHub clears IsLoadingInit
            // whether the load succeeds or fails.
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
                // Only "cap" is checked, and "phongBanId" is then read without a check, so a
                // caller that sends cap is expected to send phongBanId too.
                if (parameters.ContainsKey("cap"))
                {
                    keyCap = parameters["cap"].ToString();
                    phongBanID = parameters["phongBanId"].ToString();
                    // InitHub is not awaited, so this method returns while the load is still
                    // running.
                    InitHub(0);
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion
        #region Go to
        public Command GoDanhSach
        {
            // Unlike the _CH and _QH variants, this command navigates for any row whatever its
            // counts.
            get => new Command<ThongKeIsoTong>(async (obj) =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("donViID", phongBanID);
                parameters.Add("cap", keyCap);
                parameters.Add("linhVuc", obj.linhVucId);
                await NavigationService.NavigateToAsync(typeof(ThongKeIso_LoaiHoSoViewModel), parameters);
                IsBusy = false;
            });
        }

        public Command GoDanhSach_CH
        {
            get => new Command<ThongKeIsoTong>(async (obj) =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                // A null obj lifts the comparison to null, which counts as false, so a null row or
                // a row with zero conHan only toggles IsBusy.
                if (obj?.conHan > 0)
                {
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("donViID", phongBanID);
                    parameters.Add("cap", keyCap);
                    // The target page gets the same three parameters whether the in-time or the
                    // overdue cell was tapped.
                    parameters.Add("linhVuc", obj.linhVucId);
                    await NavigationService.NavigateToAsync(typeof(ThongKeIso_LoaiHoSoViewModel), parameters);
                }
                IsBusy = false;
            });
        }

        public Command GoDanhSach_QH
        {
            get => new Command<ThongKeIsoTong>(async (obj) =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                if (obj?.quaHan > 0)
                {
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("donViID", phongBanID);
                    parameters.Add("cap", keyCap);
                    parameters.Add("linhVuc", obj.linhVucId);
                    await NavigationService.NavigateToAsync(typeof(ThongKeIso_LoaiHoSoViewModel), parameters);
                }
                IsBusy = false;
            });
        }
        #endregion
        #region Function
        /// <summary>
        /// InitHub is async void and not awaited, so IsBusy is cleared before the reload ends.
        /// </summary>
        public Command CapNhatCommand => new Command(() =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            InitHub(1);
            IsBusy = false;
        });
        #endregion
        private async void InitHub(int check = 0)
        {
            try
            {
                List<ThongKeIsoTong> data = await _connectAPI.ThongKeIsotheocap_linhvuc(phongBanID, keyCap);

                // The totals are taken before sorting. For example, rows (quaHan 2, conHan 5) and
                // (0, 3) give QuaHanTong 2 and ConHanTong 8.
                long quahan = 0, conhan = 0;
                foreach (ThongKeIsoTong value in data)
                {
                    conhan += value.conHan;
                    quahan += value.quaHan;
                }

                // Rows are ordered with the most overdue first, and ties put the smaller conHan
                // first. For example, (2,5), (2,1), (0,3) becomes (2,1), (2,5), (0,3).
                ListHoSo = data.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                QuaHanTong = quahan;
                ConHanTong = conhan;
                IsHaveData = true;
                // The timestamp is the device's local time when the fetch finished.
                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy");
                IsLoadingInit = false;

                // Only a manual refresh (check 1) hides the overlay and shows a toast, and the
                // initial load stays silent.
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3, "", "");
                }
            }
            catch (Exception)
            {
                // On failure the previous list, totals and IsHaveData are kept, and only the
                // loading flag is cleared.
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
