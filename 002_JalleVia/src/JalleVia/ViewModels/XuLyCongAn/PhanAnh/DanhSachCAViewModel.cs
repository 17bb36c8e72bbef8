/*
 * Shows a paged, filterable list of complaints from the API. Every filter change (date range,
 * complaint category, selected violation types, ward, street or deadline) calls GetDsTraCuuViPham,
 * which builds a new infinite-scroll collection and loads page 1. The filters live in shared state
 * (_loaipa, _loaivp, HanXuLy, TuNgay, DenNgay, PhuongItem, DuongItem), and the list query reads
 * them. On a non-back navigation the page loads the categories and wards. Loading the categories
 * selects the first one, which in turn loads its violation types and the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using JalleVia.Commons;
using JalleVia.Models.Main;
using JalleVia.Models.VPTT;
using JalleVia.Services.InfiniteScrolling;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using JalleVia.Views.XuLyCongAn.PhanAnh;


namespace JalleVia.ViewModels.XuLyCongAn.PhanAnh
{
    public class DanhSachCAViewModel : ViewModelBase
    {
        #region Property

        private DateTime? _tuNgay;
        public DateTime? TuNgay
        {
            get => _tuNgay;
            set => SetProperty(ref _tuNgay, value);

        }

        private DateTime? _denNgay;
        public DateTime? DenNgay
        {
            get => _denNgay;
            set => SetProperty(ref _denNgay, value);

        }

        /// <summary>
        /// Comma-separated IDs of the selected violation types, such as "2,5". Null or empty sends
        /// no violation-type filter.
        /// </summary>
        private string _loaivp;

        private string _hanxuly;
        public string HanXuLy
        {
            get => _hanxuly;
            set => SetProperty(ref _hanxuly, value);

        }
		/// <summary>
		/// Tapping the current value clears it. With HanXuLy "A", tapping "A" gives "", and tapping
		/// "B" gives "B". The list reloads either way. IsBusy clears before the async reload
		/// finishes.
		/// </summary>
		public Command HanXuLyCommnand => new Command<string>((hxl) =>
        {
            if(IsBusy)
                return;
            IsBusy = true;
            HanXuLy = (HanXuLy == hxl) ? string.Empty : hxl;
            GetDsTraCuuViPham();
            IsBusy =false;
        });

        public ICommand XemTapTin => new Command<string>(async tep =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            var parameter = new NavigationParameters();
            List<string> imgURL = new List<string>();
            if (!string.IsNullOrEmpty(tep))
            {
                string[] line = tep.Split('@');
                foreach (var item in line)
                {
                    if (!string.IsNullOrEmpty(item))
                        imgURL.Add($"{_connectAPI.Url_Web}{item}");
                }
            }

            parameter.Add("ImgURL", imgURL);
            parameter.Add("Loai", "Link");
            parameter.Add("Pos", 0);

            await NavigationService.NavigateAsync(new System.Uri("Modal_ViewMedia", UriKind.Relative), parameter);
            IsBusy = false;
        });

        #endregion

        #region 
        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get => _dmLoaiViPham;
            set => SetProperty(ref _dmLoaiViPham, value);
        }
        /// <summary>
        /// Toggles the tapped violation type by LoaiViPhamID, updates its colours, and swaps its
        /// icon with CheckIcon in flip mode. It then rebuilds _loaivp from every selected item and
        /// reloads the list.
        /// </summary>
        public Command ItemSelected => new Command<ListLoaiViPham>((ListLoaiViPham obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                var param = string.Empty;

                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == obj.LoaiViPhamID)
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
                            item.Icon = CheckIcon(item.Icon, true);
                        }

                    }
                }


                // Selected IDs 2 and 5 give "2,5,", which the trim turns into "2,5". With nothing
                // selected, _loaivp becomes empty.
                foreach (var item in DmLoaiViPham)
                {
                    if (item.IsSelected)
                        param += item.LoaiViPhamID + ",";
                }

                _loaivp = string.IsNullOrEmpty(param) ? string.Empty : param?.Trim(',');

                GetDsTraCuuViPham();

            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                Debugger.Break();
            }
            IsBusy = false;
        });
        /// <summary>
        /// Fetches the violation types for a category and picks each icon from its ID: 1 gives
        /// Trash, 2 gives Road, 3 gives Build, and anything else gives Trash. A null or empty
        /// result leaves the previous DmLoaiViPham in place.
        /// </summary>
        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var listloaivp = await _connectAPI.GetLoaiViPham(loai);
                if (listloaivp?.Count > 0)
                {
                    foreach (var item in listloaivp)
                    {
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString());
                    }
                    DmLoaiViPham = listloaivp;
                }

            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                Debugger.Break();
            }
        }

        #endregion
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get => _dm_LoaiPA;
            set => SetProperty(ref _dm_LoaiPA, value);
        }

        private string _loaipa;
        /// <summary>
        /// Highlights only the chosen category and clears _loaivp, since the violation types get
        /// reloaded for that category. GetLoaiViPham is not awaited, so the list query starts while
        /// the types are still loading.
        /// </summary>
        public Command ChonLoaiPA => new Command<DMLoaiPA>((DMLoaiPA loai) =>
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

            _loaipa = loai.ID.ToString();
            _loaivp = null;
            GetLoaiViPham(loai.ID.ToString());

            GetDsTraCuuViPham();
            IsBusy = false;
        });

        /// <summary>
        /// Preselects the first category, the same way a tap through ChonLoaiPA would. If the call
        /// throws, the list is still loaded, with _loaipa unset.
        /// </summary>
        private async void Get_DM_LoaiPA()
        {
            try
            {
                var result = await _connectAPI.GetDMLoaiPA("PACA");
                if (result?.Count > 0)
                {
                    result[0].IsActive = true;
                    result[0].BackColor = Color.FromHex("#EF9C0D");
                    _loaipa = result[0].ID.ToString();
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(result);
                    GetLoaiViPham(result[0].ID.ToString());
                    GetDsTraCuuViPham();

                }
            }
            catch (Exception)
            {
                Debugger.Break();
                GetDsTraCuuViPham();
            }
        }

        #region PhuongDuong
        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }
        /// <summary>
        /// Picking a ward loads its streets. The list refreshes from PhuongDaChon, not here.
        /// </summary>
        private ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value == null)
                    return;
                PhuongDaChon(value.PhuongID);
            }
        }

        private ListDuong _duongItem;
        /// <summary>
        /// A non-null street refreshes the list right away. A null one just clears the value.
        /// </summary>
        public ListDuong DuongItem
        {
            get => _duongItem;
            set
            {
                SetProperty(ref _duongItem, value);
                if (value == null)
                    return;
                GetDsTraCuuViPham();
            }
        }
        private ObservableCollection<ListDuong> _dmDuongs;
        public ObservableCollection<ListDuong> DmDuongs
        {
            get => _dmDuongs;
            set => SetProperty(ref _dmDuongs, value);
        }

        private async void GetPhuong()
        {
            var result = await _connectAPI.GetPhuong();
            if (result?.Count > 0)
            {
                DmPhuongs = result;
            }
        }
        /// <summary>
        /// If the ward has no streets, DmDuongs keeps its old contents and the list is not
        /// refreshed.
        /// </summary>
        private async void PhuongDaChon(int? phuongId)
        {
            var result = await _connectAPI.GetDuong(phuongId.ToString());
            if (result?.Count > 0)
            {
                DmDuongs = result;
                GetDsTraCuuViPham();
            }
        }


        #endregion
      
        private InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;
        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }

        /// <summary>
        /// "TN" resets the start date to 90 days ago. Any other value resets the end date to today.
        /// The list is not reloaded here.
        /// </summary>
        public Xamarin.Forms.Command XoaNgay => new Xamarin.Forms.Command<string>((loai) =>
       {
           if (loai == "TN")
               TuNgay = DateTime.Now.Date.AddDays(-90);
           else
               DenNgay = DateTime.Now.Date;
       });
        /// <summary>
        /// The detail page gets the item's ViPhamID and TinhTrangID.
        /// </summary>
        public Xamarin.Forms.Command ItemTappedCommand => new Xamarin.Forms.Command<ListTraCuuViPham>(async (itemvp) =>
        {

            var parameter = new NavigationParameters();
            parameter.Add("ViPhamID", itemvp.ViPhamID);
            parameter.Add("TinhTrangID", itemvp.TinhTrangID);

            await NavigationService.NavigateAsync(new System.Uri("ChiTietPhanAnhCA", UriKind.Relative), parameter);

        });

        public Xamarin.Forms.Command DateChange => new Xamarin.Forms.Command(() =>
        {

            GetDsTraCuuViPham();
        });


        public DanhSachCAViewModel(INavigationService navigationService, ICommon common, Commons.Settings.IAppSettings appSettings)
           : base(navigationService, common, appSettings)
        {
            // The backing fields are set directly, so no change notification fires. The default
            // range is the last 90 days. IsLoadShimmer starts true so the first load shows the
            // full shimmer.
            _tuNgay = DateTime.Now.Date.AddDays(-90);
            _denNgay = DateTime.Now.Date;
            IsLoadShimmer = true;
        }


        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Skipping reloads on Back keeps the filters and list intact when returning from the
            // detail page.
            if (parameters.GetNavigationMode() != NavigationMode.Back)
            {
                Get_DM_LoaiPA();
                GetPhuong();
            }
        }


        /// <summary>
        /// Each call replaces DSDaGui and fetches page 1. Ward and street IDs are captured once,
        /// when the collection is built. The dates, HanXuLy, _loaivp and _loaipa are read again on
        /// every page load.
        /// </summary>
        private async void GetDsTraCuuViPham()
        {
            try
            {
                IsPhanTrang = false;

                // Later reloads use the secondary shimmer, because the first load has already
                // cleared IsLoadShimmer.
                if (!IsLoadShimmer)
                    IsLoadShimmer2 = true;
                IsHaveData = true;

                // Each collection's OnLoadMore captures its own counter. Replacing the collection
                // on a filter change therefore restarts paging at page 1.
                int _pageIndex = 1;
                var maphuong = PhuongItem?.PhuongID.ToString();
                var maduong = DuongItem?.DuongID.ToString();

                #region

                // The empty collection is assigned before the fetch, so the view clears at once.
                var dsDaGui = DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        try
                        {
                            IsLoading = true;
                            // Incremented before the call, so the first load-more requests page 2.
                            _pageIndex++;
                            var Post = await _connectAPI.DanhSachPhanAnh(_loaipa, TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd"), maphuong, maduong, null, HanXuLy, _loaivp, _pageIndex.ToString());
                            if (Post?.Count > 0)
                            {
                                foreach (var item in Post)
                                {
                                    // Relative attachment paths get the Url_Web prefix and null
                                    // stays null. CheckSoBB and CheckSoQD are true when the
                                    // matching number exists.
                                    item.URL1 = (item.URL1 != null) ? $"{_connectAPI.Url_Web}{item.URL1}" : null;
                                    item.URL2 = (item.URL2 != null) ? $"{_connectAPI.Url_Web}{item.URL2}" : null;
                                    item.URL3 = (item.URL3 != null) ? $"{_connectAPI.Url_Web}{item.URL3}" : null;

									item.CheckSoBB = (item.SoBB != null) ? true : false;
									item.CheckSoQD = (item.SoQD != null) ? true : false;

                                }
                            }

                            // A full page of 10 or more allows another load. For example, 10 items
                            // keeps paging on, while 7 items stops it.
                            IsPhanTrang = (Post?.Count >= 10) ? true : false;
                            IsLoading = false;
                            return Post;
                        }
                        catch (Exception)
                        {
                            Debugger.Break();
                            // On failure it returns null, and the scroll collection gets no items.
                            return default;
                        }

                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;

                    }
                };

                var lst = await _connectAPI.DanhSachPhanAnh(_loaipa, TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd"), maphuong, maduong, null, HanXuLy, _loaivp, _pageIndex.ToString());
                if (lst?.Count > 0)
                {
                    foreach (var item in lst)
                    {
                        item.URL1 = (item.URL1 != null) ? $"{_connectAPI.Url_Web}{item.URL1}" : null;
                        item.URL2 = (item.URL2 != null) ? $"{_connectAPI.Url_Web}{item.URL2}" : null;
                        item.URL3 = (item.URL3 != null) ? $"{_connectAPI.Url_Web}{item.URL3}" : null;

						item.CheckSoBB = (item.SoBB != null) ? true : false;
						item.CheckSoQD = (item.SoQD != null) ? true : false;
                    }
                    // Items are added only when the first page has data.
                    dsDaGui.AddRange(lst);
                }
                IsPhanTrang = (lst?.Count >= 10) ? true : false;
                // A null or empty first page sets IsHaveData false.
                IsHaveData = (lst?.Count > 0) ? true : false;
                IsLoadShimmer = false;
                IsLoadShimmer2 = false;

                #endregion
            }
            catch (Exception e)
            {
                IsLoadShimmer = false;
                IsLoadShimmer2 = false;
                Debugger.Break();
                Crashes.TrackError(e);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // Removes this instance's string subscription to "TepTin" when the page is torn down.
            MessagingCenter.Unsubscribe<string>(this, "TepTin");
        }



        /// <summary>
        /// Works in two modes. With isCheck it flips an icon between its plain and _White variant:
        /// "Road.png" gives "Road_White.png", and that gives "Road.png" back. An unknown name gives
        /// "Trash_White.png". Without isCheck it maps a violation-type ID string to an icon, with
        /// Trash as the fallback.
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string result = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            result = "Road_White.png";
                            break;
                        case "Trash.png":
                            result = "Trash_White.png";
                            break;
                        case "Build.png":
                            result = "Build_White.png";
                            break;

                        case "Road_White.png":
                            result = "Road.png";
                            break;
                        case "Trash_White.png":
                            result = "Trash.png";
                            break;
                        case "Build_White.png":
                            result = "Build.png";
                            break;
                        default:
                            result = "Trash_White.png";
                            break;
                    }
                    return result;
                }


                switch (param)
                {
                    case "1":
                        result = "Trash.png";
                        break;
                    case "2":
                        result = "Road.png";
                        break;
                    case "3":
                        result = "Build.png";
                        break;
                    default:
                        result = "Trash.png";
                        break;
                }
                return result;
            }
            catch (Exception)
            {
                return null;

            }
        }

	}
}
