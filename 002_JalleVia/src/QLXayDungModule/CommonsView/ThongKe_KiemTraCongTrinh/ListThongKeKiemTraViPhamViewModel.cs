/*
 * A view model for a paged list of inspection-violation statistics. On forward navigation it
 * completes a shared Param_CongTrinh filter from the user's configuration and the navigation
 * parameters, then loads page 1. The load-more command appends later pages, while search and
 * refresh start over from page 1 in a new collection. ItemThreshold is both the next page number
 * to request and the end marker (-1). GetData compares collection references so that a page
 * requested for a list that has since been replaced is thrown away.
 */
using Acr.UserDialogs;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    class ListThongKeKiemTraViPhamViewModel : MainViewModelBase
    {
        /// <summary>
        /// Filter sent with every request. It is built once in the constructor, and MaDonVi,
        /// PhuongXaID, LoaiKiemTra, KeySearch and PageNum are changed on it later.
        /// </summary>
        IThongKe _thongKe;
        Param_CongTrinh contrinh;
        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;

        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;

        private ObservableCollection<ThongKeKiemTraViPham_Result> _dsThongTin;
        public ObservableCollection<ThongKeKiemTraViPham_Result> DSThongKe
        {
            get => _dsThongTin;
            set => SetProperty(ref _dsThongTin, value);
        }

        public ICommand RefreshCommand { get; set; }
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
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

        /// <summary>
        /// Next page number to fetch. It starts at 1, goes up by one after each non-empty page, and
        /// is set to -1 once a page comes back empty or fails.
        /// </summary>
        private int _itemThreshold = 1;
        public ListThongKeKiemTraViPhamViewModel(INavigationService navigationService,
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
            _thongKe = thongKe;
            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;
            // PageSize is fixed at 10. The unit and role come from configuration, so they stay the
            // same for the life of this view model.
            contrinh = new Param_CongTrinh()
            {
                UserID = this.configData.GetUserID(),
                DonViID = this.configData.GetDonViID().ToString(),
                RoleName = this.configData.GetRoleNameXayDung(),
                PageSize = 10
            };
            DSThongKe = new ObservableCollection<ThongKeKiemTraViPham_Result>();
            RefreshCommand = new Command(() => {
                InitData();
            });
        }
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                // For roles containing "TP" or "SN", the "DonVi" parameter is the unit code. For
                // other roles the unit code comes from configuration, and "DonVi" is parsed as a
                // ward ID. Convert.ToInt32 throws if that value is not numeric.
                if (configData.GetRoleNameXayDung().Contains("TP") || configData.GetRoleNameXayDung().Contains("SN"))
                {
                    contrinh.MaDonVi = parameters["DonVi"].ToString();
                }
                else
                {
                    contrinh.MaDonVi = configData.GetMaDonVi();
                    contrinh.PhuongXaID = Convert.ToInt32(parameters["DonVi"].ToString());
                }

                // Without a "LoaiKiemTra" parameter the filter is completed but nothing is loaded.
                if (parameters.ContainsKey("LoaiKiemTra"))
                {
                    contrinh.LoaiKiemTra = parameters["LoaiKiemTra"].ToString();
                    InitData();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// The argument is a DanhSachCacThongKe_Model rather than the list's item type. Its address
        /// and ID are passed with the fixed type "7". The finally block hides the loading dialog
        /// and clears IsBusy, whether or not navigation succeeded.
        /// </summary>
        public Command GoChat => new Command<DanhSachCacThongKe_Model>(async (obj) =>
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                configUserDialog.ShowLoading("Đang xử lý", MaskType.None);
                await OnNavigationCallChat(configData, configUtils, obj.DiaChi, "7", obj.ID);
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

        #region Commands 

        /// <summary>
        /// The IsBusy check stops a second tap. ItemsTresholdReached adds its own IsLoading check
        /// on top of it.
        /// </summary>
        public ICommand LoadMoreCommnad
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
                    await ItemsTresholdReached();
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Does the same thing as XemTapTinAlfrescoCommand. Each property read creates a new
        /// Command.
        /// </summary>
        public ICommand XemFileGiayPhep => new Command<string>(async (obj) =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(obj, false);
            IsBusy = false;
        });

        public ICommand CapNhatData
        {
            get
            {
                return new Command(() =>
                {
                    InitData();
                });
            }
        }
        public ICommand TimKiemCommand
        {
            get
            {
                // A null or empty key is stored as is. The list always restarts from page 1 with
                // the new key.
                return new Command<string>((key) =>
                {
                    contrinh.KeySearch = key;
                    InitData();
                });
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Because this is async void, callers cannot await it. Exceptions are logged here, and
        /// IsHaveData keeps its previous value when that happens.
        /// </summary>
        async void InitData()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, MaskType.Gradient);
            try
            {
                // A new collection and page 1 are set before the fetch. Any load-more still
                // running against the old collection then sees the change in GetData and drops its
                // results.
                DSThongKe = new ObservableCollection<ThongKeKiemTraViPham_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ListThongKeKiemTraCongTrinhViewModel", nameof(InitData));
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
            {
                return;
            }
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }

        private async Task<bool> GetData()
        {
            // The reference is captured before the await. If InitData swaps in a new collection
            // while the request runs, the results belong to an outdated filter. Example: page 2 is
            // pending, the user searches, and the page-2 items are discarded instead of being
            // mixed into the new list.
            var danhSach = DSThongKe;
            try
            {
                contrinh.PageNum = ItemThreshold;
                List<ThongKeKiemTraViPham_Result> results = await _thongKe.Get_LstKTSaiPham(contrinh);
                // Returns whether the replacement list has items and leaves ItemThreshold alone,
                // because it now belongs to the newer load.
                if (danhSach != DSThongKe)
                    return DSThongKe.Count > 0;
                if (results?.Count > 0)
                {
                    foreach (ThongKeKiemTraViPham_Result tk in results)
                    {
                        DSThongKe.Add(tk);
                    }
                    // For example, after page 1 returns 10 items, ItemThreshold becomes 2, so the
                    // next load-more asks for page 2.
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ListThongKeKiemTraCongTrinhViewModel", nameof(GetData));
            }
            if (danhSach != DSThongKe)
                return DSThongKe.Count > 0;
            // Reached for null, empty or failed results. Later load-more calls would then request
            // page -1.
            ItemThreshold = -1;
            return false;
        }

        #endregion
        public override void Destroy()
        {
            // Hides any loading dialog left open by InitData or GoChat if the page is torn down
            // while one is still showing.
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
