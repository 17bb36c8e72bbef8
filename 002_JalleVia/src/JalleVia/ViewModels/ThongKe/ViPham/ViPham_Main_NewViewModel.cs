/*
 * A Prism view model for a statistics screen that shows overdue (QuaHan) and in-term (ConHan)
 * counts, first per unit and then per violation type, and opens filtered list pages from the rows.
 * OnNavigatedTo reads the navigation parameters on first arrival and picks a mode. LoaiTK "9" sets
 * _isPhanAnh and loads GetPhanAnhSauXL. Any other value loads VPTTOnService. Both loaders sum
 * their rows into the bound totals. _isPhanAnh and _maLoaiPA are stored at that point and later
 * read by CapNhatCommand and the list commands, so navigation has to happen before those commands
 * are useful. Every command returns early while IsBusy is set.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models;
using JalleVia.Models.VPTT;
using JalleVia.View;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace JalleVia.ViewModels.ThongKe.ViPham
{
    public class ViPham_Main_NewViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Holds the "LoaiTK" navigation value. OnNavigatedTo compares it only with "3" and "9";
        /// any other value, including null, keeps the default title and the VPTTOnService path.
        /// </summary>
        private string _loaitk;
        private string _tenloaitk;
        private bool _isDashBoard;
        /// <summary>
        /// Set only when LoaiTK is "9". It sends CapNhatCommand to GetPhanAnhSauXL instead of
        /// VPTTOnService, and sends the two BB list commands to PhanAnh_List instead of
        /// ViPham_List.
        /// </summary>
        private bool _isPhanAnh;

        /// <summary>
        /// Backed by _isTKHS, which starts true. OnNavigatedTo clears it for LoaiTK "3" and "9".
        /// </summary>
        public bool IsTKHS
        {
            set => SetProperty(ref _isTKHS, value);
            get => _isTKHS;
        }

        /// <summary>
        /// Becomes true when the "IsDasboard" key is present, whatever its value. Nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool IsDashBoard
        {
            set => SetProperty(ref _isDashBoard, value);
            get => _isDashBoard;
        }

        private bool _isTKHS = true;

        private String _ngayCapNhat;

        /// <summary>
        /// The next six fields hold sums computed by the loaders. The DonVi pair comes from the
        /// unit list, and the BB and QD pairs come from the violation-type list.
        /// </summary>
        private long _quaHanTong_DonVi;
        private long _conHanTong_DonVi;

        private long _quaHanTong_LoaiVP_BB;
        private long _conHanTong_LoaiVP_BB;

        private long _quaHanTong_LoaiVP_QD;
        private long _conHanTong_LoaiVP_QD;


        private List<ThongKeViPham_TheoUser> _thongKeVPTT_DonVi;
        private List<ThongKeViPham_TheoLoai> _thongKeVPTT_LoaiViPham;

        private bool _haveData_DonVi;
        private bool _haveData_LoaiVP;

        /// <summary>
        /// Filled from the "param" navigation value. VPTTOnService passes it through
        /// Convert.ToInt32, so null becomes 0, and non-numeric text throws a FormatException that
        /// the loader's catch handles. The list commands forward it as "LoaiPA".
        /// </summary>
        private string _maLoaiPA;

        private int _heigth_DonVi = -1;

        /// <summary>
        /// Starts as "1". ChonLoaiVPTT replaces it with the string parameter of the tapped control.
        /// </summary>
        private string _loaiVPTT = "1";

        private string _userID;
        private string _donViID;
        #endregion

        #region Init
        /// <summary>
        /// The user and unit IDs are read from the app settings once, at construction. A later
        /// change to the settings does not reach these two fields.
        /// </summary>
        public ViPham_Main_NewViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            _userID = _appSetting.UserID.ToString();
            _donViID = _appSetting.DonViID.ToString();
            Title = "THỐNG KÊ THEO LOẠI VI PHẠM";
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Data loads only on a New navigation. Coming back to this page from a list page does
            // not reload; the user refreshes with CapNhatCommand.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                if (parameters.ContainsKey("IsDasboard"))
                {
                    IsDashBoard = true;
                }

                // The null-conditional gives null when the stored value is null.
                _maLoaiPA = parameters["param"]?.ToString();
                _loaitk = parameters["LoaiTK"]?.ToString();
                _tenloaitk = (string)parameters["TenLoai"];
                // LoaiTK "3" only changes the title and IsTKHS. It then falls through to
                // VPTTOnService like the default case.
                if (_loaitk == "3")
                {
                    Title = "THỐNG KÊ THEO LĨNH VỰC";
                    IsTKHS = false;
                }
                if (_loaitk == "9")
                {
                    Title = "THỐNG KÊ PHẢN ÁNH SAU XỬ LÝ";
                    IsTKHS = false;
                    _isPhanAnh = true;
                    // GetPhanAnhSauXL is async void, so this call starts the load without waiting
                    // for it. The return skips VPTTOnService for this mode.
                    GetPhanAnhSauXL();
                    return;
                }

                VPTTOnService();
            }
        }
        #endregion

        #region Properties
        public String NgayCapNhat
        {
            set => SetProperty(ref _ngayCapNhat, value);
            get => _ngayCapNhat;
        }

        public long QuaHanTong_DonVi
        {
            set => SetProperty(ref _quaHanTong_DonVi, value);
            get => _quaHanTong_DonVi;
        }

        public long ConHanTong_DonVi
        {
            set => SetProperty(ref _conHanTong_DonVi, value);
            get => _conHanTong_DonVi;
        }

        public long QuaHanTong_LoaiVP_BB
        {
            set => SetProperty(ref _quaHanTong_LoaiVP_BB, value);
            get => _quaHanTong_LoaiVP_BB;
        }

        public long ConHanTong_LoaiVP_BB
        {
            set => SetProperty(ref _conHanTong_LoaiVP_BB, value);
            get => _conHanTong_LoaiVP_BB;
        }

        public long QuaHanTong_LoaiVP_QD
        {
            set => SetProperty(ref _quaHanTong_LoaiVP_QD, value);
            get => _quaHanTong_LoaiVP_QD;
        }

        public long ConHanTong_LoaiVP_QD
        {
            set => SetProperty(ref _conHanTong_LoaiVP_QD, value);
            get => _conHanTong_LoaiVP_QD;
        }

        public List<ThongKeViPham_TheoUser> ThongKeVPTT_DonVi
        {
            set => SetProperty(ref _thongKeVPTT_DonVi, value);
            get => _thongKeVPTT_DonVi;
        }
        public List<ThongKeViPham_TheoLoai> ThongKeVPTT_LoaiViPham
        {
            set => SetProperty(ref _thongKeVPTT_LoaiViPham, value);
            get => _thongKeVPTT_LoaiViPham;
        }

        public bool IsHaveData_DonVi
        {
            set => SetProperty(ref _haveData_DonVi, value);
            get => _haveData_DonVi;
        }

        public bool IsHaveData_LoaiVP
        {
            set => SetProperty(ref _haveData_LoaiVP, value);
            get => _haveData_LoaiVP;
        }

        public int Heigth_DonVi
        {
            set => SetProperty(ref _heigth_DonVi, value);
            get => _heigth_DonVi;
        }

        public string LoaiVPTT
        {
            set => SetProperty(ref _loaiVPTT, value);
            get => _loaiVPTT;
        }
        #endregion

        #region Commands
        /// <summary>
        /// A new Command instance is built on every read of the property. It sets LoaiVPTT to the
        /// string given by the view, for example "2", while IsBusy keeps a second tap from running
        /// at the same time.
        /// </summary>
        public Command ChonLoaiVPTT
        {
            get
            {
                return new Command<string>((id) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (LoaiVPTT != id)
                    {
                        LoaiVPTT = id;
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Both loaders are async void, so IsBusy is cleared as soon as the loader reaches its
        /// first await, not when the data arrives. While the request is in progress, IsLoading
        /// shows the load state rather than IsBusy.
        /// </summary>
        public Command CapNhatCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (_isPhanAnh)
                    {
                        GetPhanAnhSauXL();
                    }
                    else
                    {
                        VPTTOnService(1);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Opens the list of in-term (CH) records with tinhTrang "BB" for the tapped violation-type
        /// row. A row DonViID of 0 is replaced by the app's DonViID. Rows built by GetPhanAnhSauXL
        /// carry the unit Id from the service, so in that mode the unit is passed on. The leading
        /// "/" makes Prism replace the navigation stack instead of pushing onto it.
        /// </summary>
        public Command GoDanhSach_LoaiVP_BB_CH
        {
            get
            {
                return new Command<ThongKeViPham_TheoLoai>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    NavigationParameters oPara = new NavigationParameters();
                    oPara.Add("userName", "");
                    oPara.Add("trangThai", "CH");
                    oPara.Add("tinhTrang", "BB");
                    oPara.Add("loaiViPhamID", obj.LoaiViPhamID.ToString());
                    oPara.Add("donViID", obj.DonViID == 0 ? _appSetting.DonViID.ToString() : obj.DonViID.ToString());
                    oPara.Add("isPhanAnh", _isPhanAnh);
                    oPara.Add("LoaiPA", _maLoaiPA);
                    if (!_isPhanAnh)
                    {
                        await NavigationService.NavigateAsync("/ViPham_List", oPara);

                    }
                    else
                    {
                        await NavigationService.NavigateAsync($"/{nameof(PhanAnh_List)}", oPara);

                    }


                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Same as GoDanhSach_LoaiVP_BB_CH except that trangThai is "QH", so the list shows the
        /// overdue records.
        /// </summary>
        public Command GoDanhSach_LoaiVP_BB_QH
        {
            get
            {
                return new Command<ThongKeViPham_TheoLoai>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    NavigationParameters oPara = new NavigationParameters();
                    oPara.Add("userName", "");
                    oPara.Add("trangThai", "QH");
                    oPara.Add("tinhTrang", "BB");
                    oPara.Add("loaiViPhamID", obj.LoaiViPhamID.ToString());
                    oPara.Add("donViID", obj.DonViID == 0 ? _appSetting.DonViID.ToString() : obj.DonViID.ToString());
                    oPara.Add("isPhanAnh", _isPhanAnh);
                    oPara.Add("LoaiPA", _maLoaiPA);

                    if (!_isPhanAnh)
                    {
                        await NavigationService.NavigateAsync("/ViPham_List", oPara);

                    }
                    else
                    {
                        await NavigationService.NavigateAsync($"/{nameof(PhanAnh_List)}", oPara);

                    }

                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// The QD variants always pass the app's own DonViID and isPhanAnh false, and always open
        /// ViPham_List whatever the current mode.
        /// </summary>
        public Command GoDanhSach_LoaiVP_QD_CH
        {
            get
            {
                return new Command<ThongKeViPham_TheoLoai>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    NavigationParameters oPara = new NavigationParameters();
                    oPara.Add("userName", "");
                    oPara.Add("trangThai", "CH");
                    oPara.Add("tinhTrang", "QD");
                    oPara.Add("loaiViPhamID", obj.LoaiViPhamID.ToString());
                    oPara.Add("donViID", _appSetting.DonViID.ToString());
                    oPara.Add("isPhanAnh", false);
                    oPara.Add("LoaiPA", _maLoaiPA);

                    await NavigationService.NavigateAsync("/ViPham_List", oPara);

                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Same as GoDanhSach_LoaiVP_QD_CH except that trangThai is "QH".
        /// </summary>
        public Command GoDanhSach_LoaiVP_QD_QH
        {
            get
            {
                return new Command<ThongKeViPham_TheoLoai>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    NavigationParameters oPara = new NavigationParameters();
                    oPara.Add("userName", "");
                    oPara.Add("trangThai", "QH");
                    oPara.Add("tinhTrang", "QD");
                    oPara.Add("loaiViPhamID", obj.LoaiViPhamID.ToString());
                    oPara.Add("donViID", _appSetting.DonViID.ToString());
                    oPara.Add("isPhanAnh", false);
                    oPara.Add("LoaiPA", _maLoaiPA);

                    await NavigationService.NavigateAsync("/ViPham_List", oPara);

                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// The IsBusy guard keeps repeated taps from queuing more than one back-to-root navigation.
        /// </summary>
        public Command GoBackRoot
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await NavigationService.GoBackToRootAsync();
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Per-user row command. It passes the row's UserName with tinhTrang "User" and an empty
        /// donViID, so the list is filtered by user rather than by unit or violation type. Here
        /// trangThai is "QH".
        /// </summary>
        public Command GoDsThongViPham_QH
        {
            get
            {
                return new Command<ThongKeViPham_TheoUser>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    NavigationParameters oPara = new NavigationParameters();
                    oPara.Add("userName", obj.UserName);
                    oPara.Add("trangThai", "QH");
                    oPara.Add("tinhTrang", "User");
                    oPara.Add("donViID", "");
                    oPara.Add("isPhanAnh", false);
                    oPara.Add("LoaiPA", _maLoaiPA);

                    await NavigationService.NavigateAsync("/ViPham_List", oPara);

                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Same as GoDsThongViPham_QH except that trangThai is "CH".
        /// </summary>
        public Command GoDsThongViPham_CH
        {
            get
            {
                return new Command<ThongKeViPham_TheoUser>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    NavigationParameters oPara = new NavigationParameters();
                    oPara.Add("userName", obj.UserName);
                    oPara.Add("trangThai", "CH");
                    oPara.Add("tinhTrang", "User");
                    oPara.Add("donViID", "");
                    oPara.Add("isPhanAnh", false);
                    oPara.Add("LoaiPA", _maLoaiPA);


                    await NavigationService.NavigateAsync("/ViPham_List", oPara);

                    IsBusy = false;
                });
            }
        }
        #endregion

        #region Query
        /// <summary>
        /// Makes two awaited service calls in sequence, the unit statistics first and then the
        /// violation-type statistics. Each list is summed into its totals. For example, unit rows
        /// with Conhan 3 and 5 and QuaHan 1 and 0 give ConHanTong_DonVi 8 and QuaHanTong_DonVi 1. A
        /// null or empty list clears only that section's IsHaveData flag and leaves the previous
        /// list and totals as they were.
        /// </summary>
        private async void VPTTOnService(int check = 0)
        {
            try
            {
                IsLoading = true;
                IsLoadingInit = true;
                // Both flags are set to true before the calls. A section that was marked empty by
                // an earlier load is therefore shown again until its new result arrives.
                IsHaveData_DonVi = true;
                IsHaveData_LoaiVP = true;

                var lstDonVi = await _connectAPI.ThongKeViPham_DonVi(Convert.ToInt32(_maLoaiPA), _appSetting.MaDonVi);

                if (lstDonVi?.Count > 0)
                {
                    // The unit sums use int accumulators and are then widened into the long
                    // properties. The violation-type sums below use long throughout.
                    int maxQH_DV = 0, maxCH_DV = 0;
                    foreach (var item in lstDonVi)
                    {
                        maxCH_DV += item.Conhan;
                        maxQH_DV += item.QuaHan;
                    }
                    QuaHanTong_DonVi = maxQH_DV;
                    ConHanTong_DonVi = maxCH_DV;

                    ThongKeVPTT_DonVi = lstDonVi;
                }
                else
                {
                    IsHaveData_DonVi = false;
                }

                // IsLoadingInit is cleared once the unit section is filled, while IsLoading stays
                // set until the second call also finishes.
                IsLoadingInit = false;
                var lstLoaiVP = await _connectAPI.ThongKeViPham_LoaiVP(Convert.ToInt32(_maLoaiPA), _appSetting.MaDonVi);

                if (lstLoaiVP?.Count > 0)
                {
                    long maxCH_QD = 0, maxQH_QD = 0, maxCH_BB = 0, maxQH_BB = 0;
                    foreach (var item in lstLoaiVP)
                    {
                        maxCH_BB += item.ConhanBB;
                        maxQH_BB += item.QuaHanBB;

                        maxCH_QD += item.ConhanQD;
                        maxQH_QD += item.QuaHanQD;
                    }
                    QuaHanTong_LoaiVP_BB = maxQH_BB;
                    ConHanTong_LoaiVP_BB = maxCH_BB;
                    QuaHanTong_LoaiVP_QD = maxQH_QD;
                    ConHanTong_LoaiVP_QD = maxCH_QD;
                    ThongKeVPTT_LoaiViPham = lstLoaiVP;
                }
                else
                {
                    IsHaveData_LoaiVP = false;
                }


                IsLoading = false;

                // Uses invariant culture with 24-hour time followed by day/month/year. The value
                // is stored both in the app settings and in the bound property. It is reached only
                // on success, so a failed load keeps the previous timestamp.
                string _ngayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                _appSetting.NgayCapNhat_VPTT = _ngayCapNhat;
                NgayCapNhat = _ngayCapNhat;
            }
            catch (Exception ex)
            {

                // On any exception, including a bad _maLoaiPA, the loading flags are cleared and
                // the IsHaveData flags keep the true value set at the start. The error goes to App
                // Center with a tag naming this method, and Debugger.Break pauses an attached
                // debugger.
                IsLoading = false;

                IsLoadingInit = false;
                var dp = new Dictionary<string, string>
                {
                    { "Erro",  "VPTTOnService - ViPham_Main_NewViewModel" }
                };
                Crashes.TrackError(ex, dp);
                Debugger.Break();
                
            }
        }

        /// <summary>
        /// Loads the post-processing feedback statistics and reshapes them into
        /// ThongKeViPham_TheoLoai rows so the violation-type section can show them. Each unit name
        /// goes into TenLoaiViPham, each unit Id into DonViID, and each count into the BB fields.
        /// The QD totals and the unit section are not touched.
        /// </summary>
        private async void GetPhanAnhSauXL()
        {
            try
            {
                IsLoading = true; ;
                IsHaveData_LoaiVP = true;
                ThongKePhanAnh_Model lstLoaiVP = await _connectAPI.ThongKePhanAnhViPham();

                // A null response, a null IntTheoDonVi or an empty list all take the else branch
                // and mark the section as having no data.
                if (lstLoaiVP?.IntTheoDonVi?.Count > 0)
                {
                    int maxCH_BB = 0, maxQH_BB = 0;
                    var list = new List<ThongKeViPham_TheoLoai>();
                    foreach (var item in lstLoaiVP?.IntTheoDonVi)
                    {
                        // Null entries are skipped, so they add nothing to the totals or the list.
                        if (item != null)
                        {
                            // Convert.ToInt32 throws when a count falls outside the int range, and
                            // the whole load then ends in the catch below.
                            ThongKeViPham_TheoLoai itemNew = new ThongKeViPham_TheoLoai
                            {
                                TenLoaiViPham = item.TenDonVi,
                                DonViID = item.Id,
                                QuaHanBB = Convert.ToInt32(item.IntQuaHan),
                                ConhanBB = Convert.ToInt32(item.IntConHan)
                            };
                            maxQH_BB += itemNew.QuaHanBB;
                            maxCH_BB += itemNew.ConhanBB;
                            list.Add(itemNew);
                        }
                    }
                    // The list is replaced by a new instance, which raises the property change so
                    // the view rebinds the rows.
                    ThongKeVPTT_LoaiViPham = list;
                    QuaHanTong_LoaiVP_BB = maxQH_BB;
                    ConHanTong_LoaiVP_BB = maxCH_BB;
                }
                else
                {
                    IsHaveData_LoaiVP = false;
                }
                IsLoading = false;
            }
            catch (Exception ex)
            {
                // Unlike VPTTOnService, a failure here also clears IsHaveData_LoaiVP, so the view
                // shows its empty state rather than stale rows.
                IsHaveData_LoaiVP = false;
                IsLoading = false;
                var dp = new Dictionary<string, string>
                {
                    { "Erro",  "GetPhanAnhSauXL - ViPham_Main_NewViewModel" }
                };
                Crashes.TrackError(ex, dp);
                Debugger.Break();

            }
        }

        #endregion
    }
}
