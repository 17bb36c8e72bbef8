/*
 * Backs a paged list of construction sites without a permit, filtered by unit, date range and
 * search text. Forward navigation fills the unit and date filters on the shared ParamService and
 * starts InitData. InitData replaces the list and loads page 1. When the list asks for more rows,
 * GetData appends the next page, using ItemThreshold as the page number. Search, refresh and
 * update all restart from page 1. The other commands open inspection history, details, chat or a
 * file viewer, and each is guarded by IsBusy so a tap made while another runs is ignored.
 */
using Acr.UserDialogs;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using QLXayDungModule.ContentPages.ThongKe_CapPhepXD;
using QLXayDungModule.Utils;
using ShareXayDung;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView.ThongKe_KhongDanhKy
{
    class DanhSachXayDungKhongPhepViewModel : MainViewModelBase
    {
        /// <summary>
        /// Holds the next page number to request. It starts at 1, goes up by one for each non-empty
        /// page, and is set to -1 once a page comes back empty or fails.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get { return _itemThreshold; }

            set
            {
                SetProperty(ref _itemThreshold, value, nameof(ItemThreshold));
            }
        }

        public const string DONVIID_PARAM = "DonVi";

        public const string TUNGAY_PARAM = "TuNgay";
        public const string DENNGAY_PARAM = "DenNgay";

        IThongKeXayDungDb thongKeXayDungDb;
        readonly IConfigHttpService configHttpService;
        readonly IConfigUserDialog configUserDialog;
        readonly IConfigUtils configUtils;
        readonly IConfigData configData;
        readonly IConfigMedia configMedia;

        /// <summary>
        /// Request filters shared by every load. The user and unit fields are fixed in the
        /// constructor, while MaDonViThongKe, TuNgay, DenNgay, KeySearch and PageNum change between
        /// calls.
        /// </summary>
        private ThongKeByMaDonVi_Param ParamService;

        public DanhSachXayDungKhongPhepViewModel(INavigationService navigationService,
            IThongKeXayDungDb thongKeXayDungDb,
            IConfigHttpService configHttpService, IConfigUserDialog configUserDialog, IConfigUtils configUtils, IConfigMedia configMedia,
             IConfigData configData) :
            base(navigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
            // The loading mask opened here stays up until InitData's finally block or Destroy
            // hides it.
            this.configUserDialog.ShowLoading("Đang xử lý");
            this.thongKeXayDungDb = thongKeXayDungDb;
            // With PageSize 10, each GetData call asks for at most ten rows.
            ParamService = new ThongKeByMaDonVi_Param()
            {
                UserID = this.configData.GetUserID(),
                DonViID = this.configData.GetDonViID().ToString(),
                MaDonVi = this.configData.GetMaDonVi(),
                RoleName = this.configData.GetRoleNameXayDung(),
                PhuongXaID = this.configData.GetPhuongXaID(),
                PageSize = 10,

            };

            // XemListKiemTraCommand
            XemListKiemTraCommand = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(async item =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // A site without a permit is known by its address, as the card hands it on.
                var navigationParams = new NavigationParameters
                {
                    { "SoNha", item.SoNha }, { "DuongID", item.DuongID }, { "TenDuong", item.TenDuong }, { "MaPhuong", item.MaPhuongXa },
                    { "TenPhuong", item.TenPhuongXa }, { "MaQuan", item.MaQuanHuyen }, { "TenQuan", item.TenQuanHuyen }
                };
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), navigationParams);
                IsBusy = false;
            });

            // RefreshCommand
            RefreshCommand = new Command(() =>
            {
                InitData();
            });

            // ItemThresholdReachedCommand
            ItemThresholdReachedCommand = new Command(async () =>
            {
                await ItemsTresholdReached();
            });


            //GoChiTiet
            GoChiTiet = new Command<DanhSachCacThongKe_Model>((obj) =>
            {

                // kiểm tra đang load dữ liệu
                if (IsBusy) return;
                // cập nhật lại trạng thái cho IsBusy
                IsBusy = true;
                // chuyển trang
                NavigationParameters nav = new NavigationParameters();
                nav.Add("objThongTin", obj);
                // This call is not awaited, so IsBusy is reset as soon as navigation starts rather
                // than when it finishes.
                NavigationService.NavigateToAsync(typeof(ChiTietCongTrinhDaCapPhepViewModel), nav);
                // cập nhật lại trạng thái cho IsBusy
                IsBusy = false;

            });

            //CapNhatData
            CapNhatData = new Command(() =>
            {
                InitData();
            });

            //TimKiemCommand
            TimKiemCommand = new Command<string>((key) =>
            {
                // The key stays on ParamService, so later pages and refreshes keep the same search
                // until a new one is entered.
                ParamService.KeySearch = key;
                InitData();
            });

            GoChat = new Command<DanhSachCacThongKe_Model>(async (obj) =>
            {
                try
                {
                    // kiểm tra đang load dữ liệu
                    if (IsBusy) return;
                    // cập nhật lại trạng thái cho IsBusy
                    IsBusy = true;
                    this.configUserDialog.ShowLoading("Đang xử lý");
                    await OnNavigationCallChat(configData, configUtils, obj.DiaChi, "6", obj.ID);

                    IsBusy = false;

                }
                catch (Exception)
                {
                    Debugger.Break();
                }
                finally
                {
                    // Runs on every path, so the mask is closed even when the chat call throws.
                    this.configUserDialog.HideLoading();
                    IsBusy = false;
                }
            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if(navigationType == NavigationType.Forward)
            {
                // The unit filter is replaced only when that key is passed. The (DateTime?) casts
                // below turn a null value into a null date.
                if(parameters.ContainsKey(DONVIID_PARAM))
                    ParamService.MaDonViThongKe = parameters[DONVIID_PARAM]?.ToString();
                ParamService.TuNgay = (DateTime?)parameters[TUNGAY_PARAM];
                ParamService.DenNgay = (DateTime?)parameters[DENNGAY_PARAM];
                // Only forward navigation reloads; returning to this page keeps the list that is
                // already loaded.
                InitData();
            }    
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region GetData
        /// <summary>
        /// Get data
        /// </summary>
        private async void InitData()
        {

            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, MaskType.Black);

            try
            {
                // A new collection is assigned instead of calling Clear() so that GetData can tell
                // a reload started while an earlier page request was still running.
                DanhSachCongTrinh = new ObservableCollection<XayDungKhongPhep_LstCongTrinh_Result>();
                // Paging restarts at page 1.
                ItemThreshold = 1;

                // IsHaveData is false when page 1 is empty or the request fails.
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachXayDungKhongPhepViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }

        /// <summary>
        /// ItemsTresholdReached
        /// </summary>
        /// <returns></returns>
        private async Task ItemsTresholdReached()
        {
            // load trước kết quả
            if (IsLoading)
                return;
            // IsLoading stops a second threshold event from requesting the same page before the
            // first request finishes.
            IsLoading = true;
            await GetData();

            IsLoading = false;
        }

        private ObservableCollection<XayDungKhongPhep_LstCongTrinh_Result> _danhSachCongTrinh;

        public ObservableCollection<XayDungKhongPhep_LstCongTrinh_Result> DanhSachCongTrinh
        {
            get { return _danhSachCongTrinh; }
            set
            {
                SetProperty(ref _danhSachCongTrinh, value, nameof(DanhSachCongTrinh));
            }
        }

        private async Task<bool> GetData()
        {
            // Keeps a reference to the list this call will append to.
            var danhSach = DanhSachCongTrinh;
            try
            {
                
                ParamService.PageNum = ItemThreshold;
                var danhSachCongTrinh = await thongKeXayDungDb.XayDungKhongPhep_LstCongTrinh(ParamService);
                // If InitData swapped the list during the await, these rows belong to the old
                // filter and are dropped. For example, if a search is typed while page 3 loads,
                // page 3 is left out of the new list.
                if (danhSach != DanhSachCongTrinh)
                    return DanhSachCongTrinh.Count > 0;
                if (danhSachCongTrinh?.Count > 0)
                {
                    foreach (var item in danhSachCongTrinh)
                    {
                        DanhSachCongTrinh.Add(item);
                    }
                    // Example: page 1 returns 10 rows, they are appended, ItemThreshold goes from
                    // 1 to 2, and the next call asks for page 2.
                    ItemThreshold += 1;

                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachXayDungKhongPhepViewModel", "GetData");
            }

            if (danhSach != DanhSachCongTrinh)
                return DanhSachCongTrinh.Count > 0;
            // A null, empty or failed page ends paging. The next InitData call sets this back to
            // 1.
            ItemThreshold = -1;
            return false;
        }

        #endregion GetData


        #region ICommand       
        public ICommand ItemThresholdReachedCommand { get; set; }
        /// <summary>
        /// Load lại dữ liệu
        /// </summary>
        public ICommand RefreshCommand { get; private set; }
        /// <summary>
        /// Command Xem lịch sử kiểm tra
        /// </summary>
        public ICommand XemListKiemTraCommand { get; set; }
        /// <summary>
        /// Command qua chi tiết
        /// </summary>
        public ICommand GoChiTiet { get; private set; }
        /// <summary>
        /// Command cập nhật dữ liệu
        /// </summary>
        public ICommand CapNhatData { get; private set; }
        /// <summary>
        /// Command Tìm Kiếm
        /// </summary>
        public ICommand TimKiemCommand { get; private set; }

        /// <summary>
        ///  Command gọi sdt phản ánh
        /// </summary>
        public ICommand GoChat { get; private set; }
       
        /// <summary>
        /// Xem tập tin Alfresco
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                // Each read of the property builds a new command, so only the shared IsBusy flag
                // prevents two viewer opens from overlapping.
                return new Command<string>(async url =>
                {
                    if (IsBusy) return;

                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }
        #endregion ICommand



        public override void Destroy()
        {
            // Closes a mask that may still be open from the constructor if no forward navigation
            // ever loaded data.
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
