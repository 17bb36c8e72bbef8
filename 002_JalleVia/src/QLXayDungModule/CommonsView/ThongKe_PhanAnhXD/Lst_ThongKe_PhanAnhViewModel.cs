/*
 * A view model for a paged statistics list of construction violation reports. On first navigation
 * it copies two boolean flags from the navigation parameters into a shared query object, and
 * InitData then resets the list and loads page one. The load-more command goes through
 * ItemsTresholdReached to GetData, which appends the next page. ItemThreshold serves as both the
 * next page number and, when it is -1, a sign that paging has ended. Other commands open a
 * report's files, its details or a chat for it.
 */
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using NugetNavigation;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using QLXayDungModule.Medias;
using QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet;
using Acr.UserDialogs;
using System.Diagnostics;

namespace QLXayDungModule.CommonsView.ThongKe_PhanAnhXD
{
    public class Lst_ThongKe_PhanAnhViewModel : MainViewModelBase
    {
        #region DI 
        readonly IThongKe _thongkedb;
        readonly IConfigHttpService configHttpService;
        readonly IConfigUserDialog configUserDialog;
        readonly IConfigUtils configUtils;
        readonly IConfigData configData;
        readonly IConfigMedia configMedia;
        #endregion

        #region VARIABLE

        /// <summary>
        /// One query object is reused for every request. The unit and ward codes and a page size of
        /// 10 are set here, the two flags are set on first navigation, and PageNum is rewritten
        /// before each fetch.
        /// </summary>
        private ThongKePhanAnh_Param param;
        private ObservableCollection<PhanAnhVPXD_TraCuu_Result> _phanAnhVPXD_TraCuu_Results;
        public ObservableCollection<PhanAnhVPXD_TraCuu_Result> PhanAnhVPXD_TraCuu_Results
        {
            get { return _phanAnhVPXD_TraCuu_Results; }
            set => SetProperty(ref _phanAnhVPXD_TraCuu_Results, value);
        }
        /// <summary>
        /// This is the next page to request. It starts at 1, goes up by one after each non-empty
        /// page and becomes -1 once a page comes back empty or the fetch fails.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set => SetProperty(ref _itemThreshold, value);
        }
        #endregion

        #region MAIN CONTROLLER
        public Lst_ThongKe_PhanAnhViewModel(
            INavigationService navigationService,
            IThongKe thongkedb,
            IConfigHttpService configHttpService,
            IConfigUserDialog configUserDialog,
            IConfigUtils configUtils,
            IConfigMedia configMedia,
            IConfigData configData)
            : base(navigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
            _thongkedb = thongkedb;

            PhanAnhVPXD_TraCuu_Results = new ObservableCollection<PhanAnhVPXD_TraCuu_Result>();
            param = new ThongKePhanAnh_Param()
            {
                MaDonVi = this.configData.GetMaDonVi(),
                MaPhuong = this.configData.GetMaPhuongXa(),
                PageSize = 10,
            };
        }

        /// <summary>
        /// Mỗi lần chuyển trang sẽ gọi 1 lần
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="navigationType"></param>
        /// <returns></returns>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            //Lần đầu tiên
            if (navigationType == NavigationType.New)
            {
                // The direct casts throw if either key is missing or holds a non-bool value, so a
                // New navigation must supply both flags.
                param.IsChuaQD = (bool)parameters["IsChuaQD"];
                param.IsConHan = (bool)parameters["IsConHan"];

                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        public Command LoadMoreCommnad
        {
            get
            {
                // A new Command is built on each read of the property. The IsBusy check drops
                // repeated triggers while a page is still loading.
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await ItemsTresholdReached();
                    IsBusy = false;
                    return;
                });
            }
        }

        public Command XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var navPar = new NavigationParameters();

                    string ipServer = "https://files.example/app/SourceWeb/";
                    // The file string is split on "@" and combined with the base path by
                    // configUtils. The viewer opens at the first entry, position 0.
                    string[] separg = { "@" };
                    var listTep = configUtils.SplitStringToListFile(tep, separg, ipServer);
                    navPar.Add("ImgURL", listTep);
                    navPar.Add("Pos", 0);
                    await NavigationService.NavigateToAsync(typeof(MediaViewModel), navPar);

                    IsBusy = false;
                    return;
                });
            }
        }

        public Command XemChiTietCommand
        {
            get
            {
                return new Command<PhanAnhVPXD_TraCuu_Result>(async (item) =>
                {
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("ViPhamID", item.ID);
                    await NavigationService.NavigateToAsync(typeof(ChiTietPhanAnhVPXDViewModel), navigationParameters);
                });
            }
        }

        /// <summary>
        /// InitData is async void, so this command returns before the reload finishes.
        /// </summary>
        public Command RefreshCommand => new Command(() =>
        {
            InitData();
        });
              
        public Command GoChat => new Command<PhanAnhVPXD_TraCuu_Result>(async (ShareXayDung.Models.PhanAnhVPXD_TraCuu_Result obj) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                // The finally block hides this indicator and clears IsBusy whether the chat call
                // succeeds or throws.
                configUserDialog.ShowLoading("Đang xử lý", MaskType.Black);
                await OnNavigationCallChat(configData, configUtils, obj.ViTri, "5", obj.ID);
                IsBusy = false;
                return;
            }
            catch (Exception)
            {
                // This only breaks when a debugger is attached. Otherwise the exception is
                // swallowed and the finally block still runs.
                Debugger.Break();
            }
            finally
            {
                configUserDialog.HideLoading();
                IsBusy = false;
            }
        });

        #region METHOD
        /// <summary>
        /// Exceptions are logged here rather than thrown, because an async void method cannot be
        /// awaited by the commands that call it.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, MaskType.None);
            try
            {
                // Replacing the collection instead of clearing it gives it a new reference.
                // GetData uses that reference to tell when a reset happened during its request.
                PhanAnhVPXD_TraCuu_Results = new ObservableCollection<PhanAnhVPXD_TraCuu_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                ex.ExceptionLog("Lst_ThongKe_PhanAnhViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }

        private async Task ItemsTresholdReached()
        {
            // IsLoading stops a second page fetch from starting while one is already in flight.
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
            // The reference is captured before the await. For example, if page 3 is in flight and
            // a refresh swaps in a new list, the page 3 results are discarded instead of being
            // appended to the fresh list.
            var danhSach = PhanAnhVPXD_TraCuu_Results;
            try
            {
                param.PageNum = ItemThreshold;
                var resultList = await _thongkedb.TraCuuPhanAnh_ThongKe(param);
                if (danhSach != PhanAnhVPXD_TraCuu_Results)
                    return PhanAnhVPXD_TraCuu_Results.Count > 0;
                // A null or empty result falls through to the end of the method. For example, if
                // page 1 returns 10 items, they are appended and ItemThreshold becomes 2.
                if (resultList?.Count > 0)
                {
                    foreach (var item in resultList)
                    {
                        PhanAnhVPXD_TraCuu_Results.Add(item);
                    }
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                ex.ExceptionLog("Lst_ThongKe_PhanAnhViewModel", "GetData");
            }
            if (danhSach != PhanAnhVPXD_TraCuu_Results)
                return PhanAnhVPXD_TraCuu_Results.Count > 0;
            // This is reached after an empty page or a caught exception. It marks paging as
            // finished, and InitData then sets IsHaveData to false.
            ItemThreshold = -1;
            return false;
        }
        #endregion
   

        public override void Destroy()
        {
            // This hides any loading indicator still shown by an unfinished load when the page is
            // destroyed.
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
