/*
 * Shows a paged list of processed violation reports and lets the user filter it by date range,
 * plan type, one or more violation types, ward and street. Selecting any filter updates shared
 * state (the fields `_loaiPAID` and `_loaivp`, the dates, and the ward and street items) and then
 * calls GetDsTraCuuViPham. That method replaces DSDaGui with a new infinite-scroll collection and
 * fetches page 1 from App._connectAPI.DanhSachSauXuLy. On forward navigation the catalogues load
 * and the list loads. Messages from other pages remove a reported item or trigger a reload, and
 * Destroy unsubscribes from them. The remaining commands open the detail, report content, media
 * viewer and work-chat pages for a tapped item.
 */
using JalleVia.Commons;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Modal;
using JalleVia.ViewModels.VPTT.BaoCaoViPham;
using JalleVia.ViewModels.VPTT.TraCuu;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.XuLy
{
    public class BaoCaoSauXuLyViewModel : ViewModelBase
    {
        /// <summary>
        /// Start of the date range, 90 days before today by default. Each list load reads it
        /// through .Value, so it must hold a date whenever the list is fetched.
        /// </summary>
        private DateTime? _tuNgay;
        public DateTime? TuNgay
        {
            get => _tuNgay;
            set => SetProperty(ref _tuNgay, value);
        }

        /// <summary>
        /// End of the date range, today by default; like TuNgay, it is read through .Value on every
        /// fetch.
        /// </summary>
        private DateTime? _denNgay;
        public DateTime? DenNgay
        {
            get => _denNgay;
            set => SetProperty(ref _denNgay, value);
        }

        /// <summary>
        /// Ward picker command. A null item is ignored; a non-null item goes through the PhuongItem
        /// setter, which loads that ward's streets and reloads the list.
        /// </summary>
        public Command SelectPhuong
        {
            get
            {
                return new Command<ListPhuong>((item) =>
                {
                    if (item == null) return;
                    PhuongItem = item;
                });
            }
        }

        /// <summary>
        /// Opens the detail page for the tapped row, passing only its ViPhamID under the key
        /// "ViPhamID".
        /// </summary>
        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (itemvp) =>
                {
                    NavigationParameters data = new NavigationParameters();
                    data.Add("ViPhamID", itemvp.ViPhamID);
                    await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), data);
                });
            }
        }

        /// <summary>
        /// IsBusy stays set until the navigation await returns, so repeated taps in that window
        /// open only one report page.
        /// </summary>
        public Command BaoCaoCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    NavigationParameters item = new NavigationParameters();
                    item.Add("ViPhamID", obj.ViPhamID);

                    await NavigationService.NavigateToAsync(typeof(NoiDungBaoCaoViewModel), item);

                    IsBusy = false;
                });
            }
        }

        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;

                    NavigationParameters para = new NavigationParameters();

                    List<string> _url = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        string[] tachURL = tep.Split('@');
                        foreach (string item in tachURL)
                        {
                            if (!string.IsNullOrEmpty(item))
                                _url.Add(App._connectAPI.Url_Web + item);
                        }
                    }

                    para.Add("ImgURL", _url);
                    para.Add("Loai", "Link");
                    para.Add("Pos", 0);
                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), para);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// "TN" resets the start date to 90 days before today, and any other value resets the end
        /// date to today. The list is not reloaded here.
        /// </summary>
        public Command XoaNgay
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    if (loai == "TN")
                    {
                        TuNgay = DateTime.Now.Date.AddDays(-90);
                    }
                    else
                        DenNgay = DateTime.Now.Date;
                });
            }
        }

        /// <summary>
        /// The defaults are written to the backing fields directly, so no property-change
        /// notification is raised during construction.
        /// </summary>
        public BaoCaoSauXuLyViewModel(INavigationService navigationService) : base(navigationService)
        {
            _tuNgay = DateTime.Now.Date.AddDays(-90);
            _denNgay = DateTime.Now.Date;

            // The message payload is a violation ID as a string and is compared with each row's
            // ViPhamID.ToString(). When nothing matches, FirstOrDefault yields null and nothing is
            // removed.
            MessagingCenter.Subscribe<string>(this, "_itemBaoCao", (id) =>
            {
                DSDaGui.Remove(DSDaGui.Where(x => x.ViPhamID.ToString() == id).FirstOrDefault());

                // Removing the last row switches the view to its no-data state.
                if (DSDaGui?.Count == 0)
                    IsHaveData = false;
            });

            // The payload is ignored; the list is simply refetched with the current filters.
            MessagingCenter.Subscribe<string>(this, "DateChange", (date) =>
            {
                GetDsTraCuuViPham();
            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Returning from a pushed page keeps the existing list and filters instead of
            // refetching; removals come through the "_itemBaoCao" message instead.
            if (navigationType == NavigationType.Back)
            {
                return base.OnNavigationAsync(parameters, navigationType);
            }

            // On a first visit this fetch runs before `_loaiPAID` is set. Get_DM_LoaiPA fetches
            // the list again once it has chosen the first plan type.
            GetDsTraCuuViPham();
            // The plan-type and ward catalogues are requested on the UI thread while the list
            // loads.
            Device.BeginInvokeOnMainThread(() =>
            {
                Get_DM_LoaiPA();
                GetPhuong();
            });

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Violation-type chips for the active plan type. GetLoaiViPham replaces this collection
        /// whenever the plan type changes.
        /// </summary>
        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get => _dmLoaiViPham;
            set => SetProperty(ref _dmLoaiViPham, value);
        }

        private ListLoaiViPham _itemHanhVi;
        public ListLoaiViPham ItemHanhVi
        {
            get => _itemHanhVi;
            set => SetProperty(ref _itemHanhVi, value);
        }

        /// <summary>
        /// Applies the current ItemHanhVi as a toggle; nothing happens while no type is selected.
        /// </summary>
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
        /// Asks the API for the work group tied to the row's location, the fixed type "5", the
        /// violation ID, the user and the unit. When a group comes back it opens the work chat with
        /// a LichSuModel built from that group.
        /// </summary>
        public Command GoChatCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    Common _common = new Common();

                    try
                    {
                        // The busy check comes before ShowLoading, so an ignored tap never leaves
                        // the overlay showing.
                        if (IsBusy) return;
                        IsBusy = true;
                        _common.ShowLoading("Đang xử lý");

                        // A null ViPhamID throws here; the catch hides the overlay and clears
                        // IsBusy.
                        long _viPhamID = obj.ViPhamID.Value;

                        var _obj = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "5"
                           , _viPhamID
                           , App._appSetting.UserID, App._appSetting.DonViID);

                        if (_obj != null)
                        {
                            NavigationParameters item = new NavigationParameters();

                            LichSuModel _itemSelect = new LichSuModel();
                            _itemSelect.groupCode = _obj.groupCode;
                            _itemSelect.groupId = _obj.groupId;
                            // The display name is derived from the group code by App._common,
                            // while the overlay uses the local Common instance.
                            _itemSelect.FullName = App._common.GetNameGroupCongViec(_obj.groupCode);
                            _itemSelect.groupName = _obj.groupName;
                            _itemSelect.FlagIDGroup = _viPhamID;

                            item.Add("infoGroup", _itemSelect);

                            // The overlay is hidden before navigating, not after the chat page
                            // returns.
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), item);

                        }
                        else
                        {
                            _common.HideLoading();
                        }


                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                    }
                });
            }

        }

        /// <summary>
        /// Toggles the tapped type, restyles it, and then rebuilds `_loaivp` from every selected
        /// type, so several types can be active at once. For example, with types 1 and 3 selected,
        /// spdn becomes "1,3," and Trim(',') gives "1,3". With none selected, `_loaivp` becomes an
        /// empty string. The list is then reloaded.
        /// </summary>
        private void SelectItemHanhVi()
        {
            try
            {
                string spdn = string.Empty;
                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        item.IsSelected = !item.IsSelected;

                        if (item.IsSelected)
                        {
                            item.Color = "#FF5722";
                            item.ColorTextHanhVi = Color.White;
                            // CheckIcon in swap mode turns a plain icon into its white variant,
                            // for example Road.png into Road_White.png.
                            item.Icon = CheckIcon(item.Icon, true);
                        }
                        else
                        {
                            item.Color = "White";
                            item.ColorTextHanhVi = Color.Gray;
                            // Swap mode is also used here, so a deselected white icon returns to
                            // its plain name, for example Road_White.png back to Road.png.
                            item.Icon = CheckIcon(item.Icon, true);
                        }
                    }
                }

                foreach (var item in DmLoaiViPham)
                {
                    if (item.IsSelected)
                    {
                        spdn = spdn + item.LoaiViPhamID.ToString() + ",";
                    }
                }

                _loaivp = !string.IsNullOrEmpty(spdn) ? spdn.Trim(',') : string.Empty;

                GetDsTraCuuViPham();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Replaces DmLoaiViPham with a new collection, with icons chosen from each type's ID. A
        /// null result leaves the previous chips in place, and errors are only logged.
        /// </summary>
        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var _obj = await App._connectAPI.GetLoaiViPham(loai);
                if (_obj != null)
                {
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                    foreach (var item in _obj)
                    {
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

        /// <summary>
        /// Comma-separated IDs of the selected violation types, passed to the API unchanged. It is
        /// null after a plan-type change and empty when every type has been deselected.
        /// </summary>
        string _loaivp;
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get => _dm_LoaiPA;
            set => SetProperty(ref _dm_LoaiPA, value);
        }

        /// <summary>
        /// Marks only the plan type whose MaLoai matches as active and stores its ID. It clears the
        /// violation-type filter and then starts both the type reload and the list reload. Neither
        /// is awaited, so IsBusy is cleared as soon as they start and the list may load before the
        /// new chips arrive.
        /// </summary>
        public Command ChonLoaiPA
        {
            get
            {
                return new Command<DMLoaiPA>((loai) =>
                {
                    if (IsBusy) return;

                    IsBusy = true;

                    foreach (DMLoaiPA item in Dm_LoaiPA)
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
                    _loaivp = null;

                    GetLoaiViPham(loai.ID.ToString());
                    GetDsTraCuuViPham();

                    IsBusy = false;
                });
            }

        }

        private async void Get_DM_LoaiPA()
        {
            // The first returned plan type is marked active, its violation types are loaded and
            // the list is reloaded by it.
            var _obj = await App._connectAPI.GetDMLoaiPA("1,2,4");
            // A null or empty catalogue leaves Dm_LoaiPA unset and triggers no reload.
            if (_obj?.Count > 0)
            {
                _obj[0].IsActive = true;
                _obj[0].BackColor = Color.FromHex("#EF9C0D");
                _loaiPAID = _obj[0].ID.ToString();
                Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(_obj);

                GetLoaiViPham(_obj[0].ID.ToString());
                GetDsTraCuuViPham();
            }
        }

        /// <summary>
        /// ID of the active plan type as a string. It is null until Get_DM_LoaiPA or ChonLoaiPA
        /// sets it.
        /// </summary>
        string _loaiPAID;

        #region Danh mục phường
        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }

        private ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set
            {
                // Setting a ward loads that ward's streets and reloads the list. The street
                // selection is cleared.
                SetProperty(ref _phuongItem, value);
                // Clearing the ward stores null but keeps the current streets and list.
                if (value == null) return;
                // The street request is started without being awaited, so the streets may arrive
                // after the list reload below has begun.
                PhuongDaChon(value.PhuongID);
                // The DuongItem setter returns early on null, so clearing the street here causes
                // no extra reload; the list is fetched once, on the next line.
                DuongItem = null;

                GetDsTraCuuViPham();
            }
        }

        /// <summary>
        /// Selected street. A non-null value reloads the list; null is only stored.
        /// </summary>
        private ListDuong _duongItem;
        public ListDuong DuongItem
        {
            get => _duongItem;
            set
            {
                SetProperty(ref _duongItem, value);
                if (value == null) return;

                GetDsTraCuuViPham();
            }
        }

        private ObservableCollection<ListDuong> _dmDuongs;
        public ObservableCollection<ListDuong> DmDuongs
        {
            get => _dmDuongs;
            set => SetProperty(ref _dmDuongs, value);
        }
        /// <summary>
        /// A null result keeps the previous ward list, and errors are only logged.
        /// </summary>
        private async void GetPhuong()
        {
            try
            {
                var _obj = await App._connectAPI.GetPhuong();
                if (_obj != null)
                {
                    DmPhuongs = _obj;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Loads the streets for the given ward. A null result keeps the previous streets.
        /// </summary>
        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                var _obj = await App._connectAPI.GetDuong(phuongId.ToString());
                if (_obj != null)
                {
                    DmDuongs = _obj;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion

        /// <summary>
        /// Bound list of rows. Every load replaces the whole collection, so pages loaded earlier
        /// and the scroll position are dropped.
        /// </summary>
        private InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;
        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }

        /// <summary>
        /// Builds a new collection whose OnLoadMore closure shares the local `_pageIndex`, then
        /// fetches page 1 directly. The ward and street IDs are captured once per load. The plan
        /// type, violation types and dates are fields, so later pages read whatever values they
        /// hold at that moment.
        /// </summary>
        private async void GetDsTraCuuViPham()
        {
            try
            {

                IsLoadingInit = true;
                IsHaveData = true;

                // Page numbering restarts at 1 on every load because the counter is local to this
                // call.
                int _pageIndex = 1;

                string maphuong = PhuongItem?.PhuongID.ToString();
                string maduong = DuongItem?.DuongID.ToString();
                var dsDaGui = DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;

                        // Advances the shared counter before the request, so the first load-more
                        // asks for page 2.
                        _pageIndex = ++_pageIndex;
                        var items = await App._connectAPI.DanhSachSauXuLy(_loaiPAID, TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay.Value.ToString("yyyy-MM-dd"), _loaivp, maphuong, maduong, _pageIndex.ToString());

                        if (items != null)
                        {
                            foreach (ListTraCuuViPham _itemVP in items)
                            {
                                // Same post-processing as page 1: relative file paths get the
                                // Url_Web prefix, and CheckSoBB and CheckSoQD are set when a
                                // record or decision number is present.
                                if (_itemVP.URL1 != null)
                                {
                                    _itemVP.URL1 = App._connectAPI.Url_Web + _itemVP.URL1;
                                }
                                if (_itemVP.URL2 != null)
                                {
                                    _itemVP.URL2 = App._connectAPI.Url_Web + _itemVP.URL2;
                                }
                                if (_itemVP.URL3 != null)
                                {
                                    _itemVP.URL3 = App._connectAPI.Url_Web + _itemVP.URL3;
                                }

                                if (_itemVP.SoBB != null)
                                {
                                    _itemVP.CheckSoBB = true;
                                }

                                if (_itemVP.SoQD != null)
                                {
                                    _itemVP.CheckSoQD = true;
                                }
                            }
                        }
                        // A page of 10 or more rows allows another request; a shorter page or a
                        // null result stops paging. For example, 10 rows gives true and 7 rows
                        // gives false.
                        IsPhanTrang = items?.Count >= 10 ? true : false;
                        IsLoading = false;

                        return items;
                    },
                    OnCanLoadMore = () => IsPhanTrang
                };

                var _obj = await App._connectAPI.DanhSachSauXuLy(_loaiPAID, TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay.Value.ToString("yyyy-MM-dd"), _loaivp, maphuong, maduong, _pageIndex.ToString());

                if (_obj != null)
                {
                    foreach (ListTraCuuViPham _itemVP in _obj)
                    {
                        if (_itemVP.URL1 != null)
                        {
                            _itemVP.URL1 = App._connectAPI.Url_Web + _itemVP.URL1;
                        }
                        if (_itemVP.URL2 != null)
                        {
                            _itemVP.URL2 = App._connectAPI.Url_Web + _itemVP.URL2;
                        }
                        if (_itemVP.URL3 != null)
                        {
                            _itemVP.URL3 = App._connectAPI.Url_Web + _itemVP.URL3;
                        }

                        if (_itemVP.SoBB != null)
                        {
                            _itemVP.CheckSoBB = true;
                        }

                        if (_itemVP.SoQD != null)
                        {
                            _itemVP.CheckSoQD = true;
                        }
                    }

                    // Page 1 is added to the collection that was already assigned to DSDaGui, so
                    // the bound view shows it immediately.
                    dsDaGui.AddRange(_obj);
                }

                IsPhanTrang = _obj?.Count >= 10 ? true : false;
                // A null or empty first page switches the view to its no-data state.
                IsHaveData = _obj?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // On failure only the initial-loading flag is cleared; IsHaveData keeps the true
                // value set at the start.
                IsLoadingInit = false;
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Removes both constructor subscriptions and also the two-string "TepTin" subscription.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            MessagingCenter.Unsubscribe<String>(this, "_itemBaoCao");
            MessagingCenter.Unsubscribe<String>(this, "DateChange");
            MessagingCenter.Unsubscribe<String, String>(this, "TepTin");
        }

        /// <summary>
        /// Chooses an icon file name in one of two modes. With isCheck set, param is an icon name
        /// and is swapped with its plain or white variant; an unknown name gives "Trash_White.png".
        /// Otherwise param is a type ID string: "1" gives Trash.png, "2" gives Road.png, "3" gives
        /// Build.png, and anything else gives Trash.png.
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string _url = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            _url = "Road_White.png";
                            break;
                        case "Trash.png":
                            _url = "Trash_White.png";
                            break;
                        case "Build.png":
                            _url = "Build_White.png";
                            break;
                        case "Road_White.png":
                            _url = "Road.png";
                            break;
                        case "Trash_White.png":
                            _url = "Trash.png";
                            break;
                        case "Build_White.png":
                            _url = "Build.png";
                            break;
                        default:
                            _url = "Trash_White.png";
                            break;
                    }

                    return _url;
                }

                switch (param)
                {
                    case "1":
                        _url = "Trash.png";
                        break;
                    case "2":
                        _url = "Road.png";
                        break;
                    case "3":
                        _url = "Build.png";
                        break;
                    default:
                        _url = "Trash.png";
                        break;
                }

                return _url;
            }
            catch (Exception ex)
            {
                // Any exception makes the method return null instead of an icon name.
                return null;
            }
        }
    }
}
