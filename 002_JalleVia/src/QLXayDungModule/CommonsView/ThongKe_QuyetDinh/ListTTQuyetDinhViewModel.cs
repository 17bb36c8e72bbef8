/*
 * Loads a paged list of decision statistics through IThongKe and exposes it as DSThongKe. The
 * constructor builds one shared Param_CongTrinh query with the user, unit, role and a page size of
 * 10. OnNavigationAsync adds the unit and a filter, then InitData resets the list and fetches page
 * 1. Load-more and search reuse the same query. ItemThreshold carries the next page number between
 * calls, and GetData checks the collection reference to detect a reset made while a request was
 * awaited.
 */
using Acr.UserDialogs;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    public class ListTTQuyetDinhViewModel : MainViewModelBase
    {

        private IThongKe _thongKe;
        /// <summary>
        /// Shared query object that navigation, search and GetData each change, so every fetch
        /// sends the latest unit, filter, search key and page number.
        /// </summary>
        private Param_CongTrinh contrinh;
        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;
        #region Interface
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;

        #endregion

        private ObservableCollection<ThongKeTTQuyetDinh_Result> _dsThongTin;
        /// <summary>
        /// InitData swaps in a new instance instead of clearing this one, and GetData depends on
        /// that reference change to spot a reset.
        /// </summary>
        public ObservableCollection<ThongKeTTQuyetDinh_Result> DSThongKe
        {
            get => _dsThongTin;
            set
            {
                SetProperty(ref _dsThongTin, value);
            }
        }
        public ICommand RefreshCommand { get; set; }
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                // A new Command is built on every get; the IsBusy check keeps a second tap from
                // starting another viewer navigation while one is running.
                return new Command<string>(async (string url) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }
        public ListTTQuyetDinhViewModel(
            INavigationService navigationService,
            IThongKe thongKe,
            ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb,

            IConfigHttpService configHttpService,
            IConfigUserDialog configUserDialog,
            IConfigUtils configUtils,
            IConfigMedia configMedia,
            IConfigData configData) : base(navigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
            // This overlay stays up until a later HideLoading call, such as the one in InitData's
            // finally block or in Destroy.
            this.configUserDialog.ShowLoading("Đang xử lý", MaskType.Black);
            _thongKe = thongKe;
            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;
            contrinh = new Param_CongTrinh
            {
                UserID = this.configData.GetUserID(),
                DonViID = this.configData.GetDonViID().ToString(),
                RoleName = this.configData.GetRoleNameXayDung(),
                PageSize=10
            };
            DSThongKe = new ObservableCollection<ThongKeTTQuyetDinh_Result>();
            // Pull-to-refresh restarts the list from page 1 with the current filters.
            RefreshCommand = new Command(() => InitData());
        }

        #region Properties
        /// <summary>
        /// Next page to request: it starts at 1, rises by one after each non-empty page and becomes
        /// -1 once a page comes back empty or fails.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set
            {
                SetProperty(ref _itemThreshold, value);
            }
        }
        #endregion

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // Roles containing "TP" or "SN" use DonVi as the unit code. Other roles keep their
                // own unit code, and DonVi is parsed as a ward id, for example "15" gives
                // PhuongXaID 15. A non-numeric value throws FormatException.
                if (configData.GetRoleNameXayDung().Contains("TP") || configData.GetRoleNameXayDung().Contains("SN"))
                { 
                    contrinh.MaDonVi = parameters["DonVi"].ToString();
                }
                else
                {
                    contrinh.MaDonVi = configData.GetMaDonVi();
                    contrinh.PhuongXaID = Convert.ToInt32(parameters["DonVi"].ToString());
                }
                // IsQuyetDinh wins over LoaiKiemTra. When neither key is present, nothing is
                // loaded, but paging is still switched on. The cast needs a boxed bool.
                if (parameters.ContainsKey("IsQuyetDinh"))
                {
                    contrinh.IsQuyetDinh = (bool)parameters["IsQuyetDinh"];
                    InitData();
                }
                else
                if (parameters.ContainsKey("LoaiKiemTra"))
                {
                    contrinh.LoaiKiemTra = parameters["LoaiKiemTra"].ToString();
                    InitData();
                }
                IsPhanTrang = true;
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Command
        public Command GoChat
        {
            get
            {
                return new Command<DanhSachCacThongKe_Model>(async obj =>
                {
                    try
                    {
                        if (IsBusy)
                            return;

                        IsBusy = true;
                        configUserDialog.ShowLoading("Đang xử lý", MaskType.Black);

                        await OnNavigationCallChat(configData, configUtils, obj.DiaChi, "7", obj.ID);

                        IsBusy = false;

                    }
                    catch (Exception ex)
                    {
                        // The finally block still hides the overlay and clears IsBusy, so the
                        // command can be used again after a failure.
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

        /// <summary>
        /// IsBusy stops repeated load-more triggers, and ItemsTresholdReached adds a second guard
        /// through IsLoading.
        /// </summary>
        public Command LoadMoreCommnad => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;

            await ItemsTresholdReached();

            IsBusy = false;
        });
        public Command XemFileGiayPhep
        {
            get
            {
                return new Command<string>(async (string obj) =>
                {
                    if (IsBusy)
                        return;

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
                return new Command<string>((string key) =>
                {
                    // The key stays in the query, so later pages keep the filter while InitData
                    // restarts from page 1.
                    contrinh.KeySearch = key;
                    InitData();
                });
            }
        }

        /// <summary>
        /// An async void method gives callers nothing to await, so it catches all exceptions
        /// itself. IsHaveData records whether the first page had any rows.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, MaskType.None);
            try
            {
                DSThongKe = new ObservableCollection<ThongKeTTQuyetDinh_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();

            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ListTTQuyetDinhViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }

        private async Task ItemsTresholdReached()
        {
            if (IsLoading)
                return;

            IsLoading = true;
            await GetData();

            IsLoading = false;
        }

        private async Task<bool> GetData()
        {
            // Captured before the await so a reset made by InitData during the request can be
            // detected afterwards.
            var danhSach = DSThongKe;
            try
            { 
                contrinh.PageNum = ItemThreshold;
                var dt = await _thongKe.Get_LstTTQuyetDinh(contrinh);
                // The list was replaced while waiting, so this page is dropped. The result then
                // reports whether the new list already holds items.
                if (danhSach != DSThongKe)
                    return DSThongKe.Count > 0;
                if (dt?.Count > 0)
                {
                    foreach (var item in dt)
                    {
                        DSThongKe.Add(item);
                    }
                    // For example, if page 1 returns 10 rows, ItemThreshold becomes 2 and the next
                    // load requests PageNum 2.
                    ++ItemThreshold;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ListTTQuyetDinhViewModel", "GetData");
            }

            if (danhSach != DSThongKe)
                return DSThongKe.Count > 0;
            // Reached on a null or empty page, or after an exception, when no reset happened
            // during the request.
            ItemThreshold = -1;
            return false;
        }
        #endregion


        public override void Destroy()
        {
            // Closes any loading overlay that is still open before the base teardown.
            configUserDialog.HideLoading();

            base.Destroy();
        }
    }
}
