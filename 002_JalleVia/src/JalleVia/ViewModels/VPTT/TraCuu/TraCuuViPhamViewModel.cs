/*
 * Drives a search screen over ListTraCuuViPham records, filtered by a date range, one DMLoaiPA
 * category, a multi-select set of ListLoaiViPham types, a LoaiXuLy value and a phuong/duong pair,
 * all sent to App._connectAPI.DanhSachTraCuu. Forward navigation loads the category list, whose
 * first entry becomes the default filter and starts the first search, and the phuong list. Each
 * filter change calls GetDsTraCuuViPham, which replaces the shown list with page 1 and attaches an
 * infinite-scroll loader for later pages. Tapped results open their detail page, a chat group or
 * an image viewer. The "DateChange" subscription made in the constructor is removed in Destroy.
 */
using JalleVia.Commons;
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Chats;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.TraCuu
{
    public class TraCuuViPhamViewModel : ViewModelBase
    {
        public TraCuuViPhamViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            // The default range runs from midnight 90 days ago to midnight today, so the first
            // query always has both dates set.
            var fromDate = DateTime.Now;
            _tuNgay = fromDate.Date.AddDays(-90);
            _denNgay = DateTime.Now.Date;
            _common = common;
            // The message payload is ignored; any "DateChange" message reruns the search with the
            // current TuNgay and DenNgay. Setting those properties alone does not reload, so date
            // pickers depend on this message. The subscription is tied to this instance and
            // removed in Destroy.
            MessagingCenter.Subscribe<string>(this, "DateChange", date => 
            {
                GetDsTraCuuViPham();
            });
        }

        /// <summary>
        /// Used for the loading overlay shown while commands navigate.
        /// </summary>
        ICommon _common;

        #region Search muc Chuc Nang
        DateTime? _tuNgay;

        public DateTime? TuNgay
        {
            get => _tuNgay;
            set => SetProperty(ref _tuNgay, value);
        }

        DateTime? _denNgay;
        public DateTime? DenNgay
        {
            get { return _denNgay; }
            set { SetProperty(ref _denNgay, value); }
        }

        /// <summary>
        /// Backing field for DSDaGui; each search assigns a fresh collection rather than clearing
        /// this one.
        /// </summary>
        InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;
        /// <summary>
        /// Each read of this property builds a new Command, so the binding holds whichever instance
        /// it read last.
        /// </summary>
        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (itemvp) =>
                {
                    _common.ShowLoading("Đang xử lý");

                    // A MaLoaiViPham of "KHAC" is passed on as IsHanhViKhac = true; every other
                    // code passes false.
                    var isHanhViKhac = false;
                    if (itemvp.MaLoaiViPham == "KHAC")
                    {
                        isHanhViKhac = true;
                    }
                    var navigationParams = new NavigationParameters();
                    navigationParams.Add("ViPhamID", itemvp.ViPhamID);
                    navigationParams.Add("IsHanhViKhac", isHanhViKhac);
                    navigationParams.Add("fromPage", "");

                    // The loading overlay stays up until the navigation task completes, then is
                    // hidden.
                    await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), navigationParams);

                    _common.HideLoading();
                });
            }
        }

        /// <summary>
        /// A null selection is ignored so clearing the picker keeps the current phuong; setting
        /// PhuongItem loads that phuong's duong list and reruns the search.
        /// </summary>
        public Command SelectPhuong
        {
            get
            {
                return new Command<ListPhuong>((item) =>
                {
                    if (item == null)
                    {
                        return;
                    }
                    PhuongItem = item;
                });
            }
        }

        /// <summary>
        /// Vao phong trao doi cong viec
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    try
                    {

                        // IsBusy blocks a second tap while the group lookup and navigation are
                        // still running.
                        if (IsBusy) return;

                        IsBusy = true;

                        _common.ShowLoading("Đang xử lý");

                        // ViPhamID is nullable; its value is both the lookup key for the chat
                        // group and the FlagIDGroup handed to the chat page.
                        long _cuocHopID = obj.ViPhamID.Value;

                        // The group is looked up by the record's ViTri, the constant "5", the
                        // record id, and the current user and unit from App._appSetting.
                        var chkGroup = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "5", _cuocHopID, App._appSetting.UserID, App._appSetting.DonViID);

                        // The type check also fails for a null result, so no group means the
                        // overlay is hidden and nothing opens.
                        if (chkGroup is ShareXayDung.Models.resultDanhSachNhom)
                        {
                            var navigationParams = new NavigationParameters();

                            var infoGroup = new LichSuModel();
                            infoGroup.groupCode = chkGroup.groupCode;
                            infoGroup.groupId = chkGroup.groupId;
                            infoGroup.FullName = App._common.GetNameGroupCongViec(chkGroup.groupCode);
                            infoGroup.groupName = chkGroup.groupName;
                            infoGroup.FlagIDGroup = _cuocHopID;

                            navigationParams.Add("infoGroup", infoGroup);
                            // Unlike ItemTappedCommand, the overlay is hidden before navigating,
                            // so the chat page is not covered while it loads.
                            _common.HideLoading();

                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), navigationParams);
                        }
                        else
                        {
                            _common.HideLoading();
                        }

                        IsBusy = false;

                    }
                    catch (Exception)
                    {
                        // Any failure in lookup or navigation still releases the overlay and
                        // IsBusy so the command can be used again.
                        _common.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }


        public Command XoaNgay
        {
            get
            {
                // The parameter picks which date to reset: "TN" resets TuNgay to 90 days back, any
                // other value resets DenNgay to today. Neither branch reruns the search.
                return new Command<string>((loai) =>
                {
                    if (loai == "TN")
                    {
                        var fromDate = DateTime.Now;
                        TuNgay = fromDate.Date.AddDays(-90);
                    }
                    else
                    {
                        var toDate = DateTime.Now;
                        DenNgay = toDate.Date;
                    }
                });
            }
        }

        /// <summary>
        /// Xem hinh anh trong thong bao
        /// </summary>
        public ICommand XemTapTin
        {
            get => new Command<string>(async (tep) =>
            {
                // IsBusy prevents opening the viewer twice while a navigation is in progress.
                if (IsBusy) return;
                IsBusy = true;

                var navigationParams = new NavigationParameters();

                var images = new List<string>();

                // The argument holds relative paths separated by '@'; empty pieces are skipped and
                // each remaining one is prefixed with Url_Web. For example "a.jpg@@b.jpg" gives
                // two URLs. A null or empty argument still opens the viewer, with an empty list.
                if (!string.IsNullOrEmpty(tep))
                {
                    foreach (var item in tep.Split('@'))
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            images.Add(App._connectAPI.Url_Web + item);
                        }
                    }
                }

                navigationParams.Add("ImgURL", images);
                navigationParams.Add("Loai", "Link");
                // The viewer starts at the first image.
                navigationParams.Add("Pos", 0);

                await NavigationService.NavigateToAsync(typeof(ViewModels.Modal.Modal_ViewMediaViewModel), navigationParams);

                IsBusy = false;
            });
        }

        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }

        /// <summary>
        /// Backing field for LoaiXuLy; an empty value is sent when no state is chosen.
        /// </summary>
        string _loaiXuLy;


        /// <summary>
        /// Each call builds a new collection and publishes it at once, so the view empties while
        /// page 1 loads. Calls that overlap, such as the two made by ChonLoaiPA and PhuongDaChon,
        /// each keep filling their own local collection, and whichever was assigned to DSDaGui last
        /// is the one shown.
        /// </summary>
        async void GetDsTraCuuViPham()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;

                // The page counter is captured by the OnLoadMore closure and post-incremented, so
                // the first request below asks for page 1 and later scroll loads ask for 2, 3 and
                // so on.
                var _pageIndex = 1;

                // Null when no phuong or duong is chosen, so those filters are left out of the
                // query.
                string maphuong = PhuongItem?.PhuongID.ToString();
                string maduong = DuongItem?.DuongID.ToString();

                var dsDaGui = DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Filters are read again at load time, so a later change to dates,
                        // LoaiXuLy, _loaiPAID or _loaivp is picked up by pages fetched after it.
                        var result = await App._connectAPI.DanhSachTraCuu(TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay.Value.ToString("yyyy-MM-dd"), _loaiPAID, _loaivp, LoaiXuLy, maphuong, maduong, (_pageIndex++).ToString());
                        if (result != null)
                        {
                            foreach (var item in result)
                            {
                                // Relative image paths are turned into full URLs in place, and
                                // CheckSoBB/CheckSoQD flag records that carry those numbers, so
                                // the view can bind to them directly.
                                if (item.URL1 != null)
                                {
                                    item.URL1 = $"{App._connectAPI.Url_Web}{item.URL1}";
                                }
                                if (item.URL2 != null)
                                {
                                    item.URL2 = $"{App._connectAPI.Url_Web}{item.URL2}";
                                }
                                if (item.URL3 != null)
                                {
                                    item.URL3 = $"{App._connectAPI.Url_Web}{item.URL3}";
                                }
                                if(item.SoBB != null)
                                {
                                    item.CheckSoBB = true;
                                }
                                if (item.SoQD != null)
                                {
                                    item.CheckSoQD = true;
                                }
                            }
                        }

                        // A full page of 10 or more items is taken to mean more may follow. For
                        // example, pages of 10 then 4 items allow one more load and then stop. A
                        // null result stops paging.
                        IsPhanTrang = result?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return result;
                    },
                    OnCanLoadMore = () =>
                    {
                        // The infinite-scroll collection asks this before each load, so paging
                        // ends once a page comes back short.
                        return IsPhanTrang;
                    }
                };

                // Page 1 is fetched here directly, not through OnLoadMore, so the first page
                // appears without a scroll event; the items get the same URL and flag handling as
                // later pages.
                var defaultLoad = await App._connectAPI.DanhSachTraCuu(TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay.Value.ToString("yyyy-MM-dd"), _loaiPAID, _loaivp, LoaiXuLy, maphuong, maduong, (_pageIndex++).ToString());
                if (defaultLoad != null)
                {
                    foreach (var item in defaultLoad)
                    {
                        if (item.URL1 != null)
                        {
                            item.URL1 = $"{App._connectAPI.Url_Web}{item.URL1}";
                        }
                        if (item.URL2 != null)
                        {
                            item.URL2 = $"{App._connectAPI.Url_Web}{item.URL2}";
                        }
                        if (item.URL3 != null)
                        {
                            item.URL3 = $"{App._connectAPI.Url_Web}{item.URL3}";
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

                    // The items are added to the local collection built by this call, not to
                    // whatever DSDaGui holds now.
                    dsDaGui.AddRange(defaultLoad);
                }

                IsPhanTrang = defaultLoad?.Count >= 10 ? true : false;
                // IsHaveData was set true at the start so the empty state does not flash during
                // loading; it turns false only when page 1 is null or empty.
                IsHaveData = defaultLoad?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // On any failure, paging and the loading and data flags are all cleared so the
                // view shows its empty state rather than a spinner.
                IsPhanTrang = false;
                IsHaveData = false;
                IsLoadingInit = false;
                Console.WriteLine(ex);
            }

        }

        public string LoaiXuLy
        {
            get => _loaiXuLy;
            set => SetProperty(ref _loaiXuLy, value);
        }

        public Command TinhTrangCommnand
        {
            // Choosing the value already selected clears it to empty, otherwise it becomes the new
            // value. For example "A" then "A" gives an empty value, and "A" then "B" gives "B".
            get => new Command<string>((hxl) =>
            {
                if (IsBusy) return;
                IsBusy = true;

                LoaiXuLy = LoaiXuLy != hxl ? hxl : string.Empty;
                // The search runs without being awaited, so IsBusy is cleared as soon as the call
                // reaches its first await; it does not cover the network request.
                GetDsTraCuuViPham();

                IsBusy = false;
            });
        }

        //Tim theo loai hanh vi
        ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get => _dmLoaiViPham;
            set => SetProperty(ref _dmLoaiViPham, value);
        }

        ListLoaiViPham _itemHanhVi;

        public ListLoaiViPham ItemHanhVi
        {
            get => _itemHanhVi;
            set => SetProperty(ref _itemHanhVi, value);

        }
        public Command ItemSelected => new Command(() =>
        {
            // Runs only when the list has a selected item; the same item can be tapped again to
            // deselect it.
            if (ItemHanhVi != null)
            {
                SelectItemHanhVi();
            }
        });

        void SelectItemHanhVi()
        {
            try
            {
                var _hanhVi = string.Empty;
                // Toggles only the entries whose id matches the tapped item, swapping their
                // colours and switching the icon between its plain and _White variant.
                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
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
                            // Both branches pass isCheck true because CheckIcon swaps the variant
                            // in each direction, so two taps return the original icon.
                            item.Icon = CheckIcon(item.Icon, true);
                        }
                    }
                }
                // Collects the ids of all selected types in list order. For example, ids 1 and 3
                // give "1,3," and Trim gives "1,3". With none selected the filter is empty.
                foreach (var item in DmLoaiViPham)
                {
                    if (item.IsSelected)
                    {
                        _hanhVi = _hanhVi + item.LoaiViPhamID.ToString() + ",";
                    }
                }

                _loaivp = !string.IsNullOrEmpty(_hanhVi) ? _hanhVi.Trim(',') : string.Empty;
                GetDsTraCuuViPham();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces DmLoaiViPham with a new collection for the given category, so earlier
        /// selections are lost. If the call returns null the previous list stays.
        /// </summary>
        async void GetLoaiViPham(string loai)
        {
            try
            {
                var lvp = await App._connectAPI.GetLoaiViPham(loai, null);
                if (lvp != null)
                {
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                    foreach (var item in lvp)
                    {
                        // Icons come from the type id: "1", "2" and "3" map to fixed icons and
                        // every other id falls back to the default.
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

        //Loai danh muc vi pham
        ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get => _dm_LoaiPA;
            set => SetProperty(ref _dm_LoaiPA, value);
        }

        /// <summary>
        /// Comma-separated ids of the selected types, sent with every query; ChonLoaiPA resets it
        /// to null when the category changes.
        /// </summary>
        string _loaivp;
        /// <summary>
        /// Id of the active category, sent with every query; set by Get_DM_LoaiPA to the first
        /// entry and changed by ChonLoaiPA.
        /// </summary>
        string _loaiPAID;


        public Command ChonLoaiPA
        {
            get => new Command<DMLoaiPA>((loai) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // Exactly one entry, the one whose MaLoai matches the chosen item, is marked
                // active with the highlight colour; all others are reset.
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

                // The type selection belongs to the old category, so it is cleared before loading
                // the new type list and rerunning the search. Both calls run without being
                // awaited.
                _loaivp = null;
                GetLoaiViPham(loai.ID.ToString());
                GetDsTraCuuViPham();
                IsBusy = false;
            });
        }

        async void Get_DM_LoaiPA()
        {
            try
            {
                // The first category returned becomes active and supplies the default _loaiPAID
                // and type list.
                var dmLoaiPA = await App._connectAPI.GetDMLoaiPA("1,2,4");
                if (dmLoaiPA?.Count > 0)
                {
                    dmLoaiPA[0].IsActive = true;
                    dmLoaiPA[0].BackColor = Color.FromHex("#EF9C0D");
                    _loaiPAID = dmLoaiPA[0].ID.ToString();
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(dmLoaiPA);
                    GetLoaiViPham(dmLoaiPA[0].ID.ToString());
                }
                // The search runs even when no categories are returned, with _loaiPAID left unset.
                GetDsTraCuuViPham();
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
                // After a failure the search still runs, so the screen is filled with whatever
                // filters are set.
                GetDsTraCuuViPham();
            }
        }

        ObservableCollection<ListPhuong> _dmPhuongs;

        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }

        ListPhuong _phuongItem;

        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set
            {
                // Setting null only clears the selection; a non-null value loads that phuong's
                // duong list, which in turn reruns the search.
                SetProperty(ref _phuongItem, value);
                if (value is null)
                {
                    return;
                }
                PhuongDaChon(value.PhuongID);
            }
        }

                /// <summary>
                /// 
                /// Bind danh sach duong theo phuong
                /// 
                /// </summary>
                ListDuong _duongItem;

        public ListDuong DuongItem
        {
            get => _duongItem;
            set
            {
                // Only a non-null duong reruns the search, so PhuongDaChon can clear this without
                // starting a second search.
                SetProperty(ref _duongItem, value);

                if (value is null)
                {
                    return;
                }
                GetDsTraCuuViPham();
            }
        }

        ObservableCollection<ListDuong> _dmDuongs;
        public ObservableCollection<ListDuong> DmDuongs
        {
            get => _dmDuongs;
            set => SetProperty(ref _dmDuongs, value);
        }

        /// <summary>
        /// 
        /// Danh muc phuong theo quan
        /// 
        /// </summary>
        async void GetPhuong()
        {
            try
            {
                var result = await App._connectAPI.GetPhuong();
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

        /// <summary>
        /// 
        /// Danh muc duong theo phuong
        /// tham so: ma phuong
        /// 
        /// </summary>
        async void PhuongDaChon(int? phuongId)
        {
            try
            {
                // Nothing changes unless the duong list comes back non-null.
                var result = await App._connectAPI.GetDuong(phuongId.ToString());
                if (result != null)
                {
                    // The duong is cleared first so the search below uses the new phuong with no
                    // duong filter; clearing it does not itself trigger a search.
                    DuongItem = null;
                    GetDsTraCuuViPham();
                    DmDuongs = result;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }



        #endregion

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Returning via Back keeps the existing filters and results, so nothing is reloaded.
            if (navigationType == NavigationType.Back)
            {
                return base.OnNavigationAsync(parameters, navigationType);
            }

            // Both loads run without being awaited, so navigation completes at once and the lists
            // fill in later.
            Get_DM_LoaiPA();
            GetPhuong();

            return base.OnNavigationAsync(parameters, navigationType);
        }

        public override void Destroy()
        {
            base.Destroy();
            // Removes the handler registered in the constructor so a destroyed instance no longer
            // reruns searches.
            MessagingCenter.Unsubscribe<string>(this, "DateChange");
            MessagingCenter.Unsubscribe<string, string>(this, "TepTin");
        }

        /// <summary>
        /// With isCheck true, swaps an icon name between its plain and _White variant, so
        /// "Road.png" gives "Road_White.png" and back. Unknown names give "Trash_White.png". With
        /// isCheck false, the value is a type id mapped to a plain icon, with "Trash.png" as the
        /// default.
        /// </summary>
        string CheckIcon(string param, bool isCheck = false)
        {
            var _iconHV = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            _iconHV = "Road_White.png";
                            break;
                        case "Trash.png":
                            _iconHV = "Trash_White.png";
                            break;
                        case "Build.png":
                            _iconHV = "Build_White.png";
                            break;
                        case "Road_White.png":
                            _iconHV = "Road.png";
                            break;
                        case "Trash_White.png":
                            _iconHV = "Trash.png";
                            break;
                        case "Build_White.png":
                            _iconHV = "Build.png";
                            break;
                        default:
                            _iconHV = "Trash_White.png";
                            break;
                    }
                    return _iconHV;
                }

                switch (param)
                {
                    case "1":
                        _iconHV = "Trash.png";
                        break;
                    case "2":
                        _iconHV = "Road.png";
                        break;
                        case "3":
                        _iconHV = "Build.png";
                        break;
                    default:
                        _iconHV = "Trash.png";
                        break;
                }
                return _iconHV;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
