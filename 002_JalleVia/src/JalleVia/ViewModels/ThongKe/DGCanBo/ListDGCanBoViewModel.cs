/*
 * Shows a paged list of evaluation results for the unit stored in app settings, filtered by a
 * from/to date range and by a boolean evaluation kind. Get_ListDGCB builds a fresh
 * InfiniteScrollCollection and then loads page 1 itself; the collection's OnLoadMore callback
 * fetches later pages using a page counter it shares with that load. The search command, the kind
 * switch and forward navigation all reload through Get_ListDGCB. Image paths are made absolute
 * against the API's web URL, and IsPhanTrang, IsHaveData and IsLoadShimmer drive the paging, empty
 * and loading states. Expanding a row fetches its details on demand and then broadcasts an
 * "Update_CB" message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.CSDL;
using JalleVia.Models.Main;
using JalleVia.Services.Connect;
using JalleVia.Services.InfiniteScrolling;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.ThongKe.DGCanBo
{
    public class ListDGCanBoViewModel : ViewModelBase
    {

        #region properties

        /// <summary>
        /// Unit id is read once from app settings in the constructor and sent as DonViID on every
        /// page request, so later settings changes are not seen by this instance.
        /// </summary>
        int _donviid;

        /// <summary>
        /// The filter defaults to the month ending now. Both dates are sent as yyyy-MM-dd, and a
        /// null in either makes .Value throw; the load's catch turns that into the no-data state.
        /// </summary>
        DateTime? _tuNgay = DateTime.Now.AddMonths(-1);
        public DateTime? TuNgay
        {
            get { return _tuNgay; }
            set { SetProperty(ref _tuNgay, value); }
        }

        DateTime? _denNgay = DateTime.Now;
        public DateTime? DenNgay
        {
            get { return _denNgay; }
            set { SetProperty(ref _denNgay, value); }
        }
        string _loaiDanhGia = "Đánh giá cán bộ";
        public string LoaiDanhGia
        {
            get { return _loaiDanhGia; }
            set { SetProperty(ref _loaiDanhGia, value); }
        }

        /// <summary>
        /// _loaiDG is sent as LoaiDanhGia using bool.ToString ("True" or "False"). ChonLoaiCommand
        /// keeps it in step with the caption LoaiDanhGia and with LoaiDGColor.
        /// </summary>
        bool _loaiDG = true;
        string _loaiDGColor = "1";
        public string LoaiDGColor
        {
            get { return _loaiDGColor; }
            set { SetProperty(ref _loaiDGColor, value); }
        }

        /// <summary>
        /// Replaced, not cleared, on every load. Get_ListDGCB compares references to this property
        /// to tell whether a newer load has superseded one still in flight.
        /// </summary>
        InfiniteScrollCollection<App_Get_DGHL_Result> _getListDGCB;
        public InfiniteScrollCollection<App_Get_DGHL_Result> GetListDGCB
        {
            get { return _getListDGCB; }
            set { SetProperty(ref _getListDGCB, value); }
        }

        #endregion

        #region Command
        /// <summary>
        /// Runs a full reload with the current dates and kind, dropping any pages already loaded.
        /// </summary>
        public Command TimKiemCommand
        {
            get
            {
                return new Command(() =>
                {
                    Get_ListDGCB();
                });
            }
        }

        public Command ChonLoaiCommand
        {
            get
            {
                // Expects "bool,color": for example, "false,2" sets _loaiDG false, LoaiDGColor "2"
                // and the caption "Đánh giá hồ sơ". The first part must parse with
                // Convert.ToBoolean or this throws, and a string without a comma fails at
                // loais[1].
                return new Command<string>((loai) =>
                {
                    var loais = loai.Split(',').ToList();
                    _loaiDG = Convert.ToBoolean(loais[0]);
                    LoaiDGColor = loais[1];
                    LoaiDanhGia = _loaiDG?"Đánh giá cán bộ":"Đánh giá hồ sơ";
                    // Clearing the list first empties the view before the reload swaps in a new
                    // collection.
                    GetListDGCB = null;
                    Get_ListDGCB();
                });
            }
        }
        public Command ViewImageCommand
        {
            get
            {
                // IsBusy stops repeated taps from opening the viewer twice. The single URL is
                // wrapped in a one-item list with Pos 0, so the media page opens on it.
                return new Command<string>(async (url) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    NavigationParameters param = new NavigationParameters();
                    List<string> lst = new List<string>();
                    lst.Add(url);
                    param.Add("ImgURL", lst);
                    param.Add("Loai", "Link");
                    param.Add("Pos", 0);
                    await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative), param);
                    IsBusy = false;
                });
            }
        }
        public Command ShowCommand
        {
            get
            {
                // Toggles a row's detail panel. Collapsing only clears IsShow; expanding first
                // fetches results for the row's LstIDCanBo and sets IsShow only when at least one
                // comes back.
                return new Command<App_Get_DGHL_Result>(async (obj) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    if (!obj.IsShow)
                    {
                        // Loops over a ToList snapshot so the loop keeps working if the bound
                        // collection changes during the awaited fetch. Rows are matched by ID, not
                        // by reference.
                        foreach (var item in GetListDGCB.ToList())
                        {
                            if (item.ID == obj.ID)
                            {
                                item.IsLoading = true;
                                var lstCB = await _connectAPI.DanhSachKetQuaDanhGia(obj.LstIDCanBo);
                                // A null or empty result only clears the spinner and leaves the
                                // row collapsed, so the next tap tries again.
                                if (lstCB?.Count > 0)
                                {
                                    item.LstKQDanhGia = new ObservableCollection<KetQuaDanhGia>(lstCB);
                                    item.IsShow = true;
                                    item.IsLoading = false;
                                    break;
                                }
                                else
                                    item.IsLoading = false;
                            }
                        }
                    }
                    else
                    {
                        // Collapsing finds obj's position by equality in the live collection, not
                        // by ID.
                        GetListDGCB[GetListDGCB.IndexOf(obj)].IsShow = false;
                    }

                    // Sent after either branch so listeners learn of the change; the sender is an
                    // empty string.
                    MessagingCenter.Send<string>("", "Update_CB");

                    IsBusy = false;
                });
            }
        }
        #endregion
        ObservableCollection<KetQuaDanhGia> _dsDanhGia;
        public ObservableCollection<KetQuaDanhGia> DSDanhGia
        {
            get { return _dsDanhGia; }
            set { SetProperty(ref _dsDanhGia, value); }
        }
        #region Method
        public ListDGCanBoViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            // The shimmer shows until page 1 arrives or fails, at which point Get_ListDGCB turns
            // it off.
            IsLoadShimmer = true;
            _donviid = _appSetting.DonViID;
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Coming back from a pushed page, such as the image viewer, keeps the loaded list
            // instead of reloading it.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                return;

            Get_ListDGCB();
        }

        private async void Get_ListDGCB()
        {
            try
            {
                // Set true up front so the empty-state view does not flash while page 1 is
                // loading.
                IsHaveData = true;
                // The OnLoadMore closure captures this variable, so each new collection starts its
                // own counter at 1.
                int _pageIndex = 1;
                GetListDGCB = new InfiniteScrollCollection<App_Get_DGHL_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // The counter is incremented before the request, so the first scroll load
                        // asks for page 2, following the page 1 fetched below; a failed request
                        // puts it back.
                        try
                        {
                        List<App_Get_DGHL_Result> result = await _connectAPI.GetListDGCanBo(DonViID: _donviid.ToString(), TuNgay: TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay: DenNgay.Value.ToString("yyyy-MM-dd"), PageIndex: (++_pageIndex).ToString(), LoaiDanhGia: _loaiDG.ToString());
                        if (result != null)
                        {
                            foreach (var temp in result)
                            {
                                if (!string.IsNullOrEmpty(temp.UrlImage))
                                {
                                    temp.UrlImage = _connectAPI.Url_Web + temp.UrlImage.Trim('~');
                                }
                            }
                        }
                        // Ten or more rows keep infinite scrolling enabled through OnCanLoadMore;
                        // fewer rows, or a null result, stop it.
                        IsPhanTrang = result?.Count >= 10 ? true : false;

                        IsLoading = false;
                        return result;
                        }
                        catch (Exception)
                        {
                            _pageIndex--;
                            IsLoading = false;
                            return null;
                        }
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                var current = GetListDGCB;
                List<App_Get_DGHL_Result> list_1 = await _connectAPI.GetListDGCanBo(DonViID: _donviid.ToString(), TuNgay: TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay: DenNgay.Value.ToString("yyyy-MM-dd"), PageIndex: _pageIndex.ToString(), LoaiDanhGia: _loaiDG.ToString());
                // If a newer search or kind switch replaced GetListDGCB while page 1 was being
                // fetched, this stale result is dropped so it cannot land in the wrong list.
                if (current != GetListDGCB)
                    return;
                if (list_1 != null)
                {
                    foreach (var temp in list_1)
                    {
                        if (!string.IsNullOrEmpty(temp.UrlImage))
                        {
                            // For example, "~/Upload/a.jpg" becomes Url_Web + "/Upload/a.jpg";
                            // Trim removes '~' from both ends.
                            temp.UrlImage = _connectAPI.Url_Web + temp.UrlImage?.Trim('~');
                        }
                    }
                    GetListDGCB.AddRange(list_1);
                }

                IsPhanTrang = list_1?.Count >= 10 ? true : false;
                // A null or empty page 1 leaves IsHaveData false, which shows the empty state.
                IsHaveData = list_1?.Count > 0 ? true : false;
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                // Any failure, including a null date, ends in the no-data state with paging off
                // and is reported to App Center.
                IsLoadShimmer = false;
                IsPhanTrang = false;
                IsHaveData = false;
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }
        public override void Destroy()
        {
            base.Destroy();

            // Drops any "Update_CB" subscription held by this instance when the page is torn down.
            MessagingCenter.Unsubscribe<string>(this, "Update_CB");
        }
        #endregion
    }
}
