/*
 * Shows a summary of overdue (quaHan) and in-time (conHan) task counts per unit, with overall
 * totals. On the first navigation, rows cached in chiDao_DonViSQL are shown and totalled, and then
 * ChiDaoOnService is started to fetch fresh counts from the API. A fresh response replaces the
 * displayed list, the totals, the SQLite cache and the stored counts, and records the sync time.
 * CapNhatCommand runs the same refresh by hand. Tapping a non-zero count opens the list screen for
 * that unit and code.
 */
using JalleVia.Commons;
using JalleVia.Models.Main;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JalleVia.Models.SQLite.SettingModule;
using JalleVia.Models.SQLite.ThongKe;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.ChiDao
{
    class ChiDao_MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Unlike the other two screens, this instance is created here and not received through the
        /// constructor.
        /// </summary>
        ICommon _common = new Common();
        ISettingSQLite _settingSQLite;
        IChiDaoSQL chiDao_DonViSQL;
        int _quaHanTong;
        int _conHanTong;
        List<TKCD_Main> _tkChiDao_DonVi;
        string _ngayCapNhat;
        public ChiDao_MainViewModel(INavigationService navigationService, IChiDaoSQL _DonViSQL, ISettingSQLite settingSQLite) : base(navigationService)
        {
            this.chiDao_DonViSQL = _DonViSQL;
            this._settingSQLite = settingSQLite;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Initialize)
            {
                this.InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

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
        public List<TKCD_Main> TKChiDao_DonVi
        {
            get => _tkChiDao_DonVi;
            set => SetProperty(ref _tkChiDao_DonVi, value);
        }
        string _linhVucTN = "1";
        public string LinhVucTN
        {
            get => _linhVucTN;
            set => SetProperty(ref _linhVucTN, value);
        }
        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }

        /// <summary>
        /// Navigates only when the tapped row has conHan above 0; a null row compares as false. The
        /// list screen unboxes "phongBanID" as a long.
        /// </summary>
        public ICommand GoDanhSach_CH
        {
            get => new Command<TKCD_Main>(async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (obj?.conHan > 0)
                {
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("type", obj.conHanCode);
                    navigationParameters.Add("phongBanID", obj.donViId);
                    await NavigationService.NavigateToAsync<ChiDao_ListViewModel>(navigationParameters);
                }
                IsBusy = false;
            });
        }
        /// <summary>
        /// Same as GoDanhSach_CH, but for the overdue count and its quaHanCode.
        /// </summary>
        public ICommand GoDanhSach_QH
        {
            get => new Command<TKCD_Main>(async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (obj?.quaHan > 0)
                {
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("type", obj.quaHanCode);
                    navigationParameters.Add("phongBanID", obj.donViId);
                    await NavigationService.NavigateToAsync<ChiDao_ListViewModel>(navigationParameters);
                }
                IsBusy = false;
            });
        }
        public ICommand CapNhatCommand
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                _common.ShowLoading("Đang xử lý");
                // Not awaited; IsBusy is cleared and the loading overlay is hidden by
                // ChiDaoOnService on every path.
                ChiDaoOnService(1);
            });
        }

        /// <summary>
        /// Shows cached data at once, then refreshes in the background. Rows are sorted by quaHan
        /// descending and then conHan ascending: (2,5), (0,9), (2,1) become (2,1), (2,5), (0,9).
        /// The totals are summed from the unsorted list, which gives the same sums.
        /// </summary>
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;
                int qh = 0;
                int ch = 0;
                List<TKCD_Main> data = await chiDao_DonViSQL.GetListData();
                if (data != null && data.Count > 0)
                {
                    TKChiDao_DonVi = data?.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                    foreach (var item in data)
                    {
                        ch += item.conHan;
                        qh += item.quaHan;
                    }
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                QuaHanTong = qh;
                ConHanTong = ch;
                // Shows the last sync time saved in settings until the refresh writes a new one.
                NgayCapNhat = App._appSetting.NgayCapNhat_ChiDao;
                IsLoadingInit = false;
                // Called with check 0 and not awaited, so a background refresh shows no success
                // toast.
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
        /// A check of 1 marks a manual refresh from CapNhatCommand. When offline, only a manual
        /// call clears IsBusy, because only that path set it.
        /// </summary>
        private async void ChiDaoOnService(int check = 0)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                _common.HideLoading();
                if (check == 1)
                    IsBusy = false;
                _common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return;
            }

            // Set here as well, so other commands stay blocked while the refresh started by
            // InitData is running.
            IsBusy = true;
            try
            {
                // A null list does not count as empty; only an empty list, such as the one left by
                // a null response, puts the view back into the loading state.
                if (TKChiDao_DonVi?.Count == 0)
                {
                    IsLoadingInit = true;
                    IsHaveData = false;
                }

                var data = await App._connectAPI.ChiDaoMain();

                if (data != null)
                {
                    int qh = 0;
                    int ch = 0;
                    foreach (var item in data)
                    {
                        ch += item.conHan;
                        qh += item.quaHan;
                    }
                    TKChiDao_DonVi = data?.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                    QuaHanTong = qh;
                    ConHanTong = ch;
                    IsHaveData = true;
                    // The cache is cleared and then refilled from the same response, so it holds
                    // only the latest rows.
                    await Task.Run(async () =>
                    {
                        await chiDao_DonViSQL.DeleteData();
                        await chiDao_DonViSQL.InsertData(data);
                    });
                    // For example qh 3 and ch 7 send 3 overdue, 10 total and 7 in-time under the
                    // key "TDCD".
                    var tongViecChiDao = qh + ch;
                    await _settingSQLite.UpdateTong(App._appSetting.UserName, "TDCD", "Theo dõi chỉ đạo", qh, tongViecChiDao, ch);
                }
                else
                {
                    // A null response also clears the cache, so the next start shows no stale
                    // rows.
                    await chiDao_DonViSQL.DeleteData();
                    TKChiDao_DonVi = new List<TKCD_Main>();
                    IsHaveData = false;
                }

                // The invariant culture keeps the stored text the same on any device locale;
                // InitData later shows it as is.
                var now = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);

                App._appSetting.NgayCapNhat_ChiDao = now;
                NgayCapNhat = now;
                IsLoadingInit = false;
                _common.HideLoading();
                // Only a manual refresh confirms the sync with a toast.
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000);
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                IsLoadingInit = false;
                _common.HideLoading();
                Debugger.Break();
            }
        }
    }
}
