/*
 * Drives a screen with two paged lists of DVC_DonViThietKe results: the ChuaDuyet list and the
 * DaDuyet list. LoaiTimkiem chooses between them, with "1" meaning ChuaDuyet and any other value
 * meaning DaDuyet. Navigation, search and type-switch commands all lead to InitData. InitData
 * binds a new InfiniteScrollCollection for the chosen list, fetches page 1 from ConnectServices,
 * and leaves later pages to the collection's OnLoadMore. The delete and approve commands first ask
 * the user to confirm, then start async void service methods that call the API, reload the
 * affected list and show an alert. IsBusy and IsPhanTrang are shared by both lists, while the
 * keyword, loading and have-data flags are kept per list.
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
    class DanhSachDVTKViewModel : ViewModelBase
    {
        #region Biến toàn cục
        ConnectServices _connectAPI;
        ICommon _common;
        /// <summary>
        /// Read once from app settings in the constructor and sent with every list, delete and
        /// approve request.
        /// </summary>
        int userID;
        int donViID;
        /// <summary>
        /// Page size sent to the API and also the paging threshold: a page of exactly 10 items
        /// allows another load, while 9 or fewer stops it.
        /// </summary>
        int PageSize = 10;
        private InfiniteScrollCollection<DVC_DonViThietKe_LstChuaDuyet_Result> _dVC_DonViThietKe_LstChuaDuyet;
        private InfiniteScrollCollection<DVC_DonViThietKe_LstDaDuyet_Result> _dVC_DonViThietKe_LstDaDuyet;
        /// <summary>
        /// Copied into the IsShow of every fetched item, and set only in the constructor, so it
        /// does not change for the life of this view model.
        /// </summary>
        bool IsShowDuyet;
        bool _isLoadingInit_ChuaDuyet = false;
        bool _isLoadingInit_DaDuyet = false;
        /// <summary>
        /// These start true so the empty state is not shown before the first fetch finishes, and
        /// InitData sets them back to true before each reload.
        /// </summary>
        bool _isHaveData_ChuaDuyet = true;
        bool _isHaveData_DaDuyet = true;
        /// <summary>
        /// Decides which list SearchCommand and ChonLoaiTimKiem act on. "1" targets the ChuaDuyet
        /// list and any other value targets the DaDuyet list.
        /// </summary>
        string _loaiTimkiem = "1";
        #endregion

        #region Constructor
        public DanhSachDVTKViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService)
        {
            userID = appSettings.UserID;
            donViID = appSettings.DonViID;
            _connectAPI = new ConnectServices();
            _common = common;

            // This is an exact string comparison, so any other TenDonVi leaves IsShowDuyet false.
            if (appSettings.TenDonVi == "P.QLĐT")
            {
                IsShowDuyet = true;
            }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // true nếu đây là điều hướng đến trang này đối tượng mới tạo lần đầu tiên
            if (navigationType == NavigationType.New)
            {
                // Only the ChuaDuyet list loads on first navigation. The DaDuyet collection stays
                // null until a type switch or search selects it, and returning to an existing page
                // does not reload.
                InitData("1");
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region Thuộc tính
        public InfiniteScrollCollection<DVC_DonViThietKe_LstChuaDuyet_Result> DVC_DonViThietKe_LstChuaDuyet
        {
            get { return _dVC_DonViThietKe_LstChuaDuyet; }
          
            set { SetProperty(ref _dVC_DonViThietKe_LstChuaDuyet, value); }
        }

        public InfiniteScrollCollection<DVC_DonViThietKe_LstDaDuyet_Result> DVC_DonViThietKe_LstDaDuyet
        {
            get { return _dVC_DonViThietKe_LstDaDuyet; }

            set { SetProperty(ref _dVC_DonViThietKe_LstDaDuyet, value); }
        }

        /// <summary>
        /// Each list keeps its own keyword, both starting null. Switching type and back reloads a
        /// list with the last keyword entered for that list.
        /// </summary>
        string KeywordSearch_ChuaDuyet { get; set; }
        string KeywordSearch_DaDuyet { get; set; }

        public bool IsHaveData_ChuaDuyet
        {
            get { return _isHaveData_ChuaDuyet; }
            set { SetProperty(ref _isHaveData_ChuaDuyet, value); }
        }

        public bool IsHaveData_DaDuyet
        {
            get { return _isHaveData_DaDuyet; }
            set { SetProperty(ref _isHaveData_DaDuyet, value); }
        }

        public bool IsLoadingInit_ChuaDuyet
        {
            get { return _isLoadingInit_ChuaDuyet; }
            set { SetProperty(ref _isLoadingInit_ChuaDuyet, value); }
        }

        public bool IsLoadingInit_DaDuyet
        {
            get { return _isLoadingInit_DaDuyet; }
            set { SetProperty(ref _isLoadingInit_DaDuyet, value); }
        }
        #endregion

        #region Command
        public ICommand SearchCommand
        {
            get
            {
                // A new Command is built on every read of the property. It has no IsBusy guard; it
                // stores the keyword for the current list and rebuilds that list from page 1.
                return new Command<string>((value) =>
                    {
                        if (LoaiTimkiem == "1")
                        {
                            KeywordSearch_ChuaDuyet = value;
                        }
                        else
                        {
                            KeywordSearch_DaDuyet = value;
                        }
                        
                        InitData(LoaiTimkiem);
                    });
            }
        }

        public ICommand OpenFile
        {
            get
            {
                return new Command<string>(async (item) =>
                {
                    // Taps are ignored while another command holds IsBusy.
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    if (!string.IsNullOrEmpty(item))
                    {
                        string KeyParam = _connectAPI.Url_Web;
                        // SplitStringToListFile receives the raw file string and Url_Web, and the
                        // resulting list opens in the viewer at position 0.
                        List<string> fileUrls = _common.SplitStringToListFile(item, null, KeyParam);

                        NavigationParameters parameter = new NavigationParameters();
                        parameter.Add("ImgURL", fileUrls);
                        parameter.Add("Pos", 0);

                        // IsBusy stays set until the modal navigation completes.
                        await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), parameter);
                    }

                    IsBusy = false;
                });
            }
        }

        public ICommand XoaDonVi_ChuaDuyet
        {
            get
            {
                return new Command<DVC_DonViThietKe_LstChuaDuyet_Result>(async (item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    // A null parameter releases IsBusy before returning so that later taps still
                    // work.
                    if (item == null)
                    {
                        IsBusy = false;
                        return;
                    }

                    if (await _common.Confirm("Thông báo", "Bạn muốn xóa đơn vị tư vấn này ?", "Đồng ý", "Đóng"))
                    {
                        // XoaDonVi_ChuaDuyetToService is async void and is not awaited. IsBusy is
                        // therefore cleared at once while the delete and reload may still be
                        // running, and only the loading overlay it shows covers that time.
                        XoaDonVi_ChuaDuyetToService(item);
                    }

                    IsBusy = false;
                });
            }
        }

        public ICommand XoaDonVi_DaDuyet
        {
            get
            {
                return new Command<DVC_DonViThietKe_LstDaDuyet_Result>(async (item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    if (item == null)
                    {
                        IsBusy = false;
                        return;
                    }

                    if (await _common.Confirm("Thông báo", "Bạn muốn xóa đơn vị tư vấn này ?", "Đồng ý", "Đóng"))
                    {
                        // This works the same way as the ChuaDuyet delete, but uses the DaDuyet
                        // item and list.
                        XoaDonVi_DaDuyetToService(item);
                    }

                    IsBusy = false;
                });
            }
        }

        public ICommand XacNhanDuyet
        {
            get
            {
                return new Command<DVC_DonViThietKe_LstChuaDuyet_Result>(async (item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    if (item == null)
                    {
                        IsBusy = false;
                        return;
                    }

                    if (await _common.Confirm("Thông báo", "Bạn muốn xác nhận đơn vị tư vấn này ?", "Đồng ý", "Đóng"))
                    {
                        // XacNhanDuyetToService is not awaited either, so IsBusy is released as
                        // soon as the confirm dialog returns true.
                        XacNhanDuyetToService(item);
                    }

                    IsBusy = false;
                });
            }
        }

        public string LoaiTimkiem
        {
            get { return _loaiTimkiem; }
            set { SetProperty(ref _loaiTimkiem, value); }
        }

        public ICommand ChonLoaiTimKiem
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    // Selecting the type already shown does nothing; only a change rebuilds a
                    // list.
                    if (loai != LoaiTimkiem)
                    {
                        if (IsBusy)
                        {
                            return;
                        }

                        IsBusy = true;
                        LoaiTimkiem = loai;

                        // InitData starts async void loads, so IsBusy is released before the first
                        // page arrives.
                        InitData(loai);

                        IsBusy = false;
                    }
                });
            }
        }
        #endregion

        #region Hàm
        /// <summary>
        /// Rebuilds the ChuaDuyet list by binding a new collection in place of the old one and then
        /// adding page 1. pageIndex is a local captured by OnLoadMore, so each rebuild restarts at
        /// 1 and later loads request pages 2, 3 and so on.
        /// </summary>
        private async void InitData_ChuaDuyet()
        {
            try
            {
                IsLoadingInit_ChuaDuyet = true;
                IsHaveData_ChuaDuyet = true;

                int pageIndex = 1;

                DVC_DonViThietKe_LstChuaDuyet = new InfiniteScrollCollection<DVC_DonViThietKe_LstChuaDuyet_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;

                        // load the next page
                        pageIndex++;

                        // An empty page comes back as null, and null >= PageSize evaluates false,
                        // so IsPhanTrang turns false and loading stops.
                        List<DVC_DonViThietKe_LstChuaDuyet_Result> items = await GetData_ChuaDuyetOnService(pageIndex, KeywordSearch_ChuaDuyet);
                        if (items?.Count > 0)
                        {
                            foreach (var item in items)
                            {
                                // Formats the registration date for display; a null NgayDK leaves
                                // NgayDK_str null.
                                item.NgayDK_str = item.NgayDK?.ToString("HH:mm dd/MM/yyyy");
                            }
                        }

                        // kiểm tra còn dữ liệu để load nữa hay không
                        IsPhanTrang = items?.Count >= PageSize ? true : false;
                        IsLoading = false;

                        return items;
                    },

                    OnCanLoadMore = () =>
                    {
                        // Both lists' OnCanLoadMore read the same IsPhanTrang property, so the
                        // most recent page fetched for either list decides whether the shown list
                        // asks for more.
                        return IsPhanTrang;
                    }
                };

                // Page 1 is fetched after the empty collection is already bound, so the view shows
                // the loading flag over an empty list in the meantime.
                List<DVC_DonViThietKe_LstChuaDuyet_Result> response = await GetData_ChuaDuyetOnService(pageIndex, KeywordSearch_ChuaDuyet);
                if (response?.Count > 0)
                {
                    foreach (var item in response)
                    {
                        item.NgayDK_str = item.NgayDK?.ToString("HH:mm dd/MM/yyyy");
                    }

                    DVC_DonViThietKe_LstChuaDuyet.AddRange(response);
                }

                // With 10 items, IsPhanTrang and IsHaveData_ChuaDuyet both become true; with no
                // items the response is null and both become false.
                IsPhanTrang = response?.Count >= PageSize ? true : false;
                IsHaveData_ChuaDuyet = response?.Count > 0 ? true : false;
                IsLoadingInit_ChuaDuyet = false;
            }
            catch (Exception ex)
            {
                // On an exception only the loading flag is cleared. IsHaveData_ChuaDuyet keeps the
                // true value set at the start, so the empty state is not shown.
                IsLoadingInit_ChuaDuyet = false;
            }
        }

        /// <summary>
        /// Sets IsShow on every item of a non-empty page and returns null rather than an empty list
        /// when the API returns nothing.
        /// </summary>
        private async Task<List<DVC_DonViThietKe_LstChuaDuyet_Result>> GetData_ChuaDuyetOnService(int pageIndex, string keySearch)
        {
            var temp = await _connectAPI.DVC_DonViThietKe_LstChuaDuyet(userID, donViID, keySearch, pageIndex, PageSize);

            if (temp != null && temp.Count > 0)
            {
                foreach (var item in temp)
                {
                    item.IsShow = IsShowDuyet;
                }

                return temp;
            }

            return null;
        }

        /// <summary>
        /// Follows the same flow as InitData_ChuaDuyet for the DaDuyet list, except that the date
        /// text is built inside GetData_DaDuyetOnService.
        /// </summary>
        private async void InitData_DaDuyet()
        {
            try
            {
                IsLoadingInit_DaDuyet = true;
                IsHaveData_DaDuyet = true;

                int pageIndex = 1;

                DVC_DonViThietKe_LstDaDuyet = new InfiniteScrollCollection<DVC_DonViThietKe_LstDaDuyet_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        
                        // load the next page
                        pageIndex++;

                        List<DVC_DonViThietKe_LstDaDuyet_Result> items = await GetData_DaDuyetOnService(pageIndex, KeywordSearch_DaDuyet);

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

                List<DVC_DonViThietKe_LstDaDuyet_Result> response = await GetData_DaDuyetOnService(pageIndex, KeywordSearch_DaDuyet);                
                // Only null needs checking here, because GetData_DaDuyetOnService never returns an
                // empty list.
                if (response != null)
                {
                    DVC_DonViThietKe_LstDaDuyet.AddRange(response);
                }

                IsPhanTrang = response?.Count >= PageSize ? true : false;
                IsHaveData_DaDuyet = response?.Count > 0 ? true : false;
                IsLoadingInit_DaDuyet = false;
            }
            catch (Exception ex)
            {
                IsLoadingInit_DaDuyet = false;
            }
        }

        private async Task<List<DVC_DonViThietKe_LstDaDuyet_Result>> GetData_DaDuyetOnService(int pageIndex, string keySearch)
        {
            var temp = await _connectAPI.DVC_DonViThietKe_LstDaDuyet(userID, donViID, keySearch, pageIndex, PageSize);

            if (temp != null && temp.Count > 0)
            {
                foreach (var item in temp)
                {
                    item.IsShow = IsShowDuyet;
                    // A null or DateTime.MinValue date becomes an empty string instead of a
                    // formatted minimum date.
                    item.NgayDKStr = item.NgayDK == null || item.NgayDK == DateTime.MinValue ? "" : item.NgayDK?.ToString("HH:mm dd/MM/yyyy");
                }

                return temp;
            }

            return null;
        }

        /// <summary>
        /// Any index other than "1" loads the DaDuyet list.
        /// </summary>
        private void InitData(string index)
        {
            if (index == "1")
            {
                InitData_ChuaDuyet();
            }
            else
            {
                InitData_DaDuyet();
            }
        }

        /// <summary>
        /// Deletes using the item's UserName and DonViThietKeID together with the current user and
        /// unit. A null or false result and any exception both end in ErrorThongBao.
        /// </summary>
        private async void XoaDonVi_ChuaDuyetToService(DVC_DonViThietKe_LstChuaDuyet_Result item)
        {
            try
            {
                _common.ShowLoading("Đang xử lý");

                var check = await _connectAPI.DVC_DonViThietKe_Delete(item.UserName, item.DonViThietKeID, userID, donViID);
                if (check != null && check == true)
                {
                    // The reload is started but not awaited, so the success alert can appear while
                    // the list is still loading.
                    InitData_ChuaDuyet();
                    _common.HideLoading();
                    _common.Alert("Thông báo", "Xóa thành công", "Đóng");
                }
                else
                {
                    ErrorThongBao();
                }
            }
            catch (Exception ex)
            {
                ErrorThongBao();
            }
        }

        private async void XoaDonVi_DaDuyetToService(DVC_DonViThietKe_LstDaDuyet_Result item)
        {
            try
            {
                _common.ShowLoading("Đang xử lý");

                var check = await _connectAPI.DVC_DonViThietKe_Delete(item.UserName, item.DonViThietKeID, userID, donViID);
                if (check != null && check == true)
                {
                    // Only the DaDuyet list is reloaded, since that is where the deleted item came
                    // from.
                    InitData_DaDuyet();
                    _common.HideLoading();
                    _common.Alert("Thông báo", "Xóa thành công", "Đóng");
                }
                else
                {
                    ErrorThongBao();
                }
            }
            catch (Exception ex)
            {
                ErrorThongBao();
            }
        }

        private async void XacNhanDuyetToService(DVC_DonViThietKe_LstChuaDuyet_Result item)
        {
            try
            {
                _common.ShowLoading("Đang xử lý");

                // The result is a collection: a non-empty one counts as success and is then passed
                // on to PushNotifiAsync.
                var check = await _connectAPI.DVC_DonViThietKe_XacNhanDuyet(item.DonViThietKeID, item.UserName, item.SoDT, item.TenDonViThietKe, userID, donViID);
                if (check != null && check.Count > 0)
                {
                    string title = "Thông báo";
                    string message = item.TenDonViThietKe + " đã được xác nhận là đơn vị tư vấn!";

                    // The push is awaited before the reload. An exception here goes to the catch
                    // and shows the failure alert even though the approve call already returned a
                    // result.
                    await _connectAPI.PushNotifiAsync(check, title, message, "", "");

                    // Reloading the ChuaDuyet list drops the approved item from it; the DaDuyet
                    // list is not refreshed here.
                    InitData_ChuaDuyet();
                    _common.HideLoading();
                    _common.Alert("Thông báo", "Đã duyệt thành công", "Đóng");
                }
                else
                {
                    ErrorThongBao();
                }
            }
            catch (Exception ex)
            {
                ErrorThongBao();
            }
        }

        /// <summary>
        /// Shared failure path: it hides the loading overlay shown by the service methods and shows
        /// one fixed failure message.
        /// </summary>
        private void ErrorThongBao()
        {
            _common.HideLoading();
            _common.Alert("Thông báo", "Gửi không thành công. Vui lòng gửi lại sau !", "Đóng");
        }
        #endregion
    }
}
