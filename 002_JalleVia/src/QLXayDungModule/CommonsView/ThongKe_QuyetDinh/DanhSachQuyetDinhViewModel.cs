/*
 * Shows a paged, searchable list of decision records loaded from thongKeXayDungDb.QuyetDinh_Lst.
 * The constructor builds one filter object from the signed-in user's configuration, and forward
 * navigation adds the unit, status and date range before the first load. InitData clears the list
 * and restarts at page 1, while LoadMoreCommnad appends the next page through GetData.
 * ItemThreshold is shared between these paths as the next page number, or -1 once a page comes
 * back empty or fails. The commands also open a chat, a detail page or an Alfresco file viewer.
 */
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    public class DanhSachQuyetDinhViewModel : MainViewModelBase
    {
        /// <summary>
        /// Keys the caller must put in the navigation parameters; OnNavigationAsync reads
        /// TinhTrang, TuNgay and DenNgay without checking for them, and only DonVi is optional.
        /// </summary>
        public const string TINHTRANG_PARAM = "TinhTrang";
        public const string DONVIID_PARAM = "DonVi";
        public const string TUNGAY_PARAM = "TuNgay";
        public const string DENNGAY_PARAM = "DenNgay";

        private IThongKeXayDungDb thongKeXayDungDb;
        /// <summary>
        /// Single request object reused for every page: user fields are fixed in the constructor,
        /// the filters are set on navigation or search, and PageNum is overwritten before each
        /// call.
        /// </summary>
        private ThongKeByMaDonVi_Param ParamService;

        #region ITEM CONFIG

        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;
        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;
        #endregion

        #region Constructor
        public DanhSachQuyetDinhViewModel(
            INavigationService navigationService,
            IThongKeXayDungDb thongKeXayDungDb,

            IConfigHttpService configHttpService,
            IConfigUserDialog configUserDialog,
            IConfigUtils configUtils,
            IConfigMedia configMedia,
            IConfigData configData,

            ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb
            ) : base(navigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;

            // This loading dialog is closed by the HideLoading in InitData's finally block, or in
            // Destroy if no load ever runs.
            configUserDialog.ShowLoading("Đang xử lý", Acr.UserDialogs.MaskType.Black);
            this.thongKeXayDungDb = thongKeXayDungDb;

            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;
            ParamService = new ThongKeByMaDonVi_Param()
            {
                UserID = this.configData.GetUserID(),
                DonViID = this.configData.GetDonViID().ToString(),
                MaDonVi = this.configData.GetMaDonVi(),
                RoleName = this.configData.GetRoleNameXayDung(),
                PhuongXaID = this.configData.GetPhuongXaID(),
                PageSize = 10
            };
            // An empty list is bound before any data arrives, so the view never sees a null
            // collection.
            DSThongKe = new ObservableCollection<QuyetDinh_Lst_Result>();
            
            RefreshCommand = new Command(() =>
            {
                InitData();
            });
        }
        
        #endregion


        /// <summary>
        /// Holds the next page number to request. It starts at 1, goes up by one per non-empty page
        /// and becomes -1 when no further page is expected.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold { get { return _itemThreshold; } set { SetProperty(ref _itemThreshold, value); } }
        

        #region OnNavigation
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Filters are applied and data is loaded only on forward navigation, so returning to
            // this page keeps the list that is already loaded.
            if (navigationType == NavigationType.Forward)
            {
                if (parameters.ContainsKey(DONVIID_PARAM))
                {
                    ParamService.MaDonViThongKe = parameters[DONVIID_PARAM]?.ToString();
                }
                // The dates are cast to DateTime?, so a null value leaves that side of the range
                // open.
                ParamService.TinhTrang = parameters[TINHTRANG_PARAM].ToString();
                ParamService.TuNgay = (DateTime?)parameters[TUNGAY_PARAM];
                ParamService.DenNgay = (DateTime?)parameters[DENNGAY_PARAM];
                
                // InitData is async void, so IsPhanTrang is set once InitData reaches its first
                // await, not after loading finishes.
                InitData();
                IsPhanTrang = true;
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        
        #endregion

        #region Command

        public Command GoChat
        {
            get
            {
                // Each read of this property builds a new Command. The IsBusy flag stops a second
                // tap from starting another chat navigation while one is running.
                return new Command<DanhSachCacThongKe_Model>(async (obj) =>
                    {
                        try
                        {
                            if (IsBusy)
                            {
                                return;
                            }
                            IsBusy = true;
                            configUserDialog.ShowLoading("Đang xử lý", Acr.UserDialogs.MaskType.Black);
                            await OnNavigationCallChat(configData, configUtils,obj.DiaChi,"7",obj.ID);

                            IsBusy = false;
                        }
                        catch (Exception)
                        {
                            Debugger.Break();
                        }
                        finally
                        {
                            configUserDialog.HideLoading();
                            IsBusy = false;
                        }
                    });
            }
        }
        public Command GoChiTiet
        {
            get
            {
                return new Command<DanhSachCacThongKe_Model>(async obj =>
                  {
                      if (IsBusy)
                      {
                          return;
                      }
                      IsBusy = true;
                      // The tapped item goes to the detail page under the key "objThongTin", and
                      // the detail page reads it back by that key.
                      NavigationParameters param = new NavigationParameters
                      {
                          { "objThongTin", obj }
                      };
                      await NavigationService.NavigateToAsync(typeof(ChiTietQuyetDinhViewModel), param);
                      IsBusy = false;
                  });
            }
        }
        public Command LoadMoreCommnad
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    // Loading more pages is guarded twice: IsBusy blocks other commands, and
                    // IsLoading in ItemsTresholdReached blocks a second page fetch.
                    await ItemsTresholdReached();
                    IsBusy = false;
                });
            }
        }
        public Command XemFileGiayPhep
        {
            get
            {
                return new Command<string>(async obj =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(obj, false);
                    IsBusy = false;
                });
            }
        }
        public Command CapNhatData
        {
            get
            {
                return new Command(() =>
                {
                    InitData();
                });
            }
        }
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((key) =>
                {
                    // The search key stays in ParamService, so later page loads and refreshes keep
                    // the same filter until another search replaces it.
                    ParamService.KeySearch = key;
                    InitData();
                });
            }
        }

        public ICommand RefreshCommand { get; set; }

        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async url => {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }
        #endregion

        #region BindProperty
        ObservableCollection<QuyetDinh_Lst_Result> _dsThongTin;
        public ObservableCollection<QuyetDinh_Lst_Result> DSThongKe { get { return _dsThongTin; } set { SetProperty(ref _dsThongTin, value); } }



        #endregion
        #region DataAction

        
        /// <summary>
        /// Restarts the list from page 1 and sets IsHaveData from the result. Any exception is only
        /// logged, and the loading indicator is always cleared in finally.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, Acr.UserDialogs.MaskType.None);
            try
            {
                // Replacing the collection, rather than clearing it, lets an earlier GetData that
                // is still running see that it is out of date and drop its result.
                DSThongKe = new ObservableCollection<QuyetDinh_Lst_Result>();
                ItemThreshold = 1;

                IsHaveData = await GetData();
            }
            catch (Exception e)
            {
                WriteLogApp.ExceptionLog(e, "DanhSachQuyetDinhViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }
        /// <summary>
        /// Fetches the next page for infinite scrolling. The true/false result is ignored here
        /// because IsHaveData only reflects the first page.
        /// </summary>
        private async Task ItemsTresholdReached()
        {
            if (IsLoading)
            {
                return;
            }

            IsLoading = true;

            await GetData();

            IsLoading = false;

        }

        /// <summary>
        /// Requests page ItemThreshold and appends the rows. Example: page 1 returns 10 rows, so
        /// ItemThreshold becomes 2; page 2 returns 3 rows, so it becomes 3; page 3 returns none, so
        /// it becomes -1 and the method returns false.
        /// </summary>
        private async Task<bool> GetData()
        {
            // Captures the collection this request belongs to, so that results reaching a list
            // which has since been replaced are discarded.
            var target = DSThongKe;
            try
            {
                ParamService.PageNum = ItemThreshold;
                var result = await thongKeXayDungDb.QuyetDinh_Lst(ParamService);
                // A refresh or search replaced the list during the call. The newer load owns
                // DSThongKe and ItemThreshold, so neither is touched here.
                if (target != DSThongKe)
                {
                    return DSThongKe.Count > 0;
                }

                if (result?.Count > 0)
                {
                    foreach (var item in result)
                    {
                        DSThongKe.Add(item);
                    }
                    // The page number only moves on after a non-empty page, so an empty result or
                    // an exception never skips a page.
                    ItemThreshold += 1;

                    return true;
                }
            }
            catch (Exception e)
            {
                WriteLogApp.ExceptionLog(e, "DanhSachQuyetDinhViewModel", "GetData");
            }
            // The same staleness check is made after a failure, so a stale request cannot set
            // ItemThreshold to -1 on the newer list.
            if (target != DSThongKe)
            {
                return DSThongKe.Count > 0;
            }
            // An empty page, a null result or an exception ends paging with -1, and false reports
            // that this call added no rows.
            ItemThreshold = -1;
            return false;
        }
        #endregion
        /// <summary>
        /// Closes any loading dialog still open, for example the one shown in the constructor when
        /// the page is left before a load finishes.
        /// </summary>
        public override void Destroy()
        {
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
