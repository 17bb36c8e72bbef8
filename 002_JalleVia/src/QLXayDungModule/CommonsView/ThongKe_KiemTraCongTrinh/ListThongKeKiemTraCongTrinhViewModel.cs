/*
 * Loads building-inspection statistics for the current user's unit into DSThongKe, ten rows per
 * page, and offers search, refresh and load-more commands. The constructor builds one shared
 * Param_CongTrinh filter from configData. The first navigation sets the unit or ward on that
 * filter and starts loading. InitData resets the list and page counter, then calls GetData, which
 * load-more also reuses through ItemsTresholdReached. ItemThreshold is also the next page number
 * to request.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    class ListThongKeKiemTraCongTrinhViewModel : MainViewModelBase
    {
        private IThongKe _thongKe;
        /// <summary>
        /// Single request filter reused for every page; search key, unit and PageNum are changed in
        /// place, so each later request keeps the earlier settings.
        /// </summary>
        Param_CongTrinh contrinh;
       
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;
        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;

        private ObservableCollection<ThongKeKiemTraCongTrinh_Result> _dsThongTin;
        public ObservableCollection<ThongKeKiemTraCongTrinh_Result> DSThongKe
        {
            get
            {
                return _dsThongTin;
            }
            set
            {
                SetProperty(ref _dsThongTin, value);
            }
        }
        public ICommand RefreshCommand { get; set; }
        /// <summary>
        /// Each read of this property builds a new Command; the IsBusy guard stops a second tap
        /// from opening the viewer while one is still opening.
        /// </summary>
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
        /// Next page number to request, starting at 1; it becomes -1 after a page returns nothing
        /// or fails, and stays there until InitData sets it back to 1.
        /// </summary>
        private int _itemThreshold = 1;

        public ListThongKeKiemTraCongTrinhViewModel(INavigationService navigationService, 
            IThongKe thongKe,
            IConfigHttpService configHttpService,
            IConfigUserDialog configUserDialog,
            IConfigUtils configUtils,
            IConfigMedia configMedia,
            IConfigData configData,
            ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb) : base(navigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
            _thongKe = thongKe;
            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;

            // UserID, unit and role are read once here, so a later change in configData is not
            // seen by this instance.
            contrinh = new Param_CongTrinh
            {
                UserID = configData.GetUserID(),
                DonViID= configData.GetDonViID().ToString(),
                RoleName= configData.GetRoleNameXayDung(),
                PageSize= 10
            };
            DSThongKe = new ObservableCollection<ThongKeKiemTraCongTrinh_Result>();

            RefreshCommand = new Command(() => 
            {
                InitData();
            });
        }

        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Initial)
            {
                // Roles containing "TP" or "SN" take the "DonVi" parameter as the unit code. Other
                // roles keep their own unit code and read the parameter as a ward ID, so a
                // non-numeric value makes Convert.ToInt32 throw a FormatException.
                if (configData.GetRoleNameXayDung().Contains("TP") || configData.GetRoleNameXayDung().Contains("SN"))
                {
                    contrinh.MaDonVi = parameters["DonVi"].ToString();
                }
                else
                {
                    contrinh.MaDonVi = configData.GetMaDonVi();
                    contrinh.PhuongXaID = Convert.ToInt32(parameters["DonVi"].ToString());
                }
                // Loads only on Initial navigation; coming back to the page does not reload.
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public Command GoChat
        {
            get
            {
                // Sends the item's DiaChi and ID with the fixed type "7" to the chat navigation.
                // The finally block hides the loading dialog and clears IsBusy even when the
                // navigation throws.
                return new Command<DanhSachCacThongKe_Model>(async (obj) =>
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
        /// <summary>
        /// Guarded twice: IsBusy here and IsLoading in ItemsTresholdReached, so overlapping scroll
        /// events cause at most one fetch.
        /// </summary>
        public ICommand LoadMoreCommnad
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    await ItemsTresholdReached();
                    IsBusy = false;
                });
            }
        }

        public ICommand XemFileGiayPhep
        {
            get
            {
                return new Command<string>(async (obj) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(obj, false);
                    IsBusy = false;
                });
            }
        }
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
                // The key stays on the shared filter, so refreshes and later pages keep using this
                // search until another search replaces it.
                return new Command<string>((key) =>
                {
                    contrinh.KeySearch = key;
                    InitData();
                });
            }
        }
        /// <summary>
        /// async void, so callers do not wait for it and cannot catch its errors; failures are only
        /// logged here.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, MaskType.None);
            try
            {
                // A new instance is used instead of Clear, so a GetData call still waiting from an
                // earlier load sees that the reference changed and drops its rows.
                DSThongKe = new ObservableCollection<ThongKeKiemTraCongTrinh_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, this.GetType().Name, nameof(InitData));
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

        async Task<bool> GetData()
        {
            var danhSach = DSThongKe;
            try
            {
                // Example: the first call asks for page 1. After 10 rows arrive, ItemThreshold
                // becomes 2, so the next load-more asks for page 2.
                contrinh.PageNum = ItemThreshold;
                    var listRequest = await _thongKe.Get_LstKTCongTrinh(contrinh);
                    // The list was replaced during the await, so this stale page is dropped and
                    // ItemThreshold is left unchanged.
                    if (danhSach != DSThongKe)
                        return DSThongKe.Count > 0;
                    // A null or empty reply falls through to the end-of-data handling below.
                    if (listRequest?.Count > 0)
                    {
                        foreach (var item in listRequest)
                        {
                            DSThongKe.Add(item);
                        }
                        ItemThreshold += 1;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, this.GetType().Name, nameof(GetData));
            }
            if (danhSach != DSThongKe)
                return DSThongKe.Count > 0;
            // Reached on an empty reply or an exception. Returning false makes InitData set
            // IsHaveData to false when the first page is empty.
            ItemThreshold = -1;
            return false;
        }
        public override void Destroy()
        {
            // Hides the loading dialog so it does not stay on screen if the page is closed while a
            // load is running.
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
