/*
 * Shows per-field quaHan and conHan counts for the user's unit, loading them first from the local
 * SQLite cache (iso_DonViSQL) and then refreshing them from the API. InitData reads the cached
 * rows, sums them into QuaHanTong and ConHanTong, and then starts IsoOnService without awaiting
 * it. IsoOnService replaces the cache with the fresh rows, recomputes the sums, writes the
 * combined total through _settingSQLite, and stores the sync time in
 * App._appSetting.NgayCapNhat_Iso. The three GoDanhSach commands open the same by-field list with
 * the row's phongBanID and maLinhVuc. IsBusy is shared by the commands and the refresh.
 */
using JalleVia.Commons;
using JalleVia.InfiniteScrolling;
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
    class Iso_MainViewModel : ViewModelBase
    {
        ISettingSQLite _settingSQLite;
        public Iso_MainViewModel(INavigationService navigationService, IIso_DonViSQL _DonViSQL, ISettingSQLite settingSQLite) : base(navigationService)
        {
            // Starts in the loading state, so the view shows loading until InitData has read the
            // cache.
            IsLoadingInit = true;
            IsHaveData = false;
            _userID = App._appSetting.UserID;
            _donViID = App._appSetting.DonViID;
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

        List<ThongKeIso_Tong> _tkIso_DonVi;
        public List<ThongKeIso_Tong> TKIso_DonVi
        {
            get => _tkIso_DonVi;
            set => SetProperty(ref _tkIso_DonVi, value);
        }
        int _userID;
        int _donViID;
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

        /// <summary>
        /// GoDanhSach_CH, GoDanhSach_QH and GoDanhSach_Ten all pass the same two parameters to the
        /// same page. Only the bound element that fires them differs.
        /// </summary>
        public ICommand GoDanhSach_CH => new Command<ThongKeIso_Tong>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            NavigationParameters param = new NavigationParameters();
            param.Add("phongBanID", obj.phongBanID);
            param.Add("linhVucID", obj.maLinhVuc);
            await NavigationService.NavigateToAsync<Iso_ListByLinhVucViewModel>(param);
            IsBusy = false;
            return;
        });

        public ICommand GoDanhSach_QH => new Command<ThongKeIso_Tong>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            NavigationParameters param = new NavigationParameters();
            param.Add("phongBanID", obj.phongBanID);
            param.Add("linhVucID", obj.maLinhVuc);
            await NavigationService.NavigateToAsync<Iso_ListByLinhVucViewModel>(param);
            IsBusy = false;
            return;
        });

        public ICommand GoDanhSach_Ten => new Command<ThongKeIso_Tong>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            NavigationParameters param = new NavigationParameters();
            param.Add("phongBanID", obj.phongBanID);
            param.Add("linhVucID", obj.maLinhVuc);
            await NavigationService.NavigateToAsync<Iso_ListByLinhVucViewModel>(param);
            IsBusy = false;
            return;
        });

        /// <summary>
        /// Refresh starts without being awaited; IsoOnService clears IsBusy when it ends, and check 1
        /// makes it hide the overlay and toast when done.
        /// </summary>
        public ICommand CapNhatCommand => new Command(() =>
        {
            if (IsBusy) return; IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            IsoOnService(1);
            return;
        });
        private async void InitData()
        {
            // The list is emptied first, so IsoOnService's Count check sees zero whenever the
            // cache had no rows.
            TKIso_DonVi = new List<ThongKeIso_Tong>();
            try
            {
                int qh = 0, ch = 0;
                var data = await iso_DonViSQL.GetListData();
                if (data != null && data.Count > 0)
                {
                    // Rows with the most quaHan come first, and ties go to fewer conHan. For
                    // example, rows (2,5), (2,1), (0,9) become (2,1), (2,5), (0,9).
                    TKIso_DonVi = data.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                    foreach (ThongKeIso_Tong item in data)
                    {
                        ch += item.conHan;
                        qh += item.quaHan;
                    }
                    QuaHanTong = qh;
                    ConHanTong = ch;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // Shows the last stored sync time while the background refresh runs.
                NgayCapNhat = App._appSetting.NgayCapNhat_Iso;
                IsLoadingInit = false;
                // Not awaited, and called with check 0, so the refresh neither hides the overlay
                // nor shows the success toast.
                IsoOnService();
            }
            catch (Exception)
            {
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        IIso_DonViSQL iso_DonViSQL;
        ICommon _common = new Common();
        /// <summary>
        /// async void: callers cannot await it. A check of 1 means CapNhatCommand started it and
        /// left the overlay shown and IsBusy set.
        /// </summary>
        private async void IsoOnService(int check = 0)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // Offline: the toast is always shown, but only a check 1 call has an overlay and
                // an IsBusy flag to clear here.
                if (check == 1)
                {
                    _common.HideLoading();
                    IsBusy = false;
                }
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
                var data = await App._connectAPI.ThongKeDSLinhVuc_ISO("", "");
                if (data != null)
                {
                    // Delete must run before insert so the cache holds only the latest reply. Both
                    // finish before the new sums are shown.
                    await Task.Run(async () =>
                    {
                        await iso_DonViSQL.DeleteData();
                        await iso_DonViSQL.InsertData(data);
                    });
                    int qh = 0, ch = 0;
                    int data_db = 0;
                    foreach (ThongKeIso_Tong item in data)
                    {
                        ch += item.conHan;
                        qh += item.quaHan;
                    }
                    TKIso_DonVi = data.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                    QuaHanTong = qh;
                    ConHanTong = ch;
                    IsHaveData = true;
                    // The combined count, for example quaHan 3 plus conHan 7 giving 10, is stored
                    // with both parts under the user name and the key "HSHC".
                    data_db = qh + ch;
                    await _settingSQLite.UpdateTong(App._appSetting.UserName, "HSHC", "Hồ sơ hành chính", qh, data_db, ch);
                }
                else
                {
                    // A null reply also empties the cache, so the next InitData finds no cached
                    // rows and starts from the loading state.
                    IsHaveData = false;
                    TKIso_DonVi = new List<ThongKeIso_Tong>();
                    await iso_DonViSQL.DeleteData();
                }
                // Invariant culture keeps the "HH:mm dd/MM/yyyy" pattern the same on every device.
                // The value is saved in settings, so InitData can show it on the next visit.
                var strDT = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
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
