/*
 * Drives a filtered, paged list of ListTraCuuViPham records and the actions that can be started
 * from it. Each filter input changes private fields or bound properties and then calls
 * GetDsTraCuuViPham, which rebuilds DSXuLy from page 1 using whatever filter values are current.
 * The filter inputs are the Dm_LoaiPA buttons, the DmLoaiViPham multi-select, the PhuongItem and
 * DuongItem pickers, and the Hxl and TinhTrang toggles. On a first navigation the categories,
 * Phuong list and Hanxuly are fetched, and the category load starts the first list fetch; on back
 * navigation only the list is refreshed. XuLyCommand stores the chosen record's ID in _viPhamID
 * and opens a modal, and the options in GoXuLyCommnand read that stored ID.
 */
using JalleVia.Models.VPTT;
using JalleVia.Services.InfiniteScrolling;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Navigation;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalleVia.ViewModels.XuLyCongAn
{
    public class DanhSachXuLyCAViewModel : ViewModelBase
    {
        public DanhSachXuLyCAViewModel(INavigationService navigationService, Commons.ICommon common, Commons.Settings.IAppSettings appSettings)
          : base(navigationService, common, appSettings)
        {
            // IsLoadShimmer starts true so the first list load shows the primary shimmer;
            // GetDsTraCuuViPham raises IsLoadShimmer2 only after a finished load has cleared
            // IsLoadShimmer.
            IsLoadShimmer = true;
        }
        /// <summary>
        /// Comma-separated IDs of the selected DmLoaiViPham items, built in ItemSelected. It is an
        /// empty string when nothing is selected and null right after ChonLoaiPA.
        /// </summary>
        private string _loaivp;
        /// <summary>
        /// ID of the record whose modal XuLyCommand opened. GoXuLyCommnand sends it with every
        /// option, and it stays set after the modal closes until another record is chosen.
        /// </summary>
        private long? _viPhamID;
        private bool _huybb;
        private bool _isModalXuLy;
        private bool _isXuLyLai;
        private string _tinhtrang;
        private string _hxl;
        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        /// <summary>
        /// ID of the active Dm_LoaiPA entry, set to the first entry on load and changed by
        /// ChonLoaiPA. It is passed as the first filter to DanhSachXuLy.
        /// </summary>
        private string _loaipa;
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        private ObservableCollection<ListPhuong> _dmPhuongs;
        private ListPhuong _phuongItem;
        private ListDuong _duongItem;
        private ObservableCollection<ListDuong> _dmDuongs;
        #region Property
        public bool Huybb
        {
            get { return _huybb; }
            set { SetProperty(ref _huybb, value); }
        }

        public bool IsModalXuLy
        {
            get { return _isModalXuLy; }
            set { SetProperty(ref _isModalXuLy, value); }
        }

        public bool IsXuLyLai
        {
            get { return _isXuLyLai; }
            set { SetProperty(ref _isXuLyLai, value); }
        }

        public Command XuLyCommand
        {
            get
            {
                // Only opens the modal and remembers the record; the action itself is picked later
                // through GoXuLyCommnand.
                return new Command<ListTraCuuViPham>((obj) =>
               {
                   IsModalXuLy = true;
                   _viPhamID = obj.ViPhamID;
               });
            }
        }
        public Command ClickCloseModalXuLy
        {
            get
            {
                return new Command<ListTraCuuViPham>((obj) =>
                {
                    // The parameter is ignored, since closing needs no record.
                    IsModalXuLy = false;
                });
            }
        }
        public Command GoXuLyCommnand
        {
            get
            {
                return new Command<string>(async (xlparam) =>
                {
                    var param = new NavigationParameters();
                    param.Add("ViPhamID", _viPhamID);
                    // "1" to "3" navigate to a page with the stored ID. "4" asks for confirmation,
                    // then calls SendTinRac with the current unit, user name and "PACA", and
                    // refreshes the list only when that call returns true. Any other value just
                    // closes the modal.
                    switch (xlparam)
                    {
                        case "1":
                            await NavigationService.NavigateAsync(new Uri("PhanHoiCA", UriKind.Relative), param);
                            break;
                        case "2":
                            await NavigationService.NavigateAsync(new Uri("ChuyenCongAn", UriKind.Relative), param);
                            break;
                        case "3":
                            await NavigationService.NavigateAsync(new Uri("XuLyCA", UriKind.Relative), param);
                            break;
                        case "4":
#pragma warning disable CS0618 // 'Application.MainPage' is obsolete: 'This API will soon be unavailable. Use the Windows.UI.Popups API instead: https://go.microsoft.com/fwlink/?linkid=2015280'
                            var choiceBox = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông Báo", "Bạn có muốn đưa tin này vào mục tin rác ?", "Có", "Không");
#pragma warning restore CS0618 // 'Application.MainPage' is obsolete: 'This API will soon be unavailable. Use the Windows.UI.Popups API instead: https://go.microsoft.com/fwlink/?linkid=2015280'
                            if (choiceBox)
                            {
                                _common.ShowLoading("Đang xử lý");
                                var IsTinRac = await _connectAPI.SendTinRac(_viPhamID.ToString(), _appSetting.DonViID.ToString(), _appSetting.UserName, _appSetting.FullName, "PACA");
                                if (IsTinRac)
                                {
                                    GetDsTraCuuViPham();
                                }
                                _common.HideLoading();
                            }
                            break;
                    }
                    // Runs after every branch, including a declined confirmation, so the modal is
                    // closed after any choice.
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
                    var param = new NavigationParameters();
                    param.Add("ViPhamID", itemvp.ViPhamID);
                    // Opens the detail page for the tapped record; IsXuLy is passed as true on
                    // every tap from this list.
                    param.Add("IsXuLy",true);
                    await NavigationService.NavigateAsync(new Uri("ChiTietCA",UriKind.Relative),param);
                });
            }
        }

        //Label tinh trang
        public string TinhTrang
        {
            get { return _tinhtrang; }
            set { SetProperty(ref _tinhtrang, value); }
        }

        public string Hxl
        {
            get { return _hxl; }
            set { SetProperty(ref _hxl, value); }
        }

        public Command ChonHXLCommnand
        {
            get
            {
                return new Command<string>((hxl) =>
               {
                   // The guard spans only the synchronous part. GetDsTraCuuViPham is async void,
                   // so IsBusy is cleared before its fetch finishes, and overlapping fetches are
                   // settled by the reference check inside that method.
                   if (IsBusy)
                   {
                       return;
                   }
                   IsBusy = true;

                   // "DXL" toggles TinhTrang between "DXL" and empty and drops any Hxl filter. Any
                   // other value is an Hxl choice: a new value is set together with TinhTrang
                   // "CXL", and picking the current value again clears both. Example: tapping "A"
                   // sets Hxl "A" and TinhTrang "CXL", and tapping "A" again leaves both empty.
                   if (hxl == "DXL")
                   {
                       TinhTrang = TinhTrang != hxl ? hxl : String.Empty;
                       Hxl = string.Empty;
                       GetDsTraCuuViPham();
                   }
                   else
                   {
                       if (Hxl != hxl)
                       {
                           Hxl = hxl;
                           TinhTrang = "CXL";
                           GetDsTraCuuViPham();
                       }
                       else
                       {
                           Hxl = String.Empty;
                           TinhTrang = String.Empty;
                           GetDsTraCuuViPham();
                       }
                   }

                   IsBusy = false;
               });
            }
        }
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get { return _dmLoaiViPham; }
            set { SetProperty(ref _dmLoaiViPham, value); }
        }
        public Command ItemSelected
        {
            get
            {
                return new Command<ListLoaiViPham>((obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    try
                    {
                        string loaivp = string.Empty;
                        // Walks the whole list so that, besides flipping the tapped item, it
                        // collects the IDs of every selected item. Example: items 2 and 5 selected
                        // give "2,5,", which is trimmed to "2,5".
                        foreach (var item in DmLoaiViPham)
                        {
                            if (item.LoaiViPhamID == obj.LoaiViPhamID)
                            {
                                item.IsSelected = !item.IsSelected;

                                if (item.IsSelected)
                                {
                                    item.Color = "#FF5722";
                                    item.ColorTextHanhVi = Color.White;
                                    // With isCheck, CheckIcon swaps a plain icon with its _White
                                    // form. That is why both branches make the same call, and each
                                    // tap flips the icon.
                                    item.Icon = CheckIcon(item.Icon, true);
                                }
                                else
                                {
                                    item.Color = "White";
                                    item.ColorTextHanhVi = Color.Gray;
                                    item.Icon = CheckIcon(item.Icon, true);
                                }
                            }
                            if (item.IsSelected)
                            {
                                loaivp += item.LoaiViPhamID.ToString() + ",";
                            }
                        }

                        // Trim(',') drops the trailing comma; with no selection the field becomes
                        // an empty string.
                        _loaivp = String.IsNullOrEmpty(loaivp) ? string.Empty : loaivp?.Trim(',');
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

        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var vm = await _connectAPI.GetLoaiViPham(loai);
                // A null or empty result leaves the previous DmLoaiViPham in place, and errors are
                // only written to the console.
                if (vm?.Count > 0)
                {
                    foreach (var item in vm)
                    {
                        // Icons are picked by ID here, without isCheck: "1" gives Trash.png, "2"
                        // Road.png, "3" Build.png and anything else Trash.png. ItemSelected later
                        // flips them to their white forms.
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString());
                    }
                    DmLoaiViPham = vm;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get { return _dm_LoaiPA; }
            set { SetProperty(ref _dm_LoaiPA, value); }
        }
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
                        // Entries matching the tapped MaLoai get the highlight colour and all
                        // others get the default colour.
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
                    // Clears the type selection because GetLoaiViPham reloads DmLoaiViPham for the
                    // new category, and the list fetch below should not filter by IDs picked under
                    // the old one. GetLoaiViPham is not awaited, so both requests run together.
                    _loaivp = null;
                    GetLoaiViPham(loai.ID.ToString());
                    GetDsTraCuuViPham();

                    IsBusy = false;
                });
            }
        }
        private async void Get_DM_LoaiPA()
        {
            // With a null or empty result nothing is selected and no list fetch starts, so the
            // initial list depends on this call returning at least one category.
            var vm = await _connectAPI.GetDMLoaiPA("PACA");
            if (vm?.Count > 0)
            {
                // The first entry becomes the default category, matching the _loaipa set below.
                vm[0].IsActive = true;
                vm[0].BackColor = Color.FromHex("#EF9C0D");
                _loaipa = vm[0].ID.ToString();
                Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(vm);
                GetLoaiViPham(vm[0].ID.ToString());
                GetDsTraCuuViPham();
            }
        }
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value); }
        }
        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            set
            {
                SetProperty(ref _phuongItem, value);
                // Assigning null only stores the value and starts no fetch, which lets ChonPhuong
                // clear DuongItem without a second list load.
                if (value == null) return;
                ChonPhuong();
            }
        }
        public ListDuong DuongItem
        {
            get { return _duongItem; }
            set { 
                SetProperty(ref _duongItem, value);
                if (value == null) return;
                ChonDuong();
            }
        }
        public ObservableCollection<ListDuong> DmDuongs
        {
            get { return _dmDuongs; }
            set { SetProperty(ref _dmDuongs, value); }
        }
        private async void GetPhuong()
        {
            var vm = await _connectAPI.GetPhuong();
            // A null or empty result keeps the previous DmPhuongs.
            if (vm?.Count > 0)
            {
                DmPhuongs = vm;
            }
        }
        private void ChonPhuong()
        {
            if(PhuongItem != null) 
            {
                // PhuongDaChon is async void and not awaited, so the street list may arrive after
                // the list fetch below has started.
                PhuongDaChon(PhuongItem.PhuongID);
                // Clears the old street before fetching, so maduong is not sent for a street
                // picked under the previous Phuong.
                DuongItem = null;
                GetDsTraCuuViPham();
            }
        }
        private void ChonDuong()
        {
            if(DuongItem != null)
            {
                GetDsTraCuuViPham();
            }
        }
        private async void PhuongDaChon(int? phuongId)
        {
            var vm = await _connectAPI.GetDuong(phuongId.ToString());
            // A Phuong with no streets leaves the previous DmDuongs in place.
            if (vm?.Count > 0)
            {
                DmDuongs = vm;
            }
        }
        private InfiniteScrollCollection<ListTraCuuViPham> _dsXuLy;
        public InfiniteScrollCollection<ListTraCuuViPham> DSXuLy
        {
            get { return _dsXuLy; }
            set { SetProperty(ref _dsXuLy, value); }
        }
        
        /// <summary>
        /// Replaces DSXuLy with a new InfiniteScrollCollection and loads page 1 into it; the
        /// collection's OnLoadMore fetches the later pages. Every call starts again from page 1.
        /// </summary>
        private async void GetDsTraCuuViPham()
        {
            try
            {
                // Only the very first load uses IsLoadShimmer; later loads show IsLoadShimmer2
                // instead.
                if (!IsLoadShimmer) IsLoadShimmer2 = true;
                IsHaveData = true;

                // Captured by OnLoadMore, so each collection counts its own pages: the first load
                // uses 1 and later loads use 2, 3 and so on.
                var _pageIndex = 1;

                string maphuong, maduong = String.Empty;

                // maphuong and maduong are fixed as strings here. By contrast, _loaipa, _loaivp,
                // Hxl and TinhTrang are read again each time OnLoadMore runs.
                maphuong = PhuongItem?.PhuongID.ToString();
                maduong = DuongItem?.DuongID.ToString();

                var dsXuLy = DSXuLy = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;

                        _pageIndex += 1;
                        var vm = await _connectAPI.DanhSachXuLy(_loaipa,_loaivp,Hxl, _appSetting.UserName, maphuong, maduong, TinhTrang ,_pageIndex.ToString() );
                        if (vm?.Count > 0)
                        {
                            foreach (var item in vm)
                            {
                                // Server paths are made absolute by prefixing Url_Web, and
                                // CheckSoBB and CheckSoQD flag records that carry SoBB or SoQD.
                                // The first page below goes through the same steps.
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

                        // A page of 10 or more rows means more may follow: 10 rows keep paging on
                        // and 7 rows stop it. IsPhanTrang is a shared property that OnCanLoadMore
                        // reads.
                        IsPhanTrang = vm?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return vm;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                var ds = await _connectAPI.DanhSachXuLy(_loaipa,_loaivp, Hxl, _appSetting.UserName, maphuong, maduong, TinhTrang, _pageIndex.ToString() );
                // If another call replaced DSXuLy while this fetch was waiting, these results are
                // dropped, so an older, slower query cannot fill the newer list.
                if (!ReferenceEquals(dsXuLy, DSXuLy)) return;
                if (ds?.Count > 0)
                {
                    foreach (var item in ds)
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

                    DSXuLy.AddRange(ds);
                    // IsXuLyLai is taken only from the first record of page 1.
                    IsXuLyLai = ds[0].IsXuLyLai;
                }
                IsPhanTrang = ds?.Count >= 10 ? true : false;
                // IsHaveData was set true up front and is recomputed here; no rows gives false.
                IsHaveData = ds?.Count > 0 ? true : false;

                IsLoadShimmer = false;
                IsLoadShimmer2 = false;
            }
            catch (Exception ex)
            {
                // On failure every loading flag is cleared and paging stops, so the view does not
                // stay in a loading state.
                IsPhanTrang = false;
                IsHaveData = false;
                IsLoadShimmer = false;
                IsLoadShimmer2 = false;
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Returning by back navigation only refreshes the list and closes the modal. Any other
            // navigation loads the lookup data, and Get_DM_LoaiPA then starts the first list
            // fetch.
            if(parameters.GetNavigationMode() == NavigationMode.Back)
            {
                GetDsTraCuuViPham();
                IsModalXuLy = false;
            }
            else
            {
                // These three async void calls run side by side; none waits for another.
                Get_DM_LoaiPA();
                GetPhuong();
                GetHanXuLy();
            }

        }

        private HanXuLyObject _hanXuLy;
        public HanXuLyObject Hanxuly
        {
            get { return _hanXuLy; }
            set { SetProperty(ref _hanXuLy, value); }
        }
        private async void GetHanXuLy()
        {
            var vm =await _connectAPI.GetHanXuLy(_appSetting.UserName);
            // A null result keeps the previous Hanxuly.
            if (vm != null)
            {
                Hanxuly = vm;
            }
        }

        public override void Destroy()
        {
            base.Destroy();
        }
        /// <summary>
        /// Has two modes. With isCheck it toggles a file name between its plain and _White form,
        /// mapping unknown names to "Trash_White.png"; without it, param is an ID mapped to a plain
        /// icon. Example: "Road.png" with isCheck gives "Road_White.png", and passing that result
        /// again gives "Road.png".
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            var icon = string.Empty;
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
                        // Although it sits between cases, the default applies only to values that
                        // match none of the six labels.
                        default:
                            icon = "Trash_White.png";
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
            catch (Exception)
            {

                return null;
            }
        }
        public ICommand XemTapTin => new Command<string>(async (tep) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            var param = new NavigationParameters();
            List<string> pN = new List<string>();
            if (!String.IsNullOrEmpty(tep))
            {
                foreach (var item in tep.Split('@'))
                {
                    if (!String.IsNullOrEmpty(item))
                    {
                        pN.Add(_connectAPI.Url_Web + item);
                    }
                }
            }

            param.Add("ImgURL", pN);
            param.Add("Loai", "Link");
            param.Add("Pos", 0);
            await NavigationService.NavigateAsync(new Uri("Modal_ViewMedia", UriKind.Relative), param);
            // IsBusy is released only after the navigation call completes, so repeated taps
            // meanwhile are ignored.
            IsBusy = false;
        });
    }
    #endregion
}
