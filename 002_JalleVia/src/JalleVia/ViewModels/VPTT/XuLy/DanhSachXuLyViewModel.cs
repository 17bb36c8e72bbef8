/*
 * Backs a paged list of ListTraCuuViPham rows fetched through App._connectAPI.DanhSachXuLy. The
 * list is filtered by the active Dm_LoaiPA entry, a multi-select set of DmLoaiViPham types, the
 * LoaiXuLy toggle, and PhuongItem/DuongItem. Choosing a filter value writes the private filter
 * fields and then calls GetDsTraCuuViPham, which replaces DSXuLy with a new infinite-scroll
 * collection starting at page 1. Per-row actions go through a modal: XuLyCommand remembers the
 * row, and GoXuLyCommnand then navigates or runs a confirmed server call for that remembered row.
 * Rows leave DSXuLy when their id arrives on the "_itemBienBan" message, which this view model
 * both sends and subscribes to until Destroy.
 */
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Modal;
using JalleVia.ViewModels.VPTT.QuyetDinh;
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
    public class DanhSachXuLyViewModel : ViewModelBase
    {
        #region Init
        /// <summary>
        /// _hxl and _tinhtrang are set together by ChonHXLCommnand, _loaivp holds the comma-joined
        /// selected type IDs, and _loaiPAID holds the active category ID. All four are read again
        /// on every DanhSachXuLy call, including later page loads.
        /// </summary>
        private string _hxl;
        private string _tinhtrang;
        private string _loaivp;
        /// <summary>
        /// _viPhamID and _viPham are written only by XuLyCommand and read by GoXuLyCommnand, so the
        /// modal actions apply to the row that last opened the modal.
        /// </summary>
        private long? _viPhamID;
        private string _loaiPAID;

        private bool _huybb;
        public bool Huybb
        {
            get { return _huybb; }
            set
            {
                SetProperty(ref _huybb, value);
            }
        }

        private bool _hanhvikhac;
        public bool IsHanhViKhac
        {
            get { return _hanhvikhac; }
            set
            {
                SetProperty(ref _hanhvikhac, value);
            }
        }

        private bool _isModalXuLy = false;
        public bool IsModalXuLy
        {
            get { return _isModalXuLy; }
            set
            {
                SetProperty(ref _isModalXuLy, value);
            }
        }

        /// <summary>
        /// Set from the first row of each first-page load and forwarded by ItemTappedCommand.
        /// </summary>
        private bool _isXuLyLai = false;
        public bool IsXuLyLai
        {
            get { return _isXuLyLai; }
            set
            {
                SetProperty(ref _isXuLyLai, value);
            }
        }

        private ListTraCuuViPham _viPham;

        /// <summary>
        /// Each get builds a new Command. The handler flags rows whose MaLoaiViPham is "KHAC"
        /// through IsHanhViKhac, which branch "4" of GoXuLyCommnand forwards, then opens the modal.
        /// </summary>
        public Command XuLyCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>((obj) =>
                {
                    if (obj.MaLoaiViPham == "KHAC")
                    {
                        IsHanhViKhac = true;
                    }
                    else
                    {
                        IsHanhViKhac = false;
                    }
                    IsModalXuLy = true;
                    _viPhamID = obj.ViPhamID;
                    _viPham = obj;
                });
            }
        }
        /// <summary>
        /// The command parameter is ignored. It only hides the modal and leaves the remembered row
        /// as it was.
        /// </summary>
        public Command ClickCloseModalXuLy
        {
            get
            {
                return new Command<ListTraCuuViPham>((obj) =>
                {
                    IsModalXuLy = false;
                });
            }
        }
        /// <summary>
        /// Dispatches on the string code sent by the modal buttons: "1", "2", "3", "6" and "9"
        /// navigate, "4" navigates with extra flags, and "5" and "7" ask the user and then call the
        /// server. Any other code only closes the modal.
        /// </summary>
        public Command GoXuLyCommnand
        {
            get
            {
                return new Command<string>(async (xlparam) =>
                {
                    // Every branch starts from this ViPhamID entry, taken from the field set by
                    // XuLyCommand; it is null if no row has opened the modal yet.
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("ViPhamID", _viPhamID);
                    if (xlparam == "1")
                    {
                        await NavigationService.NavigateToAsync(typeof(LapBienBanViewModel), parameters);
                    }
                    else if (xlparam == "2")
                    {
                        await NavigationService.NavigateToAsync(typeof(XuLyTaiChoViewModel), parameters);
                    }
                    else if (xlparam == "6")
                    {
                        await NavigationService.NavigateToAsync(typeof(LapQuyetDinhViewModel), parameters);
                    }
                    else if (xlparam == "3")
                    {
                        await NavigationService.NavigateToAsync(typeof(LapBienBanPhanHoiViewModel), parameters);
                    }
                    else if (xlparam == "4")
                    {
                        // ChuyenVP is passed as the string "false", not a bool, and IsHanhViKhac
                        // reflects the row captured in XuLyCommand.
                        parameters.Add("ChuyenVP", "false");
                        parameters.Add("ViPhamID", _viPhamID);
                        parameters.Add("IsHanhViKhac", IsHanhViKhac);
                        await NavigationService.NavigateToAsync(typeof(LapBienBanChuyenViewModel), parameters);
                    }
                    else if (xlparam == "5")
                    {
                        // DisplayPromptAsync returns the typed text, or null when the user
                        // cancels. The server call runs only for non-empty text, which is passed
                        // along as the text argument with a final false flag.
                        string text = await Application.Current.MainPage.DisplayPromptAsync("Thông báo", "Bạn có muốn đưa tin này vào mục Tin Rác ? ", "có", "Không", "Nội dung...");
                        if (!string.IsNullOrEmpty(text))
                        {
                            App._common.ShowLoading("Đang xử lý");
                            // if have ViPhamID
                            var result = await App._connectAPI.SendTinRac(_viPhamID.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.UserName, App._appSetting.FullName, text, false);
                            // The overlay is hidden before the result is checked. A false result
                            // leaves the row in place with no message to the user.
                            App._common.HideLoading();
                            if (result)
                            {
                                // The row is removed from this list through the "_itemBienBan"
                                // subscription and not by reloading.
                                MessagingCenter.Send<string>(_viPhamID.ToString(), "_itemBienBan");
                            }
                        }
                    }
                    else if(xlparam == "7")
                    {
                        // Deletion needs a yes/no confirmation; DisplayAlert returns true only for
                        // the accept button.
                        var dialogResult = await Application.Current.MainPage.DisplayAlert("Thông Báo", "Bạn có muốn xóa tin này không ?", "Có", "Không");

                        if (dialogResult)
                        {
                            App._common.ShowLoading("Đang xử lý");
                            // if have ViPhamID
                            var result = await App._connectAPI.XoaViPham(_viPhamID.ToString());
                            App._common.HideLoading();
                            // XoaViPham returns a number and only a positive value counts as
                            // success. For example, 1 removes the row and 0 leaves it.
                            if (result > 0)
                            {
                                MessagingCenter.Send<string>(_viPhamID.ToString(), "_itemBienBan");
                            }
                        }
                    }
                    else if (xlparam == "9")
                    {
                        // Passes the whole remembered row object to the update page, not just its
                        // ID.
                        parameters.Add("ParamModelViPham", _viPham);
                        await NavigationService.NavigateToAsync(typeof(CapNhatViPhamViewModel), parameters);
                    }
                    // Reached after every branch, but only once the awaited navigation or server
                    // call has finished, so the modal stays open while those run.
                    IsModalXuLy = false;
                });
            }
        }

        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (itemvp) =>
                {
                    // Computed from the tapped row itself rather than from IsHanhViKhac, so it
                    // does not depend on which row last opened the modal.
                    bool isHanhVi = false;
                    if (itemvp.MaLoaiViPham == "KHAC")
                    {
                        isHanhVi = true;
                    }
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("ViPhamID", itemvp.ViPhamID);
                    parameters.Add("IsHanhViKhac", isHanhVi);
                    parameters.Add("fromPage", "BB");
                    // This is the value taken from the first row of the most recent first-page
                    // load, not from the tapped row.
                    parameters.Add("IsXuLyLai", IsXuLyLai);
                    await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), parameters);
                });
            }
        }

        public ICommand GoChat
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    try
                    {
                        // IsBusy drops repeated taps while a group lookup runs. It is cleared on
                        // the success path, the null path and the catch path.
                        if (IsBusy)
                            return;

                        IsBusy = true;
                        App._common.ShowLoading("Đang xử lý");
                        // ViPhamID is nullable, and .Value throws when it is null. The catch below
                        // then hides the overlay and clears IsBusy.
                        long _viPhamID = obj.ViPhamID.Value;

                        // The _viPhamID used here is the local declared above, not the field, so
                        // opening a chat never changes which row the modal acts on. The fixed "5"
                        // is passed along with obj.ViTri and the app settings' UserID and DonViID.
                        var result = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (result != null)
                        {
                            NavigationParameters parameters = new NavigationParameters();
                            JalleVia.Models.Chats.Lichsu.LichSuModel lichSuModel = new JalleVia.Models.Chats.Lichsu.LichSuModel();
                            lichSuModel.groupCode = result.groupCode;
                            lichSuModel.groupId = result.groupId;
                            // The display name is derived from the group code by App._common,
                            // while groupName keeps the server's value.
                            lichSuModel.FullName = App._common.GetNameGroupCongViec(result.groupCode);
                            lichSuModel.groupName = result.groupName;
                            lichSuModel.FlagIDGroup = _viPhamID;
                            parameters.Add("infoGroup", lichSuModel);
                            // The overlay is hidden before navigating, but IsBusy stays set until
                            // the navigation await returns.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parameters);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }

                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        App._common.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }

        #endregion
        #region Load TraCuuViPham
        #region Binding
        private string _loaiXuLy;
        /// <summary>
        /// Holds the currently toggled code, or null when this filter is off. ChonHXLCommnand
        /// compares each new choice against it.
        /// </summary>
        public string LoaiXuLy
        {
            get { return _loaiXuLy; }
            set
            {
                SetProperty(ref _loaiXuLy, value);
            }
        }
        public Command ChonHXLCommnand
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    // Works as a toggle. For example, "X" sets _hxl to "X" and _tinhtrang to
                    // "CXL"; "DXL" sets _hxl to null and _tinhtrang to "DXL"; choosing "DXL" again
                    // sets all three fields back to null.
                    if (LoaiXuLy != loai)
                    {
                        if (loai != "DXL")
                        {
                            _tinhtrang = "CXL";
                            _hxl = loai;
                        }
                        else
                        {
                            _hxl = null;
                            _tinhtrang = "DXL";
                        }
                        LoaiXuLy = loai;
                    }
                    else
                    {
                        _hxl = null;
                        LoaiXuLy = null;
                        _tinhtrang = null;
                    }

                    GetDsTraCuuViPham();

                    // GetDsTraCuuViPham is async void and not awaited, so IsBusy clears as soon as
                    // the reload starts. The guard only blocks re-entry during the synchronous
                    // part.
                    IsBusy = false;
                });
            }
        }
        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get { return _dmLoaiViPham; }
            set
            {
                SetProperty(ref _dmLoaiViPham, value);
            }
        }

        private ListLoaiViPham _itemHanhVi;
        public ListLoaiViPham ItemHanhVi
        {
            get { return _itemHanhVi; }
            set
            {
                SetProperty(ref _itemHanhVi, value);
            }
        }

        public Command ItemSelected
        {
            get
            {
                return new Command(() =>
                {
                    // ItemHanhVi is null when nothing is selected, including right after
                    // SelectItemHanhVi clears it, and then nothing is toggled.
                    if (ItemHanhVi != null)
                        SelectItemHanhVi();
                });
            }
        }
        #endregion
        #region Method
        /// <summary>
        /// Toggles IsSelected on the entry whose LoaiViPhamID matches ItemHanhVi and restyles it.
        /// It then rebuilds _loaivp from every selected entry and reloads the list. Exceptions are
        /// swallowed, leaving the filter in whatever state it had reached.
        /// </summary>
        void SelectItemHanhVi()
        {
            try
            {
                string value = string.Empty;
                foreach (var items in DmLoaiViPham)
                {
                    if (items.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        items.IsSelected = !items.IsSelected;
                        if (items.IsSelected)
                        {
                            items.Color = "#FF5722";
                            items.ColorTextHanhVi = Color.White;
                            // Both branches pass isCheck true, because CheckIcon in that mode
                            // swaps between the plain and _White file: Road.png becomes
                            // Road_White.png on select and goes back to Road.png on deselect.
                            items.Icon = CheckIcon(items.Icon, true);
                        }
                        else
                        {
                            items.Color = "White";
                            items.ColorTextHanhVi = Color.Gray;
                            items.Icon = CheckIcon(items.Icon, true);
                        }
                    }
                }
                // Cleared once the toggle is done; ItemSelected does nothing until ItemHanhVi is
                // set again.
                ItemHanhVi = null;
                foreach (var items in DmLoaiViPham)
                {
                    if (items.IsSelected)
                    {
                        value += items.LoaiViPhamID.ToString() + ",";
                    }
                }
                // For example, selected IDs 1 and 3 build "1,3," which trims to "1,3". With
                // nothing selected, _loaivp becomes an empty string rather than null.
                _loaivp = !string.IsNullOrEmpty(value) ? value.Trim(',') : string.Empty;
                GetDsTraCuuViPham();
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Replaces DmLoaiViPham with the types returned for the given category ID. A null result
        /// keeps the previous list, and errors are only logged.
        /// </summary>
        async void GetLoaiViPham(string loai)
        {
            try
            {
                var result = await App._connectAPI.GetLoaiViPham(loai, null);

                if (result != null)
                {
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                    foreach (var item in result)
                    {
                        // CheckIcon in ID mode picks the icon, so ID 2 gets Road.png and any ID
                        // outside 1 to 3 gets Trash.png.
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
        #endregion

        #region Loading DM_LoaiPA
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get
            {
                return _dm_LoaiPA;
            }
            set
            {
                SetProperty(ref _dm_LoaiPA, value);
            }
        }
        public Command ChonLoaiPA
        {
            get
            {
                return new Command<DMLoaiPA>((loai) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    // The tapped entry is matched by MaLoai and highlighted; every other entry is
                    // set inactive with the default colour.
                    foreach (var b in Dm_LoaiPA)
                    {
                        if (b.MaLoai == loai.MaLoai)
                        {
                            b.IsActive = true;
                            b.BackColor = Color.FromHex("#EF9C0D");
                        }
                        else
                        {
                            b.IsActive = false;
                            b.BackColor = Color.FromHex("#AAD6FF");

                        }
                    }
                    _loaiPAID = loai.ID.ToString();
                    // _loaivp is reset because the type list is replaced for the new category and
                    // none of its entries start selected. The type fetch and the list reload both
                    // start without being awaited.
                    _loaivp = null;
                    GetLoaiViPham(loai.ID.ToString());
                    GetDsTraCuuViPham();

                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Fetches the categories for the fixed list "1,2,4" and makes the first one active. Its ID
        /// becomes the default _loaiPAID, and its types are loaded.
        /// </summary>
        async void Get_DM_LoaiPA()
        {
            try
            {
                var result = await App._connectAPI.GetDMLoaiPA("1,2,4");
                if (result?.Count > 0)
                {
                    result[0].IsActive = true;
                    result[0].BackColor = Color.FromHex("#EF9C0D");
                    _loaiPAID = result[0].ID.ToString();

                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(result);
                    GetLoaiViPham(result[0].ID.ToString());
                }
                // The list loads whether or not categories came back. It also loads from the
                // catch, so a failed category call still shows rows, but without a _loaiPAID
                // filter.
                GetDsTraCuuViPham();
            }
            catch (Exception)
            {
                GetDsTraCuuViPham();
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion

        #region Lay thong tin danh muc Phuong/Duong

        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set
            {
                SetProperty(ref _dmPhuongs, value);
            }
        }
        private ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            set
            {
                // SetProperty runs first so that ChonPhuong reads the new PhuongItem. A null value
                // is stored, but it neither reloads the list nor clears DuongItem.
                SetProperty(ref _phuongItem, value);
                if (value == null) return;
                ChonPhuong();
            }
        }

        private ListDuong _duongItem;
        public ListDuong DuongItem
        {
            get { return _duongItem; }
            set
            {
                // Setting DuongItem to null, as ChonPhuong does, returns here without a reload, so
                // choosing a PhuongItem causes one list load rather than two.
                SetProperty(ref _duongItem, value);
                if (value == null) return;
                ChonDuong();
            }
        }

        private ObservableCollection<ListDuong> _dmDuongs;
        public ObservableCollection<ListDuong> DmDuongs
        {
            get { return _dmDuongs; }
            set
            {
                SetProperty(ref _dmDuongs, value);
            }
        }
        /// <summary>
        /// A null result keeps the previous DmPhuongs, and errors are only logged.
        /// </summary>
        private async void GetPhuong()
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

        private void ChonPhuong()
        {
            try
            {
                if (PhuongItem != null)
                {
                    PhuongDaChon(PhuongItem.PhuongID);
                    DuongItem = null;
                    GetDsTraCuuViPham();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Reloads with the new DuongItem while the PhuongItem filter stays as set.
        /// </summary>
        private void ChonDuong()
        {
            try
            {
                if (DuongItem != null)
                {
                    GetDsTraCuuViPham();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The street list is fetched without awaiting it in ChonPhuong, so the list reload runs
        /// alongside it. ChonPhuong clears DuongItem first, so the previous ward's street is not
        /// sent with the new ward.
        /// </summary>
        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                var result = await App._connectAPI.GetDuong(phuongId.ToString());

                if (result != null)
                {
                    DmDuongs = result;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region Danh Sach Xu Ly
        private InfiniteScrollCollection<ListTraCuuViPham> _dsXuLy;
        public InfiniteScrollCollection<ListTraCuuViPham> DSXuLy
        {
            get { return _dsXuLy; }
            set
            {
                SetProperty(ref _dsXuLy, value);
            }
        }
        /// <summary>
        /// Builds a fresh InfiniteScrollCollection, binds it to DSXuLy and fills it with page 1;
        /// later pages come from OnLoadMore. maphuong and maduong are captured once here, while
        /// _loaiPAID, _loaivp, _hxl and _tinhtrang are fields read again on every page request.
        /// </summary>
        async void GetDsTraCuuViPham()
        {
            try
            {
                IsLoadingInit = true;
                // Set to true up front so that any empty-state view stays hidden while loading.
                IsHaveData = true;
                // This local is captured by OnLoadMore, so each new collection counts its own
                // pages. The first request uses 1, and each load-more increments before fetching,
                // asking for 2, then 3, and so on.
                int _pageIndex = 1;
                string maphuong = PhuongItem?.PhuongID.ToString();
                string maduong = DuongItem?.DuongID.ToString();
                // dsXuLy keeps this call's collection. If a later call has already replaced
                // DSXuLy, this call's rows go into its own collection, which is no longer bound.
                var dsXuLy = DSXuLy = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        // Each later page gets the same URL prefixing and flag setting as the
                        // first page.
                        IsLoading = true;
                        // load the next page
                        _pageIndex++;
                        var ds = await App._connectAPI.DanhSachXuLy(_loaiPAID, _loaivp, _hxl, App._appSetting.UserName, maphuong, maduong, _tinhtrang, _pageIndex.ToString());
                        if (ds != null)
                        {
                            //Duyệt danh sách
                            foreach (var item in ds)
                            {
                                if (item.URL1 != null)
                                {
                                    item.URL1 = App._connectAPI.Url_Web + item.URL1;

                                }
                                if (item.URL2 != null)
                                {
                                    item.URL2 = App._connectAPI.Url_Web + item.URL2;
                                }
                                if (item.URL3 != null)
                                {
                                    item.URL3 = App._connectAPI.Url_Web + item.URL3;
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

                        // Kiểm tra data xem có nữa không
                        IsPhanTrang = ds?.Count >= 10 ? true : false;
                        IsLoading = false;
                        // return the new items
                        return ds;
                    },
                    // whether more items can be loaded
                    OnCanLoadMore = () =>
                    {
                        // Reads IsPhanTrang, which each page load sets to true only when that page
                        // had 10 or more rows. For example, 10 rows keeps loading, while 7 rows or
                        // a null page stops.
                        return IsPhanTrang;
                    }
                };

                // Danh sách đã xử lý - phản ánh - chung parrams
                var result = await App._connectAPI.DanhSachXuLy(_loaiPAID, _loaivp, _hxl, App._appSetting.UserName, maphuong, maduong, _tinhtrang, _pageIndex.ToString());
                // Relative URL1 to URL3 get App._connectAPI.Url_Web prepended, and
                // CheckSoBB/CheckSoQD are set when SoBB/SoQD are present.
                if (result != null)
                {
                    //Duyệt danh sách
                    foreach (var item in result)
                    {
                        if (item.URL1 != null)
                        {
                            item.URL1 = App._connectAPI.Url_Web + item.URL1;

                        }
                        if (item.URL2 != null)
                        {
                            item.URL2 = App._connectAPI.Url_Web + item.URL2;
                        }
                        if (item.URL3 != null)
                        {
                            item.URL3 = App._connectAPI.Url_Web + item.URL3;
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
                    dsXuLy.AddRange(result);
                    // IsXuLyLai comes from the first row only. An empty page throws here and skips
                    // the flag updates below; the catch then derives both flags from the
                    // still-empty DSXuLy, so both end false.
                    IsXuLyLai = result[0].IsXuLyLai;
                }
                //Kiem tra có phân trang nữa hay không
                IsPhanTrang = result?.Count >= 10 ? true : false;

                // Kiem tra co du lieu hay khong
                IsHaveData = result?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // The catch applies the same 10-row and non-empty rules to DSXuLy's current count.
                IsPhanTrang = (DSXuLy?.Count >= 10 ? true : false);
                IsHaveData = (DSXuLy?.Count > 0 ? true : false);
                IsLoadingInit = false;
                Console.WriteLine(ex);
            }
        }
        #endregion
        #endregion

        #region Constructor
        public DanhSachXuLyViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // The handler receives a ViPhamID as a string and looks for the first row whose
            // ViPhamID prints the same. When no row matches, FirstOrDefault gives null. IsHaveData
            // turns false once the last row is gone.
            MessagingCenter.Subscribe<string>(this, "_itemBienBan", (id) =>
            {
                DSXuLy.Remove(DSXuLy.Where(x => x.ViPhamID.ToString() == id).FirstOrDefault());
                if (DSXuLy?.Count == 0)
                {
                    IsHaveData = false;
                }
            });

        }
        #endregion
        #region override base
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // When returning to this page, the modal is closed and the list reloads with the
            // current filters; the filter lists are not fetched again.
            if (navigationType == NavigationType.Back)
            {
                IsModalXuLy = false;
                GetDsTraCuuViPham();
            }
            else
            {
                // On first arrival, Get_DM_LoaiPA also performs the initial list load.
                Get_DM_LoaiPA();
                // Run on the main thread
                Device.BeginInvokeOnMainThread(() =>
                {
                    GetPhuong();
                    GetHanXuLy();
                });
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region Get Hạn Xử Lý
        private HanXuLyObject _hanXuLy;
        public HanXuLyObject Hanxuly
        {
            get { return _hanXuLy; }
            set
            {
                SetProperty(ref _hanXuLy, value);
            }
        }
        /// <summary>
        /// Fetches the value for the current UserName. A null result or an error leaves Hanxuly
        /// unchanged.
        /// </summary>
        async void GetHanXuLy()
        {
            try
            {
                var result = await App._connectAPI.GetHanXuLy(App._appSetting.UserName);
                if (result != null)
                {
                    Hanxuly = result;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Null items are ignored; otherwise setting PhuongItem runs the same reload path as a
        /// direct selection.
        /// </summary>
        public Command SelectPhuong
        {
            get
            {
                return new Command<ListPhuong>((item) =>
                {
                    if (item == null)
                        return;
                    PhuongItem = item;
                });
            }
        }

        #region CommandImageTapped

        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    NavigationParameters parameters = new NavigationParameters();
                    List<string> arrPaths = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        // tep is an '@'-separated list of relative paths, and empty segments are
                        // skipped. For example, "a.jpg@@b.jpg@" yields two URLs, each prefixed
                        // with Url_Web.
                        foreach (var item in tep.Split('@'))
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                arrPaths.Add(App._connectAPI.Url_Web + item);
                            }
                        }
                    }
                    // A null or empty tep still opens the viewer with an empty list, starting at
                    // position 0.
                    parameters.Add("ImgURL", arrPaths);
                    parameters.Add("Loai", "Link");
                    parameters.Add("Pos", 0);
                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), parameters);
                    IsBusy = false;
                });
            }
        }
        #endregion
        #region Destroy Message
        public override void Destroy()
        {
            base.Destroy();
            // Removing the "_itemBienBan" subscription stops later removal messages from reaching
            // this instance's list.
            MessagingCenter.Unsubscribe<string>(this, "_itemBienBan");
        }

        /// <summary>
        /// Has two modes. With isCheck, it swaps an icon file name between its plain and _White
        /// form; without it, it maps a LoaiViPhamID string to a plain icon.
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string hinh = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            hinh = "Road_White.png";
                            break;
                        case "Trash.png":
                            hinh = "Trash_White.png";
                            break;
                        case "Build.png":
                            hinh = "Build_White.png";
                            break;
                        case "Road_White.png":
                            hinh = "Road.png";
                            break;
                        case "Trash_White.png":
                            hinh = "Trash.png";
                            break;
                        case "Build_White.png":
                            hinh = "Build.png";
                            break;
                        // In swap mode, any unlisted name, including null, becomes
                        // Trash_White.png.
                        default:
                            hinh = "Trash_White.png";
                            break;
                    }
                    return hinh;
                }

                switch (param)
                {
                    case "1":
                        hinh = "Trash.png";
                        break;
                    case "2":
                        hinh = "Road.png";
                        break;
                    case "3":
                        hinh = "Build.png";
                        break;
                    // IDs other than "1" to "3" fall back to Trash.png.
                    default:
                        hinh = "Trash.png";
                        break;
                }
                return hinh;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
