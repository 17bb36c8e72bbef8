/*
 * Shows per-unit reminder counts on a dashboard, split into overdue and still-in-time items, with
 * a total for each. On first navigation it shows rows cached in the local SQLite store, sorted and
 * summed. It then refreshes from the remote API, which replaces the list, the totals and the
 * cached rows, and stamps an update time into app settings. Two item commands open a list page for
 * the tapped unit using the matching code. A refresh command reruns the API fetch behind a loading
 * overlay and shows a toast when done. The shared IsBusy flag stops these commands from
 * overlapping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JalleVia.Commons;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite;
using JalleVia.Models.SQLite.SettingModule;
using JalleVia.Models.SQLite.ThongKe;
using NugetNavigation;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.ChiDao
{
    internal class NhacViecCD_MainViewModel : ViewModelBase
    {
        #region Locals
        private readonly ISettingSQLite _settingSQLite;
        /// <summary>
        /// Local cache repository; the API fetch overwrites its contents.
        /// </summary>
        private readonly INhacViecCD_SQL chiDao_DonViSQL;
        private int _quaHanTong;
        private int _conHanTong;
        private List<NhacViecCD_Main> _tkChiDao_DonVi;
        private ICommon _common = new Common();
        private string _ngayCapNhat;
        private string _linhVucTN = "1";
        #endregion

        public NhacViecCD_MainViewModel(INavigationService navigationService, INhacViecCD_SQL _DonViSQL, ISettingSQLite settingSQLite) : base(navigationService)
        {
            chiDao_DonViSQL = _DonViSQL;
            _settingSQLite = settingSQLite;
        }

        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Data loads only on a new navigation, so coming back from the list page keeps the
            // current rows. InitData is async void and not awaited, so the base navigation goes on
            // before the data is loaded.
            if (navigationType == NavigationType.New)
            {
                InitData();
            }
            await base.OnNavigationAsync(parameters, navigationType);
        }

        #region Binding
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
        public List<NhacViecCD_Main> TKChiDao_DonVi
        {
            get => _tkChiDao_DonVi;
            set => SetProperty(ref _tkChiDao_DonVi, value);
        }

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
        #endregion
        #region Command

        public ICommand GoDanhSach_CH
        {
            get
            {
                // Each read of the property builds a new Command instance.
                return new Command<NhacViecCD_Main>(async (obj) =>
               {
                   if (IsBusy) return;
                   IsBusy = true;
                   // A null item or a unit with zero in-time items only toggles IsBusy. For
                   // example, conHan 0 opens nothing.
                   if (obj?.conHan > 0)
                   {
                       NavigationParameters navigationParameters = new NavigationParameters();
                       navigationParameters.Add("type", obj.conHanCode);
                       navigationParameters.Add("phongBanID", obj.donViId);
                       navigationParameters.Add("typeApi", "ApiNew");
                       await NavigationService.NavigateToAsync(typeof(ChiDao_ListViewModel), navigationParameters);
                   }
                   IsBusy = false;
               });
            }
        }
        public ICommand GoDanhSach_QH
        {
            get
            {
                return new Command<NhacViecCD_Main>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // Same rule as the in-time command, keyed on the overdue count and code.
                    if (obj?.quaHan > 0)
                    {
                        NavigationParameters navigationParameters = new NavigationParameters();
                        navigationParameters.Add("type", obj.quaHanCode);
                        navigationParameters.Add("phongBanID", obj.donViId);
                        navigationParameters.Add("typeApi", "ApiNew");
                        await NavigationService.NavigateToAsync(typeof(ChiDao_ListViewModel), navigationParameters);
                    }
                    IsBusy = false;
                });
            }
        }

        public ICommand CapNhatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // ChiDaoOnService hides this overlay on every exit path: offline, a finished
                    // fetch, or an exception.
                    _common.ShowLoading("Đang xử lý");

                    // Passing 1 turns on the success toast at the end of the fetch.
                    await ChiDaoOnService(1);

                    IsBusy = false;
                });
            }
        }
        #endregion
        #region Method
        /// <summary>
        /// Exceptions from the cache read are caught here, since an async void method would
        /// otherwise let them escape uncaught.
        /// </summary>
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;

                int quahan = 0;
                int conhan = 0;

                var data = await chiDao_DonViSQL.GetListData();
                if (data != null && data.Count > 0)
                {
                    // Sorting puts the units with the most overdue items first and breaks ties by
                    // the fewest in-time items. For example, A(3,5), B(3,1) and C(0,9) become B,
                    // A, C.
                    TKChiDao_DonVi = data.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();

                    foreach (var item in data)
                    {
                        conhan += item.conHan;
                        quahan += item.quaHan;
                    }
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }

                // With an empty cache both totals stay 0.
                QuaHanTong = quahan;
                ConHanTong = conhan;
                NgayCapNhat = App._appSetting.NgayCapNhat_ChiDao;

                IsLoadingInit = false;

                // This call is not awaited, so the cached view is shown first. It also runs
                // outside the IsBusy guard, and its errors are handled by its own try block.
                ChiDaoOnService();
            }
            catch (Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        private async Task ChiDaoOnService(int check = 0)
        {
            // When offline, the cached list and the last update time are left unchanged.
            if (!CrossConnectivity.Current.IsConnected)
            {
                _common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                _common.HideLoading();
                return;
            }
            try
            {
                // The loading state is set only for a non-null empty list. A null list gives a
                // null Count, which is not equal to 0, so this step is skipped.
                if (TKChiDao_DonVi?.Count == 0)
                {
                    IsLoadingInit = true;
                    IsHaveData = false;
                }

                var data = await App._connectAPI.ChiDaoNhacViecMain(App._appSetting.UserName);
                // Any non-null result counts as data, even an empty one, so IsHaveData becomes
                // true.
                if (data != null)
                {
                    int quahan = 0;
                    int conhan = 0;
                    foreach (var item in data)
                    {
                        conhan += item.conHan;
                        quahan += item.quaHan;
                    }
                    TKChiDao_DonVi = data.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                    QuaHanTong = quahan;
                    ConHanTong = conhan;
                    IsHaveData = true;

                    // The cache rewrite runs on a background thread after the UI is updated.
                    // Deleting before inserting leaves only the latest rows in the cache.
                    await Task.Run(async () =>
                    {
                        await chiDao_DonViSQL.DeleteData();
                        await chiDao_DonViSQL.InsertData(data);
                    });
                }
                else
                {
                    // A null response clears both the cache and the shown list.
                    await chiDao_DonViSQL.DeleteData();
                    TKChiDao_DonVi = new List<NhacViecCD_Main>();
                    IsHaveData = false;
                }

                DateTime dt = DateTime.Now;
                // Invariant culture keeps the fixed hour:minute day/month/year text the same on
                // every device locale. It is stored on both the success and null-response paths.
                string dateFormat = dt.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                App._appSetting.NgayCapNhat_ChiDao = dateFormat;
                NgayCapNhat = dateFormat;

                IsLoadingInit = false;
                _common.HideLoading();
                // Only the manual refresh shows a completion toast. The automatic refresh after
                // InitData finishes silently.
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3, "", "");
                }
            }
            catch (Exception)
            {
                // Resets IsBusy so the commands work again after a failure. IsLoadingInit keeps
                // whatever value it had.
                IsBusy = false;
                _common.HideLoading();
                Debugger.Break();
            }
        }
        #endregion
    }
}
