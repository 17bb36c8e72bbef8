/*
 * Runs a searchable, paged list of records for a date range, a category and a LoaiXuLy value, and
 * opens detail, file-viewer and group-chat pages from its rows. The filter properties feed
 * GetDsTraCuuViPham, which replaces DSDaGui with a new infinite-scroll collection. It loads the
 * first page itself, and later pages come through the collection's OnLoadMore callback. Changing
 * TuNgay, DenNgay or ItemLoaiViPham, a "DateChange" message, or TinhTrangCommnand starts a reload.
 * OnNavigationAsync sets the mode before the first load. The constructor's MessagingCenter
 * subscription lasts until Destroy removes it.
 */
using System;
using System.Collections.Generic;
using NugetNavigation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;


namespace JalleVia.ViewModels.XuLyHoSo
{
    using JalleVia.Commons;
    using JalleVia.InfiniteScrolling;
    using JalleVia.Models;
    using JalleVia.Models.Chats;
    using JalleVia.Models.Chats.Lichsu;
    using JalleVia.Models.Main;
    using JalleVia.Models.VPTT;
    using JalleVia.ViewModels.Chats;
    using JalleVia.ViewModels.Modal;
    using System.Threading.Tasks;
    public class TraCuuPAHSViewModel : ViewModelBase
    {
        /// <summary>
        /// Injected helper for the loading overlay. GoChat does not use it, because it declares its
        /// own local instance.
        /// </summary>
        ICommon _common;
        private bool _isPhanAnhLai;
        public bool isPhanAnhLai
        {
            get { return _isPhanAnhLai; }
            set { SetProperty(ref _isPhanAnhLai, value); }
        }
        private DateTime? _tuNgay;
        public DateTime? TuNgay
        {
            get { return _tuNgay; }
            set
            {
                SetProperty(ref _tuNgay, value);
                // The reload runs on every assignment, even when the date is unchanged, because it
                // is not gated on the result of SetProperty.
                DSDaGui = new InfiniteScrollCollection<ThongKePhanAnhHoSo_List>();
                GetDsTraCuuViPham();
            }
        }
        private DateTime? _denNgay;
        public DateTime? DenNgay
        {
            get { return _denNgay; }
            set
            {
                SetProperty(ref _denNgay, value);
                DSDaGui = new InfiniteScrollCollection<ThongKePhanAnhHoSo_List>();
                GetDsTraCuuViPham();
            }
        }

        private string _loaiXuLy;
        public string LoaiXuLy
        {
            get { return _loaiXuLy; }
            set { SetProperty(ref _loaiXuLy, value); }
        }

        /// <summary>
        /// A new Command is built on each get. IsBusy is cleared as soon as GetDsTraCuuViPham
        /// reaches its first await, so the guard only covers the synchronous part.
        /// </summary>
        public Command TinhTrangCommnand
        {
            get
            {
                return new Command<string>((hxl) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (!isPhanAnhLai)
                    {
                        // In normal mode the command toggles: if LoaiXuLy is "CXL", passing "CXL"
                        // clears it to empty and passing any other value selects that value. In
                        // isPhanAnhLai mode the tapped value is always kept.
                        LoaiXuLy = LoaiXuLy != hxl ? hxl : string.Empty;
                    }
                    else
                    {
                        LoaiXuLy = hxl;
                    }
                    GetDsTraCuuViPham();
                    IsBusy = false;
                });
            }
        }

        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async (itemvp) =>
                {
                    // The overlay is hidden only after NavigateToAsync completes.
                    _common.ShowLoading("Đang xử lý");
                    NavigationParameters navPar = new NavigationParameters();
                    // The record's PhanAnhHoSoID is sent under the key "ViPhamID", together with
                    // IsXuLyLai set to true.
                    navPar.Add("ViPhamID", itemvp.PhanAnhHoSoID);
                    navPar.Add("IsXuLyLai", true);
                    await NavigationService.NavigateToAsync(typeof(ChiTietPAHSViewModel), navPar);
                    _common.HideLoading();
                });
            }
        }

        public Command XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    NavigationParameters navPar = new NavigationParameters();
                    List<string> listURL = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        // The argument holds '@'-separated relative paths, and each is prefixed
                        // with Url_Web. For example, "a.jpg@@b.png" gives two URLs because the
                        // empty segment is skipped. A null or empty argument opens the viewer with
                        // an empty list.
                        var listtep = tep.Split('@');
                        foreach (var i in listtep)
                        {
                            if (!string.IsNullOrEmpty(i))
                            {
                                listURL.Add(App._connectAPI.Url_Web + i);
                            }
                        }
                    }
                    navPar.Add("ImgURL", listURL);
                    // The viewer opens at the first URL.
                    navPar.Add("Pos", 0);
                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), navPar);
                    IsBusy = false;
                });
            }
        }

        public Command GoChat
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async (obj) =>
                {
                    // This local Common shadows the _common field.
                    ICommon _common = new Common();

                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");
                        //lấy view chat cộng viêc của phản ánh hồ sơ
                        var check = await App._connectAPI.CheckGroupCongViec(
                                                                        obj.ViTri,
                                                                        "12",
                                                                        obj.PhanAnhHoSoID,
                                                                        App._appSetting.UserID,
                                                                        App._appSetting.DonViID
                                                                        );
                        // A null result means no group was returned, so the overlay is hidden and
                        // no navigation happens.
                        if (check != null)
                        {
                            NavigationParameters nav = new NavigationParameters();

                            // The group page receives the returned group's code, id and name, and
                            // FlagIDGroup links the group back to the tapped record.
                            LichSuModel lsm = new LichSuModel();
                            lsm.groupCode = check.groupCode;
                            lsm.groupId = check.groupId;
                            lsm.FullName = App._common.GetNameGroupCongViec(check.groupCode);
                            lsm.groupName = check.groupName;
                            lsm.FlagIDGroup = obj.PhanAnhHoSoID;
                            nav.Add("infoGroup", lsm);
                            // The overlay is hidden before navigating, not after.
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), nav);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // Any exception from the lookup or navigation is swallowed here, and the
                        // overlay and busy flag are reset.
                        _common.HideLoading();
                        IsBusy = false;
                    }

                });
            }
        }

        public TraCuuPAHSViewModel(INavigationService navigationService, ICommon common)
            : base(navigationService)
        {
            // The default range is the last 90 days up to today. Writing the backing fields
            // directly avoids the setters, so the constructor starts no reload.
            _tuNgay = DateTime.Now.Date.AddDays(-90);
            _denNgay = DateTime.Now.Date;

            _common = common;

            // The message payload is ignored. Any "DateChange" string message simply rebuilds the
            // list with the current filters.
            MessagingCenter.Subscribe<string>(this, "DateChange", (date) =>
            {
                DSDaGui = new InfiniteScrollCollection<ThongKePhanAnhHoSo_List>();
                GetDsTraCuuViPham();
            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("isPhanAnhLai"))
            {
                // bool.Parse accepts only "True" or "False" (any casing), so any other value
                // throws here.
                isPhanAnhLai = bool.Parse((parameters["isPhanAnhLai"]).ToString());
                Title = "Danh sách hồ sơ phản ánh sau xử lý";
                // LoaiXuLy's setter does not reload, so this initial filter takes effect in the
                // GetDsTraCuuViPham call below.
                LoaiXuLy = "CXL";
            }
            else
            {
                Title = "Tra cứu phản ánh hồ sơ";
            }

            // On a Destroy navigation only the title and mode are updated, and nothing is loaded.
            if (navigationType == NavigationType.Destroy) return base.OnNavigationAsync(parameters, navigationType);

            // Both calls are async void and return at their first await, so categories and the
            // first page are fetched concurrently without being awaited.
            GetLoaiViPham();
            GetDsTraCuuViPham();
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Frame Chon Loai Vi Pham

        private List<LoaiPhanAnhDoThi> _dmLoaiPhanAnhDT;
        public List<LoaiPhanAnhDoThi> DMLoaiPhanAnhDT
        {
            get
            {
                return _dmLoaiPhanAnhDT;
            }
            set
            {
                SetProperty(ref _dmLoaiPhanAnhDT, value);
            }
        }

        private LoaiPhanAnhDoThi _itemLoaiViPham;
        public LoaiPhanAnhDoThi ItemLoaiViPham
        {
            get { return _itemLoaiViPham; }
            set
            {
                SetProperty(ref _itemLoaiViPham, value);
                // Selecting a category reloads at once. When the selection is null, a null
                // category id is sent to the query.
                GetDsTraCuuViPham();
            }
        }

        private async void GetLoaiViPham()
        {
            try
            {
                var a = await App._connectAPI.LoaiPhanAnhDoThi_HoSo();
                if (a != null)
                {
                    // The result is copied into a new list so that SetProperty sees a different
                    // reference and raises a change.
                    this.DMLoaiPhanAnhDT = new List<LoaiPhanAnhDoThi>(a);
                }
            }
            catch (Exception err) { Console.WriteLine(err); }
        }

        #endregion

        private InfiniteScrollCollection<ThongKePhanAnhHoSo_List> _dsDaGui;
        public InfiniteScrollCollection<ThongKePhanAnhHoSo_List> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }

        /// <summary>
        /// The method always builds a new collection, fetches page 1 directly, and leaves later
        /// pages to OnLoadMore. The flags IsLoadingInit, IsHaveData and IsPhanTrang drive the
        /// view's loading, empty and paging states.
        /// </summary>
        async void GetDsTraCuuViPham()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;

                // The page counter is captured by this collection's OnLoadMore closure, so each
                // reload restarts at 1 with its own counter.
                int _pageIndex = 1;
                var dsDaGui = DSDaGui = new InfiniteScrollCollection<ThongKePhanAnhHoSo_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // The counter is incremented before the request, so the first OnLoadMore
                        // asks for page 2.
                        _pageIndex++;

                        // The query reads the current filter values at call time, with dates
                        // formatted as yyyy-MM-dd.
                        var lstPhanAnh = await App._connectAPI.TraCuu_All_PAHS(isPhanAnhLai, ItemLoaiViPham?.LoaiViPhamID.ToString(), LoaiXuLy, TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay.Value.ToString("yyyy-MM-dd"), _pageIndex.ToString());
                        if (lstPhanAnh != null)
                        {
                            foreach (var item in lstPhanAnh)
                            {
                                // URL1 to URL3 come back relative, and the web base is prefixed
                                // only when they are non-null.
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
                            }
                        }
                        // A page of 10 or more rows keeps paging enabled. A shorter page or a null
                        // result stops it, because a null Count compared with >= is false.
                        IsPhanTrang = lstPhanAnh?.Count >= 10;
                        IsLoading = false;
                        return lstPhanAnh;
                    },
                    OnCanLoadMore = () => IsPhanTrang
                };

                var ds = await App._connectAPI.TraCuu_All_PAHS(isPhanAnhLai, ItemLoaiViPham?.LoaiViPhamID.ToString(), LoaiXuLy, TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay.Value.ToString("yyyy-MM-dd"), _pageIndex.ToString());
                // If another reload has replaced DSDaGui during the await, this result is dropped,
                // and the newer call owns the flags.
                if (dsDaGui != DSDaGui) return;
                if (ds != null)
                {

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
                    }

                    dsDaGui.AddRange(ds);
                }

                // These checks apply the same 10-row rule as OnLoadMore. A null or empty first
                // page sets IsHaveData to false so the view can show its empty state.
                IsPhanTrang = ds?.Count >= 10;
                IsHaveData = ds?.Count > 0;
                IsLoadingInit = false;
            }
            catch (Exception err) { IsLoadingInit = false; Console.WriteLine(err); }
        }
        public override void Destroy()
        {
            base.Destroy();

            // This unsubscribe pairs with the constructor's subscription, so the message stops
            // reaching a destroyed instance.
            MessagingCenter.Unsubscribe<String>(this, "DateChange");
        }
    }
}
