/*
 * Drives a searchable, paged list of records: a shared request object holds every filter, results
 * arrive in pages of 10 into an observable collection, and each row can open its details, a chat,
 * a file viewer or one of several processing screens. On arrival, navigation parameters set the
 * screen kind and flags, then InitControl rebuilds the request from the cached user context and
 * role, and InitData starts a fresh search. Later filter edits write straight into that request
 * and take effect on the next search. ItemThreshold carries the next page number and becomes -1
 * once a page comes back empty or fails. InitData swaps in a new collection before each search,
 * and GetData compares collection references after its await so that a superseded search drops its
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NugetNavigation;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using QLXayDungModule.Models;
using Acr.UserDialogs;
using System.Collections.ObjectModel;
using QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy;
using QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    /// <summary>
    /// View model for the search list; it is created with the services below and receives its
    /// screen kind, flags and title through navigation parameters.
    /// </summary>
    internal class DanhSachTraCuuViewModel : MainViewModelBase
    {
        /// <summary>
        /// Keys read in OnNavigationAsync; ISXULY_PARAM is also the property name handed to
        /// SetProperty for IsXuLy.
        /// </summary>
        public const string LOAISCREENXULY_PARAM = "LoaiScreenXuLy";
        public const string ISXULY_PARAM = "IsXuLy";
        public const string TITLE_PARAM = "Title";
        /// <summary>
        /// Only the presence of this key is checked: on any navigation other than NavigatingTo it
        /// triggers a new search that keeps the current filters.
        /// </summary>
        public const string REFRESHPAGE_PARAM = "Refresh_Page";

        #region private property
        /// <summary>
        /// Source of both search queries used in GetData.
        /// </summary>
        public readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        public readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly IDanhMucDb danhMucDb;
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        public readonly IConfigData configData;
        private readonly IConfigMedia configMedia;
        /// <summary>
        /// User context read once in the constructor and copied into every request object built
        /// here.
        /// </summary>
        private readonly string maDonVi;
        private readonly int userID;
        private readonly int donViID;
        private readonly int quanHuyenID;
        private readonly int phuongXaID;
        private readonly string roleName;
        #endregion

        #region Properties
        /// <summary>
        /// The single search request that all filters write into. InitControl creates it, so
        /// setters that touch it (TuNgay, DenNgay, SelectedQuanHuyen, SelectedPhuongXa) need
        /// InitControl to have run first.
        /// </summary>
        private PhanAnhVPXD_TraCuu_Param ParamService;
        /// <summary>
        /// Stays at the enum default unless the navigation parameters supply it; it picks the fixed
        /// status filter in InitControl and the query used in GetData.
        /// </summary>
        public LoaiScreenXuLy ScreenXuLy;
        ObservableCollection<PhanAnhVPXD_TraCuu_Result> _phanAnhVPXD_TraCuu_Results;
        public ObservableCollection<PhanAnhVPXD_TraCuu_Result> PhanAnhVPXD_TraCuu_Results
        {
            get { return _phanAnhVPXD_TraCuu_Results; }
            set => SetProperty(ref _phanAnhVPXD_TraCuu_Results, value);
        }

        /// <summary>
        /// Page number of the next fetch. It starts at 1 and goes up by one after each non-empty
        /// page, so after pages 1 and 2 load it reads 3. It is set to -1 when a page is empty or
        /// fails.
        /// </summary>
        int _itemThreshold = 1;
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set => SetProperty(ref _itemThreshold, value);
        }

        DateTime? _tuNgay;
        public DateTime? TuNgay
        {
            get { return _tuNgay; }
            // Mirrors the date into the request so the next search uses it with no extra step; the
            // same holds for DenNgay.
            set
            {
                SetProperty(ref _tuNgay, value);
                ParamService.TuNgay = _tuNgay;
            }
        }

        DateTime? _denNgay;
        public DateTime? DenNgay
        {
            get { return _denNgay; }
            set
            {
                SetProperty(ref _denNgay, value);
                ParamService.DenNgay = _denNgay;
            }
        }

        string _maLoaiVP;
        public string MaLoaiVP
        {
            get => _maLoaiVP;
            set => SetProperty(ref _maLoaiVP, value);
        }

        private bool _isHaveTinhTrang;
        public bool IsHaveTinhTrang
        {
            get => _isHaveTinhTrang;
            set => SetProperty(ref _isHaveTinhTrang, value);
        }

        bool _isXuLy;
        public bool IsXuLy
        {
            get => _isXuLy;
            // Raises change notification under the explicit name in ISXULY_PARAM.
            set => SetProperty(ref _isXuLy, value, ISXULY_PARAM);
        }

        private bool _isShowQuanHuyen = false;
        public bool IsShowQuanHuyen
        {
            get => _isShowQuanHuyen;
            set => SetProperty(ref _isShowQuanHuyen, value);
        }

        private bool _isShowPhuongXa = false;
        public bool IsShowPhuongXa
        {
            get => _isShowPhuongXa;
            set => SetProperty(ref _isShowPhuongXa, value);
        }

        /// <summary>
        /// Both loading flags start true, so the pickers show as loading until their first catalog
        /// request returns.
        /// </summary>
        private bool _isLoadingQuanHuyen = true;
        public bool IsLoadingQuanHuyen
        {
            get => _isLoadingQuanHuyen;
            set => SetProperty(ref _isLoadingQuanHuyen, value);
        }

        private bool _isLoadingPhuongXa = true;
        public bool IsLoadingPhuongXa
        {
            get => _isLoadingPhuongXa;
            set => SetProperty(ref _isLoadingPhuongXa, value);
        }

        private List<DM_PhuongXa> _phuongXas;
        public List<DM_PhuongXa> PhuongXas
        {
            get => _phuongXas;
            set => SetProperty(ref _phuongXas, value);
        }

        private List<DM_QuanHuyen> _quanHuyens;
        public List<DM_QuanHuyen> QuanHuyens
        {
            get => _quanHuyens;
            set => SetProperty(ref _quanHuyens, value);
        }

        private List<TinhTrangModel> _tinhTrangs;
        public List<TinhTrangModel> TinhTrangs
        {
            get => _tinhTrangs;
            set => SetProperty(ref _tinhTrangs, value);
        }

        DM_QuanHuyen _selectedQuanHuyen;
        public DM_QuanHuyen SelectedQuanHuyen
        {
            get => _selectedQuanHuyen;
            // Choosing a district puts its code into the filter and reloads the ward list for that
            // district id. Clearing it removes the district code and reloads wards with -2.
            set
            {
                SetProperty(ref _selectedQuanHuyen, value);
                if (_selectedQuanHuyen != null)
                {
                    ParamService.MaQuan = _selectedQuanHuyen.MaQuanHuyen;
                    InitDmPhuong(_selectedQuanHuyen.QuanHuyenID);
                }
                else
                {
                    ParamService.MaQuan = null;
                    InitDmPhuong(-2);
                }
            }
        }
        DM_PhuongXa _selectedPhuongXa;
        public DM_PhuongXa SelectedPhuongXa
        {
            get => _selectedPhuongXa;
            set
            {
                SetProperty(ref _selectedPhuongXa, value);
                // A null ward clears the ward code filter.
                ParamService.MaPhuong = _selectedPhuongXa != null ? _selectedPhuongXa.MaPhuongXa : null;
            }
        }
        #endregion

        #region COMMANDS

        public ICommand FilterCommand { get; private set; }
        public ICommand ClearFilterCommand { get; private set; }
        public ICommand ItemThresholdReachedCommand { get; set; }
        public ICommand XuLyCommand { get; private set; }
        public ICommand XemChiTietCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }
        public ICommand SelectedTinhTrangCommand { get; private set; }
        public ICommand SelectedMaLoaiVPCommand { get; private set; }
        /// <summary>
        /// The getter builds a new command on each read. The IsBusy check stops a second file open
        /// while one is in progress; both file commands call the viewer the same way.
        /// </summary>
        public ICommand XemTapTinCommand
        {
            get
            {
                return new Command<string>(async (string url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async (string url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Stores the search text in the request and restarts from page 1; the other filters
        /// already set stay in force.
        /// </summary>
        public ICommand TimKiemCommand
        {
            get
            {
                return new Command<string>((string key) =>
                {
                    ParamService.KeySearch = key;
                    InitData();
                });
            }
        }
        public ICommand GoChatCommand { get; set; }
        #endregion

        #region CONTRUCTOR
        /// <summary>
        /// Stores the services, caches the user context from configData, then builds the commands.
        /// InitCommand also creates an empty result collection, so bindings have a list before the
        /// first search.
        /// </summary>
        public DanhSachTraCuuViewModel(
            INavigationService navigationService,
            ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
            IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            IDanhMucDb danhMucDb,
            IConfigHttpService configHttpService,
            IConfigUserDialog configUserDialog,
            IConfigUtils configUtils,
            IConfigMedia configMedia,
            IConfigData configData) : base(navigationService)
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.danhMucDb = danhMucDb;
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
            userID = this.configData.GetUserID();
            donViID = this.configData.GetDonViID();
            maDonVi = this.configData.GetMaDonVi();
            quanHuyenID = this.configData.GetQuanHuyenID();
            donViID = this.configData.GetDonViID();
            roleName = this.configData.GetRoleNameXayDung();
            phuongXaID = this.configData.GetPhuongXaID();
            InitCommand();
        }
        #endregion

        #region OVERRIDE METHOD

        /// <summary>
        /// On NavigatingTo the parameters are read before InitControl, because InitControl depends
        /// on ScreenXuLy and may overwrite IsXuLy. For example, an admin arriving with IsXuLy true
        /// ends with it false.
        /// </summary>
        public async override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.NavigatingTo)
            {
                if (parameters.ContainsKey(LOAISCREENXULY_PARAM))
                {
                    ScreenXuLy = (LoaiScreenXuLy)parameters[LOAISCREENXULY_PARAM];
                }
                if (parameters.ContainsKey(ISXULY_PARAM))
                {
                    IsXuLy = (bool)parameters[ISXULY_PARAM];
                }
                if (parameters.ContainsKey(TITLE_PARAM))
                {
                    Title = parameters[TITLE_PARAM].ToString();
                }
                InitControl();
                InitData();
            }
            else if (parameters.ContainsKey(REFRESHPAGE_PARAM))
            {
                InitData();
            }
            await base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region METHOD
        /// <summary>
        /// Creates every command whose behavior does not depend on navigation state; the file and
        /// search commands are built in their getters instead.
        /// </summary>
        private void InitCommand()
        {
            PhanAnhVPXD_TraCuu_Results = new ObservableCollection<PhanAnhVPXD_TraCuu_Result>();
            ItemThresholdReachedCommand = new Command(async () =>
            {
                await ItemsTresholdReached();
            });
            // Each processing kind opens its own screen with the record id and violation type
            // code. ThiHanhQuyetDinh also passes the decision id and the decision item. An
            // unmatched kind navigates nowhere but still clears IsBusy.
            XuLyCommand = new Command<XuLyParam>(async (XuLyParam item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters paramApp = new NavigationParameters();
                switch (item.LoaiXL)
                {
                    case LoaiXuLy.LapBienBan:
                        paramApp.Add("ViPhamID", item.ID);
                        paramApp.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(LapBienBanViewModel), paramApp);
                        break;
                    case LoaiXuLy.ChuyenBienBan:
                        paramApp.Add("ViPhamID", item.ID);
                        paramApp.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(ChuyenBienBanViewModel), paramApp);
                        break;
                    case LoaiXuLy.PhanHoi:
                        paramApp.Add("ViPhamID", item.ID);
                        paramApp.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(PhanHoiViewModel), paramApp);
                        break;
                    case LoaiXuLy.TinRac:
                        paramApp.Add("ViPhamID", item.ID);
                        paramApp.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(TinRacViewModel), paramApp);
                        break;
                    case LoaiXuLy.XuLyTaiCho:
                        paramApp.Add("ViPhamID", item.ID);
                        paramApp.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(XuLyTaiChoViewModel), paramApp);
                        break;
                    case LoaiXuLy.LapQuyetDinh:
                        paramApp.Add("ViPhamID", item.ID);
                        paramApp.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(LapQuyetDinhViewModel), paramApp);
                        break;
                    case LoaiXuLy.ThiHanhQuyetDinh:
                        paramApp.Add("ViPhamID", item.ID);
                        paramApp.Add("QuyetDinhID", item.QuyetDinhID);
                        paramApp.Add("MaLoaiViPham", item.MaLoaiViPham);
                        paramApp.Add("QuyetDinhItem", item.QuyetDinhItem);
                        await NavigationService.NavigateToAsync(typeof(ThiHanhQuyetDinhViewModel), paramApp);
                        break;
                    default:

                        break;
                }
                IsBusy = false;
            });
            // Opens the detail screen, passing only the record id.
            XemChiTietCommand = new Command<PhanAnhVPXD_TraCuu_Result>(async (PhanAnhVPXD_TraCuu_Result item) =>
            {
                NavigationParameters paramApp = new NavigationParameters();
                paramApp.Add("ViPhamID", item.ID);
                await NavigationService.NavigateToAsync(typeof(ChiTietPhanAnhVPXDViewModel), paramApp);
            });
            // Shows a blocking mask while the chat opens; the finally block clears the busy flag
            // and the mask even if navigation throws.
            GoChatCommand = new Command<PhanAnhVPXD_TraCuu_Result>(async (PhanAnhVPXD_TraCuu_Result obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                configUserDialog.ShowLoading("Đang xử lý", MaskType.Black);
                try
                {
                    await OnNavigationCallChat(configData, configUtils, obj.ViTri, "20", obj.ID);
                }
                finally
                {
                    IsBusy = false;
                    configUserDialog.HideLoading();
                }
            });
            RefreshCommand = new Command(() =>
            {
                InitData();
            });
            // Only toggles the chosen status; the request does not change until FilterCommand
            // runs.
            SelectedTinhTrangCommand = new Command<TinhTrangModel>((TinhTrangModel tinhTrang) =>
            {
                var indexItem = TinhTrangs.IndexOf(tinhTrang);
                TinhTrangs[indexItem].IsSelected = !tinhTrang.IsSelected;
            });
            // Tapping the current type again clears it, and tapping another type replaces it. With
            // "A" selected, tapping "A" gives null and tapping "B" gives "B".
            SelectedMaLoaiVPCommand = new Command<string>((string item) =>
            {
                MaLoaiVP = item != MaLoaiVP ? item : null;
                ParamService.MaLoaiViPham = _maLoaiVP;
            });
            // Joins the selected status ids with a trailing comma, so selecting 2 and 5 gives
            // "2,5,". If none are selected the status filter becomes null. When there is no status
            // list, as on screens other than TraCuu, the fixed status set from InitControl is
            // kept.
            FilterCommand = new Command(() =>
            {
                string tinhTrangIDs = string.Empty;
                if (_tinhTrangs?.Count > 0)
                {
                    foreach (var tinhTrang in _tinhTrangs)
                    {
                        if (tinhTrang.IsSelected)
                        {
                            tinhTrangIDs += tinhTrang.TinhTrangID.ToString() + ",";
                        }
                    }
                    ParamService.TinhTrangID = !string.IsNullOrEmpty(tinhTrangIDs) ? tinhTrangIDs : null;
                }
                InitData();
            });
            // Resets the filters to their defaults: the last 90 days, no district, ward, type or
            // chosen status. Setting SelectedQuanHuyen to null also reloads wards with -2. On
            // screens without a status list the fixed status set stays.
            ClearFilterCommand = new Command(() =>
            {
                if (IsBusy) return;
                IsBusy = true;
                if (TinhTrangs != null)
                {
                    foreach (var tinhTrang in TinhTrangs)
                    {
                        tinhTrang.IsSelected = false;
                    }
                    ParamService.TinhTrangID = null;
                }
                var now = DateTime.Now;
                TuNgay = now.AddDays(-90);
                DenNgay = now;
                SelectedQuanHuyen = null;
                SelectedPhuongXa = null;
                ParamService.MaLoaiViPham = MaLoaiVP = null;
                InitData();
                IsBusy = false;
            });
        }

        /// <summary>
        /// Builds a fresh request on every NavigatingTo, dropping earlier filter values, with a
        /// page size of 10 and a range from 90 days back to now.
        /// </summary>
        private void InitControl()
        {
            ParamService = new PhanAnhVPXD_TraCuu_Param
            {
                MaDonVi = maDonVi,
                UserID = userID,
                DonViID = donViID,
                PageSize = 10,
            };
            var now = DateTime.Now;
            TuNgay = now.AddDays(-90);
            DenNgay = now;

            // Role names are compared exactly to the enum names. Admin and quan get both location
            // pickers and the full district list. Phuong gets only the ward picker, with the
            // request pinned to its own district. Nguoidan is pinned to its ward. Any other role
            // gets no pickers and no location restriction.
            if (roleName.Equals(ShareXayDung.Enums.UserRole.admin.ToString()))
            {
                IsXuLy = false;
                IsShowQuanHuyen = true;
                IsShowPhuongXa = true;
                InitDmQuan();
            }
            else if (roleName.Equals(ShareXayDung.Enums.UserRole.quan.ToString()))
            {
                IsShowQuanHuyen = true;
                IsShowPhuongXa = true;
                InitDmQuan();
            }
            else if (roleName.Equals(ShareXayDung.Enums.UserRole.phuong.ToString()))
            {
                IsXuLy = false;
                IsShowPhuongXa = true;
                ParamService.QuanHuyenID = quanHuyenID;
                InitDmPhuong(quanHuyenID);
            }
            else if (roleName.Equals(ShareXayDung.Enums.UserRole.nguoidan.ToString()))
            {
                ParamService.PhuongXaID = phuongXaID;
            }
            // Only TraCuu loads the status catalog for the user to pick from. The other listed
            // kinds fix TinhTrangID to a preset list, and unlisted kinds leave it null.
            switch (ScreenXuLy)
            {
                case LoaiScreenXuLy.TraCuu:
                    InitDmTinhTrang();
                    break;
                case LoaiScreenXuLy.XuLy:
                    ParamService.TinhTrangID = "1,7,10";
                    break;
                case LoaiScreenXuLy.LapQuyetDinh:
                    ParamService.TinhTrangID = "2";
                    break;
                case LoaiScreenXuLy.ThiHanhQuyetDinh:
                    ParamService.TinhTrangID = "3";
                    break;
                case LoaiScreenXuLy.TinRac:
                    ParamService.TinhTrangID = "9";
                    break;
            }
        }

        /// <summary>
        /// Async void, so callers do not wait; IsLoadingPhuongXa stays true until the ward list for
        /// the given district id arrives.
        /// </summary>
        private async void InitDmPhuong(long quanHuyenID)
        {
            IsLoadingPhuongXa = true;
            var param = new DM_PhuongXaParam
            {
                QuanHuyenID = quanHuyenID,
                MaDonVi = maDonVi,
                DonViID = donViID,
                UserID = userID
            };
            PhuongXas = await danhMucDb.GetListPhuongXa(param);
            IsLoadingPhuongXa = false;
        }

        /// <summary>
        /// Loads the full district list for the user's unit, with no district id in the request.
        /// </summary>
        private async void InitDmQuan()
        {
            IsLoadingQuanHuyen = true;
            var param = new DM_QuanHuyenParam
            {
                MaDonVi = maDonVi,
                DonViID = donViID,
                UserID = userID
            };
            QuanHuyens = await danhMucDb.GetListQuanHuyen(param);
            IsLoadingQuanHuyen = false;
        }

        /// <summary>
        /// Turns the catalog rows into selectable models. When the call returns null, TinhTrangs
        /// stays null and IsHaveTinhTrang stays false.
        /// </summary>
        private async void InitDmTinhTrang()
        {
            var param = new DanhMucParam
            {
                MaDonVi = maDonVi,
                DonViID = donViID,
                UserID = userID
            };
            List<DM_TinhTrang> result = await danhMucDb.GetListTinhTrang(param);
            if (result != null)
            {
                List<TinhTrangModel> tinhTrangModels = new List<TinhTrangModel>();
                foreach (var item in result)
                {
                    tinhTrangModels.Add(new TinhTrangModel
                    {
                        TinhTrangID = item.TinhTrangID,
                        TenTinhTrang = item.TenTinhTrang
                    });
                }
                TinhTrangs = tinhTrangModels;
                IsHaveTinhTrang = true;
            }
        }

        /// <summary>
        /// Starts a search from the beginning. It replaces the collection and resets the page to 1
        /// before fetching, so old rows are never mixed with new ones. It is async void, so callers
        /// do not wait for it. A call that has been replaced by a later one discards its result.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, MaskType.None);
            try
            {
                // The local reference lets the code tell, after the await, whether a later
                // InitData has replaced the collection.
                var results = new ObservableCollection<PhanAnhVPXD_TraCuu_Result>();
                PhanAnhVPXD_TraCuu_Results = results;
                // A new search always restarts at page 1.
                ItemThreshold = 1;
                var haveData = await GetData();
                // If search A is still waiting when the user starts search B, A's GetData returns
                // false and A leaves IsHaveData to B.
                if (results == PhanAnhVPXD_TraCuu_Results)
                    IsHaveData = haveData;
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachTraCuuViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }

        /// <summary>
        /// IsLoading lets only one scroll-triggered page request run at a time; InitData does not
        /// check this flag.
        /// </summary>
        private async Task ItemsTresholdReached()
        {
            if (IsLoading)
                return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }

        /// <summary>
        /// Fetches page ItemThreshold into the collection that was current when the call began. It
        /// returns true only when rows were appended to that collection.
        /// </summary>
        private async Task<bool> GetData()
        {
            var results = PhanAnhVPXD_TraCuu_Results;
            try
            {
                ParamService.PageNum = ItemThreshold;
                List<PhanAnhVPXD_TraCuu_Result> PhanAnhVPXDs = null;
                // ThiHanhQuyetDinh uses a separate query, but both take the same request object.
                if (ScreenXuLy == LoaiScreenXuLy.ThiHanhQuyetDinh)
                {
                    PhanAnhVPXDs = await TraCuuPhanAnhVPXDDb.PhanAnhVPXD_TraCuuTinhTrangQuyetDinh(ParamService);
                }
                else
                {
                    PhanAnhVPXDs = await TraCuuPhanAnhVPXDDb.TraCuuPhanAnh(ParamService);
                }
                // If a new search replaced the collection during the await, this page is dropped
                // and ItemThreshold is left to the new search.
                if (results != PhanAnhVPXD_TraCuu_Results)
                    return false;

                if (PhanAnhVPXDs?.Count > 0)
                {
                    foreach (var item in PhanAnhVPXDs)
                    {
                        // Splits the attached-file string on "@" into a list of file paths, each
                        // prefixed with the base path.
                        item.ListURLFilePhanAnh = configUtils.SplitStringToListFile(item.UrlFilePhanAnh, new string[] { "@" }, "https://files.example/app/SourceWeb/");
                        PhanAnhVPXD_TraCuu_Results.Add(item);
                    }
                    // Moves to the next page only after a non-empty page.
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachTraCuuViewModel", "GetData");
            }
            // An empty page, a null result or an exception marks the end with -1, but only for the
            // search that is still current. For example, if page 3 returns no rows, ItemThreshold
            // becomes -1 and the method returns false.
            if (results == PhanAnhVPXD_TraCuu_Results)
                ItemThreshold = -1;
            return false;
        }

        /// <summary>
        /// Hides any loading mask left open, so it does not stay on screen after the page is gone.
        /// </summary>
        public override void Destroy()
        {
            configUserDialog.HideLoading();
            base.Destroy();
        }
        #endregion
    }
}
