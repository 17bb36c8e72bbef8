/*
 * Shows a dashboard of pending directives per unit, splitting them into overdue (chuaXuLyTreHan)
 * and still on time (chuaXuLyDungHan). InitData first shows rows cached in a local store through
 * chiDao_DonViSQL and sums the totals. It then starts ChiDaoOnService(0), which fetches fresh rows
 * from the server, replaces the list and totals, rewrites the cache, and records the refresh time
 * in app settings and NgayCapNhat. CapNhatCommand starts the same refresh with check 1, which adds
 * a confirmation toast. GoDanhSach_CH and GoDanhSach_QH open the list page for a row whose
 * matching count is above zero.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.ChiDao;

using Prism.Navigation;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using Microsoft.AppCenter.Crashes;


namespace JalleVia.ViewModels.ThongKe.ChiDao
{
    public class ChiDao_MainViewModel : ViewModelBase
    {
        /// <summary>
        /// The local cache of per-unit rows. InitData reads it, and ChiDaoOnService replaces its
        /// contents after each successful fetch.
        /// </summary>
        IChiDao_DonViSQL chiDao_DonViSQL;
        private int _quaHanTong;
        private int _conHanTong;
        private List<ThongKeChiDao_Main> _tkChiDao_DonVi;
        private string _ngayCapNhat;
        private int _userID;
        private int _donViID;
        private string _userName;
        private string _linhVucTN = "1";

        public ChiDao_MainViewModel(INavigationService navigationService,
            ICommon common,
            IAppSettings appSettings) :
            base(navigationService,
                common, appSettings)
        {
            _userID = _appSetting.UserID;
            _donViID = _appSetting.DonViID;
            chiDao_DonViSQL = new ChiDao_DonViSQL();
            IsLoadShimmer = true;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.GetNavigationMode() == NavigationMode.New)
            { 
                InitData();
            }
        }


        /// <summary>
        /// Số lượng chỉ đạo quá hạn
        /// </summary>
        public int QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }

        /// <summary>
        /// SỐ lượng chỉ đạo trong hạn.
        /// </summary>
        public int ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }

        /// <summary>
        /// Thống kê chỉ đạo theo đơn vị
        /// </summary>
        public List<ThongKeChiDao_Main> TKChiDao_DonVi
        {
            get { return _tkChiDao_DonVi; }
            set { SetProperty(ref _tkChiDao_DonVi, value); }
        }
        /// <summary>
        /// Linh vực trả nời
        /// </summary>
        public string LinhVucTN
        {
            get { return _linhVucTN; }
            set { SetProperty(ref _linhVucTN, value); }
        }

        /// <summary>
        /// Ngày cập nhật.
        /// </summary>
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        public ICommand GoDanhSach_CH
        {
            get => new Xamarin.Forms.Command<ThongKeChiDao_Main>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // Navigates only when the on-time count is positive. A null row or a zero count
                // does nothing except toggle IsBusy.
                if (obj?.chuaXuLyDungHan > 0)
                {
                    NavigationParameters parameters = new NavigationParameters();
                    // ChiDao_ListViewModel.OnNavigatedTo reads "type" and "phongBanID", and it
                    // unboxes phongBanID as a long.
                    parameters.Add("type", obj.chuaXuLyDungHanCode);
                    parameters.Add("phongBanID", obj.noiPhatHanhId);
                    await NavigationService.NavigateAsync(new Uri("/ChiDao_List", UriKind.Relative), parameters);
                }
                IsBusy = false;
            });
        }

        public ICommand GoDanhSach_QH
        {
            get => new Xamarin.Forms.Command<ThongKeChiDao_Main>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // Same rule as GoDanhSach_CH but for the overdue count; it sends
                // chuaXuLyTreHanCode as the type.
                if (obj?.chuaXuLyTreHan > 0)
                {
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("type", obj.chuaXuLyTreHanCode);
                    parameters.Add("phongBanID", obj.noiPhatHanhId);
                    await NavigationService.NavigateAsync(new Uri("/ChiDao_List", UriKind.Relative), parameters);
                }
                IsBusy = false;
            });
        }

        public ICommand CapNhatCommand => new Xamarin.Forms.Command(() =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // ChiDaoOnService hides this overlay when it succeeds and when it throws.
            _common.ShowLoading("Đang xử lý");
            // This is fire-and-forget: the async refresh clears IsBusy when it ends, so repeated
            // taps do not start overlapping refreshes.
            ChiDaoOnService(1);
        });
        async void InitData()
        {
            try
            {
                IsHaveData = false;
                int treHan = 0;
                int chuaHan = 0;
                var listdata = await chiDao_DonViSQL.GetListData();
                if (listdata!=null && listdata.Count>0)
                {
                    // Sorts by overdue count, highest first, and breaks ties by on-time count,
                    // lowest first. For example, rows (2,5), (2,1), (4,0) as (overdue, on time)
                    // end up as (4,0), (2,1), (2,5).
                    TKChiDao_DonVi = listdata.OrderByDescending(x => x.chuaXuLyTreHan).ThenBy(x => x.chuaXuLyDungHan).ToList();
                    foreach (var item in listdata)
                    {
                        // Totals are summed over every cached row. Rows (2,5) and (4,0) give 6
                        // overdue and 5 on time.
                        chuaHan += item.chuaXuLyDungHan;
                        treHan += item.chuaXuLyTreHan;
                    }
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                QuaHanTong = treHan;
                ConHanTong = chuaHan;
                // Shows the time of the last successful server refresh stored in settings, next to
                // the cached figures.
                NgayCapNhat = _appSetting.NgayCapNhat_ChiDao;
                IsLoadShimmer = false;
               // Runs without await. The server refresh starts even when the cache is empty, and
               // the shimmer is already off by then.
               ChiDaoOnService(0);
            }
            catch (Exception ex)
            {
                IsHaveData = false;
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }

        /// <summary>
        /// A check of 1 adds the "synced" toast; 0, the value InitData uses, refreshes silently.
        /// </summary>
        async void ChiDaoOnService(int check = 0)
        {
            // Set here too when InitData calls this method, so the navigation and refresh commands
            // are blocked until the fetch ends.
            IsBusy = true;
            try
            {
                 // A null list makes the lifted comparison false, so the init loader shows only
                 // when the list exists but is empty.
                 if(TKChiDao_DonVi?.Count<= 0)
                {
                    IsLoadingInit = true;
                    IsHaveData = false;
                }
                var data = await _connectAPI.ChiDaoMain();

                // Null data leaves the list, totals and cache as they were, but the refresh time
                // below is still written.
                if (data != null)
                {
                    int chuahan = 0;
                    int treHan = 0;
                    foreach (var item in data)
                    {
                        chuahan = chuahan + item.chuaXuLyDungHan;
                        treHan = treHan + item.chuaXuLyTreHan;
                    }
                    TKChiDao_DonVi = data.OrderByDescending(x => x.chuaXuLyTreHan).ThenBy(x => x.chuaXuLyDungHan).ToList();
                    QuaHanTong = treHan;
                    ConHanTong = chuahan;
                    IsHaveData = true;

                    // The cache is cleared and refilled on a worker thread and awaited, so IsBusy
                    // is cleared only after the write finishes.
                    await Task.Run(async () =>
                    {
                        await chiDao_DonViSQL.DeleteData();
                        await chiDao_DonViSQL.InsertData(data);
                    });
                }

                // The 24-hour "HH:mm dd/MM/yyyy" pattern with InvariantCulture, saved to settings
                // so the next InitData can show it with the cached data.
                string NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                _appSetting.NgayCapNhat_ChiDao = NgayCapNhat;
                this.NgayCapNhat = NgayCapNhat;
                IsLoadingInit = false;
                _common.HideLoading();
                // Only the manual refresh reaches this branch, which shows a 3000 toast after
                // hiding the overlay again.
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // On failure there is no toast, and the cached data and stored refresh time are
                // left unchanged.
                IsBusy = false;
                IsLoadingInit = false;
                _common.HideLoading();
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }
    }
}
