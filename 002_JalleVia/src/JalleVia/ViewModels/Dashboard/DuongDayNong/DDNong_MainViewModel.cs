/*
 * Shows totals and a per-row table of four counts fetched from ThongKeTinNongTong. Tapping a row
 * opens TinNong_ListViewModel with that row's LoaiViPhamID and one of four trangThai/tinhTrang
 * pairs. The first New navigation runs IsoOnService(0) through InitData, and CapNhatCommand runs
 * IsoOnService(1). IsoOnService sums the counts over all rows into the total properties, sorts the
 * rows into TKTNong_DonVi and stamps NgayCapNhat. The check argument only decides whether the
 * overlay is hidden and the success toast shown; offline, failed and successful attempts all clear
 * IsLoadingInit.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.SettingModule;
using JalleVia.ViewModels.Dashboard.DatDai;
using JalleVia.ViewModels.Dashboard.ViPhamTratTu;
using JalleVia.Views.Dashboard.DatDai;
using JalleVia.Views.Dashboard.DuongDayNong;
using JalleVia.Views.Dashboard.ViPhamTratTu;
using NugetNavigation;
using Plugin.Connectivity;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalleVia.ViewModels.Dashboard.DuongDayNong
{
    class DDNong_MainViewModel : ViewModelBase
    {

        private ISettingSQLite _settingSQLite;

        private long _quaHanTong_DonVi;
        public long QuaHanTong_DonVi
        {
            get { return _quaHanTong_DonVi; }
            set { SetProperty(ref _quaHanTong_DonVi, value); }
        }

        private long _conHanTong_DonVi;
        public long ConHanTong_DonVi
        {
            get { return _conHanTong_DonVi; }
            set { SetProperty(ref _conHanTong_DonVi, value); }
        }
        private long _quaHanTong_LoaiVP_BB;
        public long QuaHanTong_LoaiVP_BB
        {
            get { return _quaHanTong_LoaiVP_BB; }
            set { SetProperty(ref _quaHanTong_LoaiVP_BB, value); }
        }

        private long _conHanTong_LoaiVP_BB;
        public long ConHanTong_LoaiVP_BB
        {
            get { return _conHanTong_LoaiVP_BB; }
            set { SetProperty(ref _conHanTong_LoaiVP_BB, value); }
        }
        private long _quaHanTong_LoaiVP_QD;
        public long QuaHanTong_LoaiVP_QD
        {
            get { return _quaHanTong_LoaiVP_QD; }
            set { SetProperty(ref _quaHanTong_LoaiVP_QD, value); }
        }

        private long _conHanTong_LoaiVP_QD;
        public long ConHanTong_LoaiVP_QD
        {
            get { return _conHanTong_LoaiVP_QD; }
            set { SetProperty(ref _conHanTong_LoaiVP_QD, value); }
        }
        /// <summary>
        /// Holds the rows returned by ThongKeTinNongTong in display order. InitData sets it to an
        /// empty list before the first fetch, so bindings get an empty list rather than null while
        /// that fetch runs.
        /// </summary>
        private List<TinNongTong> _tkTNong_DonVi;
        public List<TinNongTong> TKTNong_DonVi
        {
            get { return _tkTNong_DonVi; }
            set { SetProperty(ref _tkTNong_DonVi, value); }
        }

        // cập nhật ngày giờ
        private string _ngayCapNhat;
        /// <summary>
        /// Set only when the request completes, whether it returns rows or null. The value is local
        /// time formatted with the invariant culture; offline and failed attempts keep the previous
        /// value.
        /// </summary>
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        int _userID;
        int _donViID;

        public DDNong_MainViewModel(
            INavigationService navigationService,
            ISettingSQLite settingSQLite
            ) : base(navigationService)
        {
            // IsLoadingInit is true from construction, so the page shows loading before
            // OnNavigationAsync starts the first fetch.
            this.IsLoadingInit = true;
            this.IsHaveData = false;
            // UserID and DonViID are read from App._appSetting once, here. _donViID is what the
            // list commands pass on, so this instance does not see a later change in settings.
            this._userID = App._appSetting.UserID;
            this._donViID = App._appSetting.DonViID;
            this._settingSQLite = settingSQLite;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // Only a New navigation loads. Returning to this page keeps the previous figures
                // until CapNhatCommand is used.
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Common

        /// <summary>
        /// Created here rather than injected. CapNhatCommand and IsoOnService use it for the
        /// overlay and the toasts.
        /// </summary>
        ICommon _common = new Common();

        public ICommand GoDanhSach_LoaiVP_BB_CH
        {
            get
            {
                return new Command<TinNongTong>(async (item) =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;

                    // A null item gives null > 0, which is false. So a missing row, or one whose
                    // ConhanBB is zero, keeps the page in place; IsBusy is still released below.
                    if (item?.ConhanBB > 0)
                    {
                        INavigationParameters pram = new NavigationParameters();
                        // TinNong_ListViewModel reads trangThai, tinhTrang and loaiViPhamID from
                        // these parameters. "CH" with "BB" pairs with the ConhanBB count checked
                        // above.
                        pram.Add("trangThai", "CH");
                        pram.Add("tinhTrang", "BB");
                        pram.Add("donViID", _donViID);
                        pram.Add("userName", "");
                        pram.Add("loaiViPhamID", item.LoaiViPhamID.ToString());
                        await NavigationService.NavigateToAsync(typeof(TinNong_ListViewModel), pram);
                    }

                    this.IsBusy = false;
                });
            }
        }

        public ICommand GoDanhSach_LoaiVP_BB_QH
        {
            get
            {
                return new Command<TinNongTong>(async (item) =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;

                    // Same flow as GoDanhSach_LoaiVP_BB_CH, but gated on QuaHanBB and sent with
                    // trangThai "QH".
                    if (item?.QuaHanBB > 0)
                    {
                        INavigationParameters pram = new NavigationParameters();
                        pram.Add("trangThai", "QH");
                        pram.Add("tinhTrang", "BB");
                        pram.Add("donViID", _donViID);
                        pram.Add("userName", "");
                        pram.Add("loaiViPhamID", item.LoaiViPhamID.ToString());
                        await NavigationService.NavigateToAsync(typeof(TinNong_ListViewModel), pram);
                    }

                    this.IsBusy = false;
                });
            }
        }

        public ICommand GoDanhSach_LoaiVP_QD_CH
        {
            get
            {
                return new Command<TinNongTong>(async (item) =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;

                    // Gated on ConhanQD and sent as "CH" with tinhTrang "QD".
                    if (item?.ConhanQD > 0)
                    {
                        INavigationParameters pram = new NavigationParameters();
                        pram.Add("trangThai", "CH");
                        pram.Add("tinhTrang", "QD");
                        pram.Add("donViID", _donViID);
                        pram.Add("userName", "");
                        pram.Add("loaiViPhamID", item.LoaiViPhamID.ToString());
                        await NavigationService.NavigateToAsync(typeof(TinNong_ListViewModel), pram);
                    }

                    this.IsBusy = false;
                });
            }
        }

        public ICommand GoDanhSach_LoaiVP_QD_QH
        {
            get
            {
                return new Command<TinNongTong>(async (item) =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;

                    // Gated on QuaHanQD and sent as "QH" with "QD". All four list commands pass an
                    // empty userName.
                    if (item?.QuaHanQD > 0)
                    {
                        INavigationParameters pram = new NavigationParameters();
                        pram.Add("trangThai", "QH");
                        pram.Add("tinhTrang", "QD");
                        pram.Add("donViID", _donViID);
                        pram.Add("userName", "");
                        pram.Add("loaiViPhamID", item.LoaiViPhamID.ToString());
                        await NavigationService.NavigateToAsync(typeof(TinNong_ListViewModel), pram);
                    }

                    this.IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Catch up  function service
        /// </summary>
        public ICommand  CapNhatCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    // The loading overlay is hidden when the fetch ends, whether it succeeds, fails
                    // or finds the device offline.
                    _common.ShowLoading("Đang xử lý");
                    // IsoOnService is async void, so it returns at its first await and IsBusy is
                    // released right after. The fetch and the HideLoading that ends the overlay
                    // happen later.
                    IsoOnService(1);
                    this.IsBusy = false;
                });
            }
        }

        #endregion

        void InitData()
        {
            this.TKTNong_DonVi = new List<TinNongTong>();
            try
            {
                IsoOnService(0);
            }
            catch (Exception)
            {
                this.IsLoadingInit = false;
                Debugger.Break();
            }
        }

        /// <summary>
        /// Set gia tri vào property
        /// </summary>
        /// <param name="check">0: Init data, 1: Cap nhat</param>
        private async void IsoOnService(int check = 0)
        {
            // When offline it clears the loading state and returns without fetching.
            if (!CrossConnectivity.Current.IsConnected)
            {
                IsLoadingInit = false;
                // Only the refresh path (check 1) showed the overlay, so only that path hides it.
                if (check == 1)
                    _common.HideLoading();
                _common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return;
            }
            
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;

                var _tk = await App._connectAPI.ThongKeTinNongTong(string.Empty);

                if(_tk != null)
                {                    
                    long _conHanQD = 0;
                    long _quaHanQD = 0;

                    long _conHanBB = 0;
                    long _quaHanBB = 0;

                    // Each of the four totals sums one field over all rows: rows with QuaHanBB 3
                    // and 5 give QuaHanTong_LoaiVP_BB = 8. The sums build up in locals and are
                    // assigned only after the loop, so bindings see only complete totals.
                    foreach (var item in _tk)
                    {
                        _conHanBB += item.ConhanBB;
                        _quaHanBB += item.QuaHanBB;
                        _conHanQD += item.ConhanQD;
                        _quaHanQD += item.QuaHanQD;
                    }

                    this.QuaHanTong_LoaiVP_BB = _quaHanBB;
                    this.ConHanTong_LoaiVP_BB = _conHanBB;

                    this.QuaHanTong_LoaiVP_QD = _quaHanQD;
                    this.ConHanTong_LoaiVP_QD = _conHanQD;

                    // Rows are sorted by QuaHanBB descending, with ties broken by ConhanBB
                    // ascending. For example (QuaHanBB 2, ConhanBB 7), (2, 1), (5, 0) becomes (5,
                    // 0), (2, 1), (2, 7). An empty list still sets IsHaveData true.
                    this.TKTNong_DonVi = _tk.OrderByDescending(x=>x.QuaHanBB).ThenBy(x => x.ConhanBB).ToList();
                    this.IsHaveData = true;
                }
                else
                {
                    // A null response keeps the previous totals and rows but still updates
                    // NgayCapNhat below.
                    this.IsHaveData = false;
                }

                // The time is taken after the fetch, in 24-hour form with the day before the
                // month. It is saved to App._appSetting.NgayCapNhat_Iso as well as to the bound
                // property.
                string _tg_Now = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                App._appSetting.NgayCapNhat_Iso = _tg_Now;

                NgayCapNhat = _tg_Now;
                IsLoadingInit = false;

                // check 1 means the call came from CapNhatCommand, which opened the overlay; only
                // that path gets the success toast.
                if (check == 1)
                {
                    //thông báo
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
            }
            catch (Exception)
            {
                // On failure the loading state is cleared and a message is shown.
                this.IsBusy = false;
                this.IsLoadingInit = false;
                if (check == 1)
                    _common.HideLoading();
                _common.Toast("Lỗi khi tải dữ liệu.", 4000, 3, "style", "background");
                Debugger.Break();
            }
        }
    }
}
