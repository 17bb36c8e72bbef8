/*
 * Backs a construction-inspection form: it builds a request object, lets the user attach uploaded
 * files and land parcels, validates the input and submits it. Navigation passes in a permit item
 * and an IsPhanAnhXDKP flag, and InitParamService then creates ParamService. In one mode
 * ParamService is filled from the permit; in the other, ward and street lists are loaded from
 * danhMucDb. The selection setters, the form fields and the upload results are all copied into
 * ParamService, which SubmitCommand checks step by step and sends to
 * giayPhepXayDungDb.KiemTraThongTinXayDung. Attachments live in DanhSachMedia; each tile carries
 * IsUpload while its upload runs and gets UrlIMG when the upload succeeds.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using NugetNavigation;
using Plugin.Media.Abstractions;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using ShareXayDung;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    internal class KiemTraCongTrinhViewModel : MainViewModelBase
    {
        /// <summary>
        /// This string is the navigation key that OnNavigationAsync reads, and the
        /// GiayPhepXayDungItem setter also passes it to SetProperty.
        /// </summary>
        public const string GIAYPHEPXDITEM_PARAM = "GiayPhepXayDungItem";
        /// <summary>
        /// This string is the navigation key for the mode flag, and the IsPhanAnhXDKP setter also
        /// passes it to SetProperty.
        /// </summary>
        public const string ISPHANANHXDKP_PARAM = "IsPhanAnhXDKP";

        private readonly IGiayPhepXayDungDb giayPhepXayDungDb;
        private readonly IDanhMucDb danhMucDb;
        private readonly IThongKe thongKeDb;

        private readonly IConfigHttpService httpService;
        private readonly IConfigData configData;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigMedia configMedia;
        public readonly IConfigUtils configUtils;

        /// <summary>
        /// Holds "XDKP" or "XDSP" as chosen in InitParamService. It is copied into
        /// ParamService.MaLoaiViPham and into every ThuaDat row added after that point.
        /// </summary>
        private string _maLoaiViPham;

        private bool _isShowDuong;
        public bool IsShowDuong { get { return _isShowDuong; } set { SetProperty(ref _isShowDuong, value); } }
        private bool _isShowPhuongXa;
        public bool IsShowPhuongXa { get { return _isShowPhuongXa; } set { SetProperty(ref _isShowPhuongXa, value); } }

        private bool _isLoadingQuanHuyen = false;
        public bool IsLoadingQuanHuyen { get { return _isLoadingQuanHuyen; } set { SetProperty(ref _isLoadingQuanHuyen, value); } }
        private bool _isLoadingPhuongXa = false;
        public bool IsLoadingPhuongXa { get { return _isLoadingPhuongXa; } set { SetProperty(ref _isLoadingPhuongXa, value); } }
        private bool _isLoadingDuong = false;
        public bool IsLoadingDuong { get { return _isLoadingDuong; } set { SetProperty(ref _isLoadingDuong, value); } }

        private List<DM_Duong> _duongs;
        public List<DM_Duong> Duongs { get { return _duongs; } set { SetProperty(ref _duongs, value); } }
        private List<DM_PhuongXa> _phuongXas;
        public List<DM_PhuongXa> PhuongXas { get { return _phuongXas; } set { SetProperty(ref _phuongXas, value); } }
        private List<DM_QuanHuyen> _quanHuyens;
        public List<DM_QuanHuyen> QuanHuyens { get { return _quanHuyens; } set { SetProperty(ref _quanHuyens, value); } }

        private DM_Duong _selectedDuong;
        public DM_Duong SelectedDuong
        {
            get { return _selectedDuong; }
            set
            {
                // The selection is mirrored into ParamService, so ParamService must already exist;
                // InitParamService creates it. Clearing the selection resets DuongID to 0 and
                // TenDuong to null.
                SetProperty(ref _selectedDuong, value);
                if (_selectedDuong != null)
                {
                    ParamService.DuongID = _selectedDuong.DuongID;
                    ParamService.TenDuong = _selectedDuong.TenDuong;
                }
                else
                {
                    ParamService.DuongID = 0;
                    ParamService.TenDuong = null;
                }
            }
        }

        private DM_QuanHuyen _selectedQuanHuyen;
        public DM_QuanHuyen SelectedQuanHuyen
        {
            get { return _selectedQuanHuyen; }
            set
            {
                SetProperty(ref _selectedQuanHuyen, value);
                if (_selectedQuanHuyen != null)
                {
                    ParamService.MaQuan = "785";
                    ParamService.TenQuan = _selectedQuanHuyen.TenQuanHuyen;
                    // While the base class reports IsLoadingInit, the ward list is not reloaded,
                    // which stops the selection cascade during setup.
                    if (!IsLoadingInit)
                    {
                        // The ward list is always requested with the fixed code "785", not with a
                        // code taken from the chosen district.
                        InitDmPhuong("785");
                    }
                }
                else
                {
                    ParamService.MaQuan = null;
                    ParamService.TenQuan = null;
                    if (!IsLoadingInit)
                    {
                        // "-2" makes InitDmPhuong clear PhuongXas to null without querying.
                        InitDmPhuong("-2");
                    }
                }
            }
        }

        private DM_PhuongXa _selectedPhuongXa;
        public DM_PhuongXa SelectedPhuongXa
        {
            get { return _selectedPhuongXa; }
            set
            {
                SetProperty(ref _selectedPhuongXa, value);
                if (_selectedPhuongXa != null)
                {
                    // MaPhuong set here is the value that InputValidation_XDKP later requires to
                    // be non-empty.
                    ParamService.MaPhuong = _selectedPhuongXa.MaPhuongXa;
                    ParamService.TenPhuong = _selectedPhuongXa.TenPhuongXa;
                    if (!IsLoadingInit)
                    {
                        // Picking a ward reloads the streets for that ward. Clearing the ward
                        // passes "-2", which sets Duongs to null.
                        InitDmDuong(_selectedPhuongXa.MaPhuongXa, "785");
                    }
                }
                else
                {
                    ParamService.MaPhuong = null;
                    ParamService.TenPhuong = null;
                    if (!IsLoadingInit)
                    {
                        InitDmDuong("-2", "785");
                    }
                }
            }
        }

        /// <summary>
        /// The request object that is built up across the page and sent on submit. It is null until
        /// OnNavigationAsync receives the mode flag.
        /// </summary>
        public KiemTraThongTinXayDung_Param ParamService { get; set; }
        private ObservableCollection<CameraQLXDModel> _danhSachMedia;
        public ObservableCollection<CameraQLXDModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { SetProperty(ref _danhSachMedia, value); }
        }

        private GiayPhepXayDungGetLst_Result _giayPhepXayDungItem;
        public GiayPhepXayDungGetLst_Result GiayPhepXayDungItem { get { return _giayPhepXayDungItem; } set { SetProperty(ref _giayPhepXayDungItem, value, GIAYPHEPXDITEM_PARAM); } }

        private ObservableCollection<DanhSachCacThongKe_Model> _dsThongTin;
        public ObservableCollection<DanhSachCacThongKe_Model> DSThongKe { get { return _dsThongTin; } set { SetProperty(ref _dsThongTin, value); } }

        private ObservableCollection<ThuaDat> _thuaDats;
        public ObservableCollection<ThuaDat> ThuaDats { get { return _thuaDats; } set { SetProperty(ref _thuaDats, value); } }

        private DateTime _ngayXuLy;
        public DateTime NgayXuLy { get { return _ngayXuLy; } set { SetProperty(ref _ngayXuLy, value); } }
        private DateTime? _ngayDuKien;
        public DateTime? NgayDuKien { get { return _ngayDuKien; } set { SetProperty(ref _ngayDuKien, value); } }
        private string _thanhPhanKiemTra;
        public string ThanhPhanKiemTra { get { return _thanhPhanKiemTra; } set { SetProperty(ref _thanhPhanKiemTra, value); } }

        // Danh mục XDKP
        private string _soNha;
        public string SoNha { get { return _soNha; } set { SetProperty(ref _soNha, value); } }
        private string _chuDauTu;
        public string ChuDauTu { get { return _chuDauTu; } set { SetProperty(ref _chuDauTu, value); } }
        private bool _isPhanAnhXDKP;
        public bool IsPhanAnhXDKP { get { return _isPhanAnhXDKP; } set { SetProperty(ref _isPhanAnhXDKP, value, ISPHANANHXDKP_PARAM); } }

        public ICommand ThemMoiThuaDatCommand { get; private set; }
        public ICommand XoaThuaDatCommand { get; private set; }
        public ICommand SubmitCommand { get; private set; }
        public ICommand XemListKiemTraCommand { get; private set; }
        public ICommand Show_ListLichSu
        {
            get
            {
                // A new Command is created on every read of the property. Its argument must be
                // non-null because SoGiayPhep is read from it.
                return new Command<GiayPhepXayDungGetLst_Result>((obj) =>
                {
                    Get_LichSuKiemTra(obj.SoGiayPhep);
                });
            }
        }
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
                    // The IsBusy guard drops taps that arrive while another busy action is
                    // running.
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url);
                    IsBusy = false;
                });
            }
        }
        public KiemTraCongTrinhViewModel(INavigationService NavigationService
            , IGiayPhepXayDungDb giayPhepXayDungDb
            , IThongKe thongKeDb
            , IDanhMucDb danhMucDb
            , IConfigHttpService httpService
            , IConfigData configData
            , IConfigUserDialog configUserDialog
            , IConfigMedia configMedia
            , IConfigUtils configUtils) : base(NavigationService)
        {
            this.giayPhepXayDungDb = giayPhepXayDungDb;
            this.thongKeDb = thongKeDb;
            this.danhMucDb = danhMucDb;
            this.httpService = httpService;
            this.configData = configData;
            this.configUserDialog = configUserDialog;
            this.configMedia = configMedia;
            this.configUtils = configUtils;

            DanhSachMedia = new ObservableCollection<CameraQLXDModel>();
            ThuaDats = new ObservableCollection<ThuaDat>();

            // NgayXuLy starts at the current time, so the MinValue check in InputValidation only
            // fails if the bound date is reset. ThanhPhanKiemTra starts as the signed-in user's
            // full name.
            NgayXuLy = DateTime.Now;
            ThanhPhanKiemTra = this.configData.GetFullName();
            InitCommand();
        }

        private void InitCommand()
        {
            ThemMoiThuaDatCommand = new Command(() =>
            {
                AddItemThuaDats();
            });
            // The list always keeps at least one parcel row. Deleting the last row replaces the
            // collection and adds a fresh blank row tagged with the current _maLoaiViPham.
            XoaThuaDatCommand = new Command<ThuaDat>((ThuaDat thuaDat) =>
            {
                if (ThuaDats.Count > 1)
                {
                    ThuaDats.Remove(thuaDat);
                }
                else
                {
                    ThuaDats = new ObservableCollection<ThuaDat>();
                    AddItemThuaDats();
                }
            });
            // The checks run in order and stop at the first failure, and each failing check shows
            // its own toast. A return inside try still runs finally, so the loading dialog is
            // hidden and IsBusy is cleared on every path. Exceptions are logged, not shown to the
            // user.
            SubmitCommand = new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                configUserDialog.ShowLoading();
                try
                {
                    if (!InputValidation()) return;
                    // Files are checked before the XDKP fields. A missing or still-uploading
                    // attachment is therefore reported ahead of a missing owner or house number.
                    if (!PushFilesXuLyToParamService()) return;
                    if (!InputValidation_XDKP()) return;
                    if (!PushThuaDatsToParamService()) return;
                    await OnSubmitCommand();
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, "KiemTraCongTrinhViewModel", "SubmitCommand");
                }
                finally
                {
                    configUserDialog.HideLoading();
                    IsBusy = false;
                }
            });

            // Opens the inspection history page and passes the permit id under the key
            // "GiayPhepXayDungID".
            XemListKiemTraCommand = new Command<long>(async (giayphepid) =>
            {
                if (IsBusy) return;
                IsBusy = true;

                INavigationParameters p = new NavigationParameters();
                p.Add("GiayPhepXayDungID", giayphepid);

                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), p);
                IsBusy = false;
            });
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // The permit item has to be read before the mode flag is handled, because
            // InitParamService reads _giayPhepXayDungItem in the non-XDKP branch.
            if (parameters.ContainsKey(GIAYPHEPXDITEM_PARAM))
            {
                GiayPhepXayDungItem = (GiayPhepXayDungGetLst_Result)parameters[GIAYPHEPXDITEM_PARAM];
            }
            if (parameters.ContainsKey(ISPHANANHXDKP_PARAM))
            {
                IsPhanAnhXDKP = (bool)parameters[ISPHANANHXDKP_PARAM];

                // InitParamService must run before AddItemThuaDats so that the first parcel row
                // gets the right MaLoaiViPham. If the mode flag is absent, ParamService is not
                // created and no row is added.
                InitParamService();
                AddItemThuaDats();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        private async void Get_LichSuKiemTra(string soGiayPhep)
        {
            // Fetches page 1 with up to 10 rows. The permit number is sent in the LoaiKiemTra
            // field, and the user, unit and role come from configData.
            Param_CongTrinh param = new Param_CongTrinh
            {
                UserID = configData.GetUserID(),
                DonViID = configData.GetDonViID().ToString(),
                RoleName = configData.GetRoleNameXayDung(),
                PageNum = 1,
                PageSize = 10,
                LoaiKiemTra = soGiayPhep
            };

            try
            {
                var dsThongtin = await thongKeDb.Get_LichSuKiemTra(param);

                // The history is replaced on every call, so null or an empty result clears the
                // previous permit's list.
                DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>(dsThongtin ?? new List<DanhSachCacThongKe_Model>());
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "KiemTraCongTrinhViewModel", nameof(Get_LichSuKiemTra));
            }
        }
        private void InitParamService()
        {
            // Every new request starts with the unit, the user identity and the fixed district
            // "785". The non-XDKP branch overwrites the district with the permit's own values.
            ParamService = new KiemTraThongTinXayDung_Param
            {
                MaDonVi = configData.GetMaDonVi(),
                CanBoXuLy = configData.GetUserName(),
                TenCanBoXuLy = configData.GetFullName(),
                DonViID = configData.GetDonViID(),
                UserID = configData.GetUserID(),

                MaQuan = "785",
                TenQuan = "Huyện Mẫu",
            };

            // In XDKP mode only the ward list is loaded, and location and owner are left for the
            // user. Otherwise the location, permit number, issue date, house number and owner are
            // copied from the permit item.
            if (IsPhanAnhXDKP)
            {
                _maLoaiViPham = "XDKP";
                InitDmPhuong("785");
            }
            else
            {
                _maLoaiViPham = "XDSP";

                ParamService.DuongID = _giayPhepXayDungItem.DuongID;
                ParamService.TenDuong = _giayPhepXayDungItem.TenDuong;

                ParamService.MaPhuong = _giayPhepXayDungItem.MaPhuong;
                ParamService.TenPhuong = _giayPhepXayDungItem.TenPhuong;

                ParamService.MaQuan = _giayPhepXayDungItem.MaQuan;
                ParamService.TenQuan = _giayPhepXayDungItem.TenQuan;

                ParamService.GiayPhepXayDungID = _giayPhepXayDungItem.ID;
                ParamService.DiaChiXayDung = _giayPhepXayDungItem.DiaChi;
                ParamService.SoGiayPhep = _giayPhepXayDungItem.SoGiayPhep;
                ParamService.NgayCap = _giayPhepXayDungItem.NgayCap;

                SoNha = _giayPhepXayDungItem.SoNha;
                ChuDauTu = _giayPhepXayDungItem.ChuDauTu;
            }

            // This runs after both branches, so the request always carries the type that was just
            // chosen.
            ParamService.MaLoaiViPham = _maLoaiViPham;
        }
        private void AddItemThuaDats()
        {
            // The new row takes _maLoaiViPham at this moment, so rows added before
            // InitParamService have an unset type.
            ThuaDats.Add(new ThuaDat
            {
                MaLoaiViPham = _maLoaiViPham
            });
        }

        private async Task InitDmDuong(string maPhuong, string maQuan)
        {
            // A null code or the "-2" value clears the street list without a query.
            if (maPhuong == null || maPhuong.Equals("-2"))
            {
                Duongs = null;
                return;
            }

            // The loading flag wraps the query so the view can show progress. It is cleared only
            // after GetListDuong returns.
            IsLoadingDuong = true;
            DM_DuongParam param = new DM_DuongParam
            {
                MaDonVi = configData.GetMaDonVi(),
                DonViID = configData.GetDonViID(),
                UserID = configData.GetUserID(),
                MaPhuongXa = maPhuong,
                MaQuanHuyen = maQuan
            };
            Duongs = await danhMucDb.GetListDuong(param);
            IsLoadingDuong = false;
        }
        private async Task InitDmPhuong(string maQuan)
        {
            // A null code or "-2" clears the ward list without a query. Any other code loads the
            // wards for that district, with QuanHuyenID fixed at 0.
            if (maQuan == null || maQuan.Equals("-2"))
            {
                PhuongXas = null;
                return;
            }
            IsLoadingPhuongXa = true;
            DM_PhuongXaParam param = new DM_PhuongXaParam
            {
                QuanHuyenID = 0,
                MaQuanHuyen = maQuan,
                MaDonVi = configData.GetMaDonVi(),
                DonViID = configData.GetDonViID(),
                UserID = configData.GetUserID()
            };
            PhuongXas = await danhMucDb.GetListPhuongXa(param);
            IsLoadingPhuongXa = false;
        }
        private async Task InitDmQuan()
        {
            IsLoadingQuanHuyen = true;
            DM_QuanHuyenParam param = new DM_QuanHuyenParam
            {
                MaDonVi = configData.GetMaDonVi(),
                DonViID = configData.GetDonViID(),
                UserID = configData.GetUserID()
            };
            QuanHuyens = await danhMucDb.GetListQuanHuyen(param);
            IsLoadingQuanHuyen = false;
        }

        private bool InputValidation()
        {
            // ThanhPhanKiemTra is copied into ParamService before the checks, so the request
            // carries the edited value even if a later step fails.
            var paramService = ParamService;
            paramService.ThanhPhanKiemTra = ThanhPhanKiemTra;
            // The report number must be positive: 0, the unset value, or a negative number is
            // refused.
            if (paramService.SoBienBan <= 0)
            {
                configUserDialog.Toast("Chưa nhập số biên bản", 2000, 3, StyleMessageToast.WARNING);
                return false;
            }
            if (string.IsNullOrWhiteSpace(paramService.Sufix))
            {
                configUserDialog.Toast("Chưa nhập kí hiệu", 2000, 3, StyleMessageToast.WARNING);
                return false;
            }
            if (string.IsNullOrWhiteSpace(paramService.NoiDungXuLy))
            {
                configUserDialog.Toast("Chưa nhập nội dung", 2000, 3, StyleMessageToast.WARNING);
                return false;
            }
            if (string.IsNullOrWhiteSpace(paramService.ThanhPhanKiemTra))
            {
                configUserDialog.Toast("Chưa nhập thành phần kiểm tra", 2000, 3, StyleMessageToast.WARNING);
                return false;
            }
            // Only DateTime.MinValue counts as missing, so any other date is accepted.
            if (NgayXuLy == DateTime.MinValue)
            {
                configUserDialog.Toast("Chưa chọn ngày xử lý", 2000, 3, StyleMessageToast.WARNING);
                return false;
            }

            return true;
        }
        private bool PushFilesXuLyToParamService()
        {
            bool flag = true;
            if (DanhSachMedia.Count > 0)
            {
                string urlIMGs = string.Empty;
                foreach (var item in DanhSachMedia)
                {
                    if (item.IsUpload)
                    {
                        configUserDialog.Toast("Tệp đính kèm đang được tải", 2000, 3, StyleMessageToast.WARNING);
                        flag = false;
                        break;
                    }
                    urlIMGs += item.UrlIMG + "@";
                }
                // After an early break this still stores the paths gathered so far. Because false
                // is returned, that partial value is never submitted.
                ParamService.FileXuLy = urlIMGs;
            }
            else
            {
                configUserDialog.Toast("Vui lòng đính kèm thêm tập tin", 2000, 3, StyleMessageToast.WARNING);
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// Used only in XDKP mode. A row with both SoThua and SoTo above 0 is kept, and a row with
        /// neither is dropped silently. A row with only one of them filled stops the submit. For
        /// example, the rows (5,2), (0,0) and (3,0) keep (5,2), skip (0,0) and fail on (3,0).
        /// </summary>
        private bool PushThuaDatsToParamService()
        {
            if (!IsPhanAnhXDKP) return true;
            bool flag = true;
            if (ThuaDats.Count > 0)
            {
                List<ThuaDat> thuaDats = new List<ThuaDat>();
                foreach (var item in ThuaDats)
                {
                    bool totalH = item.SoThua > 0, totalW = item.SoTo > 0;
                    if (totalH && totalW)
                    {
                        thuaDats.Add(item);
                    }
                    else if (totalH || totalW)
                    {
                        configUserDialog.Toast("Nhập đủ thông tin thửa đất", 2000, 3, StyleMessageToast.WARNING);
                        flag = false;
                        break;
                    }
                }
                // Kept rows are stored as JSON text. When the list is empty this line is skipped,
                // StrThuaDats keeps its earlier value, and the method returns true.
                ParamService.StrThuaDats = JsonConvert.SerializeObject(thuaDats);
            }

            return flag;
        }
        /// <summary>
        /// Used only in XDKP mode, where the user types the owner and house number and must pick a
        /// ward. In the other mode these values come from the permit item.
        /// </summary>
        private bool InputValidation_XDKP()
        {
            if (!IsPhanAnhXDKP) return true;
            var paramService = ParamService;
            if (string.IsNullOrWhiteSpace(ChuDauTu))
            {
                configUserDialog.Toast("Nhập chủ đầu tư", 2000, 3, StyleMessageToast.WARNING);
                return false;
            }
            if (string.IsNullOrWhiteSpace(SoNha))
            {
                configUserDialog.Toast("Nhập số nhà", 2000, 3, StyleMessageToast.WARNING);
                return false;
            }
            if (string.IsNullOrEmpty(paramService.MaPhuong))
            {
                configUserDialog.Toast("Chưa chọn phường", 2000, 3, StyleMessageToast.WARNING);
                return false;
            }

            return true;
        }
        /// <summary>
        /// The date, owner and house number are copied into ParamService only here, just before the
        /// call, so later edits are picked up.
        /// </summary>
        private async Task OnSubmitCommand()
        {
            ParamService.NgayXuLy = NgayXuLy;
            ParamService.NgayDuKien = NgayDuKien;

            ParamService.ChuDauTu = ChuDauTu;
            ParamService.SoNha = SoNha;

            var succcess = await giayPhepXayDungDb.KiemTraThongTinXayDung(ParamService);
            // Only a non-null true counts as success. A null or false result leaves the user on
            // the page with the form intact.
            if (succcess.HasValue && succcess.Value == true)
            {
                configUserDialog.Toast("Lưu thành công", 2000, 3, StyleMessageToast.SUCCESS);

                // On success the page returns to the previous page with "Refresh_Page" set to
                // true.
                INavigationParameters p = new NavigationParameters();
                p.Add("Refresh_Page", true);
                await NavigationService.NavigateBackAsync(p);
            }
            else
            {
                configUserDialog.Toast("Lưu không thành công", 2000, 3, StyleMessageToast.FAIL);
            }
        }

        public ICommand ChonTapTinCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // The sheet offers only "Chụp hình" and "Album"; any other reply, including
                    // the cancel button, does nothing.
                    var strAction = await configUserDialog.ActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
                    switch (strAction)
                    {
                        case "Chụp hình":
                            TakePhoto();
                            break;
                        case "Quay phim":
                            TakeVideo();
                            break;
                        case "Album":
                            PhotoAlbum();
                            break;
                        default:
                            break;
                    }
                    // The capture helpers are async void, so IsBusy is cleared before the picker
                    // or the upload finishes.
                    IsBusy = false;
                });
            }
        }
        public ICommand ClickedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (item) =>
                {
                    // A tile still uploading has no server path yet, so tapping it does nothing.
                    if (item.IsUpload) return;
                    if (IsBusy) return;
                    IsBusy = true;

                    await OnNavigationFileViewerAlfresco(item.UrlIMG);

                    IsBusy = false;
                });
            }
        }
        public ICommand LongClickedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (item) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // After confirmation the tile is only removed from DanhSachMedia; this path
                    // makes no server call.
                    var answer = await configUserDialog.Confirm("Thông báo", "Bạn có muốn xóa không?", "Có", "Đóng");
                    if (answer)
                    {
                        XoaMedia(item);
                    }
                    IsBusy = false;
                });
            }
        }
        public ICommand MediaSelectedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (camera) =>
                {
                    if (camera == null) return;
                    if (IsBusy) return;
                    IsBusy = true;
                    var strAction = await configUserDialog.ActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
                    switch (strAction)
                    {
                        case "Xem":
                            // The tile's position in the list is passed, and XemMedia maps it to
                            // the matching entry among the uploaded files.
                            XemMedia(_danhSachMedia.IndexOf(camera));
                            break;
                        case "Xóa":
                            XoaMedia(camera);
                            break;
                        default:
                            break;
                    }
                    IsBusy = false;
                });
            }
        }
        private async void TakePhoto()
        {
            MediaFile file = await configMedia.TakePhoto();
            // A capture is uploaded only if the returned file has a non-empty path. The album and
            // video helpers only check that the file is not null.
            if (file != null && !string.IsNullOrEmpty(file.Path))
            {
                UploadFile(file.Path);
            }
        }
        private async void PhotoAlbum()
        {
            MediaFile file = await configMedia.PickPhoto();
            if (file != null)
            {
                UploadFile(file.Path);
            }
        }
        private async void TakeVideo()
        {
            MediaFile file = await configMedia.TakeVideo();
            if (file != null)
            {
                UploadFile(file.Path);
            }
        }
        /// <summary>
        /// The tile is added before the upload starts, with IsUpload set, so the list shows
        /// progress and submit waits for it. On failure the tile is removed again. If an exception
        /// is thrown, it is logged and the tile is removed as well.
        /// </summary>
        private async void UploadFile(string pathFile, byte[] byteFile = null)
        {
            CameraQLXDModel camera = new CameraQLXDModel();
            try
            {
                // The upload name is this prefix, an underscore, a 17-digit timestamp down to
                // milliseconds, and the original extension. The extension is the text after the
                // last dot, so a path with no dot passes its whole text as the extension.
                string fileFirst = "PhanAnhVPXD";
                var fileType = pathFile.Split('.').Last();
                camera.TenFile = fileFirst + "_" + $"{DateTime.Now:yyyyMMddHHmmssfff}" + "." + fileType;
                camera.IsUpload = true;

                bool isImage;
                ImageSource imageSFile = configUtils.GetImageByTypeFile(fileType, out isImage);

                // Images show the local file as their preview. Other file types show the icon that
                // configUtils returns for that extension.
                if (isImage)
                {
                    camera.IMGShow = pathFile;
                }
                else
                {
                    camera.IMGShow = imageSFile;
                }

                // The tile is added here, and any later failure removes this same instance by
                // reference.
                DanhSachMedia.Add(camera);

                IDictionary<string, string> header = new Dictionary<string, string>();
                // The server receives the user's unit id in the "donViID" header.
                header.Add("donViID", configData.GetDonViID().ToString());

                string resultUpload;
                string urldomain = "https://xaydung.example/app/Service_QLXD/api/UploadFileAlfrescoFTP";
                // Bytes are sent when the caller passes them; otherwise the file is read from
                // pathFile.
                if (byteFile != null)
                {
                    resultUpload = await httpService.PostUploadFileAsync(urldomain, camera.TenFile, byteFile, header);
                }
                else
                {
                    resultUpload = await httpService.PostUploadFileAsync(urldomain, camera.TenFile, pathFile, header);
                }

                // A non-empty response is treated as the stored server path and becomes UrlIMG,
                // which submit and the viewer use later.
                if (!string.IsNullOrEmpty(resultUpload))
                {
                    camera.UrlIMG = resultUpload;
                    camera.IsUpload = false;
                }
                else
                {
                    camera.IsUpload = false;
                    XoaMedia(camera);
                    configUserDialog.Toast("Tải tập tin không thành công!", 2000, 2, StyleMessageToast.FAIL);
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "KiemTraCongTrinhViewModel", "UploadFile");
                System.Console.WriteLine(ex);
                camera.IsUpload = false;
                XoaMedia(camera);
            }
        }
        /// <summary>
        /// index: index access of collection danhsachmedia
        /// </summary>
        /// <param name="index"></param>
        private void XemMedia(int index)
        {
            // The list gets one URL per tile that has a server path, built from the web root plus
            // "/" plus UrlIMG. Tiles that are still uploading or failed are skipped.
            List<string> imagesUrl = new List<string>();

            if (DanhSachMedia != null)
            {
                string _sourceUrl = "https://xaydung.example/app/SourceWeb/";
                foreach (var item in DanhSachMedia)
                {
                    if (item != null && !string.IsNullOrEmpty(item.UrlIMG))
                    {
                        imagesUrl.Add(_sourceUrl + "/" + item.UrlIMG);
                    }
                }
            }
            var target = DanhSachMedia?.ElementAtOrDefault(index);
            // A bad index, or a tile with no server path, makes this return without opening
            // anything.
            if (target == null || string.IsNullOrEmpty(target.UrlIMG)) return;
            // The position counts only the tiles before the index that have a path. For example,
            // with tiles A (path), B (uploading) and C (path), index 2 counts 1 tile before it and
            // opens imagesUrl[1], which is C.
            OnNavigationFileViewerAlfresco(imagesUrl[DanhSachMedia.Take(index).Count(m => m != null && !string.IsNullOrEmpty(m.UrlIMG))]);
        }
        private void XoaMedia(CameraQLXDModel item)
        {
            // Removal is by reference, so the same tile instance that was added must be passed.
            DanhSachMedia.Remove(item);
        }
    }
}
