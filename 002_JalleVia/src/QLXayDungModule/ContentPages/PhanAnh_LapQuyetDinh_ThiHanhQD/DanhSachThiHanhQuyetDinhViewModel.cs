/*
 * Shows violation records awaiting decision enforcement and loads them ten per page into an
 * observable collection the view binds to. InitData clears the collection, resets the page counter
 * and loads the first page. ItemsTresholdReached appends the following pages. Both go through
 * GetData, which reads ItemThreshold as the next page number and advances it. A full reload
 * happens on the refresh command, on returning within a tab, or when the refresh key is passed.
 * Commands open the enforcement entry page, the detail page or a file viewer.
 */
using Acr.UserDialogs;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    class DanhSachThiHanhQuyetDinhViewModel : MainViewModelBase
    {
        /// <summary>
        /// Navigation key checked in OnNavigationAsync; only its presence matters, and any value
        /// triggers a full reload.
        /// </summary>
        public const string REFRESHPAGE_PARAM = "Refresh_Page";

        private readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        private readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;

        #region properties

        private ObservableCollection<PhanAnhVPXD_TraCuu_Result> _phanAnhVPXD_TraCuu_Results;
        public ObservableCollection<PhanAnhVPXD_TraCuu_Result> PhanAnhVPXD_TraCuu_Results
        {
            get => _phanAnhVPXD_TraCuu_Results;
            set => SetProperty(ref _phanAnhVPXD_TraCuu_Results, value);
        }

        /// <summary>
        /// Serves as the next page number to request, starting at 1, and as an end marker: GetData
        /// sets it to -1 once a fetch yields nothing or fails.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }
        #endregion

        #region Command
        public ICommand ItemThresholdReachedCommand { get; set; }
        public ICommand XuLyCommand { get; private set; }
        public ICommand XemChiTietCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }
        /// <summary>
        /// Expression-bodied, so every read of this property builds a new command; IsBusy stops a
        /// second file open while one is pending.
        /// </summary>
        public ICommand XemTapTinCommand => new Xamarin.Forms.Command<string>(async url =>
        {
            if (IsBusy) return;

            IsBusy = true;

            await OnNavigationFileViewerAlfresco(url);

            IsBusy = false;
        });

        #endregion

        #region Contructor
        public DanhSachThiHanhQuyetDinhViewModel(INavigationService navigationService,
            ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            IConfigHttpService configHttpService, IConfigUserDialog configUserDialog, IConfigUtils configUtils, IConfigMedia configMedia, IConfigData configData) : base(navigationService)
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;

            ItemThresholdReachedCommand = new Command(async () => await ItemsTresholdReached());

            // nhập thi hành quyết định
            XuLyCommand = new Command<XuLyParam>(async (item) =>
            {
                if (IsBusy) return;

                IsBusy = true;

                NavigationParameters keyValuePairs = new NavigationParameters();

                // Only the enforcement type navigates; any other type just toggles IsBusy.
                if (item.LoaiXL == LoaiXuLy.ThiHanhQuyetDinh)
                {
                    keyValuePairs.Add("ViPhamID", item.ID);
                    keyValuePairs.Add("MaLoaiViPham", item.MaLoaiViPham);
                    await NavigationService.NavigateToAsync(typeof(ThiHanhQuyetDinhViewModel), keyValuePairs);
                }

                IsBusy = false;
            });

            XemChiTietCommand = new Command<PhanAnhVPXD_TraCuu_Result>(async (item) =>
            {
                NavigationParameters keyValuePairs = new NavigationParameters();
                keyValuePairs.Add("ViPhamID", item.ID);
                await NavigationService.NavigateToAsync(typeof(ChiTietPhanAnhVPXDViewModel), keyValuePairs);
            });

            RefreshCommand = new Command(() => InitData());
        }




        #endregion

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Other navigation types keep the list as it is.
            if (navigationType == NavigationType.PreviousInTab || parameters.ContainsKey(REFRESHPAGE_PARAM))
            {
                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Func
        async void InitData()
        {
            IsLoadingInit = true;

            configUserDialog.ShowLoading();

            // A fresh instance, not Clear, so a GetData call still awaiting an older page can tell
            // its result is outdated.
            PhanAnhVPXD_TraCuu_Results = new ObservableCollection<PhanAnhVPXD_TraCuu_Result>();
            ItemThreshold = 1;
            // IsHaveData turns false when the first page is empty or its request fails.
            IsHaveData = await GetData();

            IsLoadingInit = false;

            configUserDialog.HideLoading();
        }

        async Task ItemsTresholdReached()
        {
            // Prevents overlapping scroll loads, which would request the same page number twice.
            if (IsLoading) return;

            IsLoading = true;

            await GetData();

            IsLoading = false;
        }

        async Task<bool> GetData()
        {
            // Reference snapshot used after the await to detect that InitData replaced the list
            // meanwhile.
            var danhSach = PhanAnhVPXD_TraCuu_Results;
            try
            {
                var searchModel = new PhanAnhVPXD_TraCuu_Param { PageNum = ItemThreshold, PageSize = 10 };

                List<PhanAnhVPXD_TraCuu_Result> result = await TraCuuPhanAnhVPXDDb.PhanAnhVPXD_TraCuuTinhTrangQuyetDinh(searchModel);
                // Superseded by a reload: the page is dropped so it is not appended to the new
                // list, and ItemThreshold is left for the new load.
                if (danhSach != PhanAnhVPXD_TraCuu_Results)
                    return PhanAnhVPXD_TraCuu_Results.Count > 0;
                if (result?.Count > 0)
                {
                    foreach (var item in result)
                    {
                        // Splits the '@'-separated file field into a list, prefixing each entry
                        // with the fixed base address.
                        item.ListURLFilePhanAnh = configUtils.SplitStringToListFile(item.UrlFilePhanAnh, new[] { "@" }, "https://portal.example/app/SourceWeb/");
                        PhanAnhVPXD_TraCuu_Results.Add(item);
                    }

                    // After page 1 returns ten items, the counter becomes 2, so the next scroll
                    // load asks for PageNum 2.
                    ItemThreshold = ItemThreshold + 1;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, this.GetType().Name);
            }

            // Same outdated check on the empty-result and exception paths, so an old request
            // cannot end paging for the new list.
            if (danhSach != PhanAnhVPXD_TraCuu_Results)
                return PhanAnhVPXD_TraCuu_Results.Count > 0;
            // Reached on an empty page or a logged exception; paging stays stopped until InitData
            // resets the counter to 1.
            ItemThreshold = -1;
            return false;
        }
        #endregion

        public override void Destroy()
        {
            // Hides a loading dialog that InitData may still be showing if the page is destroyed
            // mid-load.
            configUserDialog.HideLoading();
            base.Destroy();
        }
    }
}
