/*
 * Drives a page with two paged lists of construction records: one comes from
 * LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung and the other from
 * LichSuCongTrinh_GetLstCongTrinh_KhongPhep, and each has its own query parameters and page
 * counter. A New navigation builds both parameter objects from configData. The refresh and search
 * commands then reset a list and load page 1, and the threshold commands append later pages of 10
 * rows. Row commands open LichSuPhanAnhViewModel or LichSuKiemTraViewModel with a permit ID or
 * address fields, and other commands open files or load the statistics list. IsBusy keeps
 * refreshes and navigations from overlapping, and IsLoading does the same for searches and page
 * appends.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Forms;

#endregion

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    internal class LichSuCongTrinhViewModel : MainViewModelBase
    {
        public readonly IGiayPhepXayDungDb giayPhepXayDungDb;

        public readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        public readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;

        public readonly ILichSuCongTrinhDb lichSuCongTrinhDb;
        
        private readonly IThongKe thongKeDb;

        private readonly IConfigData configData;
        private readonly IConfigUserDialog configUserDialog;

        /// <summary>
        /// ParamService and ParamService_PhanAnh keep the query state of the two lists apart, so
        /// each list has its own page number and KeySearch. Both use the same parameter type even
        /// though they feed different lichSuCongTrinhDb methods.
        /// </summary>
        private LichSuCongTrinh_GetLstCongTrinh_Param ParamService;
        private LichSuCongTrinh_GetLstCongTrinh_Param ParamService_PhanAnh;

        private List<PhanAnhVPXD_TraCuu_Result> _detailPhanAnhSelected;

        public List<PhanAnhVPXD_TraCuu_Result> DetailPhanAnhSelected
        {
            get => _detailPhanAnhSelected;
            set => SetProperty(ref _detailPhanAnhSelected, value);
        }

        private PhanAnhVPXD_ChiTiet_Result _detailPhanAnhFirstItem = null;
        public PhanAnhVPXD_ChiTiet_Result DetailPhanAnhFirstItem
        {
            get => _detailPhanAnhFirstItem;
            set => SetProperty(ref _detailPhanAnhFirstItem, value);
        }

        /// <summary>
        /// Holds the permit list. InitData replaces it with a new instance, and GetData appends to
        /// it one page at a time.
        /// </summary>
        private ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result>
            _giayPhepXayDungGetLst_Results;

        public ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result>
            GiayPhepXayDungGetLst_Results
        {
            get => _giayPhepXayDungGetLst_Results;
            set => SetProperty(ref _giayPhepXayDungGetLst_Results, value);
        }

        /// <summary>
        /// Starts true, so the second list is not flagged as empty before InitData_PhanAnh has run.
        /// After that it holds GetData_PhanAnh's result, which is false both when no rows come back
        /// and when the request fails.
        /// </summary>
        private bool _isHaveDataPhanAnh = true;
        public bool IsHaveDataPhanAnh
        {
            get => _isHaveDataPhanAnh;
            set => SetProperty(ref _isHaveDataPhanAnh, value);
        }

        private bool _isLoadingInitPhanAnh;
        public bool IsLoadingInitPhanAnh
        {
            get => _isLoadingInitPhanAnh;
            set => SetProperty(ref _isLoadingInitPhanAnh, value);
        }
        
        /// <summary>
        /// Used by GetData as the next page number. It is 1 at the start of a load, goes up by one
        /// after each non-empty page, and is set to -1 once a page comes back empty or the request
        /// fails. ItemThreshold_PhanAnh plays the same role for GetData_PhanAnh.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }
        
        private int _itemThreshold_PhanAnh = 1;
        public int ItemThreshold_PhanAnh
        {
            get => _itemThreshold_PhanAnh;
            set => SetProperty(ref _itemThreshold_PhanAnh, value);
        }
        
        /// <summary>
        /// TimKiemCommand compares this with "1": "1" sends the search to the permit list, and any
        /// other value sends it to the KhongPhep list.
        /// </summary>
        private string _tapActive = "1";
        public string TapActive
        {
            get => _tapActive;
            set => SetProperty(ref _tapActive, value);
        }

        /// <summary>
        /// Holds LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result rows, which GetData_PhanAnh
        /// fills.
        /// </summary>
        private ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>
            _phanAnhVPXD_TraCuu_Results;

        public ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result> PhanAnhVPXD_TraCuu_Results
        {
            get => _phanAnhVPXD_TraCuu_Results;
            set => SetProperty(ref _phanAnhVPXD_TraCuu_Results, value);
        }

        public const string REFRESHPAGE_PARAM = "Refresh_Page";

        private bool _loadingDetailPhanAnh;
        public bool LoadingDetailPhanAnh
        {
            get => _loadingDetailPhanAnh;
            set => SetProperty(ref _loadingDetailPhanAnh, value);
        }

        private bool _isNotHaveDetailPhanAnh;
        public bool IsNotHaveDetailPhanAnh
        {
            get => _isNotHaveDetailPhanAnh;
            set => SetProperty(ref _isNotHaveDetailPhanAnh, value);
        }

        public LichSuCongTrinhViewModel(
            INavigationService navigationService,
            IGiayPhepXayDungDb giayPhepXayDungDb,
            IThongKe thongKeDb,
            ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
            IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            ILichSuCongTrinhDb lichSuCongTrinhDb,
            IConfigData configData,
            IConfigUserDialog configUserDialog
        ) : base(navigationService)
        {
            this.giayPhepXayDungDb = giayPhepXayDungDb;
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.thongKeDb = thongKeDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.lichSuCongTrinhDb = lichSuCongTrinhDb;
            this.configData = configData;
            this.configUserDialog = configUserDialog;
            // Only ParamService gets a default instance here. ParamService_PhanAnh stays null
            // until InitControl runs, so a search on the second list needs a New navigation to
            // have happened first.
            ParamService = new LichSuCongTrinh_GetLstCongTrinh_Param();
            InitCommand();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // The query parameters are rebuilt only for a fresh navigation. Coming back to the
            // page with any other navigation type keeps the current parameters, page counters and
            // loaded rows.
            if (NavigationType.New == navigationType) InitControl();

            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand ItemThresholdReachedCommand { get; set; }

        public ICommand RefreshCommand { get; private set; }
        public ICommand RefreshPhanAnhCommand { get; private set; }
        
        public ICommand ItemThresholdReached_PhanAnhCommand { get; set; }
        
        public ICommand XemListKiemTraCommand { get; set; }
        public ICommand XemListPhanAnhCommand { get; set; }
        
        public ICommand XemListPhanAnh_VPXDKPCommand { get; set; }
        
        public ICommand XemListKiemTra_VPXDKPCommand { get; set; }
        
        public ICommand TimKiemCommand { get; set; }
        
        

        public ICommand FilterCommand { get; private set; }

        public ICommand ClearFilterCommand { get; private set; }

        /// <summary>
        /// Each read of this property builds a new Command, so it is the shared IsBusy flag, not
        /// the command instance, that blocks a second open while one is pending.
        /// XemTapTinAlfrescoCommand below behaves the same way, and both pass false to
        /// OnNavigationFileViewerAlfresco.
        /// </summary>
        public ICommand XemTapTinCommand
        {
            get
            {
                return new Command<string>(async (url) =>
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
                return new Command<string>(async (url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }

        private void InitCommand()
        {
            // The two threshold commands append the next page without resetting anything, while
            // the refresh commands below restart their list from page 1.
            ItemThresholdReachedCommand = new Command(async () => { await ItemsTresholdReached(); });
            
            ItemThresholdReached_PhanAnhCommand = new Command(async () => { await ItemsTresholdReached_PhanAnh(); });

            // IsBusy is shared by the refresh, navigation and file commands, so while any one of
            // them is awaiting, the others return at once.
            RefreshCommand = new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                await InitData();
                IsBusy = false;
            });
            
            RefreshPhanAnhCommand = new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                await InitData_PhanAnh();
                IsBusy = false;
            });

            // The command parameter is the permit ID, sent under the key "GiayPhepXayDungID".
            // XemListKiemTraCommand sends the same key to LichSuKiemTraViewModel.
            XemListPhanAnhCommand = new Command<long>(async (giayphepid) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                var parameters = new NavigationParameters();
                parameters.Add("GiayPhepXayDungID", giayphepid);
                await NavigationService.NavigateToAsync(typeof(LichSuPhanAnhViewModel), parameters);
                IsBusy = false;
            });
            
            XemListKiemTraCommand = new Command<long>(async (giayphepid) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                var parameters = new NavigationParameters();
                parameters.Add("GiayPhepXayDungID", giayphepid);
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), parameters);
                IsBusy = false;
            });
            
            // Rows whose SoLuotPhanAnh is zero are dropped before the IsBusy check, so tapping
            // them neither navigates nor marks the page busy. The address fields go out under the
            // keys "MaPhuong", "TenPhuong", "MaQuan" and "TenQuan", which differ from the row's
            // property names.
            XemListPhanAnh_VPXDKPCommand = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result> (async (item) =>
            {
                if (item.SoLuotPhanAnh == 0) {
                    return;
                }
                if (IsBusy) return;
                IsBusy = true;
                var parameters = new NavigationParameters();
                parameters.Add("SoNha", item.SoNha);
                parameters.Add("DuongID", item.DuongID);
                parameters.Add("TenDuong", item.TenDuong);
                parameters.Add("MaPhuong", item.MaPhuongXa);
                parameters.Add("TenPhuong", item.TenPhuongXa);
                parameters.Add("MaQuan", item.MaQuanHuyen);
                parameters.Add("TenQuan", item.TenQuanHuyen);
                await NavigationService.NavigateToAsync(typeof(LichSuPhanAnhViewModel), parameters);
                IsBusy = false;
            });
            
            // Unlike the command above, this one navigates whatever the row's counts are, using
            // the same address keys.
            XemListKiemTra_VPXDKPCommand = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result> (async (item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                var parameters = new NavigationParameters();
                parameters.Add("SoNha", item.SoNha);
                parameters.Add("DuongID", item.DuongID);
                parameters.Add("TenDuong", item.TenDuong);
                parameters.Add("MaPhuong", item.MaPhuongXa);
                parameters.Add("TenPhuong", item.TenPhuongXa);
                parameters.Add("MaQuan", item.MaQuanHuyen);
                parameters.Add("TenQuan", item.TenQuanHuyen);
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), parameters);
                IsBusy = false;
            });
            
            // Checks both IsBusy and IsLoading, so a search cannot start during a page append and
            // blocks appends while it runs. The KeySearch set here stays on the parameter object,
            // so later refreshes and page loads of that list keep filtering by it until another
            // search or InitControl replaces it.
            TimKiemCommand = new Command<string>(async (string value) =>
            {
                if (IsBusy || IsLoading) return;
                IsBusy = true;
                IsLoading = true;
                if (_tapActive.Equals("1"))
                {
                    ParamService.KeySearch = value;
                    await InitData();
                }
                else
                {
                    ParamService_PhanAnh.KeySearch = value;
                    await InitData_PhanAnh();
                }
                IsLoading = false;
                IsBusy = false;
            });
        }

        private void InitControl()
        {
            // Both flags mark that the lists have not had their first full load yet; InitData and
            // InitData_PhanAnh clear them. No data is fetched in this method.
            IsLoadingInit = true;
            IsLoadingInitPhanAnh = true;
            // Both parameter objects are built from the same configData values with PageSize 10.
            // PageNum and KeySearch are left for GetData, GetData_PhanAnh and TimKiemCommand to
            // set.
            ParamService = new LichSuCongTrinh_GetLstCongTrinh_Param()
            {
                MaDonVi = configData.GetMaDonVi(),
                UserID = configData.GetUserID(),
                DonViID = configData.GetDonViID(),
                PhuongXaID = configData.GetPhuongXaID(),
                QuanHuyenID = configData.GetQuanHuyenID(),
                PageSize = 10
            };
            ParamService_PhanAnh = new LichSuCongTrinh_GetLstCongTrinh_Param()
            {
                MaDonVi = configData.GetMaDonVi(),
                UserID = configData.GetUserID(),
                DonViID = configData.GetDonViID(),
                PhuongXaID = configData.GetPhuongXaID(),
                QuanHuyenID = configData.GetQuanHuyenID(),
                PageSize = 10
            };
        }

        private async Task InitData()
        {
            IsLoadingInit = false;
            configUserDialog.ShowLoading();
            try
            {
                // A new collection replaces the old one and drops every earlier page, and the
                // counter restarts at 1 so that GetData fetches page 1.
                GiayPhepXayDungGetLst_Results = new ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception e)
            {
                WriteLogApp.ExceptionLog(e, "LichSuCongTrinhViewModel", nameof(InitData));
            }
            finally
            {
                configUserDialog.HideLoading();
            }
        }

        private async Task ItemsTresholdReached()
        {
            // IsLoading is shared with the other list and with TimKiemCommand, so an append on
            // either list is skipped while any of them is loading. GetData's return value is not
            // used here; the change to the counter carries the outcome.
            if (IsLoading) return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }

        private async Task<bool> GetData()
        {
            try
            {
                // Example: after InitData, ItemThreshold is 1, so page 1 is requested. Ten rows
                // come back and are appended, and ItemThreshold becomes 2 for the next threshold
                // call. If page 3 later returns no rows, nothing is appended and ItemThreshold
                // becomes -1.
                ParamService.PageNum = ItemThreshold;
                var list = await lichSuCongTrinhDb.LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung(ParamService);
                // A null list, an empty list and a caught exception all fall through to the -1
                // branch below.
                if (list?.Count > 0)
                {
                    foreach (var e in list) GiayPhepXayDungGetLst_Results.Add(e);
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception e)
            {
                WriteLogApp.ExceptionLog(e, "LichSuCongTrinhViewModel", nameof(GetData));
            }

            ItemThreshold = -1;
            return false;
        }

        /// <summary>
        /// The command parameter must be a GiayPhepXayDungGetLst_Result. Its SoGiayPhep goes to
        /// Get_LichSuKiemTra without being awaited, so the command returns before the statistics
        /// arrive.
        /// </summary>
        public ICommand Show_ListLichSu => new Command<GiayPhepXayDungGetLst_Result>(obj =>
        {
            Get_LichSuKiemTra(obj.SoGiayPhep);
        });

        private ObservableCollection<DanhSachCacThongKe_Model> _dsThongTin;
        public ObservableCollection<DanhSachCacThongKe_Model> DSThongKe
        {
            get => _dsThongTin;
            set => SetProperty(ref _dsThongTin, value);
        }
        
        /// <summary>
        /// This async void method is fire-and-forget, so its exceptions are caught and logged here.
        /// The statistics list is replaced on every call, so an empty result clears the previous
        /// DSThongKe. The permit number is passed in LoaiKiemTra.
        /// </summary>
        private async void Get_LichSuKiemTra(string soGiayPhep)
        {
            // Only page 1 with size 10 is requested, and this class never fetches any further page
            // of the statistics. DonViID is passed as a string.
            var param = new Param_CongTrinh()
            {
                UserID = configData.GetUserID(),
                DonViID = configData.GetDonViID().ToString(),
                RoleName = configData.GetRoleNameXayDung(),
                PageNum = 1,
                PageSize = 10,
                LoaiKiemTra = soGiayPhep,
            };
            try
            {
                var res = await thongKeDb.Get_LichSuKiemTra(param);
                DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>(res ?? new List<DanhSachCacThongKe_Model>());
            }
            catch (Exception e)
            {
                WriteLogApp.ExceptionLog(e, "LichSuCongTrinhViewModel", nameof(Get_LichSuKiemTra));
            }
        }
        
        /// <summary>
        /// Works the same way as InitData but for the KhongPhep list, using ParamService_PhanAnh,
        /// ItemThreshold_PhanAnh and IsHaveDataPhanAnh.
        /// </summary>
        private async Task InitData_PhanAnh()
        {
            IsLoadingInitPhanAnh = false;
            configUserDialog.ShowLoading();
            try
            {
                PhanAnhVPXD_TraCuu_Results = new ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>();
                ItemThreshold_PhanAnh = 1;
                IsHaveDataPhanAnh = await GetData_PhanAnh();
            }
            catch (Exception e)
            {
                WriteLogApp.ExceptionLog(e, "LichSuCongTrinhViewModel", nameof(InitData_PhanAnh));
            }
            finally
            {
                configUserDialog.HideLoading();
            }
        }
        
        private async Task ItemsTresholdReached_PhanAnh()
        {
            if (IsLoading) return;
            IsLoading = true;
            await GetData_PhanAnh();
            IsLoading = false;
        }

        /// <summary>
        /// Follows the same paging rules as GetData, with ItemThreshold_PhanAnh as the page number.
        /// A null list, an empty list or a caught exception sets that counter to -1 and returns
        /// false.
        /// </summary>
        private async Task<bool> GetData_PhanAnh()
        {
            try
            {
                ParamService_PhanAnh.PageNum = ItemThreshold_PhanAnh;
                var list = await lichSuCongTrinhDb.LichSuCongTrinh_GetLstCongTrinh_KhongPhep(ParamService_PhanAnh);
                if (list?.Count > 0)
                {
                    foreach (var e in list) PhanAnhVPXD_TraCuu_Results.Add(e);
                    ItemThreshold_PhanAnh++;
                    return true;
                }
            }
            catch (Exception e)
            {
                WriteLogApp.ExceptionLog(e, "LichSuCongTrinhViewModel", nameof(GetData_PhanAnh));
            }

            ItemThreshold_PhanAnh = -1;
            return false;
        }

        public override void Destroy()
        {
            // Hides the loading dialog before teardown, because an InitData or InitData_PhanAnh
            // that is still awaiting would otherwise leave it on screen until its finally block
            // runs.
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
