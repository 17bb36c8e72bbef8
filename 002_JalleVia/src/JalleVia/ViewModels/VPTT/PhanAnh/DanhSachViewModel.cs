/*
 * Backs a filterable, infinitely scrolling list of submitted reports. The filters (report type,
 * violation kinds, ward, street, date range and handling status) are kept in this view model, and
 * each change calls GetDsTraCuuViPham, which rebuilds the list from page 1 and lets the scroll
 * collection fetch later pages. Forward navigation loads the report-type catalog, the wards and
 * the first page. Choosing a type loads its violation kinds, and choosing a ward loads its
 * streets. Other commands open attachments in a media modal, open a report's detail, or find a
 * work chat group and open it, and a "DateChange" message also reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Windows.Input;
using NugetNavigation;
using JalleVia.ViewModels.Modal;
using JalleVia.Models.VPTT;
using JalleVia.InfiniteScrolling;
using JalleVia.Commons;
using JalleVia.ViewModels.Chats;
using JalleVia.Models.Chats.Lichsu;

namespace JalleVia.ViewModels.VPTT.PhanAnh
{
    public class DanhSachViewModel : ViewModelBase
    {
        #region Biens cuc bo
        Common _common;
        private DateTime? _tuNgay;
        private DateTime? _denNgay;
        /// <summary>
        /// Comma-joined IDs of the selected violation kinds, or null when none is selected, so that
        /// no kind filter is sent.
        /// </summary>
        string loaivp;
        /// <summary>
        /// Handling-status filter sent with every page request; an empty value means no status is
        /// picked.
        /// </summary>
        private string _loaiXuLy;
        public DateTime? TuNgay { get => _tuNgay; set => SetProperty(ref _tuNgay, value); }
        public DateTime? DenNgay { get => _denNgay; set => SetProperty(ref _denNgay, value); }
        public string LoaiXuLy { get => _loaiXuLy; set => SetProperty(ref _loaiXuLy, value); }
        #endregion

        #region Command
        /// <summary>
        /// Tapping the current status clears it, and tapping another one replaces it: with LoaiXuLy
        /// "2", tapping "2" gives an empty filter and tapping "3" gives "3". IsBusy drops again at
        /// once because the reload runs without being awaited.
        /// </summary>
        public Command TinhTrangCommnand => new Command<string>((hxl) =>
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            this.LoaiXuLy = this.LoaiXuLy != hxl ? hxl : string.Empty;
            GetDsTraCuuViPham();
            this.IsBusy = false;
        });
        public ICommand XemTapTin => new Command<string>(async (tep) =>
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            var navigationParams = new NavigationParameters();

            List<string> ss = new List<string>();
            if (!string.IsNullOrEmpty(tep))
            {
                string[] urls = tep.Split('@');
                foreach (string u in urls)
                {
                    if (!string.IsNullOrEmpty(u))
                    {
                        ss.Add(App._connectAPI.Url_Web + u);
                    }
                }
            }

            navigationParams.Add("ImgURL", ss);
            navigationParams.Add("Loai", "Link");
            navigationParams.Add("Pos", 0);
            await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), navigationParams);

            this.IsBusy = false;
        });
        /// <summary>
        /// A null selection is ignored; setting PhuongItem is what loads that ward's streets and
        /// reloads the list.
        /// </summary>
        public Command SelectPhuong => new Command<ListPhuong>((item) =>
        {
            if (item == null) return;

            PhuongItem = item;
        });
        /// <summary>
        /// The detail page gets the report ID and its status ID.
        /// </summary>
        public Command ItemTappedCommand => new Command<ListTraCuuViPham>(async (itemvp) =>
        {
            var navigationParams = new NavigationParameters();

            navigationParams.Add("ViPhamID", itemvp.ViPhamID);
            navigationParams.Add("TinhTrangID", itemvp.TinhTrangID);

            await NavigationService.NavigateToAsync(typeof(ChiTietPhanAnhViewModel), navigationParams);
        });
        /// <summary>
        /// The report ID is both the group flag sent to CheckGroupCongViec and the FlagIDGroup of
        /// the chat item. The loading overlay is hidden before navigation. When no group comes
        /// back, only the overlay is hidden and the page stays put.
        /// </summary>
        public Command GoChat => new Command<ListTraCuuViPham>(async (obj) =>
        {
            try
            {
                if (this.IsBusy) return;
                this.IsBusy = true;
                _common.ShowLoading("Đang xử lý");
                var flaggroupid = obj.ViPhamID.Value;
                var desResult = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "5", flaggroupid, App._appSetting.UserID, App._appSetting.DonViID);
                if (desResult != null)
                {
                    var navigationParams = new NavigationParameters();

                    var item = new LichSuModel
                    {
                        groupCode = desResult.groupCode,
                        groupId = desResult.groupId,
                        FullName = App._common.GetNameGroupCongViec(desResult.groupCode),
                        groupName = desResult.groupName,
                        FlagIDGroup = flaggroupid
                    };

                    navigationParams.Add("infoGroup", item);
                    _common.HideLoading();
                    await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), navigationParams);
                }
                else
                {
                    _common.HideLoading();
                }
                this.IsBusy = false;
            }
            catch (Exception ex)
            {
                _common.HideLoading();
                this.IsBusy = false;
            }
        });
        /// <summary>
        /// "TN" resets the start date to 90 days before today; any other value resets the end date
        /// to today. The list is not reloaded here.
        /// </summary>
        public Command XoaNgay => new Command<string>((loai) =>
        {
            if (loai == "TN")
            {
                TuNgay = DateTime.Now.Date.AddDays(-90);
                return;
            }
            else
            {
                DenNgay = DateTime.Now.Date;
                return;
            }
        });
        #endregion
        #region Contructor
        /// <summary>
        /// Backing fields are set directly so the default 90-day window exists before any load
        /// runs. The "DateChange" message reloads the list whatever its payload is.
        /// </summary>
        public DanhSachViewModel(INavigationService navigationService) : base(navigationService) {
            _tuNgay = DateTime.Now.Date.AddDays(-90);
            _denNgay = DateTime.Now.Date;
            _common = new Common();
            MessagingCenter.Subscribe<string>(this, "DateChange", date => {
                GetDsTraCuuViPham();
            });
        }
        #endregion

        /// <summary>
        /// Going back to this page skips every load, so the filters and the loaded list stay as
        /// they were. Forward navigation starts three loads that are not awaited; Get_DM_LoaiPA
        /// reloads the list again once it has picked the first type.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Backward)
            {
                return base.OnNavigationAsync(parameters, navigationType);
            }
            GetDsTraCuuViPham();
            Get_DM_LoaiPA();
            GetPhuong();
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Loai ViPham        
        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham { get => _dmLoaiViPham; set => SetProperty(ref _dmLoaiViPham, value); }


        /// <summary>
        /// Set by the view when a violation kind is tapped; ItemSelected then toggles that kind.
        /// </summary>
        private ListLoaiViPham _itemHanhVi;
        public ListLoaiViPham ItemHanhVi
        {
            get => _itemHanhVi;
            set
            {
                SetProperty(ref _itemHanhVi, value);
            }
        }
        public Command ItemSelected => new Command(() =>
        {
            if (ItemHanhVi != null)
            {
                SelectItemHanhVi();
            }
        });
        /// <summary>
        /// Flips IsSelected on the kind with the tapped ID and restyles it, then joins the IDs of
        /// every selected kind. With kinds 1 and 3 selected, lvp becomes "1,3," and loaivp becomes
        /// "1,3". Any exception is swallowed and the list is not reloaded.
        /// </summary>
        private void SelectItemHanhVi()
        {
            try
            {
                string lvp = string.Empty;
                foreach (var l in DmLoaiViPham)
                {
                    if (l.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        l.IsSelected = !l.IsSelected;
                        if (l.IsSelected)
                        {
                            l.Color = "#FF5722";
                            l.ColorTextHanhVi = Color.White;
                            l.Icon = CheckIcon(l.Icon, true);
                        }
                        else
                        {
                            l.Color = "White";
                            l.ColorTextHanhVi = Color.Gray;
                            // Both branches call CheckIcon in swap mode, so each toggle flips the
                            // icon between its plain and white variants.
                            l.Icon = CheckIcon(l.Icon, true);
                        }
                    }
                }
                foreach (var l in DmLoaiViPham)
                {
                    if (l.IsSelected)
                    {
                        lvp += l.LoaiViPhamID + ",";
                    }
                }
                if (!string.IsNullOrEmpty(lvp))
                {
                    loaivp = lvp.Trim(',');
                }
                else { loaivp = null; }
                GetDsTraCuuViPham();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Rebuilds the kind list for the given report type only when the service returns at least
        /// one kind; otherwise the previous list stays bound. Each icon is picked from the kind's
        /// ID.
        /// </summary>
        private async void GetLoaiViPham(string loai)
        {
            try
            {
                # region                
                var result = await App._connectAPI.GetLoaiViPham(loai, null);
                if (result?.Count > 0)
                {
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                    foreach (var l in result)
                    {
                        l.Icon = CheckIcon(l.LoaiViPhamID.ToString(), false);
                        DmLoaiViPham.Add(l);
                    }
                }
                #endregion
            }
            catch (Exception ex) { Console.WriteLine(ex); }
        }
        #endregion

        #region Loai PA
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA { get => _dm_LoaiPA; set => SetProperty(ref _dm_LoaiPA, value); }

        private string _loaiPAID;
        /// <summary>
        /// Highlights the entry whose MaLoai matches and un-highlights the rest. The kind filter is
        /// cleared because kinds belong to the type. The type's kinds are then reloaded and the
        /// list is refetched with the new type ID.
        /// </summary>
        public Command ChonLoaiPA => new Command<DMLoaiPA>((loai) =>
        {
            if (this.IsBusy) return;
            this.IsBusy = true;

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
            loaivp = null;
            GetLoaiViPham(loai.ID.ToString()); //- Lấy loại vi pham
            GetDsTraCuuViPham();

            this.IsBusy = false;
        });
        /// <summary>
        /// Any failure breaks into the debugger and leaves the catalog, the selected type and the
        /// list unchanged.
        /// </summary>
        private async void Get_DM_LoaiPA()
        {
            try
            {
                // Requests the report-type catalog with the fixed type list "1,2,4". The first
                // entry is highlighted, its kinds are loaded and the list is reloaded by it.
                var result = await App._connectAPI.GetDMLoaiPA("1,2,4");

                if (result?.Count > 0)
                {
                    result[0].IsActive = true;
                    result[0].BackColor = Color.FromHex("#EF9C0D");
                    _loaiPAID = result[0].ID.ToString();
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(result);
                    GetLoaiViPham(result[0].ID.ToString()); //- Lấy loại vi pham
                    GetDsTraCuuViPham();
                }
            }
            catch (Exception) { System.Diagnostics.Debugger.Break(); }
        }
        #endregion

        #region Phuong
        ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs { get => _dmPhuongs; set => SetProperty(ref _dmPhuongs, value); }

        ListPhuong _phuongItem;
        /// <summary>
        /// Each non-null ward triggers a street load for its ID. The list reload happens only after
        /// the streets arrive.
        /// </summary>
        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value == null) return;
                PhuongDaChon(value.PhuongID);
            }
        }
        /// <summary>
        /// A null result keeps the previous ward list; exceptions are only written to the console.
        /// </summary>
        private async void GetPhuong()
        {
            try
            {
                ObservableCollection<ListPhuong> result = await App._connectAPI.GetPhuong();

                if (result != null)
                {
                    DmPhuongs = result;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region Duong
        private ListDuong _duongItem;
        /// <summary>
        /// Any non-null street reloads the list at once with that street as a filter.
        /// </summary>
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
        public ObservableCollection<ListDuong> DmDuongs { get => _dmDuongs; set => SetProperty(ref _dmDuongs, value); }
        /// <summary>
        /// A null ward ID becomes an empty string through Nullable.ToString. When the service
        /// returns null, neither the street list nor the report list is refreshed.
        /// </summary>
        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                ObservableCollection<ListDuong> result = await App._connectAPI.GetDuong(phuongId.ToString());
                if (result != null)
                {
                    DmDuongs = result;
                    GetDsTraCuuViPham();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion        

        #region Ds Vi Pham
        /// <summary>
        /// Replaced by a new collection on every reload, so a filter change never mixes pages from
        /// the old query.
        /// </summary>
        InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;
        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui { get => _dsDaGui; set => SetProperty(ref _dsDaGui, value); }
        /// <summary>
        /// Loads page 1 itself and sets OnLoadMore to fetch pages 2, 3 and on as the user scrolls.
        /// The ward and street IDs are captured here. The type, dates, status and kind filters are
        /// read again on each later page.
        /// </summary>
        private async void GetDsTraCuuViPham()
        {
            try
            {
                this.IsLoadingInit = true;
                this.IsHaveData = true;
                int _pageIndex = 1;
                var maphuong = PhuongItem?.PhuongID.ToString();
                var maduong = DuongItem?.DuongID.ToString();

                // _pageIndex is a local captured by the closure, so each collection keeps its own
                // page counter, starting again at 1.
                var dsDaGui = this.DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        this.IsLoading = true;
                        _pageIndex++;
                        // Dates go out as yyyy-MM-dd. A null date is sent as null, which means
                        // that end of the range is open.
                        var items = await App._connectAPI.DanhSachPhanAnh(_loaiPAID, TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd"), maphuong, maduong, null, LoaiXuLy, loaivp, _pageIndex.ToString());
                        if (items?.Count > 0)
                        {
                            foreach (var l in items)
                            {
                                // Attachment paths come back relative, so the web base URL is put
                                // in front. A present record number or decision number sets the
                                // flag the view uses to show it.
                                if (l.URL1 != null) l.URL1 = App._connectAPI.Url_Web + l.URL1;
                                if (l.URL2 != null) l.URL2 = App._connectAPI.Url_Web + l.URL2;
                                if (l.URL3 != null) l.URL3 = App._connectAPI.Url_Web + l.URL3;
                                if (l.SoBB != null) l.CheckSoBB = true;
                                if (l.SoQD != null) l.CheckSoQD = true;
                            }
                        }
                        // A page of 10 or more items is taken as a sign that more may follow: a
                        // page of 10 keeps scrolling on, a page of 7 stops it.
                        this.IsPhanTrang = items?.Count >= 10;
                        this.IsLoading = false;
                        return items;

                    },
                    OnCanLoadMore = () =>
                    {
                        // Loading stops for good once a page comes back short or null.
                        return this.IsPhanTrang;
                    }
                };
                var result = await App._connectAPI.DanhSachPhanAnh(_loaiPAID, TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd"), maphuong, maduong, null, LoaiXuLy, loaivp, _pageIndex.ToString());
                if (result.Count > 0)
                {
                    foreach (var l in result)
                    {
                        if (l.URL1 != null) l.URL1 = App._connectAPI.Url_Web + l.URL1;
                        if (l.URL2 != null) l.URL2 = App._connectAPI.Url_Web + l.URL2;
                        if (l.URL3 != null) l.URL3 = App._connectAPI.Url_Web + l.URL3;
                        if (l.SoBB != null) l.CheckSoBB = true;
                        if (l.SoQD != null) l.CheckSoQD = true;
                    }
                    dsDaGui.AddRange(result);
                }
                // The same page-size rule as for later pages decides whether scrolling can
                // continue after page 1. IsHaveData is true only when page 1 held at least one
                // item.
                this.IsPhanTrang = result?.Count >= 10;
                this.IsHaveData = result?.Count > 0;
                this.IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // On any failure, paging stops and the empty state is shown.
                this.IsPhanTrang = false;
                this.IsHaveData = false;
                this.IsLoadingInit = false;
                Console.WriteLine(ex);
            }
        }
        #endregion

        /// <summary>
        /// Removes the message subscriptions, so a destroyed instance no longer reloads on
        /// "DateChange".
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string>(this, "DateChange");
            MessagingCenter.Unsubscribe<string>(this, "TepTin");
        }
        /// <summary>
        /// Has two modes. In swap mode it turns a plain icon into its white variant and back, so
        /// "Road.png" becomes "Road_White.png" and then "Road.png" again; any unknown name maps to
        /// "Trash_White.png". Otherwise it maps a kind ID to its plain icon, and IDs it does not
        /// know get "Trash.png".
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string _icon = string.Empty;
            try
            {
                if (isCheck == true)
                {
                    switch (param)
                    {
                        case "Road.png":
                            _icon = "Road_White.png";
                            break;
                        case "Trash.png":
                            _icon = "Trash_White.png";
                            break;
                        case "Build.png":
                            _icon = "Build_White.png";
                            break;
                        case "Road_White.png":
                            _icon = "Road.png";
                            break;
                        case "Trash_White.png":
                            _icon = "Trash.png";
                            break;
                        case "Build_White.png":
                            _icon = "Build.png";
                            break;
                        default:
                            _icon = "Trash_White.png";
                            break;
                    }
                    return _icon;
                }
                switch (param)
                {
                    case "1":           // Ve sinh
                        _icon = "Trash.png";
                        break;
                    case "2":           // Giao thong
                        _icon = "Road.png";
                        break;
                    case "3":           // Xây dựng
                        _icon = "Build.png";
                        break;
                    default:
                        _icon = "Trash.png";
                        break;
                }
                return _icon;
            }
            catch (Exception ex) { return null; }
        }
    }
}
