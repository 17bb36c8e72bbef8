/*
 * Drives a paged list of reported violations filtered by category, violation type, date range,
 * ward and street. Each filter change ends in GetDsTraCuuViPham, which fetches page 1 and replaces
 * DSDaGui with a new infinite-scroll collection whose OnLoadMore fetches the following pages.
 * Navigating to the page loads the categories, the list and the wards. Choosing a category reloads
 * its violation types, and choosing a ward loads its streets before reloading. Loaders are async
 * void and are started without awaiting, so their results reach the bound properties whenever each
 * call finishes.
 */
using JalleVia.Commons;
using JalleVia.HttpConnect;
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Modal;
using JalleVia.ViewModels.VPTT.XuLy;
using JalleVia.Views.VPTT.TraCuu;
using JalleVia.Views.VPTT.XuLy;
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
    public class TinRacListViewModel : ViewModelBase
    {
        /// <summary>
        /// Category ID sent as the first filter of every list request. It stays null until
        /// Get_DM_LoaiPA or ChonLoaiPA sets it.
        /// </summary>
        private string _loaiPADT;
        private Common _common;
        private DateTime? _tuNgay;
        private DateTime? _denNgay;
        /// <summary>
        /// Setting either date does not reload the list here; in this class a reload on date change
        /// comes only from the "DateChange" message.
        /// </summary>
        public DateTime? TuNgay { get => _tuNgay; set => SetProperty(ref _tuNgay, value); }
        public DateTime? DenNgay { get => _denNgay; set => SetProperty(ref _denNgay, value); }
        public TinRacListViewModel(INavigationService navigationService) : base(navigationService)
        {
            _common = new Common();
            // Default range is the last 90 days up to today, both at midnight.
            _tuNgay = DateTime.Now.Date.AddDays(-90);
            _denNgay = DateTime.Now.Date;
            // The message payload is ignored; any "DateChange" message refetches from page 1 with
            // the current dates.
            MessagingCenter.Subscribe<string>(this, "DateChange", (date) =>
            {
                GetDsTraCuuViPham();
            });
            MessagingCenter.Subscribe<string>(this, "_itemTinRac", (id) =>
            {
                // Removes the item whose ViPhamID, as text, equals the received id, and shows the
                // empty state once the list has no items left.
                DSDaGui.Remove(DSDaGui.Where(x => x.ViPhamID.ToString() == id).FirstOrDefault());
                if (DSDaGui?.Count == 0) { IsHaveData = false; }
            });
        }
        public Command ItemTappedCommand
        {
            get => new Command<ListTraCuuViPham>(async (itemvp) =>
            {

                // An empty "fromPage" is passed along with the violation ID to the detail page.
                NavigationParameters param = new NavigationParameters();
                param.Add("ViPhamID", itemvp.ViPhamID);
                param.Add("fromPage", "");
                await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), param);
            });
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // trường hợp khi popup pop ra trước đó
            if (navigationType == NavigationType.PopPopup)
            {
                return base.OnNavigationAsync(parameters, navigationType);
            }
            else
            {
                // All three loaders start at once without awaiting. This first list load uses
                // whatever _loaiPADT holds, and Get_DM_LoaiPA loads the list again once it has set
                // the first category.
                Get_DM_LoaiPA();
                GetDsTraCuuViPham();
                GetPhuong();
                return base.OnNavigationAsync(parameters, navigationType);
            }
        }
        public ICommand XemTapTin
        {
            get => new Command<string>(async (tep) =>
            {
                // The IsBusy guard ignores repeated taps while a viewer is opening.
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters param = new NavigationParameters();
                List<string> listImg = new List<string>();
                if (!string.IsNullOrEmpty(tep))
                {
                    // The attachment string holds relative paths separated by '@', and empty
                    // segments are skipped. For example, "a.jpg@@b.jpg@" gives two URLs, each
                    // prefixed with Url_Web.
                    foreach (var img in tep.Split('@'))
                    {
                        if (!string.IsNullOrEmpty(img))
                        {
                            listImg.Add(App._connectAPI.Url_Web + img);
                        }
                    }
                }
                param.Add("ImgURL", listImg);
                param.Add("Loai", "Link");
                // The viewer opens at the first image.
                param.Add("Pos", 0);
                await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), param);
                IsBusy = false;
            });
        }
        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }
        /// <summary>
        /// The caller gets control back at the first await, so callers such as setters and commands
        /// do not wait for the data. Each call discards the previous collection and starts again
        /// from page 1.
        /// </summary>
        private async void GetDsTraCuuViPham()
        {
            IsLoadingInit = true;
            IsHaveData = true;
            // This local is captured by the OnLoadMore closure, so page numbering belongs to this
            // collection only. The first fetch below requests page 1, and each later load asks for
            // 2, 3 and so on.
            int _pageIndex = 1;
            // Ward and street IDs are read once, when the collection is built. Category, dates and
            // violation types are fields, so their current values are read on every page request.
            string maphuong = PhuongItem?.PhuongID.ToString();
            string maduong = DuongItem?.DuongID.ToString();
            var dsDaGui = DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
            {
                OnLoadMore = async () =>
                {
                    IsLoading = true;
                    // The counter is incremented before the request, so a page that fails to load
                    // is not requested again.
                    _pageIndex++;
                    // load data here
                    var items = await App._connectAPI.DanhSachTinRac(_loaiPADT, TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd"), maphuong, maduong, loaivp, App._appSetting.UserName, _pageIndex.ToString());
                    if (items != null)
                    {
                        foreach (var item in items)
                        {
                            // Relative image paths become absolute by prefixing Url_Web. Entries
                            // that have a record or decision number are flagged so the view can
                            // show them.
                            if (item.URL1 != null) { item.URL1 = App._connectAPI.Url_Web + item.URL1; }
                            if (item.URL2 != null) { item.URL2 = App._connectAPI.Url_Web + item.URL2; }
                            if (item.URL3 != null) { item.URL3 = App._connectAPI.Url_Web + item.URL3; }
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
                    // A page of 10 or more items allows another load; a shorter or null page stops
                    // paging. For example, 10 items lead to a request for the next page, while 7
                    // do not.
                    IsPhanTrang = items?.Count >= 10 ? true : false;
                    IsLoading = false;
                    return items;
                },
                OnCanLoadMore = () => IsPhanTrang,
            };
            try
            {
                // Same request and item preparation as OnLoadMore, but for page 1. The items are
                // added to the collection held in the local, which is the one just assigned to
                // DSDaGui.
                var items = await App._connectAPI.DanhSachTinRac(_loaiPADT, TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd"), maphuong, maduong, loaivp, App._appSetting.UserName, _pageIndex.ToString());
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        if (item.URL1 != null) { item.URL1 = App._connectAPI.Url_Web + item.URL1; }
                        if (item.URL2 != null) { item.URL2 = App._connectAPI.Url_Web + item.URL2; }
                        if (item.URL3 != null) { item.URL3 = App._connectAPI.Url_Web + item.URL3; }
                        if (item.SoBB != null)
                        {
                            item.CheckSoBB = true;
                        }
                        if (item.SoQD != null)
                        {
                            item.CheckSoQD = true;
                        }
                    }
                    dsDaGui.AddRange(items);
                }
                IsPhanTrang = items?.Count >= 10 ? true : false;
                // A null result counts as no data, because a null count is not greater than zero.
                IsHaveData = items?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // On failure only the loading indicator is cleared, and IsHaveData keeps the true
                // set at the start.
                IsLoadingInit = false;
                Console.WriteLine(ex);
            }
        }
        public Command XoaNgay
        {
            get => new Command<string>((loai) =>
            {
                // "TN" resets the start date to 90 days ago, and any other value resets the end
                // date to today.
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
        #region Loại vi phạm
        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham { get => _dmLoaiViPham; set => SetProperty(ref _dmLoaiViPham, value); }
        public ListLoaiViPham ItemHanhVi { get => _itemHanhVi; set => SetProperty(ref _itemHanhVi, value); }
        /// <summary>
        /// A tap with no current ItemHanhVi does nothing.
        /// </summary>
        public Command ItemSelected
        {
            get => new Command(() =>
            {
                if (ItemHanhVi != null)
                {
                    SelectItemHanhVi();
                }
            });
        }
        private void SelectItemHanhVi()
        {
            try
            {
                var code = string.Empty;
                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        // Tapping a type toggles its selection. Both branches call CheckIcon with
                        // true because that mode swaps an icon with its white variant, so each tap
                        // flips the icon along with the colors.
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
                            item.Icon = CheckIcon(item.Icon, true);
                        }
                    }
                }
                foreach (var item in DmLoaiViPham)
                {
                    if (item.IsSelected == true)
                    {
                        // Selected type IDs are joined and trailing commas are trimmed. For
                        // example, IDs 1 and 3 give "1,3," and then "1,3", and no selection gives
                        // an empty string.
                        code += item.LoaiViPhamID + ",";
                    }
                }
                loaivp = !string.IsNullOrEmpty(code) ? code.Trim(',') : string.Empty;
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
                var items = await App._connectAPI.GetLoaiViPham(loai);
                if (items != null)
                {
                    // A new collection replaces the old one only when the call returns items. A
                    // null result keeps the previous category's types.
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                    foreach (var item in items)
                    {
                        // Icons are chosen from the type ID, using the non-check mode of
                        // CheckIcon.
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString(), false);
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
        /// With isCheck true, the method maps a plain icon name to its white variant and back, and
        /// any other name gives "Trash_White.png". With isCheck false, it maps type IDs "1", "2"
        /// and "3" to plain icons, and any other ID gives "Trash.png".
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string icon = string.Empty;
            try
            {
                if (isCheck)
                {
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
                    return (icon);
                }
                else
                {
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
                    return (icon);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #region Loại phản ánh - đề nghị
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA { get => _dm_LoaiPA; set => SetProperty(ref _dm_LoaiPA, value); }
        public Command ChonLoaiPA
        {
            get => new Command<DMLoaiPA>((loai) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // Exactly the category whose MaLoai matches is marked active and highlighted, and
                // every other category is reset.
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
                _loaiPADT = loai.ID.ToString();
                // A category change drops the violation-type filter, because the type list is
                // reloaded for the new category.
                loaivp = null;
                GetDsTraCuuViPham();
                GetLoaiViPham(loai.ID.ToString());
                // IsBusy is cleared right away, since the two loaders are not awaited.
                IsBusy = false;
            });
        }

        private async void Get_DM_LoaiPA()
        {
            try
            {
                // The category list is requested for codes "1,2,4", and the first result is marked
                // active and used to load its violation types and to filter the list.
                var items = await App._connectAPI.GetDMLoaiPA("1,2,4");
                if (items?.Count > 0)
                {
                    items[0].IsActive = true;
                    items[0].BackColor = Color.FromHex("#EF9C0D");
                    _loaiPADT = items[0].ID.ToString();
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(items);
                    GetLoaiViPham(items[0].ID.ToString());
                    GetDsTraCuuViPham();
                }
            }
            catch
            {
                Debugger.Break();
            }
        }
        #endregion
        #region Phường - Đường
        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs { get => _dmPhuongs; set => SetProperty(ref _dmPhuongs, value); }
        /// <summary>
        /// Only a non-null ward triggers loading its streets. Setting the ward to null changes
        /// nothing else.
        /// </summary>
        public ListPhuong PhuongItem { get => _phuongItem; set { SetProperty(ref _phuongItem, value); if (value != null) { PhuongDaChon(value.PhuongID); } } }
        /// <summary>
        /// Choosing a street reloads the list; a ward change clears the street.
        /// </summary>
        public ListDuong DuongItem { get => _duongItem; set { SetProperty(ref _duongItem, value); if (value != null) { GetDsTraCuuViPham(); } } }
        public ObservableCollection<ListDuong> DmDuongs { get => _dmDuongs; set => SetProperty(ref _dmDuongs, value); }
        private async void GetPhuong()
        {
            try
            {
                var items = await App._connectAPI.GetPhuong();
                // A null result keeps the previous ward list.
                if (items != null)
                {
                    DmPhuongs = items;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                // A null ward ID becomes an empty string in the request.
                var items = await App._connectAPI.GetDuong(phuongId.ToString());
                if (items != null)
                {
                    DmDuongs = items;
                    // The reload happens only after streets arrive, and without the previous
                    // ward's street.
                    DuongItem = null;
                    // The DuongItem setter reloads only for a non-null value, so clearing it above
                    // does not reload. This explicit call does.
                    GetDsTraCuuViPham();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion
        /// <summary>
        /// Null selections are ignored. A real ward goes through the PhuongItem setter, which loads
        /// its streets.
        /// </summary>
        public Command SelectPhuong => new Command<ListPhuong>((ListPhuong item) =>
        {
            if (item == null)
            {
                return;
            }
            PhuongItem = item;
        });
        public Command XuLyCommand
        {
            get => new Command<ListTraCuuViPham>(async (ListTraCuuViPham obj) =>
            {
                NavigationParameters paramform = new NavigationParameters();
                // Only the violation ID is passed to the reprocessing page.
                paramform.Add("ViPhamID", obj.ViPhamID);
                await NavigationService.NavigateToAsync(typeof(XuLyLaiViewModel), paramform);
            });
        }
        public override void Destroy()
        {
            base.Destroy();
            // Only the "DateChange" subscription is removed here.
            MessagingCenter.Unsubscribe<string>(this, "DateChange");
        }
        public Command GoChat
        {
            get => new Command<ListTraCuuViPham>(async (ListTraCuuViPham obj) =>
            {
                try
                {
                    // The guard blocks a second chat request until this one finishes or fails.
                    if (IsBusy) return;
                    IsBusy = true;
                    _common.ShowLoading("Đang xử lý");
                    var _viPhamID = (long)obj.ViPhamID;
                    // The request sends the item's location, the fixed code "5", the violation ID
                    // as long, and the current user and unit. A null result means no chat is
                    // opened, and the loading overlay is hidden.
                    var result = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                    if (result != null)
                    {
                        NavigationParameters param = new NavigationParameters();
                        LichSuModel infoGroup = new LichSuModel();
                        infoGroup.groupCode = result.groupCode;
                        infoGroup.groupId = result.groupId;
                        // The display name is derived from the group code, and FlagIDGroup links
                        // the chat to this violation.
                        infoGroup.FullName = App._common.GetNameGroupCongViec(result.groupCode);
                        infoGroup.groupName = result.groupName;
                        infoGroup.FlagIDGroup = _viPhamID;
                        param.Add("infoGroup", infoGroup);
                        // The overlay is hidden before navigating, and IsBusy is cleared only
                        // after the navigation call completes.
                        _common.HideLoading();
                        await NavigationService.NavigateToAsync(typeof(JalleVia.ViewModels.Chats.ChatCongViecViewModel), param);
                    }
                    else { _common.HideLoading(); }
                    IsBusy = false;
                }
                catch (Exception)
                {
                    // Any exception hides the overlay and releases the busy flag, so the command
                    // can be used again.
                    _common.HideLoading();
                    IsBusy = false;
                }
            });
        }
        private ListLoaiViPham _itemHanhVi;
        private ListPhuong _phuongItem;
        private ListDuong _duongItem;
        private ObservableCollection<ListDuong> _dmDuongs;
        /// <summary>
        /// Comma-joined IDs of the selected violation types, sent as a list filter. It is null
        /// after a category change and empty when no type is selected.
        /// </summary>
        private string loaivp;
        private InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;
    }
}
