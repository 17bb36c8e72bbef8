/*
 * Shows per-field QuaHan and ConHan counts from DS_HoSoDXL_TheoLinhvuc for the logged-in user
 * name, cached in INhacViecIso_SQL with the same load-cache-then-refresh order as the unit
 * statistics page. Here IsoOnService returns a Task, and CapNhatCommand awaits it before clearing
 * IsBusy. The sync time is written to the same App._appSetting.NgayCapNhat_Iso key that
 * Iso_MainViewModel uses. Tapping a row opens Iso_ListViewModel with the row's linhVucID, a type
 * of "CH" or "QH", and typeApi "ApiNew", but only when that count is above zero.
 */
using JalleVia.Commons;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.SettingModule;
using JalleVia.Models.SQLite.ThongKe;
using NugetNavigation;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.Iso
{
    class NhacViecIso_MainViewModel : ViewModelBase
    {
        ISettingSQLite _settingSQLite;
        public NhacViecIso_MainViewModel(INavigationService navigationService, INhacViecIso_SQL _DonViSQL, ISettingSQLite settingSQLite) : base(navigationService)
        {
            // Starts in the loading state until InitData has read the cache.
            IsLoadingInit = true;
            IsHaveData = false;
            iso_DonViSQL = _DonViSQL;
            _settingSQLite = settingSQLite;
        }

        int _quaHanTong;
        public int QuaHanTong
        {
            get => _quaHanTong;
            set => SetProperty(ref _quaHanTong, value);
        }

        int _conHanTong;
        public int ConHanTong
        {
            get => _conHanTong;
            set => SetProperty(ref _conHanTong, value);
        }

        List<ThongKeNVIso_Tong> _tkIso_DonVi;
        public List<ThongKeNVIso_Tong> TKIso_DonVi
        {
            get => _tkIso_DonVi;
            set => SetProperty(ref _tkIso_DonVi, value);
        }
        string _ngayCapNhat;
        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand GoDanhSach_CH => new Command<ThongKeNVIso_Tong>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // A zero count skips the navigation, yet IsBusy is still reset below so later taps
            // work.
            if (obj.ConHan > 0)
            {
                NavigationParameters param = new NavigationParameters();
                param.Add("linhVucID", obj.linhVucID);
                // Iso_ListViewModel reads "type" and passes it on to its list request.
                param.Add("type", "CH");
                param.Add("typeApi", "ApiNew");
                await NavigationService.NavigateToAsync<Iso_ListViewModel>(param);
            }
            IsBusy = false;
            return;
        });

        public ICommand GoDanhSach_QH => new Command<ThongKeNVIso_Tong>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            if (obj.QuaHan > 0)
            {
                NavigationParameters param = new NavigationParameters();
                param.Add("linhVucID", obj.linhVucID);
                param.Add("type", "QH");
                param.Add("typeApi", "ApiNew");
                await NavigationService.NavigateToAsync<Iso_ListViewModel>(param);
            }
            IsBusy = false;
            return;
        });

        /// <summary>
        /// Awaiting the refresh means IsBusy is cleared here only once the refresh has finished,
        /// including the offline path, where IsoOnService leaves IsBusy alone.
        /// </summary>
        public ICommand CapNhatCommand => new Command(async () =>
        {
            if (IsBusy) return; IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            await IsoOnService(1);
            IsBusy = false;
            return;
        });
        private async void InitData()
        {
            // The list is emptied first, so IsoOnService's Count check sees zero whenever the
            // cache had no rows.
            TKIso_DonVi = new List<ThongKeNVIso_Tong>();
            try
            {
                int qh = 0, ch = 0;
                var data = await iso_DonViSQL.GetListData();
                if (data != null && data.Count > 0)
                {
                    // Rows with the most QuaHan come first, and ties go to fewer ConHan.
                    TKIso_DonVi = data.OrderByDescending(x => x.QuaHan).ThenBy(x => x.ConHan).ToList();
                    foreach (var item in data)
                    {
                        ch += item.ConHan;
                        qh += item.QuaHan;
                    }
                    QuaHanTong = qh;
                    ConHanTong = ch;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // Reads the sync time that either this page or Iso_MainViewModel saved last.
                NgayCapNhat = App._appSetting.NgayCapNhat_Iso;
                IsLoadingInit = false;
                // The returned Task is not awaited. With check 0, the refresh shows no success
                // toast and has no overlay to hide.
                IsoOnService();
            }
            catch (Exception)
            {
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        INhacViecIso_SQL iso_DonViSQL;
        ICommon _common = new Common();
        private async Task IsoOnService(int check = 0)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // Offline: the overlay is hidden only for a check 1 call. IsBusy is left for
                // CapNhatCommand to clear after its await.
                if (check == 1) _common.HideLoading();
                _common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return;
            }

            IsBusy = true;
            try
            {
                // The full loading state is used only when nothing is on screen. Otherwise the
                // cached rows stay visible during the refresh.
                if (TKIso_DonVi.Count == 0)
                {
                    IsLoadingInit = true;
                    IsHaveData = false;
                }
                var data = await App._connectAPI.DS_HoSoDXL_TheoLinhvuc(App._appSetting.UserName);
                if (data != null)
                {
                    // Delete runs before insert so the cache holds only the latest reply, and both
                    // finish before the sums are shown.
                    await Task.Run(async () =>
                    {
                        await iso_DonViSQL.DeleteData();
                        await iso_DonViSQL.InsertData(data);
                    });
                    int qh = 0, ch = 0;
                    foreach (ThongKeNVIso_Tong item in data)
                    {
                        ch += item.ConHan;
                        qh += item.QuaHan;
                    }
                    TKIso_DonVi = data.OrderByDescending(x => x.QuaHan).ThenBy(x => x.ConHan).ToList();
                    QuaHanTong = qh;
                    ConHanTong = ch;
                    IsHaveData = true;
                }
                else
                {
                    // A null reply also empties the cache, so the next InitData finds no cached
                    // rows.
                    IsHaveData = false;
                    TKIso_DonVi = new List<ThongKeNVIso_Tong>();
                    await iso_DonViSQL.DeleteData();
                }
                var strDT = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                // This is the same setting key Iso_MainViewModel writes, so the latest refresh on
                // either page sets the time both pages show.
                App._appSetting.NgayCapNhat_Iso = strDT;
                NgayCapNhat = strDT;
                IsLoadingInit = false;

                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3, "", "");
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                // On failure, the sync time and the cached rows are left as they were.
                IsBusy = false;
                IsLoadingInit = false;
                if (check == 1) _common.HideLoading();
                Debugger.Break();
            }
        }
    }
}
