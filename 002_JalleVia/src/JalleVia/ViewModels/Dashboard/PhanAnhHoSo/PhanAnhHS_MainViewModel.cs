/*
 * Shows counts grouped by LoaiViPhamID, first from the local SQLite cache and then from the API.
 * On navigation, InitData runs only while the list is empty: it reads the cached rows, totals and
 * sorts them, shows the saved refresh time, and then starts PhanAnhHSOnService in the background.
 * That sync replaces the cache, the shown list and the totals, updates a summary row through
 * _settingSQLite, and saves a new refresh time in app settings. CapNhatCommand runs the same sync
 * with a loader and a result toast. Tapping a positive count opens PhanAnhHS_ListViewModel with
 * the five string filters that page reads.
 */
using JalleVia.Commons;
using NugetNavigation;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.SettingModule;
using JalleVia.Models.SQLite.ThongKe;
using Plugin.Connectivity;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.PhanAnhHoSo
{
    class PhanAnhHS_MainViewModel : ViewModelBase
    {
        ICommon _common = new Common();
        public PhanAnhHS_MainViewModel(NugetNavigation.INavigationService navigationService, IPhanAnhHoSo_LoaiVPSQL _LoaiVPSQL, ISettingSQLite settingSQLite) : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = false;
            // User and unit ids are copied once from app settings when the view model is built, so
            // later changes to those settings are not seen here.
            _userID = App._appSetting.UserID.ToString();
            _donViID = App._appSetting.DonViID.ToString();

            phanAnhHoSo_LoaiVPSQL = _LoaiVPSQL;
            _settingSQLite = settingSQLite;
        }
        ISettingSQLite _settingSQLite;

        IPhanAnhHoSo_LoaiVPSQL phanAnhHoSo_LoaiVPSQL;
        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }

        private long _quaHanTong;
        public long QuaHanTong
        {
            get => _quaHanTong;
            set => SetProperty(ref _quaHanTong, value);
        }

        private long _conHanTong;
        public long ConHanTong
        {
            get => _conHanTong;
            set => SetProperty(ref _conHanTong, value);
        }

        private List<ThongKePhanAnhHoSo_LoaiVP> _thongKePhanAnhHoSo;
        public List<ThongKePhanAnhHoSo_LoaiVP> ThongKePhanAnhHoSo
        {
            get => _thongKePhanAnhHoSo;
            set => SetProperty(ref _thongKePhanAnhHoSo, value);
        }
        private string _maPhuong;
        private string _userID;
        private string _donViID;

        public override Task OnNavigationAsync(NugetNavigation.INavigationParameters parameters, NugetNavigation.NavigationType navigationType)
        {
            if (navigationType == NugetNavigation.NavigationType.Forward)
            {
                // Forward navigation sets the code sent to the API; whether it is empty also
                // decides the donViID filter passed to the list page.
                _maPhuong = parameters["param"]?.ToString();
            }
            // Coming back to this page with rows already loaded skips the reload, so the shown
            // data stays through back navigation.
            if (ThongKePhanAnhHoSo == null || ThongKePhanAnhHoSo.Count == 0)
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Command

        public ICommand CapNhatCommand
        {
            get => new Command(() =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                _common.ShowLoading("Đang xử lý");
                // PhanAnhHSOnService is async void and clears IsBusy when the sync finishes;
                // check 1 makes it hide the loader and show the result toast.
                PhanAnhHSOnService(1);
            });
        }

        public ICommand GoDanhSach_CH
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_LoaiVP>(async (ThongKePhanAnhHoSo_LoaiVP item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    if (item?.ConhanBB > 0)
                    {
                        NugetNavigation.NavigationParameters parameters = new NugetNavigation.NavigationParameters();
                        parameters.Add("trangThai", "CH");
                        parameters.Add("tinhTrang", "User");
                        // With no _maPhuong the unit filter is sent empty; otherwise the unit id
                        // taken from app settings is sent.
                        parameters.Add("donViID", string.IsNullOrEmpty(_maPhuong) ? "" : _donViID);
                        parameters.Add("userName", "");
                        // PhanAnhHS_ListViewModel casts all five of these keys to string when it
                        // arrives, so every value here is a string.
                        parameters.Add("loaiViPhamID", item.LoaiViPhamID.ToString());
                        await NavigationService.NavigateToAsync(typeof(PhanAnhHS_ListViewModel), parameters);
                    }
                    IsBusy = false;
                });
            }
        }

        public ICommand GoDanhSach_QH => new Command<ThongKePhanAnhHoSo_LoaiVP>(async (ThongKePhanAnhHoSo_LoaiVP item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // Same as GoDanhSach_CH but sends trangThai QH and needs a positive QuaHanBB.
            if (item?.QuaHanBB > 0)
            {
                NugetNavigation.NavigationParameters parameters = new NugetNavigation.NavigationParameters();
                parameters.Add("trangThai", "QH");
                parameters.Add("tinhTrang", "User");
                parameters.Add("donViID", string.IsNullOrEmpty(_maPhuong) ? "" : _donViID);
                parameters.Add("userName", "");
                parameters.Add("loaiViPhamID", item.LoaiViPhamID.ToString());

                await NavigationService.NavigateToAsync(typeof(PhanAnhHS_ListViewModel), parameters);
            }
            IsBusy = false;
        });

        #endregion



        async void InitData()
        {
            try
            {
                int QuaHan = 0;
                int ConHan = 0;
                var data = await phanAnhHoSo_LoaiVPSQL.GetListData();

                if (data?.Count > 0)
                {
                    foreach (var item in data)
                    {
                        ConHan += item.ConhanBB;
                        QuaHan += item.QuaHanBB;
                    }
                    // Sorted by QuaHanBB from high to low, ties by ConhanBB from low to high:
                    // (QuaHanBB, ConhanBB) rows (2,5), (2,1), (4,0) come out as (4,0), (2,1),
                    // (2,5).
                    ThongKePhanAnhHoSo = data.OrderByDescending(x => x.QuaHanBB).ThenBy(x => x.ConhanBB).ToList();
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // The totals are written even when the cache is empty, so both show zero then.
                QuaHanTong = QuaHan;
                ConHanTong = ConHan;

                NgayCapNhat = App._appSetting.NgayCapNhat_PhanAnhHS;

                IsLoadingInit = false;

                // Started without awaiting once the cached data is shown; with check 0 it shows no
                // loader and no success toast.
                PhanAnhHSOnService(0); //Load dữ liệu ngầm
            }
            catch (Exception ex)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }

        async void PhanAnhHSOnService(int check = 0)
        {
            // Offline, the no-network toast shows for both callers; only the manual refresh (check
            // 1) has a loader and IsBusy to release.
            if (!CrossConnectivity.Current.IsConnected)
            {
                if (check == 1)
                {
                    _common.HideLoading();
                    IsBusy = false;
                }
                _common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return;
            }

            // IsBusy stays set for the whole sync, so the busy-guarded commands ignore taps until
            // it finishes or fails.
            IsBusy = true;
            try
            {
                List<ThongKePhanAnhHoSo_LoaiVP> data = await App._connectAPI.ThongKePhanAnhHoSoTheoLoaiVP(_maPhuong);
                if (data?.Count > 0)
                {
                    //Xóa và thêm mới
                    await Task.Run(async () =>
                    {
                        // Deleting and then inserting replaces the cache with this response; both
                        // run on a worker thread and are awaited before the shown properties
                        // change.
                        await phanAnhHoSo_LoaiVPSQL.DeleteData();
                        await phanAnhHoSo_LoaiVPSQL.InsertData(data);
                    });
                    int QuaHan = 0;
                    int ConHan = 0;
                    foreach (var item in data)
                    {
                        ConHan += item.ConhanBB;
                        QuaHan += item.QuaHanBB;
                    }
                    ThongKePhanAnhHoSo = data.OrderByDescending(x => x.QuaHanBB).ThenBy(x => x.ConhanBB).ToList();
                    QuaHanTong = QuaHan;
                    ConHanTong = ConHan;
                    IsHaveData = true;
                    int tong = QuaHan + ConHan;
                    // Example: QuaHan 3 and ConHan 7 store a total of 10 under the HSTH key for
                    // this user name.
                    await _settingSQLite.UpdateTong(App._appSetting.UserName, "HSTH", "Hồ sơ trễ hạn", QuaHan, tong, ConHan);
                }
                else
                {
                    // An empty response clears both the shown list and the cache but leaves
                    // QuaHanTong and ConHanTong at their earlier values.
                    IsHaveData = false;
                    ThongKePhanAnhHoSo = new List<ThongKePhanAnhHoSo_LoaiVP>();
                    await phanAnhHoSo_LoaiVPSQL.DeleteData();
                }
                var now = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                // The time is saved in app settings so the next InitData can show it before any
                // sync.
                App._appSetting.NgayCapNhat_PhanAnhHS = now;
                NgayCapNhat = now;
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.");
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _common.HideLoading();
                System.Diagnostics.Debugger.Break();
            }

        }
    }

}
