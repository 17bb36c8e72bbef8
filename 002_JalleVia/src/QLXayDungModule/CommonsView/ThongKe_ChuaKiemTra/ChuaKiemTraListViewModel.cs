/*
 * Loads, pages and searches the list of uninspected sites for the current user and unit. The first
 * New navigation builds the query parameters from the config data and loads page 1.
 * LoadMoreCommnad appends later pages, and TimKiemCommand restarts from page 1 with a search key.
 * ItemThreshold is the next page number to ask for, and GetData drops a page whose list was
 * replaced while it awaited.
 */
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView.ThongKe_ChuaKiemTra
{
    /// <summary>
    /// The permitted sites of the user's unit not yet inspected (the dashboard's count), ten a page.
    /// </summary>
    class ChuaKiemTraListViewModel : MainViewModelBase
    {
        private readonly IThongKe thongKeDb;
        private readonly IConfigData configData;
        private readonly IConfigUserDialog configUserDialog;
        /// <summary>
        /// Null until the first New navigation; both commands read it, so they depend on that
        /// navigation having run.
        /// </summary>
        private Param_CongTrinh ParamService;

        private ObservableCollection<DanhSachCacThongKe_Model> _dsThongTin;
        public ObservableCollection<DanhSachCacThongKe_Model> DSThongKe { get => _dsThongTin; set => SetProperty(ref _dsThongTin, value); }

        /// <summary>
        /// Next page to request: 1 after a reset, one higher after each non-empty page, and -1 once
        /// a page comes back empty or fails. After pages 1 and 2 load it holds 3.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold { get => _itemThreshold; set => SetProperty(ref _itemThreshold, value); }

        public ICommand LoadMoreCommnad => new Command(async () =>
        {
            // Drops a trigger that arrives while a load is still running, so the same page is not
            // fetched twice.
            if (IsLoading) return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        });

        public ICommand TimKiemCommand => new Command<string>(async (key) =>
        {
            // The key stays in ParamService, so every later page keeps the same filter.
            ParamService.KeySearch = key;
            await InitData();
        });

        public ChuaKiemTraListViewModel(INavigationService navigationService, IThongKe thongKeDb, IConfigData configData, IConfigUserDialog configUserDialog)
            : base(navigationService)
        {
            this.thongKeDb = thongKeDb;
            this.configData = configData;
            this.configUserDialog = configUserDialog;
        }

        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a New navigation resets and reloads; other navigation types keep the list
            // already loaded.
            if (navigationType == NavigationType.New)
            {
                ParamService = new Param_CongTrinh
                {
                    UserID = configData.GetUserID(),
                    MaDonVi = configData.GetMaDonVi(),
                    DonViID = configData.GetDonViID().ToString(),
                    RoleName = configData.GetRoleNameXayDung(),
                };
                await InitData();
            }
            await base.OnNavigationAsync(parameters, navigationType);
        }

        private async Task InitData()
        {
            configUserDialog.ShowLoading();
            try
            {
                // A new collection rather than Clear lets a GetData still awaiting see that its
                // list is stale.
                DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            finally
            {
                configUserDialog.HideLoading();
            }
        }

        /// <summary>Appends the next page; an empty page or a failure ends the paging (-1).</summary>
        private async Task<bool> GetData()
        {
            var danhSach = DSThongKe;
            try
            {
                ParamService.PageNum = ItemThreshold;
                var result = await thongKeDb.Get_SoCongTrinhChuaKiemTraLst(ParamService);
                // A newer InitData replaced the collection during the call, so this page is
                // discarded and ItemThreshold is left to the newer load.
                if (danhSach != DSThongKe)
                    return DSThongKe.Count > 0;
                if (result?.Count > 0)
                {
                    foreach (var item in result) DSThongKe.Add(item);
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ChuaKiemTraListViewModel", "GetData");
            }
            if (danhSach != DSThongKe)
                return DSThongKe.Count > 0;
            // Ends paging; when called from InitData this also makes IsHaveData false.
            ItemThreshold = -1;
            return false;
        }
    }
}
