/*
 * Shows a paged list of violation records that can be filtered by case type, violation types,
 * LoaiXuLy, PhuongItem and DuongItem, and lets the user open, process or chat about each record.
 * Forward navigation loads the case types, the wards from GetPhuong and the list. Picking a case
 * type loads its violation types and reloads the list. Every filter change ends in
 * GetDsTraCuuViPham, which reads the shared filter fields, fetches page 1 and builds a new
 * InfiniteScrollCollection that fetches later pages while the last page held at least 10 items. A
 * MessagingCenter subscription made in the constructor removes records from the list and is
 * dropped again in Destroy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Modal;
using JalleVia.ViewModels.VPTT.TraCuu;
using JalleVia.ViewModels.VPTT.XuLy;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using NugetNavigation;
using JalleVia.Models;

namespace JalleVia.ViewModels.VPTT.QuyetDinh
{
    /// <summary>
    /// IsBusy, IsLoading, IsLoadingInit, IsHaveData, IsPhanTrang, SetProperty and NavigationService
    /// are not declared in this class, so they come from ViewModelBase.
    /// </summary>
    public class DanhSachQuyetDinhViewModel : ViewModelBase
    {

        /// <summary>
        /// Passed unchanged to DanhSachQuyetDinh as the status filter; an empty string is sent when
        /// no status is chosen.
        /// </summary>
        public string LoaiXuLy
        {
            get => _loaiXuLy;
            set => SetProperty(ref _loaiXuLy, value);
        }
        /// <summary>
        /// Each read of this property builds a new Command. GetDsTraCuuViPham is async void and
        /// returns at its first await, so IsBusy is cleared before the list has finished loading.
        /// </summary>
        public Command TinhTrangCommnand
        {
            get
            {
                return new Command<string>(
              (hxl) =>
              {
                  if (IsBusy)
                  {
                      return;
                  }
                  IsBusy = true;
                  // Tapping the active status clears it and tapping another one switches to it:
                  // with LoaiXuLy "2", tapping "2" gives empty and tapping "3" gives "3".
                  LoaiXuLy = LoaiXuLy == hxl ? string.Empty : hxl;
                  GetDsTraCuuViPham();
                  IsBusy = false;
              });
            }
        }

        public bool IsModalXuLy
        {
            get => _isModalXuLy;
            set => SetProperty(ref _isModalXuLy, value);
        }

        /// <summary>
        /// Only opens the modal and remembers the record's id as a string; GoXuLyCommnand reads
        /// that id when the user picks an action in the modal.
        /// </summary>
        public Command XuLyCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(
                    (obj) =>
                    {
                        IsModalXuLy = true;
                        _viPhamID = obj.ViPhamID.ToString();
                    });
            }
        }

        public Command ClickCloseModalXuLy
        {
            get
            {
                return new Command<ListTraCuuViPham>(
                    (obj) =>
                    {
                        IsModalXuLy = false;
                    });
            }
        }

        /// <summary>
        /// The parameter picks the target page: "6" opens LapQuyetDinhViewModel, "8" opens
        /// LapBienBanChuyenViewModel with a ChuyenVP flag, and any other value only closes the
        /// modal.
        /// </summary>
        public Command GoXuLyCommnand
        {
            get
            {
                return new Command<string>(
                    async (xlparam) =>
                    {
                        NavigationParameters a = new NavigationParameters
                        {
                            { "ViPhamID", _viPhamID }
                        };

                        if (xlparam == "6")
                        {
                            await NavigationService.NavigateToAsync(typeof(LapQuyetDinhViewModel), a);
                        }

                        else if (xlparam == "8")
                        {
                            a.Add("ChuyenVP", "true");
                            a.Add("ViPhamID", _viPhamID);
                            await NavigationService.NavigateToAsync(typeof(LapBienBanChuyenViewModel), a);
                        }

                        // Runs after the awaited navigation, so the modal is hidden once the
                        // target page has been pushed.
                        IsModalXuLy = false;
                    });
            }
        }

        /// <summary>
        /// Unlike GoXuLyCommnand, this passes ViPhamID in its own type rather than as a string, and
        /// it adds fromPage "QD" for the detail page.
        /// </summary>
        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(
                async (obj) =>
                {
                    NavigationParameters a = new NavigationParameters
                    {
                        { "ViPhamID", obj.ViPhamID },
                        { "fromPage", "QD" }
                    };
                    await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), a);
                });
            }
        }

        /// <summary>
        /// The handler compares each record's ViPhamID as a string with the message payload and
        /// removes the first match. When the list becomes empty, the empty state is shown.
        /// </summary>
        public DanhSachQuyetDinhViewModel(INavigationService navigationService) : base(navigationService)
        {
            MessagingCenter.Subscribe<string>(this, "_itemQuyetDinh", (id) =>
            {
                DSDaGui.Remove(DSDaGui.Where(x => x.ViPhamID.ToString() == id).FirstOrDefault());
                if (DSDaGui?.Count == 0) IsHaveData = false;
            });
        }

        /// <summary>
        /// Going back to this page only hides the processing modal, so the list, the filters and
        /// the scroll position are kept.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Backward)
            {
                IsModalXuLy = false;
                return base.OnNavigationAsync(parameters, navigationType);
            }

            // The three loaders are async void and run at the same time. Get_DM_LoaiPA reloads the
            // list again once it has set _loaiPAID, so the list is first requested without a case
            // type and then with the first one.
            Get_DM_LoaiPA();
            GetDsTraCuuViPham();
            GetPhuong();
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Builds the image list for the media viewer from a single string of paths.
        /// </summary>
        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(
              async (tep) =>
              {
                  if (IsBusy)
                  {
                      return;
                  }
                  IsBusy = true;
                  NavigationParameters parameters = new NavigationParameters();
                  List<string> urlImage = new List<string>();
                  if (!string.IsNullOrEmpty(tep))
                  {
                      // Paths are separated by '@' and empty pieces are skipped, so "a.jpg@@b.jpg"
                      // yields two URLs, each prefixed with Url_Web. A null or empty string opens
                      // the viewer with an empty list.
                      string[] url = tep.Split('@');
                      foreach (var item in url)
                      {
                          if (!string.IsNullOrEmpty(item))
                              urlImage.Add(App._connectAPI.Url_Web + item);
                      }
                  }

                  parameters.Add("ImgURL", urlImage);
                  parameters.Add("Loai", "Link");
                  // The viewer opens at the first image.
                  parameters.Add("Pos", 0);
                  await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), parameters);
                  IsBusy = false;
              });
            }
        }

        /// <summary>
        /// Null selections are ignored; assigning PhuongItem triggers the street load and a reload
        /// through its setter.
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

        #region GetLoaiViPham
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get => _dmLoaiViPham;
            set => SetProperty(ref _dmLoaiViPham, value);
        }

        public ListLoaiViPham ItemHanhVi
        {
            get => _itemHanhVi;
            set => SetProperty(ref _itemHanhVi, value);
        }

        /// <summary>
        /// Acts on the item already bound to ItemHanhVi rather than on a command parameter.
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
        /// Toggles the tapped violation type, then rebuilds loaivp from every selected type and
        /// reloads the list. Any exception is swallowed, which leaves the list as it was.
        /// </summary>
        private void SelectItemHanhVi()
        {
            try
            {
                string newlvp = string.Empty;
                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        item.IsSelected = !item.IsSelected;
                        if (item.IsSelected)
                        {
                            item.Color = "#FF5722";
                            item.ColorTextHanhVi = Color.White;
                            // CheckIcon with true swaps between the plain and the _White icon, so
                            // the same call is right for both selecting and deselecting.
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

                // IDs are joined in collection order. With types 3 and 5 selected this builds
                // "3,5," and the trim below gives "3,5"; with none selected loaivp becomes empty.
                foreach (var item in DmLoaiViPham)
                {
                    if (item.IsSelected == true)
                    {
                        newlvp = newlvp + item.LoaiViPhamID.ToString() + ",";
                    }
                }

                if (!string.IsNullOrEmpty(newlvp))
                {
                    loaivp = newlvp.Trim(',');
                }
                else
                {
                    loaivp = string.Empty;
                }
                GetDsTraCuuViPham();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Replaces DmLoaiViPham only when the service returns at least one item. An empty or null
        /// result leaves the previous case type's list on screen.
        /// </summary>
        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var result = await App._connectAPI.GetLoaiViPham(loai, null);
                if (result?.Count > 0)
                {
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                    foreach (ListLoaiViPham item in result)
                    {
                        // At load time the icon is picked from the type ID, not from the server
                        // data.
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
        #endregion

        #region LoaiPA
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get => _dm_LoaiPA;
            set => SetProperty(ref _dm_LoaiPA, value);
        }

        /// <summary>
        /// Marks only the tapped case type active by MaLoai, stores its ID for the list query,
        /// clears the violation type filter and loads that type's violation types before reloading.
        /// </summary>
        public Command ChonLoaiPA
        {
            get
            {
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

                    _loaiPAID = loai.ID.ToString();
                    // Resets the type filter because the old selection belongs to the previous
                    // case type's list.
                    loaivp = null;
                    GetLoaiViPham(loai.ID.ToString());
                    GetDsTraCuuViPham();
                    IsBusy = false;
                });
            }
        }

        private async void Get_DM_LoaiPA()
        {
            try
            {
                // The first item of the result becomes the default filter, so the server's order
                // decides which case type is preselected.
                var result = await App._connectAPI.GetDMLoaiPA("1,2,4");
                if (result?.Count > 0)
                {
                    // The first case type is shown as preselected, its violation types are
                    // loaded and the list is reloaded by it.
                    result[0].IsActive = true;
                    result[0].BackColor = Color.FromHex("#EF9C0D");
                    _loaiPAID = result[0].ID.ToString();
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(result);
                    GetLoaiViPham(result[0].ID.ToString());
                    GetDsTraCuuViPham();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion

        #region LocDanhSachQD

        #region PhuongDuong
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }

        /// <summary>
        /// The setter stores the value first, so a null still clears the selection but stops there
        /// without loading streets or reloading.
        /// </summary>
        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value == null)
                    return;
                PhuongDaChon(value.PhuongID);
                // Setting DuongItem to null stores it and returns without a reload, so a new ward
                // causes exactly one reload, the one below.
                DuongItem = null;
                GetDsTraCuuViPham();
            }
        }

        /// <summary>
        /// Only a non-null street reloads the list; clearing it waits for the next filter change.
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

        public ObservableCollection<ListDuong> DmDuongs
        {
            get => _dmDuongs;
            set => SetProperty(ref _dmDuongs, value);
        }

        /// <summary>
        /// Keeps the previous ward list when the service returns null.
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

        /// <summary>
        /// A null phuongId becomes an empty string through Nullable&lt;int&gt;.ToString().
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

        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }

        /// <summary>
        /// Rebuilds the list from page 1 with the current filters. A new collection is assigned at
        /// once, so old records vanish while page 1 loads. The local dsDaGui keeps the collection
        /// this call made, so a slower earlier call adds its results to its own collection, not to
        /// the one now shown.
        /// </summary>
        private async void GetDsTraCuuViPham()
        {
            try
            {
                IsLoadingInit = true;
                // Set to true up front so the empty state is not shown while page 1 is loading.
                IsHaveData = true;
                // Captured by OnLoadMore and incremented before each fetch, so the first scroll
                // fetch asks for page "2", then "3", and so on.
                int _pageIndex = 1;
                // Ward and street are captured here for every later page. Case type, type filter
                // and status are read from the fields on each load, so they reflect whatever
                // values those fields hold at that time.
                string maphuong = PhuongItem?.PhuongID.ToString();
                string maduong = DuongItem?.DuongID.ToString();
                var dsDaGui = DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        _pageIndex++;
                        var dsvipham = await App._connectAPI.DanhSachQuyetDinh(_loaiPAID, loaivp, LoaiXuLy, App._appSetting.UserName, maphuong, maduong, null, _pageIndex.ToString());
                        if (dsvipham?.Count > 0)
                        {
                            foreach (var item in dsvipham)
                            {
                                // Relative media paths from the server are made absolute; null
                                // paths stay null so the view can hide them.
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
                                // CheckSoBB and CheckSoQD mark records that already carry a SoBB
                                // or a SoQD number.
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
                        // A page of 10 or more items keeps paging on and a shorter one stops it.
                        // For a null result the lifted comparison is false, so paging stops.
                        IsPhanTrang = dsvipham?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return dsvipham;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // Page 1 uses the same query as OnLoadMore. A null result throws at Count and ends
                // in the catch block, which shows the empty state.
                var result = await App._connectAPI.DanhSachQuyetDinh(_loaiPAID, loaivp, LoaiXuLy, App._appSetting.UserName, maphuong, maduong, null, _pageIndex.ToString());
                if (result.Count > 0)
                {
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
                    dsDaGui.AddRange(result);
                }
                IsPhanTrang = result?.Count >= 10 ? true : false;
                // With 0 records the empty state is shown; with 7 records the list is shown but
                // paging stops.
                IsHaveData = result?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // Any failure stops paging, shows the empty state and clears the loading
                // indicator, so the page never stays in the loading state.
                IsPhanTrang = false;
                IsHaveData = false;
                IsLoadingInit = false;
                Console.WriteLine(ex);
            }
        }
        #endregion

        /// <summary>
        /// Removes the MessagingCenter subscriptions so no messages reach this instance after it is
        /// destroyed.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string>(this, "_itemQuyetDinh");
            MessagingCenter.Unsubscribe<string, string>(this, "TepTin");
        }


        /// <summary>
        /// With isCheck true it swaps between the plain and the _White icon, so "Road.png" becomes
        /// "Road_White.png" and back, and any unknown name gives "Trash_White.png". With false it
        /// maps a type ID "1", "2" or "3" to an icon, and any other ID gives "Trash.png".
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
                    return icon;
                }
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
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Comma-separated IDs of the selected violation types; null or empty sends no type filter.
        /// </summary>
        private string loaivp;
        private string _loaiXuLy;
        private bool _isModalXuLy;
        /// <summary>
        /// Set by XuLyCommand and read by GoXuLyCommnand, so it holds the record most recently
        /// opened in the processing modal.
        /// </summary>
        private string _viPhamID;

        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        private ListLoaiViPham _itemHanhVi;

        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;

        private ObservableCollection<ListPhuong> _dmPhuongs;
        private ListPhuong _phuongItem;
        private ListDuong _duongItem;
        private ObservableCollection<ListDuong> _dmDuongs;
        private InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;
        /// <summary>
        /// ID of the active case type; it stays null until Get_DM_LoaiPA or ChonLoaiPA sets it.
        /// </summary>
        private string _loaiPAID;


        /// <summary>
        /// Finds the work chat group for a record and opens it, showing a loading overlay
        /// meanwhile.
        /// </summary>
        public System.Windows.Input.ICommand GoChat
        {
            get
            {
                return new Command<ListTraCuuViPham>(
               async (obj) =>
               {
                   try
                   {
                       if (IsBusy)
                       {
                           return;
                       }
                       IsBusy = true;
                       App._common.ShowLoading("Đang xử lý");
                       // Value throws if the record has no ViPhamID; the catch then hides the
                       // overlay and clears IsBusy.
                       long _viPhamID = obj.ViPhamID.Value;
                       // Returns null when no group is found, and the user then just stays on this
                       // page.
                       var group = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                       if (group != null)
                       {
                           NavigationParameters a = new NavigationParameters();
                           LichSuModel lichSuModel = new LichSuModel();
                           lichSuModel.groupCode = group.groupCode;
                           lichSuModel.groupId = group.groupId;
                           lichSuModel.FullName = App._common.GetNameGroupCongViec(group.groupCode);
                           lichSuModel.groupName = group.groupName;
                           // The record's id is passed on as FlagIDGroup so the chat page stays
                           // tied to this record.
                           lichSuModel.FlagIDGroup = _viPhamID;
                           a.Add("infoGroup", lichSuModel);
                           // The overlay is hidden before navigating so it does not cover the chat
                           // page.
                           App._common.HideLoading();
                           await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), a);
                       }
                       else
                       {
                           App._common.HideLoading();
                       }
                       // Reached only after navigation completes, so repeated taps stay blocked
                       // until the chat page has opened.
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
    }
}
