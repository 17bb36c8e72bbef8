/*
 * Shows per-user totals of tasks still in time and overdue, loading them first from a local SQLite
 * cache and then from the server. On a new navigation, InitData loads the cached rows, sums them
 * into ConHanTong and QuaHanTong, shows the stored update time and starts ChiDaoOnService.
 * ChiDaoOnService fetches the live figures, replaces the cache and totals, writes the summary to
 * settings and stamps a new update time. CapNhatCommand runs the same refresh with check 1, which
 * adds the sync toast. Tapping a row's count opens the per-user list filtered as "ch" or "qh".
 */
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.GiaoViec;
using JalleVia.Models.SQLite.SettingModule;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    class GiaoViec_MainViewModel : ViewModelBase
    {
        ISettingSQLite _settingSQLite;
        IGiaoViecSQL giaoViecSQL;

        public GiaoViec_MainViewModel(INavigationService navigationService, IGiaoViecSQL giaoViecSQL, ISettingSQLite settingSQLite) : base(navigationService)
        {
            this.giaoViecSQL = giaoViecSQL;
            _settingSQLite = settingSQLite;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        private int _quaHanTong;
        public int QuaHanTong
        {
            get => _quaHanTong;
            set => SetProperty(ref _quaHanTong, value);
        }

        private int _conHanTong;
        public int ConHanTong
        {
            get => _conHanTong;
            set => SetProperty(ref _conHanTong, value);
        }

        private List<App_ThongKe_CTNV_Tong_Result> _tKGiaoViec;
        public List<App_ThongKe_CTNV_Tong_Result> TKGiaoViec
        {
            get => _tKGiaoViec;
            set => SetProperty(ref _tKGiaoViec, value);
        }

        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }

        #region command
        public ICommand GoDanhSach_CH
        {
            get => new Command<App_ThongKe_CTNV_Tong_Result>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // Opens the list only when the row has in-time tasks; a null row makes the
                // comparison false.
                if (obj?.ConHan > 0)
                {
                    NavigationParameters param = new NavigationParameters();
                    param.Add("tinhTrang", "ch");
                    param.Add("userID", obj.userID);
                    await NavigationService.NavigateToAsync(typeof(GiaoViec_TheoUserViewModel), param);
                }
                IsBusy = false;
            });
        }

        public ICommand GoDanhSach_QH
        {
            get => new Command<App_ThongKe_CTNV_Tong_Result>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // Opens the overdue list only when the row has a positive overdue count.
                if (obj?.QuaHan > 0)
                {
                    NavigationParameters param = new NavigationParameters();
                    param.Add("tinhTrang", "qh");
                    param.Add("userID", obj.userID);
                    await NavigationService.NavigateToAsync(typeof(GiaoViec_TheoUserViewModel), param);
                }
                IsBusy = false;
            });
        }

        public ICommand CapNhatCommand
        {
            // IsBusy is cleared by ChiDaoOnService when it finishes, because that method is async
            // void and cannot be awaited here.
            get => new Command(() =>
            {
                if (IsBusy) return;
                IsBusy = true;
                App._common.ShowLoading("Đang xử lý");
                ChiDaoOnService(1);
            });
        }
        #endregion

        /// <summary>
        /// InitData
        /// </summary>
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;
                int qh = 0;
                int ch = 0;

                var items = await giaoViecSQL.GetListData();
                if (items != null && items.Count > 0)
                {
                    // Sorts overdue descending, then in-time ascending: rows (QH 2, CH 5), (QH 2,
                    // CH 1) and (QH 0, CH 9) become (2,1), (2,5), (0,9).
                    TKGiaoViec = items.OrderByDescending(x => x.QuaHan).ThenBy(x => x.ConHan).ToList();
                    foreach (var item in items)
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
                // Time of the last successful server refresh, kept in app settings so cached
                // figures show their age.
                NgayCapNhat = App._appSetting.NgayCapNhat_ChiDao;

                IsLoadingInit = false;
                // Called without awaiting, so the cached figures are already visible while the
                // server request runs.
                ChiDaoOnService();
            }
            catch (Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        /// <summary>
        /// API
        /// </summary>
        /// <param name="check"></param>
        private async void ChiDaoOnService(int check = 0)
        {
            // Without a connection the cached figures stay on screen and only a toast is shown;
            // the loading overlay from CapNhatCommand is hidden on this path too.
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                App._common.HideLoading();
                if (check == 1)
                    IsBusy = false;
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return;
            }

            // Also set on the InitData path, where CapNhatCommand did not set it, and cleared at
            // the end or on error.
            IsBusy = true;
            try
            {
                // Only an empty list shows the spinner; a null list, as after an empty cache on
                // first open, makes the comparison false. An empty list comes from an earlier
                // refresh that got no data.
                if (TKGiaoViec?.Count == 0)
                {
                    IsLoadingInit = true;
                    IsHaveData = false;
                }

                var lstGiaoViec = await App._connectAPI.ThongKe_PCGiaoViec_TheoLD(App._appSetting.UserID.ToString(),
                                                                               App._appSetting.DonViID.ToString());
                if (lstGiaoViec != null)
                {
                    int qh = 0;
                    int ch = 0;

                    foreach (var item in lstGiaoViec)
                    {
                        ch += item.ConHan;
                        qh += item.QuaHan;
                    }

                    TKGiaoViec = lstGiaoViec.OrderByDescending(x => x.QuaHan).ThenBy(x => x.ConHan).ToList();
                    QuaHanTong = qh;
                    ConHanTong = ch;
                    IsHaveData = true;

                    // Replaces the cache off the UI thread by deleting then inserting, and is
                    // awaited so the summary update below follows it.
                    await System.Threading.Tasks.Task.Run(async () =>
                    {
                        await giaoViecSQL.DeleteData();
                        await giaoViecSQL.InsertData(lstGiaoViec);
                    });

                    // The grand total is overdue plus in time, for example 3 + 7 = 10, stored with
                    // the "PCGV" module code.
                    int tongso = qh + ch;
                    await _settingSQLite.UpdateTong(App._appSetting.UserName, "PCGV", "Theo dõi giao việc", qh, tongso, ch);
                }
                else
                {
                    // A null response clears both the cache and the list, so the next open shows
                    // the empty state.
                    await giaoViecSQL.DeleteData();
                    TKGiaoViec = new List<App_ThongKe_CTNV_Tong_Result>(); ;
                    IsHaveData = false;
                }

                // Uses a fixed "HH:mm dd/MM/yyyy" form with InvariantCulture, so the stored text
                // does not depend on device culture.
                var date = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                App._appSetting.NgayCapNhat_ChiDao = date;
                NgayCapNhat = date;

                IsLoadingInit = false;
                App._common.HideLoading();
                // Only the manual refresh shows the sync toast.
                if (check == 1)
                {
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.", 3000, 3, "", "");
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                // Clears the busy and loading flags so later refreshes can run; figures already on
                // screen stay.
                IsBusy = false;
                IsLoadingInit = false;
                App._common.HideLoading();
                Debugger.Break();
            }
        }
    }
}
