/*
 * Loads per-user task-assignment statistics from a remote API for a dashboard page and exposes the
 * rows, sorted, together with overdue and in-time totals. A new navigation reads the user ID and
 * status from its parameters and starts InitData, which fetches the rows, sorts them, sums both
 * counts and stamps the update time. Two row commands open GiaoViecListViewModel filtered to that
 * row's overdue ("qh") or in-time ("ch") tasks, and a refresh command reruns InitData. All three
 * commands return early while IsBusy is set.
 */
using NugetNavigation;
using Plugin.Settings;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.GiaoViec;
using JalleVia.Models.SQLite.SettingModule;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    class GiaoViec_TheoUserViewModel : ViewModelBase
    {
        #region
        ISettingSQLite _settingSQLite;
        /// <summary>
        /// These defaults are sent to the API unchanged when the navigation parameters carry no
        /// "userID".
        /// </summary>
        private string userIDTK = "0";
        private string tinhTrang = "";
        IGiaoViecSQL giaoViecSQL;
        /// <summary>
        /// Sum of QuaHan over every returned row; 0 when nothing is returned.
        /// </summary>
        private int _quaHanTong;

        public int QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }


        /// <summary>
        /// Sum of ConHan over every returned row; 0 when nothing is returned.
        /// </summary>
        private int _conHanTong;

        public int ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }

        private List<App_ThongKe_CTNV_Tong_Result> _tKGiaoViec;

        public List<App_ThongKe_CTNV_Tong_Result> TKGiaoViec
        {
            get { return _tKGiaoViec; }
            set { SetProperty(ref _tKGiaoViec, value); }

        }

        private string _ngayCapNhat;

        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }

        }
        #endregion

        #region Constructor
        public GiaoViec_TheoUserViewModel(
            INavigationService navigationService, IGiaoViecSQL giaoViecSQL,
            ISettingSQLite settingSQLite)
           : base(navigationService)
        {
            this.giaoViecSQL = giaoViecSQL;
            this._settingSQLite = settingSQLite;
        }
        #endregion

        #region Navigation
        /// <summary>
        /// Loading happens only for NavigationType.New, so other navigation types keep the current
        /// data. "tinhTrang" is read only when "userID" is present.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if(navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("userID"))
                {
                    userIDTK = parameters["userID"].ToString();
                    tinhTrang = parameters["tinhTrang"].ToString();
                }
                // InitData is async void and not awaited, so navigation completes while the data
                // is still loading.
                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region Command

        /// <summary>
        /// A new Command is built on each get, and the tapped row arrives as the command parameter.
        /// Rows with no in-time tasks (ConHan 0) do not navigate.
        /// </summary>
        public Command GoDanhSach_CH
        {
            get
            {
                return new Command<App_ThongKe_CTNV_Tong_Result>(async (obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    if (obj != null && obj.ConHan > 0)
                    {
                        var param = new NavigationParameters();

                        param.Add("LoaiTK", "ch");
                        param.Add("userID", obj.ID);
                        param.Add("isDonVi", obj.IsDonVi);
                        param.Add("nguoiGiaoID", obj.NguoiGiaoID);

                        await NavigationService.NavigateToAsync(typeof(GiaoViecListViewModel), param);
                    }

                    // IsBusy is cleared only after the navigation has been awaited, which blocks
                    // repeated taps meanwhile.
                    IsBusy = false;
                });
            }

        }

        /// <summary>
        /// Same as GoDanhSach_CH, but it filters on QuaHan and passes "qh" as LoaiTK.
        /// </summary>
        public Command GoDanhSach_QH
        {
            get
            {
                return new Command<App_ThongKe_CTNV_Tong_Result>(async (obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    if (obj != null && obj.QuaHan > 0)
                    {
                        var param = new NavigationParameters();

                        param.Add("LoaiTK", "qh");
                        param.Add("userID", obj.ID);
                        param.Add("isDonVi", obj.IsDonVi);
                        param.Add("nguoiGiaoID", obj.NguoiGiaoID);
                        await NavigationService.NavigateToAsync(typeof(GiaoViecListViewModel), param);
                    }
                    IsBusy = false;
                });
            }

        }
        public ICommand CapNhatCommand => new Command(() =>
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            // InitData hides this loading overlay on both its success and failure paths.
            App._common.ShowLoading("Đang xử lý");

            InitData();

            // InitData returns at its first await, so IsBusy is cleared before the fetch finishes.
            IsBusy = false;
        });

        #endregion


        #region Method
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;

                IsHaveData = false;

                int qh = 0, ch = 0;

                var data = await App._connectAPI.ThongKe_PCGiaoViec_TheoUser(userIDTK, App._appSetting.DonViID.ToString(), tinhTrang);

                // Null or empty data leaves TKGiaoViec holding its previous list and only clears
                // IsHaveData.
                if (data?.Count > 0)
                {
                    // Rows with the most overdue tasks come first, and ties are ordered by fewer
                    // in-time tasks. For example, (QuaHan 2, ConHan 5), (2, 1), (0, 3) becomes (2,
                    // 1), (2, 5), (0, 3). The totals are summed from the unsorted data, which
                    // gives the same result.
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

                QuaHanTong = qh;
                ConHanTong = ch;
                // This stored value is replaced a few lines later, so the final value shown is the
                // current local time.
                NgayCapNhat = App._appSetting.NgayCapNhat_ChiDao;
                IsLoadingInit = false;
                App._common.HideLoading();

                string ngayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);

                NgayCapNhat = ngayCapNhat;
            }
            catch (Exception)
            {
                // On failure the list and both totals keep their previous values, and only the
                // loading and data flags are reset.
                IsHaveData = false;

                IsLoadingInit = false;
                App._common.HideLoading();
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion
    }
}
