/*
 * Loads a reported construction violation by ID, prefills a submission object with its details and
 * the signed-in user's identity, then collects the user's inspection record, attachments and land
 * parcels, and posts them. OnNavigationAsync must run first: it fixes the violation kind, adds the
 * first parcel row and starts the detail load. The ward and street pickers reload each other
 * through their setters, except while IsLoadingInit is set during that first load. Media files
 * upload one by one as soon as they are picked, and each list item carries an IsUpload flag until
 * its server URL arrives. SubmitCommand runs four validation and copy steps in a fixed order,
 * writing into ParamService, and stops at the first failure before the final save call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using Plugin.Media.Abstractions;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using NugetNavigation;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    /// <summary>
    /// View model behind the record-drafting page; ParamService is the single object that setters,
    /// loaders and submit helpers all write into and that the save call sends.
    /// </summary>
    internal class LapBienBanViewModel : MainViewModelBase
    {
        private readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        private readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly IDanhMucDb danhMucDb;
        private readonly ConfigSettings.IConfigHttpService httpService;
        private readonly ConfigSettings.IConfigUserDialog configUserDialog;
        public readonly ConfigSettings.IConfigUtils configUtils;
        private readonly ConfigSettings.IConfigData configData;
        private readonly ConfigSettings.IConfigMedia configMedia;

        /// <summary>
        /// Navigation keys read in OnNavigationAsync; the value under VIPHAMID_PARAM is unboxed
        /// directly as long, so the caller must pass a long, not an int.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string MALOAIVIPHAM_PARAM = "MaLoaiViPham";

        /// <summary>
        /// Violation kind code taken from navigation ("XDKP" or "XDSP" are the cases handled); it
        /// is stamped on every new parcel row and decides whether InitChiTietViPham copies the
        /// record's address and permit fields.
        /// </summary>
        private string _maLoaiViPham;
        private Models.LoaiViPhamXD _loaiViPhamXDSelected;
        private PhanAnhVPXD_ChiTiet_Result _chiTietViPham;

        private ObservableCollection<ThuaDat> _thuaDats;

        #region Page Bool
        /// <summary>
        /// When true, the parcel list and the owner, house number and ward checks take part in
        /// submit; when false, address data is copied from the loaded record instead.
        /// </summary>
        private bool _isPhanAnhXDKP;
        private bool _isShowDuong;
        private bool _isShowPhuongXa;
        private bool _isLoadingQuanHuyen;
        private bool _isLoadingPhuongXa;
        private bool _isLoadingDuong;
        #endregion

        private List<DM_Duong> _duongs;
        private List<DM_PhuongXa> _phuongXas;
        private List<DM_QuanHuyen> _quanHuyens;


        private DM_Duong _selectedDuong;
        private DM_QuanHuyen _selectedQuanHuyen;
        private DM_PhuongXa _selectedPhuongXa;

        private ObservableCollection<Models.CameraQLXDModel> _danhSachMedia;
        private string _soNha;
        private string _toKhom;
        private string _chuDauTu;

        public Models.LoaiViPhamXD LoaiViPhamXDSelected { get => _loaiViPhamXDSelected; set => SetProperty(ref _loaiViPhamXDSelected, value); }
        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham { get => _chiTietViPham; set => SetProperty(ref _chiTietViPham, value); }

        public ObservableCollection<ThuaDat> ThuaDats { get => _thuaDats; set => SetProperty(ref _thuaDats, value); }

        public bool IsPhanAnhXDKP { get => _isPhanAnhXDKP; set => SetProperty(ref _isPhanAnhXDKP, value); }
        public bool IsShowDuong { get => _isShowDuong; set => SetProperty(ref _isShowDuong, value); }
        public bool IsShowPhuongXa { get => _isShowPhuongXa; set => SetProperty(ref _isShowPhuongXa, value); }

        public bool IsLoadingQuanHuyen { get => _isLoadingQuanHuyen; set => SetProperty(ref _isLoadingQuanHuyen, value); }
        public bool IsLoadingPhuongXa { get => _isLoadingPhuongXa; set => SetProperty(ref _isLoadingPhuongXa, value); }
        public bool IsLoadingDuong { get => _isLoadingDuong; set => SetProperty(ref _isLoadingDuong, value); }

        public List<DM_Duong> Duongs { get => _duongs; set => SetProperty(ref _duongs, value); }

        public List<DM_PhuongXa> PhuongXas { get => _phuongXas; set => SetProperty(ref _phuongXas, value); }

        public List<DM_QuanHuyen> QuanHuyens { get => _quanHuyens; set => SetProperty(ref _quanHuyens, value); }


        public DM_Duong SelectedDuong
        {
            get => _selectedDuong;
            set
            {
                // The setter mirrors the choice into ParamService even when the value is
                // unchanged; a null choice writes DuongID 0 and a null name.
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
        public DM_QuanHuyen SelectedQuanHuyen
        {
            get => _selectedQuanHuyen;
            set
            {
                SetProperty(ref _selectedQuanHuyen, value);
                if (_selectedQuanHuyen != null)
                {
                    // The district code written here is the fixed "785", not a value read from the
                    // selected item; only the name comes from the item.
                    ParamService.MaQuan = "785";
                    ParamService.TenQuan = _selectedQuanHuyen.TenQuanHuyen;
                    // During the initial load the cascade is suppressed so InitChiTietViPham can
                    // load the ward list itself with the record's ward preselected.
                    if (!this.IsLoadingInit)
                    {
                        // Not awaited; "-2" as the ward code means no ward is preselected in the
                        // reloaded list, so SelectedPhuongXa becomes null unless an item has that
                        // code.
                        this.InitDmPhuong("-2", "785");
                    }
                }
                else
                {
                    ParamService.MaQuan = null;
                    ParamService.TenQuan = null;
                    if (!this.IsLoadingInit)
                    {
                        // Passing "-2" as the district code makes InitDmPhuong set PhuongXas to
                        // null and return without loading.
                        this.InitDmPhuong("-2", "-2");
                    }
                }
            }
        }
        public DM_PhuongXa SelectedPhuongXa
        {
            get => _selectedPhuongXa;
            set
            {
                SetProperty(ref _selectedPhuongXa, value);
                if (_selectedPhuongXa != null)
                {
                    ParamService.MaPhuong = _selectedPhuongXa.MaPhuongXa;
                    ParamService.TenPhuong = _selectedPhuongXa.TenPhuongXa;
                    if (!this.IsLoadingInit)
                    {
                        // Not awaited; street ID -2 means the reloaded street list normally comes
                        // back with no street picked, so the user must choose again after changing
                        // ward.
                        this.InitDmDuong(-2, _selectedPhuongXa.MaPhuongXa, "785");
                    }
                }
                else 
                {
                    ParamService.MaPhuong = null;
                    ParamService.TenPhuong = null;
                    if (!this.IsLoadingInit)
                    {
                        // "-2" as the ward code makes InitDmDuong clear Duongs without a service
                        // call.
                        this.InitDmDuong(-2, "-2", "785");
                    }
                }
            }
        }

        public ICommand ChonLoaiViPhamCommand { get; private set; }
        public ICommand ThemMoiThuaDatCommand { get; private set; }
        public ICommand XoaThuaDatCommand { get; private set; }
        public ICommand SubmitCommand { get; private set; }
        public ICommand GoMediaViewCommand { get; private set; }

        public ObservableCollection<Models.CameraQLXDModel> DanhSachMedia { get => _danhSachMedia; set => SetProperty(ref _danhSachMedia, value); }
        public string SoNha { get => _soNha; set => SetProperty(ref _soNha, value); }
        public string ToKhom { get => _toKhom; set => SetProperty(ref _toKhom, value); }
        public string ChuDauTu { get => _chuDauTu; set => SetProperty(ref _chuDauTu, value); }

        /// <summary>
        /// Accumulates every value the save call sends: identity and report fields from
        /// InitChiTietViPham, location from the picker setters, attachments and parcels from the
        /// submit helpers, and form fields bound by the page.
        /// </summary>
        public XuLy_PhanAnhVPXD_LapBienBan_Param ParamService { get; set; }
        /// <summary>
        /// The getter builds a new Command on each read; this one and XemTapTinAlfrescoCommand do
        /// the same thing, opening the URL as given under the IsBusy guard.
        /// </summary>
        public ICommand XemTapTinCommand => new Command<string>(async (url) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(url, false);
            IsBusy = false;
        });
        public ICommand XemTapTinAlfrescoCommand => new Command<string>(async (url) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(url, false);
            IsBusy = false;
        });

        public LapBienBanViewModel(INavigationService navigationService, 
            ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
            IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            IDanhMucDb danhMucDb,
            ConfigSettings.IConfigHttpService httpService,
            ConfigSettings.IConfigUserDialog configUserDialog,
            ConfigSettings.IConfigUtils configUtils,
            ConfigSettings.IConfigMedia configMedia,
            ConfigSettings.IConfigData configData) : base(navigationService) 
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.configUserDialog = configUserDialog;
            this.configUtils = configUtils;
            this.danhMucDb = danhMucDb;
            this.httpService = httpService;
            this.configData = configData;
            this.configMedia = configMedia;
            // The record date defaults to now, so the date check in InputValidation only fails if
            // the bound value is reset to DateTime.MinValue.
            ParamService = new XuLy_PhanAnhVPXD_LapBienBan_Param()
            {
                NgayXuLy = DateTime.Now
            };
            // The parcel list starts empty; the first blank row is added in OnNavigationAsync once
            // _maLoaiViPham is known.
            this.ThuaDats = new ObservableCollection<ThuaDat>();
            this.DanhSachMedia = new ObservableCollection<Models.CameraQLXDModel>();
            this.InitCommand();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only forward navigation that carries a violation ID sets the page up; returning to
            // this page leaves the entered state as it is.
            if (navigationType == NavigationType.Forward)
            {
                if (parameters.ContainsKey(VIPHAMID_PARAM))
                {
                    // The kind code is read from its own key without a ContainsKey check, so both
                    // keys must be passed together.
                    _maLoaiViPham = parameters[MALOAIVIPHAM_PARAM].ToString();
                    if (_maLoaiViPham.Equals("XDKP"))
                    {
                        LoaiViPhamXDSelected = Models.LoaiViPhamXD.XayDungKhongPhep;
                        IsPhanAnhXDKP = true;
                    }
                    else if (_maLoaiViPham.Equals("XDSP"))
                    {
                        LoaiViPhamXDSelected = Models.LoaiViPhamXD.XayDungSaiPhep;
                    }
                    // Added after _maLoaiViPham is set so the first parcel row carries the kind
                    // code.
                    this.AddItemThuaDats();
                    var viPhamId = (long)parameters[VIPHAMID_PARAM];
                    // InitChiTietViPham is async void, so the base navigation call below runs
                    // before the details have arrived.
                    InitChiTietViPham(viPhamId);
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Init
        private void InitCommand()
        {
            ThemMoiThuaDatCommand = new Command(() =>
            {
                this.AddItemThuaDats();
            });

            // At least one row always stays: deleting the only row replaces the collection with a
            // fresh one holding one blank row, so a list of 1 stays at 1.
            XoaThuaDatCommand = new Command<ThuaDat>((ThuaDat thuaDat) =>
            {
                if (ThuaDats.Count > 1)
                    ThuaDats.Remove(thuaDat);
                else
                {
                    this.ThuaDats = new ObservableCollection<ThuaDat>();
                    this.AddItemThuaDats();
                }
            });

            // Each helper below shows its own toast on failure; a failed step returns early, and
            // the finally block still hides the loader and clears IsBusy.
            SubmitCommand = new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                configUserDialog.ShowLoading();
                try
                {
                    if (!InputValidation()) return;

                    // Runs before the XDKP check so attachments are required and must be fully
                    // uploaded for both violation kinds.
                    if (!PushFilesXuLyToParamService()) return;

                    // For a non-XDKP record this step also copies the loaded record's address and
                    // permit into ParamService, before OnSubmitCommand overwrites house number,
                    // block and owner from the form fields.
                    if (!InputValidation_XDKP()) return;

                    if (!PushThuaDatsToParamService()) return;

                    await OnSubmitCommand();
                }
                catch (Exception ex)
                {
                    // An exception from validation or the save call is only logged, with no
                    // message to the user.
                    Utils.WriteLogApp.ExceptionLog(ex, nameof(LapBienBanViewModel), nameof(LapBienBanViewModel.SubmitCommand));
                }
                finally
                {
                    configUserDialog.HideLoading();
                    IsBusy = false;
                }
            });

            GoMediaViewCommand = new Command<string> (async (url) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                // The URL is looked up in the parsed attachment list and then read back from it at
                // that index, so the same string reaches the viewer.
                int viewPosition = ChiTietViPham.ListURLFilePhanAnh.IndexOf(url);
                await OnNavigationFileViewerAlfresco(ChiTietViPham.ListURLFilePhanAnh[viewPosition], false);
                IsBusy = false;
            });

            // Kind mapping: XayDungKhongPhep shows the parcel section and sets IsViPham;
            // XayDungSaiPhep sets IsViPham only; any other value clears both.
            ChonLoaiViPhamCommand = new Command<Models.LoaiViPhamXD>((Models.LoaiViPhamXD loaivp) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                bool isViPham = false;
                bool isShow = false;

                // _maLoaiViPham is not changed here, so rows added later still carry the kind code
                // from navigation.
                LoaiViPhamXDSelected = loaivp;

                if (loaivp.Equals(Models.LoaiViPhamXD.XayDungKhongPhep))
                {
                    isViPham = true;
                    isShow = true;
                }
                else if (loaivp.Equals(Models.LoaiViPhamXD.XayDungSaiPhep))
                {
                    isViPham = true;
                }

                IsPhanAnhXDKP = isShow;
                ParamService.IsViPham = isViPham;

                IsBusy = false;
            }); 
        }
        /// <summary>
        /// async void, started from OnNavigationAsync; while it runs IsLoadingInit keeps the ward
        /// setter from starting its own street load.
        /// </summary>
        private async void InitChiTietViPham(long viPhamID)
        {
            IsLoadingInit = true;
            // A null result leaves ChiTietViPham and ParamService without report data, and only
            // the loading flag is reset.
            var res = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh(viPhamID);
            if (res != null)
            {
                // The stored attachment string is split on "@" into a list of full viewer URLs
                // built on the configured web prefix.
                res.ListURLFilePhanAnh = configUtils.SplitStringToListFile(res.UrlFilePhanAnh, new string[] { "@" }, "https://qlxd.example/app/SourceWeb/");
                ChiTietViPham = res;

                //New Param
                ParamService.CanBoXuLy = configData.GetUserName();
                // Identity of the signed-in user comes from configData, not from the loaded
                // record.
                ParamService.TenCanBoXuLy = configData.GetFullName();
                ParamService.MaDonVi = configData.GetMaDonVi();
                ParamService.DonViID = configData.GetDonViID();
                ParamService.UserID = configData.GetUserID();
                ParamService.ViPhamXayDungID = _chiTietViPham.ID;

                ParamService.GPS_Lat = _chiTietViPham.GPS_Lat;
                ParamService.GPS_Lng = _chiTietViPham.GPS_Lng;
                ParamService.NoiDungPhanAnh = _chiTietViPham.NoiDungPhanAnh;
                ParamService.UrlFilePhanAnh = _chiTietViPham.UrlFilePhanAnh;
                ParamService.ThongTinNguoiPhanAnh = _chiTietViPham.ThongTinNguoiPhanAnh;
                ParamService.NgayViPham = _chiTietViPham.ThoiGianPhanAnh;
                ParamService.MaLoaiViPham = _chiTietViPham.MaLoaiViPham;

                // IsViPham starts true regardless of kind; ChonLoaiViPhamCommand may change it
                // later.
                ParamService.IsViPham = true;

                // A fixed district code and name are written first; for XDSP the next call
                // replaces them with the record's own values.
                ParamService.MaQuan = "785";
                ParamService.TenQuan = "Huyện Mẫu";

                // Only XDSP records copy address and permit details up front; XDKP address data is
                // taken from the form and pickers at submit.
                if (_maLoaiViPham.Equals("XDSP"))
                {
                    this.InitInsertParamXDSP();
                }

                SoNha = _chiTietViPham.SoNha;
                ChuDauTu = _chiTietViPham.ChuDauTu;
                ToKhom = _chiTietViPham.ToKhom;
                // Wards load before streets because the street query needs the ward code; both
                // preselect the record's saved ward and street.
                await InitDmPhuong(_chiTietViPham.MaPhuong, _chiTietViPham.MaQuan);
                await InitDmDuong(_chiTietViPham.DuongID, _chiTietViPham.MaPhuong, _chiTietViPham.MaQuan);
            }
            // Cleared only after both lists are loaded, so the preselection setters above never
            // start their own reloads.
            IsLoadingInit = false;
        }

        /// <summary>
        /// Copies the loaded record's house number, owner, block, street, ward, district, permit
        /// ID, address, permit number and issue date into ParamService, overwriting whatever the
        /// pickers set.
        /// </summary>
        private void InitInsertParamXDSP()
        {
            ParamService.SoNha = _chiTietViPham.SoNha;
            ParamService.ChuDauTu = _chiTietViPham.ChuDauTu;
            ParamService.ToKhom = _chiTietViPham.ToKhom;
            ParamService.DuongID = _chiTietViPham.DuongID;
            ParamService.TenDuong = _chiTietViPham.TenDuong;
            ParamService.MaPhuong = _chiTietViPham.MaPhuong;
            ParamService.TenPhuong = _chiTietViPham.TenPhuong;
            ParamService.MaQuan = _chiTietViPham.MaQuan;
            ParamService.TenQuan = _chiTietViPham.TenQuan;
            ParamService.GiayPhepXayDungID = _chiTietViPham.GiayPhepXayDungID;
            ParamService.DiaChiXayDung = _chiTietViPham.DiaChi;
            ParamService.SoGiayPhep = _chiTietViPham.SoGiayPhep;
            ParamService.NgayCap = _chiTietViPham.NgayCap;
        }

        /// <summary>
        /// New rows carry the current kind code; SoThua and SoTo start at their defaults, which
        /// PushThuaDatsToParamService treats as empty when not above 0.
        /// </summary>
        private void AddItemThuaDats()
        {
            ThuaDats.Add(new ThuaDat() { MaLoaiViPham = _maLoaiViPham});
        }

        /// <summary>
        /// A null or "-2" ward code clears the street list without a service call; otherwise the
        /// streets for that ward and district are loaded and the given ID is preselected.
        /// </summary>
        private async Task InitDmDuong(long duongid, string maPhuong, string maQuan)
        {
            if(maPhuong == null || maPhuong.Equals("-2"))
            {
                Duongs = null;
                return;
            }

            IsLoadingDuong = true;
            DM_DuongParam duongParam = new DM_DuongParam()
            {
                MaPhuongXa = maPhuong,
                MaQuanHuyen = maQuan,
                MaDonVi = configData.GetMaDonVi(),
                DonViID = configData.GetDonViID(),
                UserID = configData.GetUserID()
            };
            // A null result skips preselection, leaving SelectedDuong and ParamService's street
            // fields as they were.
            Duongs = await danhMucDb.GetListDuong(duongParam);
            if (Duongs != null)
            {
                // Find returns null when no street has this ID, which through the setter writes
                // DuongID 0 into ParamService.
                SelectedDuong = Duongs.Find(x => x.DuongID == duongid);
            }

            IsLoadingDuong = false;
        }


        /// <summary>
        /// A null or "-2" district code clears the ward list and returns without touching
        /// SelectedPhuongXa; otherwise wards for that district are loaded and maPhuong is
        /// preselected.
        /// </summary>
        private async Task InitDmPhuong(string maPhuong, string maQuan)
        {
            if ( maQuan == null || maQuan.Equals("-2"))
            {
                PhuongXas = null;
                return;
            }
            IsLoadingPhuongXa = true;
            DM_PhuongXaParam pxParam = new DM_PhuongXaParam()
            {
                QuanHuyenID = 0,
                MaQuanHuyen = maQuan,
                MaDonVi = configData.GetMaDonVi(),
                DonViID = configData.GetDonViID(),
                UserID = configData.GetUserID()
            };
            PhuongXas = await danhMucDb.GetListPhuongXa(pxParam);
            if (PhuongXas != null)
            {
                // A missing code yields null, so the setter clears ParamService's ward fields and,
                // outside the initial load, clears the street list.
                SelectedPhuongXa = PhuongXas.Find(x => x.MaPhuongXa == maPhuong);
            }
            else
            {
                SelectedPhuongXa = null;
            }
            IsLoadingPhuongXa = false;
        }

        /// <summary>
        /// Loads the district list for the user's unit and selects the entry whose code equals
        /// maQuan; no match or a null list sets SelectedQuanHuyen to null through its setter.
        /// </summary>
        private async Task InitDmQuan(string maQuan)
        {
            IsLoadingQuanHuyen = true;
            DM_QuanHuyenParam qhParam = new DM_QuanHuyenParam()
            {
                MaDonVi = configData.GetMaDonVi(),
                DonViID = configData.GetDonViID(),
                UserID = configData.GetUserID()
            };
            QuanHuyens = await danhMucDb.GetListQuanHuyen(qhParam);
            if (QuanHuyens != null)
            {
                SelectedQuanHuyen = QuanHuyens.Find(x => x.MaQuanHuyen == maQuan);
            }
            else
            {
                SelectedQuanHuyen = null;
            }
            IsLoadingQuanHuyen = false;
        }
        #endregion

        #region Media Button
        public ICommand ChonTapTinCommand => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // The sheet offers only the photo and album choices; cancel or any other answer falls
            // through to default and nothing happens.
            string result = await configUserDialog.ActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
            switch (result)
            {
                case "Chụp hình":
                    // The capture helpers are async void and not awaited, so IsBusy is cleared as
                    // soon as the picker starts.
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
            IsBusy = false;
        });

        public ICommand ClickedCommand => new Command<Models.CameraQLXDModel>(async (item) =>
        {
            // Items still uploading have no UrlIMG yet, so taps on them are ignored; the stored
            // UrlIMG is passed to the viewer as is, without the web prefix XemMedia adds.
            if (item.IsUpload)
                return;
            if (IsBusy)
                return;
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(item.UrlIMG, false);
            IsBusy = false;
        });

        public ICommand LongClickedCommand => new Command<Models.CameraQLXDModel>(async (Models.CameraQLXDModel item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Deletion only happens on a "Có" answer; the item is removed from the list and never
            // from the server.
            var result = await configUserDialog.Confirm("Thông báo", "Bạn có muốn xóa không?", "Có", "Đóng");
            if (result)
            {
                XoaMedia(item);
            }
            IsBusy = false;
        });

        public ICommand MediaSelectedCommand => new Command<Models.CameraQLXDModel>(async (Models.CameraQLXDModel camera) =>
        {
            // A null selection is ignored before the busy guard, so it never sets IsBusy.
            if (camera == null) return;
            if (IsBusy)
                return;
            IsBusy = true;
            string result = await configUserDialog.ActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
            switch (result)
            {
                case "Xem":
                    // XemMedia gets the item's position in the full list, including items that are
                    // still uploading.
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

        private async void TakePhoto()
        {
            // A capture that is cancelled or returns no path uploads nothing.
            MediaFile photo = await configMedia.TakePhoto();
            if (photo != null && !string.IsNullOrEmpty(photo.Path))
            {
                UploadFile(photo.Path);
            }
        }

        private async void PhotoAlbum()
        {
            // Album picks go through the same UploadFile path as camera shots.
            MediaFile photo = await configMedia.PickPhoto();
            if (photo != null)
            {
                UploadFile(photo.Path);
            }
        }

        private async void TakeVideo()
        {
            // Same flow as TakePhoto for recorded video.
            MediaFile video = await configMedia.TakeVideo();
            if (video != null)
            {
                UploadFile(video.Path);
            }

        }

        /// <summary>
        /// This is async void, so the caller does not wait and IsBusy is cleared before the upload
        /// ends. Errors are logged and the item is taken off the list.
        /// </summary>
        private async void UploadFile(string pathFile, byte[] byteFile = null)
        {
            Models.CameraQLXDModel camera = new Models.CameraQLXDModel();
            try
            {
                string imei = "PhanAnhVPXD";
                // The extension is the text after the last dot: "a/b/clip.mp4" gives "mp4"; a path
                // with no dot gives the whole path.
                string ext = pathFile.Split('.').Last();
                // Server file name is the fixed prefix plus a timestamp down to milliseconds, so
                // two picks in the same millisecond would get the same name.
                string namefiles = $"{imei}_{DateTime.Now.ToString("yyyyMMddHHmmssfff")}.{ext}";
                camera.TenFile = namefiles;
                // Marked uploading before being listed, so the UI shows it as pending and
                // PushFilesXuLyToParamService refuses to submit until it clears.
                camera.IsUpload = true;
                bool isOther;
                // When isOther comes back true, the local file path itself is used as the
                // thumbnail; otherwise the image returned for the extension is shown.
                ImageSource image = configUtils.GetImageByTypeFile(ext, out isOther); 
                if (isOther)
                {
                    camera.IMGShow = pathFile;
                }
                else 
                {
                    camera.IMGShow = image;
                }
                
                DanhSachMedia.Add(camera);

                // The upload request carries the user's unit ID as a "donViID" header.
                IDictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("donViID", configData.GetDonViID().ToString());
                string url = "https://qlxd.example/app/Service_QLXD/api/UploadFileAlfrescoFTP";
                string content;
                // The byte-array overload is used only when bytes are passed; all callers here
                // pass a path.
                if (byteFile != null)
                {
                    content = await httpService.PostUploadFileAsync(url, namefiles, byteFile, headers);
                }
                else
                {
                    content = await httpService.PostUploadFileAsync(url, namefiles, pathFile, headers);
                }
                // The response body is taken as the stored file's server path and kept in UrlIMG
                // for viewing and for the attachment string at submit.
                if (!string.IsNullOrEmpty(content))
                {
                    camera.UrlIMG = content;
                    camera.IsUpload = false;
                }
                else
                {
                    // The flag is cleared before removal so the item does not stay in a pending
                    // state.
                    camera.IsUpload = false;
                    XoaMedia(camera);
                    configUserDialog.Toast("Tải tập tin không thành công!", 2000, 2, ConfigSettings.StyleMessageToast.FAIL);
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLogApp.ExceptionLog(ex, nameof(LapBienBanViewModel), nameof(LapBienBanViewModel.UploadFile));
                Console.WriteLine(ex);
                // On an exception the item is removed without a toast.
                camera.IsUpload = false;
                XoaMedia(camera);
            }
        }

        /// <summary>
        /// The index comes from the full media list; only items with a UrlIMG are listed here, so
        /// it is mapped to that item's place in the list, and an item with no URL yet opens nothing.
        /// </summary>
        private void XemMedia(int index)
        {
            List<string> listurl = new List<string>();
            if (DanhSachMedia != null)
            {
                // Each listed URL is the web prefix, a "/" and the stored UrlIMG.
                string urlLocalView = "https://qlxd.example/app/SourceWeb/";
                foreach (var item in DanhSachMedia)
                {
                    if (item != null && !string.IsNullOrEmpty(item.UrlIMG))
                    {
                        listurl.Add($"{urlLocalView}/{item.UrlIMG}");
                    }
                }
            }

            var target = DanhSachMedia?.ElementAtOrDefault(index);
            if (target == null || string.IsNullOrEmpty(target.UrlIMG)) return;
            // Example: media [A with URL, B uploading, C with URL] and index 2 count one
            // URL-bearing item before C, so listurl[1], C's URL, is opened; the call is not
            // awaited.
            OnNavigationFileViewerAlfresco(listurl[DanhSachMedia.Take(index).Count(m => m != null && !string.IsNullOrEmpty(m.UrlIMG))], false);
        }

        /// <summary>
        /// Removing an item that is no longer in the list does nothing.
        /// </summary>
        private void XoaMedia(Models.CameraQLXDModel item)
        {
            DanhSachMedia.Remove(item);
        }
        #endregion

        #region Submit
        private bool PushFilesXuLyToParamService()
        {
            bool isValid = true;
            if(DanhSachMedia.Count > 0)
            {
                string strtepdinhkemXuLy = string.Empty;
                foreach (Models.CameraQLXDModel media in this.DanhSachMedia)
                {
                    if (media.IsUpload)
                    {
                        configUserDialog.Toast("Tệp đính kèm đang được tải", 2000, 3, ConfigSettings.StyleMessageToast.WARNING);
                        // After the break the partial string is still assigned below, but false
                        // stops submit and the next attempt rebuilds it.
                        isValid = false; break;
                    }
                    strtepdinhkemXuLy += $"{media.UrlIMG}@";
                }
                ParamService.TepDinhKemBienBan = strtepdinhkemXuLy;
            }
            else
            {
                configUserDialog.Toast("Vui lòng đính kèm thêm tập tin", 2000, 3, ConfigSettings.StyleMessageToast.WARNING);
                isValid = false; 
            }

            return isValid;
        }

        /// <summary>
        /// Runs only for XDKP; rows with both SoThua and SoTo above 0 are kept, rows with both at 0
        /// or below are skipped silently, and a row with only one filled fails.
        /// </summary>
        private bool PushThuaDatsToParamService()
        {
            if (!IsPhanAnhXDKP) return true;
            bool isValid = true;
            if (ThuaDats.Count > 0)
            {
                List<ThuaDat> thuaDats = new List<ThuaDat>();
                foreach (ThuaDat thuaDat in this.ThuaDats)
                {
                    bool isThua = thuaDat.SoThua > 0;
                    bool isTo = thuaDat.SoTo > 0;

                    // Example: rows (thửa 5, tờ 12) and (0, 0) serialize to a one-element array; a
                    // row (5, 0) stops submit with a toast.
                    if (isThua && isTo)
                    {
                        thuaDats.Add(thuaDat);
                    }
                    else if (isThua || isTo)
                    {
                        configUserDialog.Toast("Nhập đủ thông tin thửa đất", 2000, 3, ConfigSettings.StyleMessageToast.WARNING);
                        isValid = false; break;
                    }
                }
                // The kept rows are sent as a JSON array string; on failure a partial array is
                // still assigned, but false stops submit.
                ParamService.StrThuaDats = Newtonsoft.Json.JsonConvert.SerializeObject(thuaDats);
            }
            return isValid;
        }

        /// <summary>
        /// Checks number, suffix, date, content and inspection members in that order and shows a
        /// toast only for the first missing one; SoBienBan must be above 0.
        /// </summary>
        private bool InputValidation()
        {
            var param = this.ParamService;

            if (param.SoBienBan <= 0)
            {
                configUserDialog.Toast("Chưa nhập số biên bản", 2000, 3, ConfigSettings.StyleMessageToast.WARNING);
                return false;
            }

            if (string.IsNullOrWhiteSpace(param.Sufix))
            {
                configUserDialog.Toast("Chưa nhập kí hiệu", 2000, 3, ConfigSettings.StyleMessageToast.WARNING);
                return false;
            }

            if (param.NgayXuLy == DateTime.MinValue)
            {
                configUserDialog.Toast("Chưa nhập ngày biên bản", 2000, 3, ConfigSettings.StyleMessageToast.WARNING);
                return false;
            }

            if (string.IsNullOrWhiteSpace(param.NoiDungXuLy))
            {
                configUserDialog.Toast("Chưa nhập nội dung", 2000, 3, ConfigSettings.StyleMessageToast.WARNING);
                return false;
            }

            if (string.IsNullOrWhiteSpace(param.ThanhPhanKiemTra))
            {
                configUserDialog.Toast("Chưa nhập thành phần kiểm tra", 2000, 3, ConfigSettings.StyleMessageToast.WARNING);
                return false;
            }
            return true;
        }

        /// <summary>
        /// For non-XDKP records there is nothing to check and the loaded record's address and
        /// permit are copied into ParamService instead.
        /// </summary>
        private bool InputValidation_XDKP()
        {
            if (!IsPhanAnhXDKP)
            {
                this.InitInsertParamXDSP();
                return true;
            }

            var param = this.ParamService;

            // Owner and house number are read from the page fields, while the ward is read from
            // ParamService, where only the SelectedPhuongXa setter puts it.
            if (string.IsNullOrWhiteSpace(ChuDauTu))
            {
                configUserDialog.Toast("Nhập chủ đầu tư", 2000, 3, ConfigSettings.StyleMessageToast.WARNING);
                return false;
            }

            if (string.IsNullOrWhiteSpace(SoNha))
            {
                configUserDialog.Toast("Nhập số nhà", 2000, 3, ConfigSettings.StyleMessageToast.WARNING);
                return false;
            }

            if (string.IsNullOrEmpty(param.MaPhuong))
            {
                configUserDialog.Toast("Chưa chọn phường", 2000, 3, ConfigSettings.StyleMessageToast.WARNING);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Form values are copied in last so they override fields that InitInsertParamXDSP may have
        /// set from the loaded record.
        /// </summary>
        private async Task OnSubmitCommand()
        {
            ParamService.SoNha = _soNha;
            ParamService.ToKhom = _toKhom;
            ParamService.ChuDauTu = _chuDauTu;
            bool? res = await XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_LapBienBan(ParamService);
            // Only an explicit true counts as success; false or null shows the failure toast and
            // keeps the user on the page.
            if (res != null && res == true)
            {
                configUserDialog.Toast("Lưu thành công", 2000, 3, ConfigSettings.StyleMessageToast.SUCCESS);
                NavigationParameters param = new NavigationParameters();
                param.Add("Refresh_Page", true);
                // The previous page receives Refresh_Page = true so it can reload its data.
                await NavigationService.NavigateBackAsync(param);
            }
            else
            {
                configUserDialog.Toast("Lưu không thành công", 2000, 3, ConfigSettings.StyleMessageToast.FAIL);
            }
        }
        #endregion
    }
}
