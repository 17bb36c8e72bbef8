using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using JalleVia.Commons;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Modal;
using JalleVia.ViewModels.VPTT.TraCuu;
using NugetNavigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.BaoCaoViPham
{
    public class ViPhamDaGuiViewModel : ViewModelBase
    {
        #region Commans
        private Common _common = new Common();
        private string _hanhvi;
        private string _loaiXuLy;

        public string LoaiXuLy
        {
            get => _loaiXuLy;
            set => SetProperty(ref _loaiXuLy, value);
        }
        public Command TinhTrangCommnand => new Command<string>((string tinhtrang) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // Tapping the active status again clears the filter to an empty string, and tapping a
            // different status switches to it. The list is then reloaded with that status.
            LoaiXuLy = (LoaiXuLy != tinhtrang) ? tinhtrang : string.Empty;
            // GetDsTraCuuViPham is async void and is not awaited. IsBusy is released as soon as
            // the load starts, not when it finishes.
            GetDsTraCuuViPham();
            IsBusy = false;
        });
        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (string tep) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    var pra = new NavigationParameters();
                    var lstTapTin = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        // The file string holds several relative paths separated by '@'. Empty
                        // segments, such as one from a trailing '@', are skipped. A null or empty
                        // string opens the viewer with an empty list at position 0.
                        var arr = tep.Split('@');
                        foreach (var item in arr)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                lstTapTin.Add(App._connectAPI.Url_Web + item);
                            }
                        }
                    }

                    pra.Add("ImgURL", lstTapTin);
                    pra.Add("Loai", "Link");
                    pra.Add("Pos", 0);

                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), pra);
                    IsBusy = false;
                });
            }
        }
        public Command GoChat => new Command<ListTraCuuViPham>(async (ListTraCuuViPham obj) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                _common.ShowLoading("Đang xử lý");
                // ViPhamID is nullable, and .Value throws on null. That exception lands in the
                // catch below, which hides the loader and clears IsBusy.
                long _viPhamID = obj.ViPhamID.Value;
                // The work group is looked up by location, the type code "5", the report id, the
                // current user and the unit. A null result means no group, and the command only
                // hides the loader.
                ShareXayDung.Models.resultDanhSachNhom dataDanhSach = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                if (dataDanhSach != null)
                {
                    var pra = new NavigationParameters();
                    var infoGroup = new LichSuModel();
                    infoGroup.groupCode = dataDanhSach.groupCode;
                    infoGroup.groupId = dataDanhSach.groupId;
                    infoGroup.FullName = App._common.GetNameGroupCongViec(dataDanhSach.groupCode);
                    infoGroup.groupName = dataDanhSach.groupName;
                    // The report id is carried as the group's flag id so the chat screen can tie
                    // messages back to this case.
                    infoGroup.FlagIDGroup = _viPhamID;
                    pra.Add("infoGroup", infoGroup);

                    _common.HideLoading();
                    await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), pra);
                }
                else
                {
                    _common.HideLoading();
                }
                IsBusy = false;
            }
            catch (Exception e)
            {
                _common.HideLoading();
                IsBusy = false;
            }
        });
        public Command ItemTappedCommand => new Command<ListTraCuuViPham>(async (ListTraCuuViPham itemvp) =>
        {
            var pra = new NavigationParameters();
            pra.Add("ViPhamID", itemvp.ViPhamID);
            // An empty fromPage is passed on purpose. The detail screen gets the key with no
            // source page.
            pra.Add("fromPage", "");
            await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), pra);
        });

        #endregion

        public ViPhamDaGuiViewModel(INavigationService navigationService) : base(navigationService)
        {
            
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // These three loads are async void and fire concurrently. The first list request can
            // therefore run before the category and ward lists arrive, and before a category id
            // has been chosen; Get_DM_LoaiPA loads the list again by the first category.
            Get_DM_LoaiPA();
            GetPhuong();
            GetDsTraCuuViPham();
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Hành vi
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

        public Command ItemSelected => new Command(() =>
        {
            if (ItemHanhVi != null)
            {
                SelectItemHanhVi();
            }
        });

        private void SelectItemHanhVi()
        {
            try
            {
                string LoaiViPhamStr = string.Empty;

                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        // Only the tapped type flips. Other selections stay, so several types can
                        // be active at once.
                        item.IsSelected = !item.IsSelected;
                        if (item.IsSelected)
                        {
                            item.Color = "#FF5722";
                            item.ColorTextHanhVi = Color.White;
                            item.Icon = CheckIcon(item.Icon, true);
                        }
                        else
                        {
                            item.Color = "Transparent";
                            item.ColorTextHanhVi = Color.Gray;
                            // Both branches call CheckIcon with true, which toggles between the
                            // normal and white icon names. Starting from the normal icon,
                            // selecting or deselecting a type each swaps the icon.
                            item.Icon = CheckIcon(item.Icon, true);
                        }
                    }
                }

                foreach (var item in DmLoaiViPham)
                {
                    if (item.IsSelected)
                    {
                        // Selected ids are joined by commas, with the trailing comma trimmed
                        // below. For example, ids 1 and 3 give "1,3", and no selection gives an
                        // empty string.
                        LoaiViPhamStr = LoaiViPhamStr + item.LoaiViPhamID.ToString() + ",";
                    }
                }

                _hanhvi = string.IsNullOrEmpty(LoaiViPhamStr) ? string.Empty : LoaiViPhamStr.Trim(',');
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
                var lstLVP = await App._connectAPI.GetLoaiViPham(loai, null);
                if (lstLVP?.Count > 0)
                {
                    // The type list is replaced only when the server returns items. An empty or
                    // failed result keeps the previous category's types on screen.
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>();
                    foreach (var item in lstLVP)
                    {
                        // The icon is chosen from the type id. Ids 1, 2 and 3 map to known icons,
                        // and any other id falls back to the trash icon.
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString());
                        DmLoaiViPham.Add(item);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        #endregion

        #region MenuAction
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get => _dm_LoaiPA;
            set => SetProperty(ref _dm_LoaiPA, value);
        }
        private string _loaiPAID;

        public Command ChonLoaiPA => new Command<DMLoaiPA>((DMLoaiPA loai) =>
        {
            try
            {
                if (IsBusy) return;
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

                // Switching category clears the type filter before reloading. This keeps type ids
                // from the old category out of the new query.
                _loaiPAID = loai.ID.ToString();
                _hanhvi = null;
                GetLoaiViPham(loai.ID.ToString());
                GetDsTraCuuViPham();
                IsBusy = false;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debugger.Break();
            }
        });
        private async void Get_DM_LoaiPA()
        {
            try
            {
                // The categories requested are the codes "1,2,4". The first one returned is marked
                // active, its types are loaded and the list is reloaded by it; as with a tapped
                // category, the type filter of the one before is dropped.
                var item = await App._connectAPI.GetDMLoaiPA("1,2,4");
                if (item?.Count > 0)
                {
                    item[0].IsActive = true;
                    item[0].BackColor = Color.FromHex("#EF9C0D");
                    _loaiPAID = item[0].ID.ToString();
                    _hanhvi = null;
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(item);
                    GetLoaiViPham(item[0].ID.ToString());
                    GetDsTraCuuViPham();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        #endregion

        #region Phường - Đường

        private ObservableCollection<ListPhuong> _dmPhuongs;
        private ListPhuong _phuongItem;
        private ListDuong _duongItem;
        private ObservableCollection<ListDuong> _dmDuongs;

        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }

        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set
            {
                SetProperty(ref _phuongItem, value);
                // Clearing the ward or street with null only stores it. No reload is triggered,
                // but the next reload drops that filter.
                if (value == null)
                {
                    return;
                }

                ChonPhuong();
            }
        }

        public ListDuong DuongItem
        {
            get => _duongItem;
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

        public ObservableCollection<ListDuong> DmDuongs
        {
            get => _dmDuongs;
            set => SetProperty(ref _dmDuongs, value);
        }

        public Command SelectPhuong => new Command<ListPhuong>((ListPhuong item) =>
        {
            if (item == null) return;
            PhuongItem = item;
        });
        private async void GetPhuong()
        {
            try
            {
                var lstPhuong = await App._connectAPI.GetPhuong();
                if (lstPhuong != null)
                {
                    DmPhuongs = lstPhuong;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void ChonPhuong()
        {
            try
            {
                if (PhuongItem != null)
                {
                    // The street list is requested for the chosen ward without being awaited. The
                    // report list reloads at once, without the previous ward's street.
                    PhuongDaChon(PhuongItem.PhuongID);
                    DuongItem = null;
                    GetDsTraCuuViPham();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                var lstDuong = await App._connectAPI.GetDuong(phuongId.ToString());
                if (lstDuong != null)
                {
                    DmDuongs = lstDuong;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        #endregion

        #region ViPhamDaGui

        private InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;

        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }

        private async void GetDsTraCuuViPham()
        {
            try
            {
                this.IsLoadingInit = true;
                this.IsHaveData = true;
                var _pageIndex = 1;
                var imei = await _common.GetImei();
                var maphuong = PhuongItem?.PhuongID.ToString();
                var maduong = DuongItem?.DuongID.ToString();

                // Each rebuild starts a fresh collection whose load-more closure captures its own
                // page counter and filter values. Filter changes made later do not reach an older
                // collection's paging. It stays on the values read when it was built.
                var dsDaGui = DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        this.IsLoading = true;
                        // The first request uses page 1, so the first scroll load asks for page 2.
                        // Page numbers are 1-based and sent to the server as strings.
                        _pageIndex = _pageIndex + 1;
                        var item = await App._connectAPI.DanhSachDaGui(_loaiPAID, _hanhvi, imei, maphuong, maduong, LoaiXuLy, _pageIndex.ToString());
                        if (item?.Count > 0)
                        {
                            foreach (var items in item)
                            {
                                // Server paths come back relative and are made absolute against
                                // the web base. A null URL is left null, so the view can tell a
                                // missing photo from an empty one.
                                if (items.URL1 != null)
                                {
                                    items.URL1 = App._connectAPI.Url_Web + items.URL1;
                                }

                                if (items.URL2 != null)
                                {
                                    items.URL2 = App._connectAPI.Url_Web + items.URL2;
                                }

                                if (items.URL3 != null)
                                {
                                    items.URL3 = App._connectAPI.Url_Web + items.URL3;
                                }

                                // These flags are set only when a number is present. An item
                                // without SoBB or SoQD keeps whatever default the model gives it.
                                if (items.SoBB != null)
                                {
                                    items.CheckSoBB = true;
                                }

                                if (items.SoQD != null)
                                {
                                    items.CheckSoQD = true;
                                }
                            }
                        }

                        // Paging continues only while a page comes back full. For example, a page
                        // of 10 allows another load, and a page of 7 or an empty result stops it.
                        // A null result also stops it, because the lifted comparison is false.
                        this.IsPhanTrang = item?.Count >= 10;
                        this.IsLoading = false;
                        return item;
                    },
                    OnCanLoadMore = () => IsPhanTrang
                };

                // The first page is fetched after the collection is assigned. Scroll-driven loads
                // on the new collection therefore depend on IsPhanTrang, which is only set after
                // this call returns.
                var dataDSDaGui = await App._connectAPI.DanhSachDaGui(_loaiPAID, _hanhvi, imei, maphuong, maduong, LoaiXuLy, _pageIndex.ToString());
                if (dataDSDaGui?.Count > 0)
                {
                    foreach (var items in dataDSDaGui)
                    {
                        if (items.URL1 != null)
                        {
                            items.URL1 = App._connectAPI.Url_Web + items.URL1;
                        }

                        if (items.URL2 != null)
                        {
                            items.URL2 = App._connectAPI.Url_Web + items.URL2;
                        }

                        if (items.URL3 != null)
                        {
                            items.URL3 = App._connectAPI.Url_Web + items.URL3;
                        }

                        if (items.SoBB != null)
                        {
                            items.CheckSoBB = true;
                        }

                        if (items.SoQD != null)
                        {
                            items.CheckSoQD = true;
                        }
                    }

                    dsDaGui.AddRange(dataDSDaGui);
                }

                this.IsPhanTrang = dataDSDaGui?.Count >= 10;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            // This runs after the catch as well. A failed request still clears the initial loading
            // state and reports whether any rows are shown.
            this.IsHaveData = DSDaGui?.Count > 0;
            this.IsLoadingInit = false;
        }
        #endregion

        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string,string>(this, "TepTin");
        }

        /// <summary>
        /// With isCheck set, the input is an icon file name and is swapped with its white or normal
        /// variant, and an unknown name gives the white trash icon. Without isCheck, the input is a
        /// type id.
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string _icon = string.Empty;
            try
            {
                if (isCheck)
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
                }
                else
                {
                    switch (param)
                    {
                        case "1":
                            _icon = "Trash.png";
                            break;
                        case "2":
                            _icon = "Road.png";
                            break;
                        case "3":
                            _icon = "Build.png";
                            break;
                        default:
                            _icon = "Trash.png";
                            break;
                    }
                }

                return _icon;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
