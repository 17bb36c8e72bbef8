/*
 * Shows per-department counts fetched straight from the server, with no local cache. The fetch
 * runs on each forward navigation and on CapNhatCommand. InitData sums two counters into QHTong
 * and CHTong, sorts the rows and stamps the time. All of this happens only when the server returns
 * at least one row. Tapping a row with a non-zero count opens KhieuNaiToCao_ListViewModel with a
 * numeric key and the row's phongBanId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using NugetNavigation;
using Xamarin.Forms;
using JalleVia.Commons;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.SettingModule;

namespace JalleVia.ViewModels.Dashboard.KhieuNaiToCao
{
    class KhieuNaiToCao_MainViewModel : ViewModelBase
    {
        private ISettingSQLite _settingSQLite;
        private ICommon _common;
        public KhieuNaiToCao_MainViewModel(INavigationService navigationService, ISettingSQLite _settingSQLite, ICommon _common) : base(navigationService)
        {
            // Loading stays on until the first InitData ends, whether it succeeds or fails.
            IsLoadingInit = true;
            this._settingSQLite = _settingSQLite;
            this._common = _common;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                // The returned Task is discarded here, and InitData catches its own exceptions.
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Property Binding
        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }
        private int _QHTong;
        public int QHTong
        {
            get { return _QHTong; }
            set { SetProperty(ref _QHTong, value); }
        }
        private int _CHTong;
        public int CHTong
        {
            get { return _CHTong; }
            set { SetProperty(ref _CHTong, value); }
        }
        private List<TK_KNTC_Tong> _TK_KNTC_Tong;
        public List<TK_KNTC_Tong> TK_KNTC_Tong
        {
            get { return _TK_KNTC_Tong; }
            set { SetProperty(ref _TK_KNTC_Tong, value); }
        }
        #endregion

        #region click button
        public ICommand GoDanhSach_CH => new Command<TK_KNTC_Tong>(async (TK_KNTC_Tong obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            // Opens the list only when chuaXuLyDungHan is above 0, passing key "3" and the row's
            // phongBanId.
            if (obj?.chuaXuLyDungHan > 0)
            {
                var _a = new NavigationParameters();
                _a.Add("key", "3");
                _a.Add("phongBanId", obj.phongBanId);
                await NavigationService.NavigateToAsync(typeof(KhieuNaiToCao_ListViewModel), _a);
            }
            IsBusy = false;
        });

        public ICommand GoDanhSach_QH => new Command<TK_KNTC_Tong>(async (TK_KNTC_Tong obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            // Opens the list only when chuaXuLyTreHan is above 0, passing key "4" and the row's
            // phongBanId.
            if (obj?.chuaXuLyTreHan > 0)
            {
                var _a = new NavigationParameters();
                _a.Add("key", "4");
                _a.Add("phongBanId", obj.phongBanId);
                await NavigationService.NavigateToAsync(typeof(KhieuNaiToCao_ListViewModel), _a);
            }
            IsBusy = false;
        });

        public ICommand CapNhatCommand => new Command(async () =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            // Awaiting keeps IsBusy set for the whole refresh, so row taps are ignored until it
            // ends.
            await InitData();
            _common.HideLoading();
            IsBusy = false;
        });
        #endregion

        #region Function
        /// <summary>
        /// Returns a Task so CapNhatCommand can await it, while the forward-navigation call runs it
        /// without waiting.
        /// </summary>
        private async Task InitData()
        {
            try
            {
                var result = await App._connectAPI.ThongKeKhieuNaiToCao_DonVi();
                // An empty or null result leaves the previous figures and date untouched; the
                // loading state ends either way.
                if (result?.Count > 0)
                {
                    int qh = 0; int ch = 0;
                    foreach (var item in result)
                    {
                        // ch sums chuaXuLyDungHan and qh sums chuaXuLyTreHan across all returned
                        // rows.
                        ch += item.chuaXuLyDungHan;
                        qh += item.chuaXuLyTreHan;
                    }
                    // Rows with the most chuaXuLyTreHan come first, and ties are ordered by
                    // chuaXuLyDungHan ascending. For example (1, 4), (3, 0) and (1, 2) become (3,
                    // 0), (1, 2), (1, 4).
                    TK_KNTC_Tong = result.OrderByDescending(x => x.chuaXuLyTreHan).ThenBy(x => x.chuaXuLyDungHan).ToList();
                    QHTong = qh;
                    CHTong = ch;
                    IsHaveData = true;
                    // The stamp is kept only in this instance, not in App._appSetting, so a new
                    // page shows none until its first non-empty load.
                    var dayNow = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                    NgayCapNhat = dayNow;
                }
                IsLoadingInit = false;
                _common.HideLoading();
            }
            catch (Exception ex)
            {
                // An exception leaves IsHaveData and the earlier rows as they were.
                IsLoadingInit = false;
                _common.HideLoading();
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion
    }
}
