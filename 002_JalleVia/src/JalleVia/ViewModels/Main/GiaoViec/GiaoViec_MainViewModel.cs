/*
 * Shows per-person totals of assigned tasks that are still in time and overdue, first from a local
 * SQLite cache and then from the server. OnNavigatedTo calls InitData, which fills TKGiaoViec and
 * the two totals from the cache and then starts ChiDaoOnService. ChiDaoOnService fetches the
 * server list, recomputes the same figures, replaces the cache and stores the update time in app
 * settings. CapNhatCommand reruns that fetch on demand, and the two row commands open the per-user
 * screen filtered to in-time or overdue items, with IsBusy blocking re-entry.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.GiaoViec;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.GiaoViec
{
    public class GiaoViec_MainViewModel : ViewModelBase
    {
        private IGiaoViecSQL _giaoViecSQL;
        private int _quaHanTong;
        private int _conHanTong;
        private List<App_ThongKe_CTNV_Tong_Result> _tKGiaoViec;
        private string _ngayCapNhat;

        public GiaoViec_MainViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings, IGiaoViecSQL giaoViecSQL) : base(navigationService, common, appSettings)
        {
            _giaoViecSQL = giaoViecSQL;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Data loads when the screen is opened by new navigation or reached by going back.
            if (parameters.GetNavigationMode() == NavigationMode.Back || parameters.GetNavigationMode() == NavigationMode.New)
            {
                InitData();
            }
        }
        #region Bindding
        public int QuaHanTong
        {
            get => _quaHanTong;
            set => SetProperty(ref _quaHanTong, value);
        }

        public int ConHanTong
        {
            get => _conHanTong;
            set => SetProperty(ref _conHanTong, value);
        }

        public List<App_ThongKe_CTNV_Tong_Result> TKGiaoViec
        {
            get => _tKGiaoViec;
            set => SetProperty(ref _tKGiaoViec, value);
        }

        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }
        #endregion

        #region Command
        public ICommand GoDanhSach_CH
        {
            get
            {
                return new Command<App_ThongKe_CTNV_Tong_Result>(async (App_ThongKe_CTNV_Tong_Result obj) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    // A null row or a row with ConHan of zero does nothing, because obj?.ConHan >
                    // 0 is false for both.
                    if (obj?.ConHan > 0)
                    {
                        var p = new NavigationParameters();
                        p.Add("tinhTrang", "ch");
                        p.Add("userID", obj.userID);
                        await NavigationService.NavigateAsync("/GiaoViec_TheoUser", p);
                    }

                    IsBusy = false;
                });
            }
        }

        public ICommand GoDanhSach_QH
        {
            get
            {
                return new Command<App_ThongKe_CTNV_Tong_Result>(async (App_ThongKe_CTNV_Tong_Result obj) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    if (obj?.QuaHan > 0)
                    {
                        var p = new NavigationParameters();
                        p.Add("tinhTrang", "qh");
                        p.Add("userID", obj.userID);
                        // Same flow as GoDanhSach_CH but keyed on QuaHan and sending "qh"; the
                        // leading slash makes this an absolute Prism navigation, which resets the
                        // stack.
                        await NavigationService.NavigateAsync("/GiaoViec_TheoUser", p);
                    }

                    IsBusy = false;
                });
            }
        }

        public ICommand CapNhatCommand
        {
            get
            {
                // Passing 1 makes ChiDaoOnService show the sync toast when it ends; the overlay
                // shown here is hidden at its end or in its catch.
                return new Command(() =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    _common.ShowLoading("Đang xử lý");
                    ChiDaoOnService(1);
                    IsBusy = false;
                });
            }
        }
        #endregion

        #region Load Data
        /// <summary>
        /// Cache-first load: the last stored list and update time appear at once, then
        /// ChiDaoOnService(0) refreshes from the server without a toast. Example: cached rows with
        /// ConHan 3 and 4 and QuaHan 1 and 0 give ConHanTong 7 and QuaHanTong 1.
        /// </summary>
        async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;
                int qh = 0;
                int ch = 0;
                List<App_ThongKe_CTNV_Tong_Result> data = await _giaoViecSQL.GetListData();
                if (data?.Count > 0)
                {
                    // Most overdue first, ties broken by fewer in-time items: rows (QuaHan 2,
                    // ConHan 5), (2, 1), (0, 9) come out as (2, 1), (2, 5), (0, 9).
                    TKGiaoViec = data.OrderByDescending(x => x.QuaHan).ThenBy(x => x.ConHan).ToList();
                    foreach (var item in data)
                    {
                        ch += item.ConHan;
                        qh += item.QuaHan;
                    }
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // Assigned even for an empty cache, so both totals drop to zero.
                QuaHanTong = qh;
                ConHanTong = ch;
                NgayCapNhat = _appSetting.NgayCapNhat_GiaoViec;
                IsLoadingInit = false;
                // Not awaited, so InitData returns while the server request is still running.
                ChiDaoOnService(0);
            }
            catch (Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }

        async void ChiDaoOnService(int check = 0)
        {
            List<App_ThongKe_CTNV_Tong_Result> data;
            try
            {
                #region Load đơn vị
                // The spinner returns only when a list is bound and empty; with TKGiaoViec null
                // the comparison is false.
                if (TKGiaoViec?.Count == 0)
                {
                    IsLoadingInit = true;
                    IsHaveData = false;
                }
                data = await _connectAPI.ThongKe_PCGiaoViec_TheoLD(_appSetting.UserID.ToString(), _appSetting.DonViID.ToString());
                IsLoadingInit = false;
                #endregion
                if (data != null)
                {
                    int qh = 0;
                    int ch = 0;

                    foreach (var item in data)
                    {
                        ch += item.ConHan;
                        qh += item.QuaHan;
                    }

                    TKGiaoViec = data.OrderByDescending(x => x.QuaHan).ThenBy(x => x.ConHan).ToList();
                    QuaHanTong = qh;
                    ConHanTong = ch;
                    IsHaveData = true;

                    // The cache is emptied and refilled on a worker thread so the next InitData
                    // shows this response.
                    await Task.Run(async () =>
                    {
                        await _giaoViecSQL.DeleteData();
                        await _giaoViecSQL.InsertData(data);
                    });
                }
                else
                {
                    // Only a null response clears the cache and bound list; an empty non-null list
                    // goes through the branch above and leaves IsHaveData true with zero rows.
                    await _giaoViecSQL.DeleteData();
                    TKGiaoViec = new List<App_ThongKe_CTNV_Tong_Result>();
                    IsHaveData = false;
                }
                // 24-hour time then day/month/year with the invariant culture, so the text does
                // not depend on device locale; stored in settings for InitData to show next time.
                var ngaycapnhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                _appSetting.NgayCapNhat_GiaoViec = ngaycapnhat;
                NgayCapNhat = ngaycapnhat;
                _common.HideLoading();
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
            }
            catch (Exception)
            {
                // Also clears IsBusy and the overlay so a failed request does not leave the screen
                // locked or covered.
                IsBusy = false;
                IsLoadingInit = false;
                _common.HideLoading();
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion
    }
}
