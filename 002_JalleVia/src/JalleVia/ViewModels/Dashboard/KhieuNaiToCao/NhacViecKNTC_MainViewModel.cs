/*
 * Shows per-type counts for the logged-in user, using a cache-then-refresh flow. InitData shows
 * the rows stored in INhacViecKNTC_Sqlite with their totals and saved stamp. It then starts
 * KNTCOnService without awaiting it. KNTCOnService asks the server for App._appSetting.UserName's
 * rows, rewrites the cache and updates the list, totals and stored stamp. CapNhatCommand awaits
 * the same refresh behind the loading overlay. Row taps open KhieuNaiToCao_ListViewModel with the
 * count name as key, the row's loaiDonID and type "ApiNew".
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
using JalleVia.Models.SQLite.ThongKe;

namespace JalleVia.ViewModels.Dashboard.KhieuNaiToCao
{
    class NhacViecKNTC_MainViewModel : ViewModelBase
    {
        private ISettingSQLite _settingSQLite;
        /// <summary>
        /// Holds the last non-null server result; it is read on open and overwritten by each later
        /// non-null response.
        /// </summary>
        private INhacViecKNTC_Sqlite _sqlite;
        private ICommon _common;
        public NhacViecKNTC_MainViewModel(INavigationService navigationService, ISettingSQLite _settingSQLite, ICommon _common, INhacViecKNTC_Sqlite _sqlite) : base(navigationService)
        {
            this._sqlite = _sqlite;
            this._settingSQLite = _settingSQLite;
            this._common = _common;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                // Forward only, so going back to this page neither reloads the cache nor refreshes
                // from the server.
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
        private List<NhacViec_KNTC_Tong> _NhacViec_KNTC_Tong;
        public List<NhacViec_KNTC_Tong> NhacViec_KNTC_Tong
        {
            get { return _NhacViec_KNTC_Tong; }
            set { SetProperty(ref _NhacViec_KNTC_Tong, value); }
        }
        #endregion

        #region click button
        public ICommand GoDanhSach_CH => new Command<NhacViec_KNTC_Tong>(async (NhacViec_KNTC_Tong obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            // Opens the list only when CGQ_TrongHan is above 0, sending key "CGQ_TrongHan", the
            // row's loaiDonID as "LoaiDonID" and type "ApiNew".
            if (obj?.CGQ_TrongHan > 0)
            {
                var _a = new NavigationParameters();
                _a.Add("key", "CGQ_TrongHan");
                _a.Add("LoaiDonID", obj.loaiDonID);
                _a.Add("type", "ApiNew");
                await NavigationService.NavigateToAsync(typeof(KhieuNaiToCao_ListViewModel), _a);
            }
            IsBusy = false;
        });

        public ICommand GoDanhSach_QH => new Command<NhacViec_KNTC_Tong>(async (NhacViec_KNTC_Tong obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            // Same as GoDanhSach_CH, but gated on CGQ_TreHan and sent with key "CGQ_TreHan".
            if (obj?.CGQ_TreHan > 0)
            {
                var _a = new NavigationParameters();
                _a.Add("key", "CGQ_TreHan");
                _a.Add("LoaiDonID", obj.loaiDonID);
                _a.Add("type", "ApiNew");
                await NavigationService.NavigateToAsync(typeof(KhieuNaiToCao_ListViewModel), _a);
            }
            IsBusy = false;
        });

        public ICommand CapNhatCommand => new Command(async () =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            // KNTCOnService also hides the overlay and clears IsBusy when it ends, and these lines
            // repeat both steps afterwards.
            await KNTCOnService();
            _common.HideLoading();
            IsBusy = false;
        });
        #endregion

        #region Function
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true; IsHaveData = false;
                int qh = 0; int ch = 0;
                var data_Local = await _sqlite.GetListData();
                // Null and empty caches are treated alike; the list then keeps its earlier value,
                // which is null on the first open.
                if (data_Local?.Count > 0)
                {
                    foreach (var item in data_Local)
                    {
                        ch += item.CGQ_TrongHan;
                        qh += item.CGQ_TreHan;
                    }
                    NhacViec_KNTC_Tong = data_Local.OrderByDescending(x => x.CGQ_TreHan).ThenBy(x => x.CGQ_TrongHan).ToList();
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // Totals are assigned outside the check, so a missing cache shows 0 and 0.
                QHTong = qh;
                CHTong = ch;
                // The stamp comes from settings, so it shows the last successful refresh, even one
                // made in an earlier session.
                NgayCapNhat = App._appSetting.NgayCapNhat_KNTC;
                IsLoadingInit = false;
                // Not awaited. KNTCOnService sets IsBusy at once, so row taps are ignored until
                // the server answers, and it catches its own exceptions.
                KNTCOnService();
            }
            catch (Exception ex)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }

        private async Task KNTCOnService()
        {
            // IsBusy is set here because the call from InitData does not pass through the command
            // guard.
            IsBusy = true;
            try
            {
                var data = await App._connectAPI.ThongKeLoaiDon_TheoUserLogin(App._appSetting.UserName);
                if (data != null)
                {
                    // The cache is rewritten on the thread pool and awaited before the screen
                    // values change. If the delete or insert throws, the catch leaves the earlier
                    // list and totals in place.
                    await Task.Run(async () =>
                    {
                        await _sqlite.DeleteData();
                        await _sqlite.InsertData(data);
                    });
                    int qh = 0; int ch = 0;
                    foreach (var item in data)
                    {
                        // ch sums CGQ_TrongHan and qh sums CGQ_TreHan. The list is sorted by
                        // CGQ_TreHan descending, then CGQ_TrongHan ascending, so (0, 5) and (2, 1)
                        // become (2, 1), (0, 5).
                        ch += item.CGQ_TrongHan;
                        qh += item.CGQ_TreHan;
                    }
                    NhacViec_KNTC_Tong = data.OrderByDescending(x => x.CGQ_TreHan).ThenBy(x => x.CGQ_TrongHan).ToList();
                    QHTong = qh;
                    CHTong = ch;
                    IsHaveData = true;
                    var dayNow = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                    // The stamp is saved to App._appSetting, so the next open shows it before the
                    // server answers.
                    App._appSetting.NgayCapNhat_KNTC = dayNow;
                    NgayCapNhat = dayNow;
                }
                // On a null response the list, totals, cache and stamp stay as they were, and only
                // the overlay and IsBusy are reset.
                _common.HideLoading();
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _common.HideLoading();
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion
    }
}
