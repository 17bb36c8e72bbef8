/*
 * Shows violation statistics in two views: one per user of the unit and one per violation type,
 * where each type has BB and QD counts split into in-time and overdue. On first display, InitData
 * fills the screen from two SQLite caches and then starts VPTTOnService. VPTTOnService fetches the
 * combined data from the API, replaces the shown lists and totals, and rewrites both caches. It
 * also stores a summary through UpdateTong and a sync timestamp in app settings, which InitData
 * reads on the next visit. CapNhatCommand runs the same sync with the overlay and a toast. The
 * drill-down commands open VPTT_ListViewModel with a trangThai of CH or QH and a tinhTrang of
 * User, BB or QD, and all commands share the IsBusy guard.
 */
using JalleVia.Commons;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NugetNavigation;
using JalleVia.Models.SQLite.ThongKe;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.SettingModule;
using System.Diagnostics;

namespace JalleVia.ViewModels.Dashboard.ViPhamTratTu
{
    class VPTT_MainViewModel : ViewModelBase
    {
        /// <summary>
        /// This object is created here instead of being injected, and it drives the loading overlay
        /// and the toasts.
        /// </summary>
        private ICommon _common = new Common();
        /// <summary>
        /// Set from navigation, this value and _tenloaitk are used only as keys for the UpdateTong
        /// summary.
        /// </summary>
        string _loaitk;
        string _tenloaitk;
        ISettingSQLite _settingSQLite;
        IViPhamTratTu_DonVi viPhamTratTu_DonVi;
        IViPhamTratTu_LoaiVPSQL viPhamTratTu_LoaiVP;

        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }

        private long _quaHanTong_DonVi;
        public long QuaHanTong_DonVi
        {
            get => _quaHanTong_DonVi;
            set => SetProperty(ref _quaHanTong_DonVi, value);
        }

        private long _conHanTong_DonVi;
        public long ConHanTong_DonVi
        {
            get => _conHanTong_DonVi;
            set => SetProperty(ref _conHanTong_DonVi, value);
        }

        private long _quaHanTong_LoaiVP_BB;
        public long QuaHanTong_LoaiVP_BB
        {
            get => _quaHanTong_LoaiVP_BB;
            set => SetProperty(ref _quaHanTong_LoaiVP_BB, value);
        }

        private long _conHanTong_LoaiVP_BB;
        public long ConHanTong_LoaiVP_BB
        {
            get => _conHanTong_LoaiVP_BB;
            set => SetProperty(ref _conHanTong_LoaiVP_BB, value);
        }

        private long _quaHanTong_LoaiVP_QD;
        public long QuaHanTong_LoaiVP_QD
        {
            get => _quaHanTong_LoaiVP_QD;
            set => SetProperty(ref _quaHanTong_LoaiVP_QD, value);
        }

        private long _conHanTong_LoaiVP_QD;
        public long ConHanTong_LoaiVP_QD
        {
            get => _conHanTong_LoaiVP_QD;
            set => SetProperty(ref _conHanTong_LoaiVP_QD, value);
        }

        private List<ThongKeVPTT_DonVi> _thongKeVPTT_DonVi;
        public List<ThongKeVPTT_DonVi> ThongKeVPTT_DonVi
        {
            get => _thongKeVPTT_DonVi;
            set => SetProperty(ref _thongKeVPTT_DonVi, value);
        }

        private List<ThongKeVPTT_LoaiViPham> _thongKeVPTT_LoaiViPham;
        public List<ThongKeVPTT_LoaiViPham> ThongKeVPTT_LoaiViPham
        {
            get => _thongKeVPTT_LoaiViPham;
            set => SetProperty(ref _thongKeVPTT_LoaiViPham, value);
        }

        private bool _haveData_DonVi;
        public bool IsHaveData_DonVi
        {
            get => _haveData_DonVi;
            set => SetProperty(ref _haveData_DonVi, value);
        }

        private bool _haveData_LoaiVP;
        public bool IsHaveData_LoaiVP
        {
            get => _haveData_LoaiVP;
            set => SetProperty(ref _haveData_LoaiVP, value);
        }

        /// <summary>
        /// The value is -1 until InitData finds cached unit rows and sets it from the row count.
        /// VPTTOnService leaves it unchanged.
        /// </summary>
        private int _heigth_DonVi = -1;
        public int Heigth_DonVi
        {
            get => _heigth_DonVi;
            set => SetProperty(ref _heigth_DonVi, value);
        }

        private string _loaiVPTT = "1";
        public string LoaiVPTT
        {
            get => _loaiVPTT;
            set => SetProperty(ref _loaiVPTT, value);
        }
        /// <summary>
        /// The command only switches which view is selected (default "1") and fetches nothing.
        /// </summary>
        public ICommand ChonLoaiVPTT => new Command<string>((id) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (LoaiVPTT != id)
            {
                LoaiVPTT = id;
            }
            IsBusy = false;
        });

        /// <summary>
        /// Read from the "param" navigation value, it is passed to the API and sent as LoaiPAID on
        /// every drill-down.
        /// </summary>
        string _maPhuong;
        #region Constructor
        string _userID;
        string _donViID;
        public VPTT_MainViewModel(   INavigationService navigationService,
                                     IViPhamTratTu_DonVi _DonViSQL, IViPhamTratTu_LoaiVPSQL _LoaiVP,
                                     ISettingSQLite settingSQLite) : base(navigationService)
        {
            IsLoadingInit = true;
            // The user and unit ids are read once at construction and kept as strings for the API
            // call and the navigation parameters.
            _userID = App._appSetting.UserID.ToString();
            _donViID = App._appSetting.DonViID.ToString();
            this.viPhamTratTu_DonVi = _DonViSQL;
            this.viPhamTratTu_LoaiVP = _LoaiVP;
            this._settingSQLite = settingSQLite;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Initialize)
            {
                // The (string) casts require these parameters to be strings or absent-as-null
                // values.
                _maPhuong = (string)parameters["param"];
                _loaitk = (string)parameters["LoaiTK"];
                _tenloaitk = (string)parameters["TenLoai"];
            }
            // This runs on every navigation type, so returning to the page reloads when the unit
            // list is null or empty and skips reloading when it already has rows.
            if (ThongKeVPTT_DonVi == null || ThongKeVPTT_DonVi?.Count == 0)
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #endregion

        #region Processing

        /// <summary>
        /// Nút cập nhật
        /// </summary>
        public ICommand CapNhatCommand => new Command(async () =>
        {
            // IsBusy is not cleared here, because VPTTOnService clears it on each of its exit
            // paths: no network with check 1, success, and exception.
            if (IsBusy)
                return;
            IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            // The sync is started without awaiting it.
            VPTTOnService(1);
        });

        #endregion
        // Thống kê theo đơn vị
        #region GoTo
        public ICommand GoDanhSach_DonVi_CH => new Command<ThongKeVPTT_DonVi>(async (ThongKeVPTT_DonVi item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // A null item or a zero count leaves navigation out and only toggles IsBusy.
            if (item?.ConHan > 0)
            {
                NavigationParameters parameters = new NavigationParameters();
                // Unit rows filter by userName and leave loaiViPhamID empty. The type commands
                // below do the reverse and send an empty userName.
                parameters.Add("trangThai", "CH");
                parameters.Add("tinhTrang", "User");
                parameters.Add("userName", item.UserName);
                parameters.Add("donViID", _donViID);
                parameters.Add("loaiViPhamID", "");
                parameters.Add("LoaiPAID", _maPhuong);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }
            IsBusy = false;
        });

        public ICommand GoDanhSach_DonVi_QH => new Command<ThongKeVPTT_DonVi>(async (ThongKeVPTT_DonVi item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (item?.QuaHan > 0)
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("trangThai", "QH");
                parameters.Add("tinhTrang", "User");
                parameters.Add("userName", item.UserName);
                parameters.Add("donViID", _donViID);
                parameters.Add("loaiViPhamID", "");
                parameters.Add("LoaiPAID", _maPhuong);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }
            IsBusy = false;
        });
        #endregion
        //Thống kê theo loại vi phạm
        #region
        public ICommand GoDanhSach_LoaiVP_BB_CH => new Command<ThongKeVPTT_LoaiViPham>(async (ThongKeVPTT_LoaiViPham item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // BB drill-downs test ConHanBb or QuaHanBb, and QD drill-downs test ConhanQd or
            // QuaHanQd, each against its own cell.
            if (item?.ConHanBb > 0)
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("trangThai", "CH");
                parameters.Add("tinhTrang", "BB");
                parameters.Add("donViID", _donViID);
                parameters.Add("userName", "");
                parameters.Add("loaiViPhamID", item.LoaiViPhamId.ToString());
                parameters.Add("LoaiPAID", _maPhuong);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }
            IsBusy = false;
        });

        public ICommand GoDanhSach_LoaiVP_BB_QH => new Command<ThongKeVPTT_LoaiViPham>(async (ThongKeVPTT_LoaiViPham item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (item?.QuaHanBb > 0)
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("trangThai", "QH");
                parameters.Add("tinhTrang", "BB");
                parameters.Add("donViID", _donViID);
                parameters.Add("userName", "");
                parameters.Add("loaiViPhamID", item.LoaiViPhamId.ToString());
                parameters.Add("LoaiPAID", _maPhuong);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }
            IsBusy = false;
        });

        public ICommand GoDanhSach_LoaiVP_QD_CH => new Command<ThongKeVPTT_LoaiViPham>(async (ThongKeVPTT_LoaiViPham item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (item?.ConhanQd > 0)
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("trangThai", "CH");
                parameters.Add("tinhTrang", "QD");
                parameters.Add("donViID", _donViID);
                parameters.Add("userName", "");
                parameters.Add("loaiViPhamID", item.LoaiViPhamId.ToString());
                parameters.Add("LoaiPAID", _maPhuong);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }
            IsBusy = false;
        });

        public ICommand GoDanhSach_LoaiVP_QD_QH => new Command<ThongKeVPTT_LoaiViPham>(async (ThongKeVPTT_LoaiViPham item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (item?.QuaHanQd > 0)
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("trangThai", "QH");
                parameters.Add("tinhTrang", "QD");
                parameters.Add("donViID", _donViID);
                parameters.Add("userName", "");
                parameters.Add("loaiViPhamID", item.LoaiViPhamId.ToString());
                parameters.Add("LoaiPAID", _maPhuong);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }
            IsBusy = false;
        });
        #endregion
        #region SQL

        async void InitData()
        {
            try
            {
                // Cached rows let the page show numbers before any network call.
                List<ThongKeVPTT_DonVi> result = await viPhamTratTu_DonVi.GetListData();

                if (result?.Count > 0)
                {
                    long tong1 = 0, tong2 = 0;
                    foreach(ThongKeVPTT_DonVi value in result)
                    {
                        tong2 += value.ConHan;
                        tong1 += value.QuaHan;
                    }
                    // Each row adds 45 and the header adds 58. For example, three rows give 3 × 45
                    // + 58 = 193.
                    Heigth_DonVi = (result.Count * 45) + 58;
                    ThongKeVPTT_DonVi = result;
                    QuaHanTong_DonVi = tong1;
                    ConHanTong_DonVi = tong2;                    
                    IsHaveData_DonVi = true;
                }
                else
                {
                    // With no cached rows only the flag changes, and the list and totals keep
                    // whatever they held.
                    IsHaveData_DonVi = false;
                }


                List<ThongKeVPTT_LoaiViPham> result_VP = await viPhamTratTu_LoaiVP.GetListData();

                if (result_VP?.Count > 0)
                {
                    // xa totals ConhanQd and sub totals QuaHanQd. For example, types with QD
                    // counts (1 in-time, 2 overdue) and (3, 0) give xa 4 and sub 2.
                    long xa = 0, sub = 0, quahanBB = 0, conhanBB = 0;
                    foreach (ThongKeVPTT_LoaiViPham value in result_VP)
                    {
                        conhanBB += value.ConHanBb;
                        quahanBB += value.QuaHanBb;
                        xa += value.ConhanQd;
                        sub += value.QuaHanQd;
                    }
                    QuaHanTong_LoaiVP_BB = quahanBB;
                    ConHanTong_LoaiVP_BB = conhanBB;

                    QuaHanTong_LoaiVP_QD = sub;
                    ConHanTong_LoaiVP_QD = xa;
                    ThongKeVPTT_LoaiViPham = result_VP;
                    IsHaveData_LoaiVP = true;
                }
                else
                {
                    IsHaveData_LoaiVP = false;
                }
                // The stored time is the last successful sync, not the current time.
                NgayCapNhat = App._appSetting.NgayCapNhat_VPTT;
                // VPTTOnService is not awaited, so IsLoadingInit is cleared while the fetch is
                // still running, and the fetch then overwrites the cached numbers.
                VPTTOnService(0);
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // If the cache read fails, the data flags keep their values and only the loading
                // state ends.
                IsLoadingInit = false;
                Debugger.Break();

            }
        }
        #endregion

        #region Services
        /// <summary>
        /// check is 1 for a manual refresh, which hides the loading overlay and confirms with a
        /// toast; 0 is silent. Without a network it returns early, and the overlay is hidden when
        /// check is 1.
        /// </summary>
        private async void VPTTOnService(int check = 0)
        {
            // Without a connection the cached figures stay on screen, and the warning toast is
            // shown for both check values.
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                _common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                if (check == 1)
                {
                    _common.HideLoading();
                    IsBusy = false;
                }
                return;
            }
            // IsBusy is set even for the silent check-0 run, so the drill-down commands are
            // ignored until the fetch finishes.
            IsBusy = true;
            try
            {
                ThongKeVPTT_TongHop data = await App._connectAPI.ThongKeViPhamTratTu_TongHop(_maPhuong, _userID, _donViID, false);
                // A null result changes nothing on screen, in the caches or in the timestamp, but
                // the check-1 block below still runs.
                if (data != null)
                {
                    //đơn vị
                    if (data?.DonVi != null && data.DonVi.Count > 0)
                    {
                        int tong1 = 0, tong2 = 0;
                        foreach (ThongKeVPTT_DonVi value in data.DonVi)
                        {
                            tong2 += value.ConHan;
                            tong1 += value.QuaHan;
                        }

                        QuaHanTong_DonVi = tong1;
                        ConHanTong_DonVi = tong2;
                        ThongKeVPTT_DonVi = data.DonVi;
                        IsHaveData_DonVi = true;
                        // ConHanToan is overdue plus in-time. For example, 4 overdue and 10
                        // in-time give 14, which is stored with both parts under the user name,
                        // _loaitk and _tenloaitk.
                        int ConHanToan = tong1 + tong2;
                        await _settingSQLite.UpdateTong(App._appSetting.UserName, _loaitk, _tenloaitk, tong1, ConHanToan, tong2);
                        // The rows are shown first and then replace the cache with a delete
                        // followed by an insert, so the next InitData shows this result.
                        await viPhamTratTu_DonVi.DeleteData();
                        await viPhamTratTu_DonVi.InsertData(data.DonVi);
                    }
                    else
                    {
                        // An empty server list clears the cache and the screen. UpdateTong is not
                        // called here, so the stored summary keeps its earlier totals.
                        await viPhamTratTu_DonVi.DeleteData();
                        IsHaveData_DonVi = false;
                        ThongKeVPTT_DonVi = new List<ThongKeVPTT_DonVi>();
                    }


                    // loại vi phạm
                    if (data.LoaiViPham != null && data.LoaiViPham != null && data.LoaiViPham.Count > 0)
                    {
                        long xa = 0, sub = 0;
                        long quahanBB = 0, conhanBB = 0;

                        foreach (ThongKeVPTT_LoaiViPham value in data.LoaiViPham)
                        {
                            conhanBB += value.ConHanBb;
                            quahanBB += value.QuaHanBb;

                            xa += value.ConhanQd;
                            sub += value.QuaHanQd;
                        }
                        QuaHanTong_LoaiVP_BB = quahanBB;
                        ConHanTong_LoaiVP_BB = conhanBB;

                        QuaHanTong_LoaiVP_QD = sub;
                        ConHanTong_LoaiVP_QD = xa;
                        ThongKeVPTT_LoaiViPham = data.LoaiViPham;
                        IsHaveData_LoaiVP = true;

                        // The type cache is replaced in the same way as the unit cache.
                        await viPhamTratTu_LoaiVP.DeleteData();
                        await viPhamTratTu_LoaiVP.InsertData(data.LoaiViPham);
                    }
                    else
                    {
                        await viPhamTratTu_LoaiVP.DeleteData();
                        IsHaveData_LoaiVP = false;
                        ThongKeVPTT_LoaiViPham = new List<ThongKeVPTT_LoaiViPham>();
                    }

                    // This string is both shown and saved to app settings so that InitData can
                    // show it on a later visit.
                    string _nguongBaoCao = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                    App._appSetting.NgayCapNhat_VPTT = _nguongBaoCao;
                    NgayCapNhat = _nguongBaoCao;
                }

                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 4000, 3, "", "");
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // The overlay is hidden for either check value. A failure after some steps have
                // run leaves those earlier updates on screen or in the cache as they are.
                IsBusy = false;
                _common.HideLoading();
                Debugger.Break();
            }
        }
        #endregion
    }
}
