/*
 * Shows one paged list of DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV results for the current user and
 * unit, with keyword search and file viewing. First navigation and TimKiemCommand both call
 * InitData, which binds a new InfiniteScrollCollection and fetches page 1 through
 * GetDataOnService. OnLoadMore then fetches the following pages with the same keyword. OpenFile
 * turns an item's file string into URLs and opens the media viewer modal. IsBusy, IsLoadingInit,
 * IsHaveData and IsPhanTrang are not declared here, so they come from ViewModelBase.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.HttpConnect;
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.ViewModels.Modal;
using NugetNavigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.DichVuCong
{
    class DanhSachHoSoDaNopViewModel : ViewModelBase
    {
        #region Biến toàn cục
        ConnectServices _connectAPI;
        ICommon _common;
        int userID;
        int donViID;
        int PageSize = 10;
        private InfiniteScrollCollection<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result> _dVC_ChuDauTu_DVTK_Lsts;
        #endregion

        #region Constructor
        public DanhSachHoSoDaNopViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService)
        {
            userID = appSettings.UserID;
            donViID = appSettings.DonViID;
            _connectAPI = new ConnectServices();
            _common = common;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // A null keyword is passed to the API for the initial load, which runs only on the
                // first navigation to this instance.
                InitData(null);
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region Thuộc tính
        public InfiniteScrollCollection<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result> DVC_ChuDauTu_DVTK_Lsts
        {
            get { return _dVC_ChuDauTu_DVTK_Lsts; }

            set { SetProperty(ref _dVC_ChuDauTu_DVTK_Lsts, value); }
        }
        #endregion

        #region Command
        public ICommand TimKiemCommand
        {
            get
            {
                return new Command<string>((value) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    // The keyword is not stored on the view model; it is captured by the new
                    // collection's OnLoadMore, so later pages use the same search. IsBusy is
                    // released at once because InitData is async void.
                    InitData(value);

                    IsBusy = false;
                });
            }
        }

        public ICommand OpenFile
        {
            get
            {
                return new Command<string>(async (item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    if (!string.IsNullOrEmpty(item))
                    {
                        string KeyParam = _connectAPI.Url_Web;
                        List<string> fileUrls = _common.SplitStringToListFile(item, null, KeyParam);

                        NavigationParameters parameter = new NavigationParameters();
                        parameter.Add("ImgURL", fileUrls);
                        parameter.Add("Pos", 0);
                        await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), parameter);
                    }

                    IsBusy = false;
                });
            }
        }
        #endregion

        #region Hàm
        private async void InitData(string keySearch)
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;

                // Captured by OnLoadMore, so the first extra load requests page 2 and each rebuild
                // restarts at 1.
                int pageIndex = 1;

                DVC_ChuDauTu_DVTK_Lsts = new InfiniteScrollCollection<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;

                        // load the next page
                        pageIndex++;

                        var items = await GetDataOnService(pageIndex, keySearch);
                        
                        // kiểm tra còn dữ liệu để load nữa hay không
                        IsPhanTrang = items?.Count >= PageSize ? true : false;
                        IsLoading = false;

                        return items;
                    },

                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                // Holding the collection created by this call lets the code detect a swap after
                // the await. For example, searching A and then B before A's page 1 arrives means
                // A's result is dropped.
                var collection = DVC_ChuDauTu_DVTK_Lsts;
                var response = await GetDataOnService(pageIndex, keySearch);
                if (collection != DVC_ChuDauTu_DVTK_Lsts)
                {
                    // A newer search replaced the collection; its load sets the flags.
                    return;
                }

                if (response != null)
                {
                    DVC_ChuDauTu_DVTK_Lsts.AddRange(response);
                }

                // With PageSize 10, a full page of 10 keeps paging enabled, and a null response
                // sets both flags to false.
                IsPhanTrang = response?.Count >= PageSize ? true : false;
                IsHaveData = response?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // On an exception only IsLoadingInit is cleared, and IsHaveData keeps the true
                // value set at the start.
                IsLoadingInit = false;
            }
        }

        /// <summary>
        /// Turns an empty API result into null, so callers test for null instead of checking Count.
        /// </summary>
        private async Task<List<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result>> GetDataOnService(int pageIndex, string keySearch)
        {
            var temp = await _connectAPI.DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV(userID, donViID, keySearch, pageIndex, PageSize);

            if (temp != null && temp.Count > 0)
            {
                return temp;
            }

            return null;
        }
        #endregion
    }
}
