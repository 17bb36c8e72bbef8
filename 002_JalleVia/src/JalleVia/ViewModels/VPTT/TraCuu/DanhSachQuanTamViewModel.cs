/*
 * Backs a page listing the followed violation reports, with filters for report kind, category,
 * status, ward and street. On any navigation except Back it starts three unawaited loads: the
 * kinds, the wards and the list itself. Each filter is held in a field or property, and each
 * change to one calls GetDsTraCuuViPham, which replaces DSDaGui with a new infinite-scroll
 * collection that asks the same API call for later pages. Choosing a kind reloads its categories,
 * and choosing a ward loads its streets. Commands open a report's detail, its media or a work chat
 * group, and a "_itemViPham" message removes a report until Destroy unsubscribes.
 */
using JalleVia.Commons;
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Modal;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.TraCuu
{
    public class DanhSachQuanTamViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for DSDaGui; GetDsTraCuuViPham swaps in a whole new collection on every
        /// reload rather than clearing this one.
        /// </summary>
        private InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;
        /// <summary>
        /// The getter builds a new Command on each read, and the tapped report's id goes to the
        /// detail page together with an empty fromPage value.
        /// </summary>
        public Command ItemTappedCommand =>
            new Command<ListTraCuuViPham>(async (itemvp) =>
            {
                var param = new NavigationParameters
                    {
                        { "ViPhamID", itemvp.ViPhamID },
                        { "fromPage", "" }
                    };
                await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), param);
                return;
            });
        private Common _common = new Common();
        public DanhSachQuanTamViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The message carries a report id as text, so it is compared with the text form of
            // ViPhamID; removing the last row sets IsHaveData false so the page shows its empty
            // state.
            MessagingCenter.Subscribe<string>(this, "_itemViPham", (id) =>
            {
                var itemdelete = DSDaGui.Where(x => x.ViPhamID.ToString() == id).FirstOrDefault();
                DSDaGui.Remove(itemdelete);
                if (DSDaGui?.Count == 0)
                {
                    IsHaveData = false;
                }
            });
        }
        public ICommand XemTapTin => new Command<string>(async (tep) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            var param = new NavigationParameters();
            List<string> imgList = new List<string>();
            if (!string.IsNullOrEmpty(tep))
            {
                foreach (var item in tep.Split('@'))
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        imgList.Add(App._connectAPI.Url_Web + item);
                    }
                }
            }
            param.Add("ImgURL", imgList);
            param.Add("Loai", "Link");
            param.Add("Pos", 0);
            await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), param);
            IsBusy = false;
        });

        /// <summary>
        /// Built anew on each read; IsBusy keeps a second tap from starting another lookup while
        /// one is running.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;

                        _common.ShowLoading("Đang xử lý");
                        // Value throws when the report has no id, and the catch below then hides
                        // the loading overlay and clears IsBusy, so the command can be tapped
                        // again.
                        long _viPhamID = obj.ViPhamID.Value;
                        // Asks the API for the work group tied to this report's position, type
                        // "5", the report id, and the current user and unit; a null result means
                        // no chat opens and only the overlay is hidden.
                        var idgroup = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (idgroup != null)
                        {
                            var param = new NavigationParameters();
                            Models.Chats.Lichsu.LichSuModel infoGroup = new Models.Chats.Lichsu.LichSuModel();
                            infoGroup.groupCode = idgroup.groupCode;
                            infoGroup.groupId = idgroup.groupId;
                            infoGroup.FullName = App._common.GetNameGroupCongViec(idgroup.groupCode);
                            infoGroup.groupName = idgroup.groupName;
                            // FlagIDGroup ties the chat group back to this report's id.
                            infoGroup.FlagIDGroup = _viPhamID;
                            param.Add("infoGroup", infoGroup);
                            // The overlay is hidden before the await so it is not left over the
                            // chat page.
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }
        public Command SelectPhuong
        {
            get
            {
                // A null pick is ignored; otherwise setting PhuongItem loads that ward's streets
                // and reloads the list.
                return new Command<ListPhuong>(item =>
                {
                    if (item == null)
                    {
                        return;
                    }
                    PhuongItem = item;
                });
            }
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Coming Back keeps the current filters and list as they are; any other navigation
            // starts fresh loads.
            if (navigationType == NavigationType.Back)
                return base.OnNavigationAsync(parameters, navigationType);
            else
            {
                // The three calls are async void, so they run side by side without being awaited,
                // and the base method is reached at once.
                Get_DM_LoaiPA();
                GetDsTraCuuViPham();
                GetPhuong();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui
        {
            get { return _dsDaGui; }
            set { SetProperty(ref _dsDaGui, value); }
        }
        /// <summary>
        /// This loads page 1 of the followed reports for the current kind, category, ward, street
        /// and status, and sets up paging for later pages. It runs as async void, so callers do
        /// not wait for it and errors end in the catch.
        /// </summary>
        private async void GetDsTraCuuViPham()
        {
            try
            {
                IsLoadingInit = true;
                // Set true before fetching so the empty state stays hidden while loading; the
                // result below then decides the final value.
                IsHaveData = true;
                // Captured by the OnLoadMore closure, so each new collection keeps its own page
                // counter; it is raised before each fetch, so the first scroll-load asks for page
                // 2.
                int _pageIndex = 1;
                // The ward and street are captured once here, so any change to them needs a new
                // call to rebuild the list. _loaiPAID, _loaivp and hanxuly are fields and are read
                // each time a page loads.
                var maphuong = PhuongItem?.PhuongID.ToString();
                var maduong = DuongItem?.DuongID.ToString();
                // DSDaGui gets the new, empty collection before the first fetch, so the old rows
                // disappear at once; the local copy keeps the rows of page 1 going into this same
                // collection.
                var dsDaGui = DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        _pageIndex++;
                        var data = await App._connectAPI.DanhSachQuanTam(_loaiPAID, App._appSetting.UserID.ToString(), maphuong, maduong,
                            _loaivp, hanxuly, _pageIndex.ToString());
                        if (data != null)
                        {
                            foreach (var item in data)
                            {
                                // Relative picture paths become full URLs, and CheckSoBB and
                                // CheckSoQD mark rows that carry a record number or a decision
                                // number; page 1 below gets the same treatment.
                                if (item.URL1 != null)
                                    item.URL1 = App._connectAPI.Url_Web + item.URL1;
                                if (item.URL2 != null)
                                    item.URL2 = App._connectAPI.Url_Web + item.URL2;
                                if (item.URL3 != null)
                                    item.URL3 = App._connectAPI.Url_Web + item.URL3;
                                if (item.SoBB != null)
                                    item.CheckSoBB = true;
                                if (item.SoQD != null)
                                    item.CheckSoQD = true;
                            }
                        }
                        // Ten or more items is taken as a full page, so more may follow: 10 gives
                        // true, 7 gives false, and null compares as false.
                        IsPhanTrang = (data?.Count >= 10 ? true : false);
                        IsLoading = false;
                        return data;
                    },
                    OnCanLoadMore = () =>
                    {
                        // Paging stops once a page comes back short, until a new list is built.
                        return IsPhanTrang;
                    }
                };
                var result = await App._connectAPI.DanhSachQuanTam(_loaiPAID, App._appSetting.UserID.ToString(), maphuong, maduong,
                        _loaivp, hanxuly, _pageIndex.ToString());
                if (result != null)
                {
                    foreach (var item in result)
                    {
                        if (item.URL1 != null)
                            item.URL1 = App._connectAPI.Url_Web + item.URL1;
                        if (item.URL2 != null)
                            item.URL2 = App._connectAPI.Url_Web + item.URL2;
                        if (item.URL3 != null)
                            item.URL3 = App._connectAPI.Url_Web + item.URL3;
                        if (item.SoBB != null)
                            item.CheckSoBB = true;
                        if (item.SoQD != null)
                            item.CheckSoQD = true;
                    }
                    dsDaGui.AddRange(result);
                }
                // Same rule as in OnLoadMore, for example 12 rows allow paging and 4 rows do not.
                IsPhanTrang = (result?.Count >= 10 ? true : false);
                // A null or empty first page sets IsHaveData false.
                IsHaveData = (result?.Count > 0 ? true : false);
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // On a failed load the spinner is cleared, but IsHaveData keeps the true set at
                // the start.
                IsLoadingInit = false;
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Status filter sent with every page; it starts null and becomes an empty string when
        /// switched off.
        /// </summary>
        string hanxuly;
        public Command TinhTrangCommnand
        {
            get
            {
                return new Command<string>(hxl =>
                {
                    // Tapping the active status again switches it off, for example "1" then "1"
                    // leaves hanxuly empty, while "1" then "2" moves to "2".
                    if (hanxuly == hxl)
                    {
                        hanxuly = string.Empty;
                    }
                    else
                    {
                        hanxuly = hxl;
                    }
                    GetDsTraCuuViPham();
                });
            }
        }
        /// <summary>
        /// Categories of the current kind; the whole collection is replaced each time a kind is
        /// loaded.
        /// </summary>
        ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get { return _dmLoaiViPham; }
            set { SetProperty(ref _dmLoaiViPham, value); }
        }
        /// <summary>
        /// The category the view last picked, read by ItemSelected to decide which entry to toggle.
        /// </summary>
        ListLoaiViPham _itemHanhVi;
        public ListLoaiViPham ItemHanhVi
        {
            get { return _itemHanhVi; }
            set
            {
                SetProperty(ref _itemHanhVi, value);
            }
        }
        /// <summary>
        /// _loaivp holds the chosen category ids joined by commas, and _loaiPAID holds the chosen
        /// kind id; both are read each time a page loads.
        /// </summary>
        string _loaivp;
        string _loaiPAID;
        public Command ItemSelected
        {
            get
            {
                return new Command(() =>
                {
                    if (ItemHanhVi != null)
                    {
                        SelectItemHanhVi();
                    }
                });
            }
        }
        /// <summary>
        /// Toggles the picked category, then rebuilds the category filter from all selected entries
        /// and reloads the list; any exception is swallowed.
        /// </summary>
        private void SelectItemHanhVi()
        {
            try
            {
                string listid = string.Empty;
                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        // Only the entry whose id matches ItemHanhVi flips, so picking the same
                        // category twice deselects it.
                        item.IsSelected = !item.IsSelected;
                        if (item.IsSelected)
                        {
                            item.Color = "#FF5722";
                            item.ColorTextHanhVi = Color.White;
                            // With isCheck true, CheckIcon swaps the icon to its other colour
                            // variant, such as Road.png to Road_White.png.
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

                foreach (var item in DmLoaiViPham)
                {
                    if (item.IsSelected)
                    {
                        listid += item.LoaiViPhamID.ToString() + ",";
                    }
                }
                // Ids are joined in list order: with 3 and 5 selected listid is "3,5," and
                // trimming gives "3,5"; with none selected the filter becomes empty.
                _loaivp = !string.IsNullOrEmpty(listid) ? listid.Trim(',') : string.Empty;
                GetDsTraCuuViPham();
            }
            catch (Exception)
            {
            }

        }
        private async void GetLoaiViPham(string loai)
        {
            try
            {
                // Loads the categories of the given kind; if the API returns null the old list
                // stays.
                var data = await App._connectAPI.GetLoaiViPham(loai, null);
                if (data != null)
                {
                    // A new collection means any earlier selection is gone, which matches
                    // ChonLoaiPA clearing _loaivp.
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                    foreach (var item in data)
                    {
                        // With isCheck false, CheckIcon picks the starting icon from the category
                        // id.
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString());
                        DmLoaiViPham.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }


        ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get => _dm_LoaiPA;
            set
            {
                SetProperty(ref _dm_LoaiPA, value);
            }
        }
        public Command ChonLoaiPA
        {
            get
            {
                // Marks only the tapped kind active by MaLoai and recolours the rest, then
                // switches the kind filter.
                return new Command<DMLoaiPA>(loai =>
                {
                    if (IsBusy)
                        return;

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

                    _loaiPAID = loai.ID.ToString();
                    // Categories belong to a kind, so the old category filter is cleared before
                    // the new kind's list loads.
                    _loaivp = null;
                    GetLoaiViPham(loai.ID.ToString());
                    GetDsTraCuuViPham();
                    // Both loads above are unawaited async void calls, so IsBusy is cleared while
                    // they are still running and only guards this synchronous part.
                    IsBusy = false;
                });
            }
        }
        private async void Get_DM_LoaiPA()
        {
            try
            {
                // The first kind returned is active by default, and its categories and the list
                // filtered by it are loaded straight away.
                var result = await App._connectAPI.GetDMLoaiPA("1,2,4");
                // A null or empty result leaves the kinds unset, and no list is loaded from here.
                if (result?.Count > 0)
                {
                    result[0].IsActive = true;
                    result[0].BackColor = Color.FromHex("#EF9C0D");
                    _loaiPAID = result[0].ID.ToString();
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(result);
                    GetLoaiViPham(result[0].ID.ToString());
                    GetDsTraCuuViPham();
                }
            }
            catch (Exception)
            {
                Debugger.Break();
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
        /// <summary>
        /// Setting a ward loads its streets; a null ward only clears the property and fetches
        /// nothing.
        /// </summary>
        ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value == null)
                {
                    return;
                }
                PhuongDaChon(value.PhuongID);
            }
        }

        /// <summary>
        /// A non-null street reloads the list at once; setting it to null returns early, so
        /// PhuongDaChon can clear it without a second reload.
        /// </summary>
        ListDuong _duongItem;
        public ListDuong DuongItem
        {
            get { return _duongItem; }
            set
            {
                SetProperty(ref _duongItem, value);
                if (value == null)
                {
                    return;
                }
                GetDsTraCuuViPham();
            }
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
        /// Fills the ward list once per forward navigation; a null result keeps the previous list.
        /// </summary>
        private async void GetPhuong()
        {
            try
            {
                var data = await App._connectAPI.GetPhuong();
                if (data != null)
                {
                    DmPhuongs = data;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Fetches the streets of the chosen ward; when the API returns null the street and the
        /// list stay as they were.
        /// </summary>
        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                var data = await App._connectAPI.GetDuong(phuongId.ToString());
                if (data != null)
                {
                    // The street is cleared before the reload so the list is filtered by the new
                    // ward alone, not by a street from the old one.
                    DuongItem = null;
                    GetDsTraCuuViPham();
                    DmDuongs = data;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }
        /// <summary>
        /// Removing the message handler stops it from calling into this view model after the page
        /// is gone.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string, string>(this, "TepTin");
            MessagingCenter.Unsubscribe<string>(this, "_itemViPham");
        }
        /// <summary>
        /// Two lookups chosen by isCheck. With isCheck false, category id "1" gives Trash.png, "2"
        /// Road.png, "3" Build.png, and anything else Trash.png. With isCheck true, each icon maps
        /// to its other colour variant and back, such as Build.png to Build_White.png and
        /// Build_White.png to Build.png, and an unknown name gives Trash_White.png.
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            var output = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            output = "Road_White.png";
                            break;
                        case "Trash.png":
                            output = "Trash_White.png";
                            break;
                        case "Build.png":
                            output = "Build_White.png";
                            break;
                        case "Road_White.png":
                            output = "Road.png";
                            break;
                        case "Trash_White.png":
                            output = "Trash.png";
                            break;
                        case "Build_White.png":
                            output = "Build.png";
                            break;
                        default:
                            output = "Trash_White.png";
                            break;
                    }
                    return output;
                }
                else
                {
                    switch (param)
                    {
                        case "1":
                            output = "Trash.png";
                            break;
                        case "2":
                            output = "Road.png";
                            break;
                        case "3":
                            output = "Build.png";
                            break;
                        default:
                            output = "Trash.png";
                            break;
                    }
                    return output;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
