/*
 * Shows a paged list of reports filtered by a date range, a LoaiPA category, selected violation
 * types, a ward and a street. On the first forward navigation it loads the "PACA" category list
 * and the wards, and the first category then triggers the first list load. Each filter change
 * (category, type toggle, ward with streets, street, DateChange) calls GetDsTraCuuViPham. That
 * method rebuilds DSDaGui with its own page counter and version stamp, and its OnLoadMore closure
 * fetches later pages. Shared state is _loaipa and _loaivp, which the list query reads, plus
 * _loadVersion and IsBusy, which guard against overlapping loads and taps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.VPTT;
using JalleVia.Services.InfiniteScrolling;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.XuLyCongAn
{
    public class TinRacCongAnListViewModel : ViewModelBase
    {
        private DateTime? _tuNgay;

        /// <summary>
        /// Starts at today's midnight minus 90 days. Setting it does not reload the list; the
        /// DateChange command does that.
        /// </summary>
        public DateTime? TuNgay
        {
            get { return _tuNgay; }
            set { SetProperty(ref _tuNgay, value); }
        }
        private DateTime? _denNgay;

        public DateTime? DenNgay
        {
            get { return _denNgay; }
            set { SetProperty(ref _denNgay, value); }
        }
        #region ItemTappedCommand
        /// <summary>
        /// Opens ChiTietViPham for the tapped row, passing its ViPhamID and an empty "fromPage"
        /// value.
        /// </summary>
        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (ListTraCuuViPham itemvp) =>
               {
                   var navigationParams = new NavigationParameters
                   {
                       { "ViPhamID", itemvp.ViPhamID },
                       {"fromPage","" }
                   };
                   await NavigationService.NavigateAsync(new Uri("ChiTietViPham", UriKind.Relative), navigationParams);
               });
            }
        }
        #endregion
        #region DateChange
        /// <summary>
        /// Raised by the view after a date is picked; it reloads the list with the current TuNgay
        /// and DenNgay.
        /// </summary>
        public Command DateChange
        {
            get
            {
                return new Command(() =>
                {
                    GetDsTraCuuViPham();
                });
            }
        }
        #endregion
        /// <summary>
        /// Sets the default range to the 90 days ending today, both as midnight dates; the query
        /// only sends yyyy-MM-dd anyway. IsLoadShimmer starts true so the first load shows the
        /// full-page shimmer rather than IsLoadShimmer2.
        /// </summary>
        public TinRacCongAnListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            var currentTime = DateTime.Now;
            currentTime = currentTime.Date;
            _tuNgay = currentTime.AddDays(-90);
            currentTime = DateTime.Now;
            _denNgay = currentTime.Date;
            IsLoadShimmer = true;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // When returning from a pushed page such as ChiTietViPham, XuLyLai or Modal_ViewMedia,
            // the existing list, filters and scroll state are kept instead of reloading.
            if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.Back) { return; }
            // Get_DM_LoaiPA itself starts the first list load once the default category is known.
            Get_DM_LoaiPA();
            GetPhuong();
        }

        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                    {
                        // IsBusy drops repeated taps while the media page is being pushed.
                        if (IsBusy) { return; }
                        IsBusy = true;
                        var navigationParams = new NavigationParameters();
                        var listImg = new List<string>();
                        if (!string.IsNullOrEmpty(tep))
                        {
                            foreach (var item in tep.Split('@'))
                            {
                                if (!string.IsNullOrEmpty(item))
                                {
                                    listImg.Add(_connectAPI.Url_Web + item);
                                }
                            }
                        }
                        navigationParams.Add("ImgURL", listImg);
                        navigationParams.Add("Loai", "Link");
                        navigationParams.Add("Pos", 0);
                        await NavigationService.NavigateAsync(new Uri("Modal_ViewMedia", UriKind.Relative), navigationParams);
                        IsBusy = false;
                    }
                );
            }
        }

        /// <summary>
        /// The parameter "TN" resets the start date to 90 days ago; any other value resets the end
        /// date to today. Neither branch reloads the list.
        /// </summary>
        public Command XoaNgay
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    if (loai == "TN")
                    {
                        var currentTime = DateTime.Now;
                        currentTime = currentTime.Date;
                        TuNgay = currentTime.AddDays(-90);
                    }
                    else
                    {
                        var currentTime = DateTime.Now;
                        DenNgay = currentTime.Date;
                    }
                });
            }
        }

        /// <summary>
        /// Opens XuLyLai for the given row's ViPhamID.
        /// </summary>
        public Command XuLyCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (ListTraCuuViPham obj) =>
                {
                    var navigationParams = new NavigationParameters
                {
                    { "ViPhamID", obj.ViPhamID }
                };
                    await NavigationService.NavigateAsync(new Uri("XuLyLai", UriKind.Relative), navigationParams);
                });
            }
        }
        private InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;
        /// <summary>
        /// Incremented by each call to GetDsTraCuuViPham. If call A gets 3 and a later call B gets
        /// 4, A's first-page response arrives with 3 != 4 and is dropped, so B's fresh collection
        /// is not mixed with A's rows.
        /// </summary>
        private int _loadVersion;
        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui
        {
            get { return _dsDaGui; }
            set { SetProperty(ref _dsDaGui, value); }
        }
        private async void GetDsTraCuuViPham()
        {
            try
            {
                // After the first load completes IsLoadShimmer stays false, so later reloads use
                // the lighter IsLoadShimmer2 indicator.
                if (IsLoadShimmer == false)
                {
                    IsLoadShimmer2 = true;
                }
                // Set to true up front so the empty-state view stays hidden while the first page
                // loads.
                IsHaveData = true;
                // A local captured by the OnLoadMore closure, so each rebuilt collection counts
                // its own pages. The first fetch uses 1 and each load-more increments before
                // fetching, giving pages 2, 3 and so on.
                var _pageIndex = 1;
                // The ward and street IDs are captured now, while the category, type list and
                // dates are read again on every load-more call.
                var maphuong = PhuongItem?.PhuongID.ToString();
                var maduong = DuongItem?.DuongID.ToString();
                var version = ++_loadVersion;
                DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        _pageIndex++;
                        var items = await _connectAPI.DanhSachTinRac(_loaipa, TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd"),  maphuong, maduong, _loaivp, _appSetting.UserName, _pageIndex.ToString());

                        // Relative image paths get the Url_Web prefix, and the CheckSoBB/CheckSoQD
                        // flags mark rows that have a SoBB or SoQD value.
                        if (items?.Count > 0)
                        {
                            foreach (var item in items)
                            {
                                if (item.URL1 != null) { item.URL1 = _connectAPI.Url_Web + item.URL1; }
                                if (item.URL2 != null) { item.URL2 = _connectAPI.Url_Web + item.URL2; }
                                if (item.URL3 != null) { item.URL3 = _connectAPI.Url_Web + item.URL3; }
                                if (item.SoBB != null) { item.CheckSoBB = true; }
                                if (item.SoQD != null) { item.CheckSoQD = true; }

                            }
                        }
                        // A page of 10 or more rows means more may follow, while 7 rows ends
                        // paging. With a null response the lifted comparison null >= 10 is false,
                        // which also stops paging.
                        IsPhanTrang = items?.Count >= 10;
                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                var result = await _connectAPI.DanhSachTinRac(_loaipa, TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd"), maphuong, maduong, _loaivp, _appSetting.UserName, _pageIndex.ToString());
                // Only this first-page result is checked against the version stamp.
                if (version != _loadVersion) { return; }
                if (result?.Count > 0)
                {
                    foreach (var item in result)
                    {
                        if (item.URL1 != null) { item.URL1 = _connectAPI.Url_Web + item.URL1; }
                        if (item.URL2 != null) { item.URL2 = _connectAPI.Url_Web + item.URL2; }
                        if (item.URL3 != null) { item.URL3 = _connectAPI.Url_Web + item.URL3; }
                        if (item.SoBB != null) { item.CheckSoBB = true; }
                        if (item.SoQD != null) { item.CheckSoQD = true; }

                    }
                    DSDaGui.AddRange(result);
                }
                IsPhanTrang = result?.Count >= 10;
                // A null or empty first page sets IsHaveData to false, which shows the empty
                // state.
                IsHaveData = result?.Count > 0;
                IsLoadShimmer = false;
                IsLoadShimmer2 = false;
            }
            catch (Exception ex)
            {
                IsLoadShimmer2 = false;
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }
        #region LoaiViPham Event
        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get { return _dmLoaiViPham; }
            set { SetProperty(ref _dmLoaiViPham, value); }
        }
        /// <summary>
        /// Toggles the tapped type by ID and swaps its colours and icon. It then joins every
        /// selected ID into _loaivp and reloads. For example, with 2 and 5 selected, "2,5," is
        /// trimmed to "2,5"; with nothing selected _loaivp becomes an empty string.
        /// </summary>
        public Command ItemSelected
        {
            get
            {
                return new Command<ListLoaiViPham>((ListLoaiViPham obj) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    try
                    {
                        var listId = string.Empty;
                        foreach (var item in DmLoaiViPham)
                        {
                            if (item.LoaiViPhamID == obj.LoaiViPhamID)
                            {
                                item.IsSelected = !item.IsSelected;
                                if (item.IsSelected)
                                {
                                    item.Color = "#FF5722";
                                    item.ColorTextHanhVi = Color.White;
                                    item.Icon = CheckIcon(item.Icon, true);
                                }
                                else
                                {
                                    item.Color = "White";
                                    item.ColorTextHanhVi = Color.Gray;
                                    // With isCheck true, CheckIcon swaps between the plain and
                                    // _White file names, so both branches flip the icon to match
                                    // the new state.
                                    item.Icon = CheckIcon(item.Icon, true);
                                }
                            }
                        }
                        foreach (var item in DmLoaiViPham)
                        {
                            if (item.IsSelected == true)
                            {
                                listId += item.LoaiViPhamID.ToString() + ",";
                            }
                        }
                        _loaivp = string.IsNullOrEmpty(listId) ? string.Empty : listId?.Trim(',');
                        GetDsTraCuuViPham();
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                        System.Diagnostics.Debugger.Break();
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Icons come from the ID through CheckIcon's default mode. The list is replaced only when
        /// the response is non-empty, so an empty response leaves the previous category's types in
        /// place. Errors are only written to the console.
        /// </summary>
        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var list = await _connectAPI.GetLoaiViPham(loai);
                if (list?.Count > 0)
                {
                    foreach (var item in list)
                    {
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString());
                    }
                    DmLoaiViPham = list;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// A comma-separated list of selected type IDs, or null/empty for no type filter; it is
        /// sent as-is to DanhSachTinRac.
        /// </summary>
        private string _loaivp;

        private string _loaipa;
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;

        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get { return _dm_LoaiPA; }
            set { SetProperty(ref _dm_LoaiPA, value); }
        }
        /// <summary>
        /// Highlights only the tapped category and makes it the query category. It then clears
        /// _loaivp so the previous category's type selection no longer filters. GetLoaiViPham and
        /// GetDsTraCuuViPham are async void and not awaited, so the reload starts while the type
        /// list is still loading.
        /// </summary>
        public Command ChonLoaiPA
        {
            get
            {
                return new Command<DMLoaiPA>((DMLoaiPA loai) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    foreach (var item in Dm_LoaiPA)
                    {
                        if (item.MaLoai == loai.MaLoai)
                        {
                            item.IsActive = true;
                            item.BackColor = Color.FromHex("#EF9C0D");
                        }
                        else
                        {
                            item.IsActive = false;
                            item.BackColor = Color.FromHex("#AAD6FF");
                        }
                    }
                    _loaipa = loai.ID.ToString();
                    _loaivp = null;
                    GetLoaiViPham(loai.ID.ToString());
                    GetDsTraCuuViPham();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// The first returned category becomes the default and is highlighted before the collection
        /// is published. If the list is empty nothing loads. On an exception the list still loads
        /// with _loaipa as it was, which is null on first entry.
        /// </summary>
        private async void Get_DM_LoaiPA()
        {
            try
            {
                var list = await _connectAPI.GetDMLoaiPA("PACA");
                if (list?.Count > 0)
                {
                    list[0].IsActive = true;
                    list[0].BackColor = Color.FromHex("#EF9C0D") ;
                    _loaipa = list[0].ID.ToString();
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(list);
                    GetLoaiViPham(list[0].ID.ToString());
                    GetDsTraCuuViPham();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
                GetDsTraCuuViPham();
            }
        }
        #endregion
        #region Phương Đường
        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value); }
        }
        private ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            // Picking a non-null ward loads its streets, and that in turn reloads the list.
            // Setting null only clears the selection.
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value == null) { return; }
                PhuongDaChon(value.PhuongID);
            }
        }
        private async void GetPhuong()
        {
            var result = await _connectAPI.GetPhuong();
            if (result?.Count > 0)
            {
                DmPhuongs = result;
            }
        }
        private ListDuong _duongItem;
        private ObservableCollection<ListDuong> _dmDuongs;

        /// <summary>
        /// Picking a non-null street reloads the list. Setting it to null, as PhuongDaChon does,
        /// does not reload.
        /// </summary>
        public ListDuong DuongItem
        {
            get { return _duongItem; }
            set
            {
                SetProperty(ref _duongItem, value);
                if (value == null) { return; }
                GetDsTraCuuViPham();
            }
        }
        public ObservableCollection<ListDuong> DmDuongs
        {
            get { return _dmDuongs; }
            set { SetProperty(ref _dmDuongs, value); }
        }
        /// <summary>
        /// Acts only when the ward has streets: it clears the street selection, swaps in the new
        /// street list and reloads. If no streets come back the ward change triggers no reload, and
        /// the old street list and selection remain.
        /// </summary>
        private async void PhuongDaChon(int? phuongId)
        {
            var result = await _connectAPI.GetDuong(phuongId.ToString());
            if (result?.Count > 0)
            {
                DuongItem = null;
                DmDuongs = result;
                GetDsTraCuuViPham();
            }
        }
        #endregion
        /// <summary>
        /// Removes this instance's "DateChange" string subscription from MessagingCenter when the
        /// page is destroyed.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string>(this, "DateChange");
        }
        #region
        /// <summary>
        /// Has two modes. With isCheck false it maps a type ID to an icon: "1" gives Trash.png, "2"
        /// gives Road.png, "3" gives Build.png, and anything else gives Trash.png. With isCheck
        /// true it toggles an icon name between its plain and _White forms, for example Road.png to
        /// Road_White.png and back, and any unknown name becomes Trash_White.png.
        /// </summary>
        string CheckIcon(string param, bool isCheck = false)
        {
            var result = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            {
                                result = "Road_White.png";
                                break;
                            }
                        case "Trash.png":
                            {
                                result = "Trash_White.png";
                                break;
                            }
                        case "Build.png":
                            {
                                result = "Build_White.png";
                                break;
                            }
                        case "Road_White.png":
                            {
                                result = "Road.png";
                                break;
                            }
                        case "Trash_White.png":
                            {
                                result = "Trash.png";
                                break;
                            }
                        case "Build_White.png":
                            {
                                result = "Build.png";
                                break;
                            }
                        default:
                            {
                                result = "Trash_White.png";
                                break;
                            }
                    }
                    return result;
                }
                switch (param)
                {
                    case "1":
                        {
                            result = "Trash.png";
                            break;
                        }
                    case "2":
                        {
                            result = "Road.png";
                            break;
                        }
                    case "3":
                        {
                            result = "Build.png";
                            break;
                        }
                    default:
                        {
                            result = "Trash.png";
                            break;
                        }
                }
                return result;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion
    }
}
