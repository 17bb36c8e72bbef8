/*
 * Drives a search screen for reported violations, filtered by report category, violation types,
 * processing status, date range, ward and street. Loading the page fetches the categories and
 * wards; picking the first category loads its violation types and runs the first search.
 * GetDsTraCuuViPham is the single reload path used by every filter change. It replaces the bound
 * list with a new paged collection, fetches page 1, and gives the collection a callback for the
 * next pages. Filter state is kept in the fields _loaipa, _loaivp and TinhTrang and in the date,
 * ward and street properties, and the fetch reads it from there.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.VPTT;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Services.InfiniteScrolling;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.XuLyCongAn
{
    public class TraCuuCAViewModel : ViewModelBase
    {
        /// <summary>
        /// The search window starts 90 days before today, at midnight, and ends at today's
        /// midnight.
        /// </summary>
        DateTime? _tuNgay = DateTime.Now.Date.AddDays(-90);
        public DateTime? TuNgay
        {
            get { return _tuNgay; }
            set
            {
                SetProperty(ref _tuNgay, value);
            }
        }
        DateTime? _denNgay = DateTime.Now.Date;
        public DateTime? DenNgay
        {
            get { return _denNgay; }
            set
            {
                SetProperty(ref _denNgay, value);
            }
        }
        /// <summary>
        /// Comma-joined IDs of the selected violation types, built by ItemSelected. It is cleared
        /// when a new category is chosen.
        /// </summary>
        string _loaivp;
        /// <summary>
        /// ID of the active report category as a string, set by Get_DM_LoaiPA and ChonLoaiPA.
        /// </summary>
        string _loaipa;
        public Command ItemTappedCommand
        {
            get
            {
                // Each read of this property builds a new Command. The tapped row's ViPhamID is
                // passed to the detail page.
                return new Command<ListTraCuuViPham>(async (ListTraCuuViPham itemvp) =>
                {
                    var navigationParams = new NavigationParameters();
                    navigationParams.Add("ViPhamID", itemvp.ViPhamID);
                    await NavigationService.NavigateAsync(new Uri("ChiTietCA", UriKind.Relative), navigationParams);
                });
            }
        }
        public Command GoChat
        {
            get
            {
                // Opens the work chat for a violation. The server is asked for the group that
                // matches the item's position, the literal "5", the violation ID, and the current
                // user and unit.
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    try
                    {
                        // The IsBusy guard drops repeated taps while a lookup is in flight.
                        if (IsBusy) return;
                        IsBusy = true;
                        _common.ShowLoading("Đang xử lý");
                        // Reading .Value throws when ViPhamID is null. The catch block below then
                        // hides the loading overlay and clears IsBusy.
                        long ViPhamID = obj.ViPhamID.Value;
                        var resultGr = await _connectAPI.CheckGroupCongViec(obj.ViTri, "5", ViPhamID, _appSetting.UserID, _appSetting.DonViID);
                        if (resultGr != null)
                        {
                            NavigationParameters param = new NavigationParameters();
                            LichSuModel lichSu = new LichSuModel();
                            lichSu.groupCode = resultGr.groupCode;
                            lichSu.groupId = resultGr.groupId;
                            lichSu.FullName = "Trao đổi phản ánh";
                            lichSu.groupName = resultGr.groupName;
                            // The violation ID is carried in FlagIDGroup so the chat page knows
                            // which record the group belongs to.
                            lichSu.FlagIDGroup = ViPhamID;
                            param.Add("infoGroup", lichSu);
                            _common.HideLoading();
                            await NavigationService.NavigateAsync(new Uri("ChatCongViec", UriKind.Relative), param);
                        }
                        else
                        {
                            // No group came back, so the overlay is hidden and the command ends
                            // without navigating.
                            _common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                        Crashes.TrackError(ex);
                        Debugger.Break();
                    }

                });
            }
        }
        public Command XoaNgay
        {
            get
            {
                // "TN" resets the start date to its 90-day default, and any other value resets the
                // end date to today. The list is not reloaded here; that is left to DateChange.
                return new Command<string>((loai) =>
                {
                    if (loai == "TN")
                    {
                        TuNgay = DateTime.Now.Date.AddDays(-90);
                    }
                    else
                    {
                        DenNgay = DateTime.Now.Date;
                    }
                });
            }
        }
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
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // When returning from a page pushed on top, such as the detail or chat page, the
            // filters and loaded list are kept instead of being fetched again.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                return;
            }
            Get_DM_LoaiPA();
            GetPhuong();
        }
        public System.Windows.Input.ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    List<string> list = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {

                        // Attachment paths arrive as one '@'-separated string of relative paths.
                        // Empty segments are skipped, so "a.jpg@@b.jpg" gives two URLs, each
                        // prefixed with Url_Web.
                        foreach (var item in tep.Split('@'))
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                list.Add(_connectAPI.Url_Web + item);
                            }
                        }
                    }

                    param.Add("ImgURL", list);
                    param.Add("Loai", "Link");
                    // The viewer opens at the first image.
                    param.Add("Pos", 0);
                    await NavigationService.NavigateAsync(new Uri("Modal_ViewMedia", UriKind.Relative), param);
                    // IsBusy is cleared only after the navigation call completes, which blocks a
                    // second tap from opening another viewer.
                    IsBusy = false;
                });
            }
        }

        InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;
        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui
        {
            get { return _dsDaGui; }
            set
            {
                SetProperty(ref _dsDaGui, value);
            }
        }
        /// <summary>
        /// The method is async void, so callers cannot await it and several calls can overlap. The
        /// check on dsMoi after the first fetch keeps a slower, older call from filling a list that
        /// a newer call has already replaced.
        /// </summary>
        async void GetDsTraCuuViPham()
        {
            try
            {
                // The constructor sets IsLoadShimmer, so the first load shows the full shimmer.
                // Later reloads only raise IsLoadShimmer2.
                if (!IsLoadShimmer)
                {
                    IsLoadShimmer2 = true;
                }
                // IsHaveData is raised before the fetch so any empty-state view stays hidden while
                // results are pending.
                IsHaveData = true;
                // Page 1 is fetched directly below. The load-more closure shares this local and
                // increments it before each request, so its first call asks for page 2, then 3,
                // and so on.
                int _pageIndex = 1;
                // Ward and street IDs are captured once per reload. The other filters are read
                // from fields again at each page request.
                var maphuong = PhuongItem?.PhuongID.ToString();
                var maduong = DuongItem?.DuongID.ToString();
                Task<IEnumerable<ListTraCuuViPham>> OnLoadMorePA()
                {
                    // The inner async function holds the real work. The outer function only
                    // returns its Task in the form the collection's OnLoadMore expects.
                    async Task<IEnumerable<ListTraCuuViPham>> load()
                    {
                        IsLoading = true;
                        _pageIndex++;
                        var more = await _connectAPI.DanhSachTraCuu(
                            _loaipa,
                            TuNgay.Value.ToString("yyyy-MM-dd"),
                            DenNgay.Value.ToString("yyyy-MM-dd"),
                            _loaivp,
                            TinhTrang,
                            maphuong,
                            maduong,
                            _pageIndex.ToString());
                        // Each item on a later page is prepared the same way as on the first page:
                        // relative media paths get the web prefix, and the flags are raised when a
                        // record number or decision number is present.
                        if (more?.Count > 0)
                        {
                            foreach (var item in more)
                            {
                                if (item.URL1 != null)
                                {
                                    item.URL1 = _connectAPI.Url_Web + item.URL1;
                                }
                                if (item.URL2 != null)
                                {
                                    item.URL2 = _connectAPI.Url_Web + item.URL2;
                                }
                                if (item.URL3 != null)
                                {
                                    item.URL3 = _connectAPI.Url_Web + item.URL3;
                                }
                                if (item.SoBB != null)
                                {
                                    item.CheckSoBB = true;
                                }
                                if (item.SoQD != null)
                                {
                                    item.CheckSoQD = true;
                                }
                            }
                        }

                        // A full page of 10 or more rows means more may follow. A shorter page, or
                        // a null result, stops further paging.
                        IsPhanTrang = more?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return more;
                    }
                    return load();
                }
                // The new collection is assigned to DSDaGui and kept in dsMoi, so it can be
                // compared against DSDaGui after the await below.
                var dsMoi = DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = OnLoadMorePA,
                    OnCanLoadMore = () =>
                    {
                        // Paging is allowed only while the last fetched page was full.
                        return IsPhanTrang;
                    }
                };
                var result = await _connectAPI.DanhSachTraCuu(
                    _loaipa,
                    TuNgay.Value.ToString("yyyy-MM-dd"),
                    DenNgay.Value.ToString("yyyy-MM-dd"),
                    _loaivp,
                    TinhTrang,
                    maphuong,
                    maduong,
                    _pageIndex.ToString());
                // Another reload replaced the list while this request was pending. This response
                // is dropped, and the flags are left for the newer call to set.
                if (dsMoi != DSDaGui) return;

                if (result?.Count > 0)
                {
                    foreach (var item in result)
                    {
                        if (item.URL1 != null)
                        {
                            item.URL1 = _connectAPI.Url_Web + item.URL1;
                        }
                        if (item.URL2 != null)
                        {
                            item.URL2 = _connectAPI.Url_Web + item.URL2;
                        }
                        if (item.URL3 != null)
                        {
                            item.URL3 = _connectAPI.Url_Web + item.URL3;
                        }
                        if (item.SoBB != null)
                        {
                            item.CheckSoBB = true;
                        }
                        if (item.SoQD != null)
                        {
                            item.CheckSoQD = true;
                        }
                    }
                    // Rows are added only after being prepared, so the view receives absolute
                    // URLs.
                    DSDaGui.AddRange(result);
                }
                IsPhanTrang = result?.Count >= 10 ? true : false;
                // With 0 rows, or a null result, IsHaveData is false.
                IsHaveData = result?.Count > 0 ? true : false;
                IsLoadShimmer = false;
                IsLoadShimmer2 = false;
            }
            catch (Exception ex)
            {
                // Any failure, including a date left null by the picker, disables paging and ends
                // both shimmer states, so the screen does not stay in its loading look.
                IsPhanTrang = false;
                IsHaveData = false;
                IsLoadShimmer2 = false;
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }
        public Command TinhTrangCommnand
        {
            get
            {
                // Status works as a toggle. With TinhTrang "1", tapping "1" clears it to empty and
                // tapping "2" switches to "2".
                return new Command<string>((hxl) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    TinhTrang = TinhTrang != hxl ? hxl : string.Empty;
                    GetDsTraCuuViPham();
                    // The reload is async void and is not awaited, so IsBusy is released almost at
                    // once. It guards only this method's synchronous part.
                    IsBusy = false;
                });
            }
        }
        string _tinhtrang;
        public string TinhTrang
        {
            get { return _tinhtrang; }
            set
            {
                SetProperty(ref _tinhtrang, value);
            }
        }
        ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get { return _dmLoaiViPham; }
            set
            {
                SetProperty(ref _dmLoaiViPham, value);
            }
        }
        public Command ItemSelected
        {
            get
            {
                // Violation types are multi-select. The tapped entry flips its IsSelected state
                // and its colours.
                return new Command<ListLoaiViPham>((obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    try
                    {
                        string result = string.Empty;
                        foreach (var item in DmLoaiViPham)
                        {
                            if (item.LoaiViPhamID == obj.LoaiViPhamID)
                            {
                                item.IsSelected = !item.IsSelected;
                                if (item.IsSelected)
                                {
                                    item.Color = "#FF5722";
                                    item.ColorTextHanhVi = Color.White;
                                    // CheckIcon with isCheck true swaps an icon for its
                                    // counterpart in both directions, such as Road.png to
                                    // Road_White.png and back. Calling it with true in both
                                    // branches flips the icon each tap.
                                    item.Icon = CheckIcon(item.Icon, true);
                                }
                                else
                                {
                                    item.Color = "White";
                                    item.ColorTextHanhVi = Color.Gray;
                                    item.Icon = CheckIcon(item.Icon, true);
                                }
                            }
                        }
                        // The filter string is rebuilt from every selected entry. With IDs 2 and 5
                        // selected this gives "2,5,", which Trim(',') turns into "2,5".
                        foreach (var item in DmLoaiViPham)
                        {
                            if (item.IsSelected)
                            {
                                result += item.LoaiViPhamID + ",";
                            }
                        }
                        // When nothing is selected, the filter is an empty string.
                        _loaivp = string.IsNullOrEmpty(result) ? string.Empty : result?.Trim(',');
                        GetDsTraCuuViPham();
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                        Debugger.Break();
                    }
                    IsBusy = false;
                });
            }
        }
        async void GetLoaiViPham(string loai)
        {
            try
            {
                var result = await _connectAPI.GetLoaiViPham(loai);
                if (result?.Count > 0)
                {
                    foreach (var item in result)
                    {
                        // The initial icon comes from the type ID: 1 is Trash, 2 is Road, 3 is
                        // Build, and any other ID also gets Trash.
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString());
                    }
                    // The list is replaced only when the server returns entries. An empty or null
                    // result leaves the previous types on screen.
                    DmLoaiViPham = result;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }

        ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get { return _dm_LoaiPA; }
            set
            {
                SetProperty(ref _dm_LoaiPA, value);
            }
        }
        public Command ChonLoaiPA
        {
            get
            {
                // Categories are single-select. Only the entry whose MaLoai matches is marked
                // active and highlighted, and all others are reset.
                return new Command<DMLoaiPA>((loai) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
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
                    // Violation-type IDs from the previous category are dropped before the new
                    // category's types load.
                    _loaivp = null;
                    // Both calls are async void and run side by side. The search uses the cleared
                    // type filter and does not wait for the type list.
                    GetLoaiViPham(loai.ID.ToString());
                    GetDsTraCuuViPham();
                    IsBusy = false;
                });
            }
        }
        async void Get_DM_LoaiPA()
        {
            try
            {
                // Categories are requested with the code "PACA".
                var result = await _connectAPI.GetDMLoaiPA("PACA");
                if (result?.Count > 0)
                {
                    // The first category becomes the default selection. Its ID seeds _loaipa
                    // before the first search runs.
                    result[0].IsActive = true;
                    result[0].BackColor = Color.FromHex("#EF9C0D");
                    _loaipa = result[0].ID.ToString();
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(result);
                    GetLoaiViPham(result[0].ID.ToString());
                    GetDsTraCuuViPham();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Debugger.Break();
                // If the category fetch fails, the search still runs, with whatever category
                // filter is already set.
                GetDsTraCuuViPham();
            }
        }

        ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set
            {
                SetProperty(ref _dmPhuongs, value);
            }
        }
        ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            set
            {
                // Setting a non-null ward fetches that ward's streets. Clearing the ward to null
                // stops here.
                SetProperty(ref _phuongItem, value);
                if (value == null) return;
                PhuongDaChon(value.PhuongID);
            }
        }
        ListDuong _duongItem;
        public ListDuong DuongItem
        {
            get { return _duongItem; }
            set
            {
                // A non-null street reloads the list. Setting it to null, as PhuongDaChon does,
                // skips the reload.
                SetProperty(ref _duongItem, value);
                if (value == null) return;
                GetDsTraCuuViPham();
            }
        }

        public TraCuuCAViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            // Raised before the first fetch so GetDsTraCuuViPham uses the full shimmer on the
            // first load.
            IsLoadShimmer = true;
        }

        ObservableCollection<ListDuong> _dmDuongs;
        public ObservableCollection<ListDuong> DmDuongs
        {
            get { return _dmDuongs; }
            set
            {
                SetProperty(ref _dmDuongs, value);
            }
        }

        /// <summary>
        /// Lấy danh sách Phường
        /// </summary>
        async void GetPhuong()
        {
            // The ward list is replaced only when at least one ward comes back.
            var result = await _connectAPI.GetPhuong();
            if (result?.Count > 0)
            {
                DmPhuongs = result;
            }
        }

        /// <summary>
        /// Lấy danh sách Đường
        /// </summary>
        async void PhuongDaChon(int? phuongId)
        {

            // PhuongItem's setter passes its PhuongID here. A null ID is converted to an empty
            // string for the request.
            var result = await _connectAPI.GetDuong(phuongId.ToString());
            if (result?.Count > 0)
            {
                // The old street is cleared first. The DuongItem setter returns early on null, so
                // only the explicit reload on the next line runs, and it searches by ward alone.
                DuongItem = null;
                GetDsTraCuuViPham();
                // If the ward has no streets, none of this block runs. The previous street
                // selection and list stay as they were.
                DmDuongs = result;
            }
        }
        
        
        public override void Destroy()
        {
            base.Destroy();
            // Removes this instance's subscription to "TepTin" messages when the page is torn
            // down.
            MessagingCenter.Unsubscribe<string, string>(this, "TepTin");
        }
        string CheckIcon(string param, bool isCheck = false)
        {
            string icon = string.Empty;
            try
            {
                if (isCheck)
                {
                    // In swap mode, each known icon maps to its white or normal counterpart. Any
                    // other name, including null, gives Trash_White.png.
                    switch (param)
                    {
                        case "Road.png":
                            icon = "Road_White.png";
                            break;
                        case "Trash.png":
                            icon = "Trash_White.png";
                            break;
                        case "Build.png":
                            icon = "Build_White.png";
                            break;

                        case "Road_White.png":
                            icon = "Road.png";
                            break;
                        case "Trash_White.png":
                            icon = "Trash.png";
                            break;
                        case "Build_White.png":
                            icon = "Build.png";
                            break;
                        default:
                            icon = "Trash_White.png";
                            break;
                    }
                    return icon;
                }
                // In ID mode, the string form of a violation-type ID picks the base icon. Unknown
                // IDs get Trash.png.
                switch (param)
                {
                    case "1":
                        icon = "Trash.png";
                        break;
                    case "2":
                        icon = "Road.png";
                        break;
                    case "3":
                        icon = "Build.png";
                        break;
                    default:
                        icon = "Trash.png";
                        break;
                }
                return icon;
            }
            catch (Exception)
            {
                return null;
            }

        }
    }
}
