/*
 * Shows a paged list of ThongKePhanAnhHoSo_List items fetched from the API, filtered by an
 * optional LoaiPhanAnhDoThi type and a date window, and opens detail, reprocessing, media and chat
 * screens from it. On first navigation it loads the type catalog and the first page. GetDsTinRac
 * rebuilds an InfiniteScrollCollection whose OnLoadMore callback fetches later pages for as long
 * as IsPhanTrang stays true. Selecting a type reloads the list. A MessagingCenter subscription
 * created in the constructor removes items by id, and Destroy removes that subscription.
 */
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Main;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Modal;
using JalleVia.ViewModels.VPTT.XuLy;
using JalleVia.Views.VPTT;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Xamarin.Essentials.Permissions;

namespace JalleVia.ViewModels.XuLyHoSo
{
    class TinRacList_HSViewModel : ViewModelBase
    {
        ObservableCollection<ThongKePhanAnhHoSo_List> _dSXuLy;
        public ObservableCollection<ThongKePhanAnhHoSo_List> DSXuLy
        {
            get { return _dSXuLy; }
            set { SetProperty(ref _dSXuLy, value); }
        }

        List<LoaiPhanAnhDoThi> _dmLoaiPhanAnhDT;
        public List<LoaiPhanAnhDoThi> DMLoaiPhanAnhDT
        {
            get { return _dmLoaiPhanAnhDT; }
            set { SetProperty(ref _dmLoaiPhanAnhDT, value); }
        }

        LoaiPhanAnhDoThi _itemLoaiViPham;
        public LoaiPhanAnhDoThi ItemLoaiViPham
        {
            get { return _itemLoaiViPham; }
            // The reload runs on every assignment, even when the new value equals the old one,
            // because GetDsTinRac is called whatever SetProperty reports.
            set { SetProperty(ref _itemLoaiViPham, value); GetDsTinRac(); }
        }

        DateTime? _tuNgay;
        public DateTime? TuNgay
        {
            get { return _tuNgay; }
            set { SetProperty(ref _tuNgay, value); }
        }

        DateTime? _denNgay;
        public DateTime? DenNgay
        {
            get { return _denNgay; }
            set { SetProperty(ref _denNgay, value); }
        }
        public TinRacList_HSViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The default window runs from midnight 90 days ago to midnight today. GetDsTinRac
            // reads both values through .Value, so they start out non-null.
            _tuNgay = DateTime.Now.Date.AddDays(-90);
            _denNgay = DateTime.Now.Date;
            // The message payload is compared with PhanAnhHoSoID as a string. If no item matches,
            // FirstOrDefault yields null and Remove changes nothing.
            MessagingCenter.Subscribe<string>(this, "_itemTinRac", (id) =>
            {
                DSXuLy.Remove(DSXuLy.Where(x => x.PhanAnhHoSoID.ToString() == id).FirstOrDefault());
                // The empty-state flag is cleared only when the removal empties the list, not for
                // every removal.
                if (DSXuLy?.Count == 0)
                {
                    IsHaveData = false;
                }
            });
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // The data loads only on a fresh navigation. Returning to this page keeps the list,
            // filters and scroll position already loaded.
            if (navigationType == NavigationType.New)
            {
                GetLinhVuc();
                GetDsTinRac();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and every failure has to be handled
        /// by the catch below.
        /// </summary>
        async void GetDsTinRac()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                // The lambdas capture this local, so each rebuilt collection has its own counter.
                // The first page is 1, and OnLoadMore increments before it fetches, which requests
                // pages 2, 3 and so on.
                var _pageIndex = 1;
                // The collection is assigned before the first fetch, so the view binds to an empty
                // list straight away. This assignment also marks this run as the newest one.
                DSXuLy = new InfiniteScrollCollection<ThongKePhanAnhHoSo_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        _pageIndex++;
                        var items = await App._connectAPI.DanhSachTinRacPAHS(ItemLoaiViPham?.LoaiViPhamID.ToString()
                            , TuNgay.Value.ToString("yyyy-MM-dd")
                            , DenNgay.Value.ToString("yyyy-MM-dd")
                            , App._appSetting.UserName
                            , _pageIndex.ToString());
                        if (items != null)
                        {
                            foreach (var item in items)
                            {
                                if (item.URL1 != null)
                                {
                                    // The API returns relative paths. Prefixing Url_Web turns each
                                    // one into a full address. Null paths stay null.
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
                        // A page is treated as full at 10 items. For example, a page of 10 keeps
                        // loading enabled, while 7 items or a null result stops it, because null
                        // >= 10 is false.
                        IsPhanTrang = items?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () => IsPhanTrang
                };
                // This is a snapshot taken before the await. If ItemLoaiViPham changes during the
                // request, a newer call replaces DSXuLy, and this run's results are dropped
                // instead of being mixed into the new list.
                var dsHienTai = DSXuLy;
                var items2 = await App._connectAPI.DanhSachTinRacPAHS(ItemLoaiViPham?.LoaiViPhamID.ToString()
                            , TuNgay.Value.ToString("yyyy-MM-dd")
                            , DenNgay.Value.ToString("yyyy-MM-dd")
                            , App._appSetting.UserName
                            , _pageIndex.ToString());
                if (dsHienTai != DSXuLy)
                {
                    return;
                }
                if (items2 != null)
                {
                    foreach (var item in items2)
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
                        // Items are added one by one to the live collection, so the view updates
                        // as they arrive.
                        DSXuLy.Add(item);
                    }
                }
                IsPhanTrang = items2?.Count >= 10 ? true : false;
                // A null or empty first page shows the empty state.
                IsHaveData = items2?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception e)
            {
                // On any failure the spinner stops and the empty state is shown. Items already
                // added remain in DSXuLy.
                IsLoadingInit = false;
                IsHaveData = false;
                Console.WriteLine(e);
            }
        }

        async void GetLinhVuc()
        {
            try
            {
                var item = await App._connectAPI.LoaiPhanAnhDoThi_HoSo();
                if (item != null)
                {
                    // Copying into a new list gives the binding a fresh reference to pick up. A
                    // null response leaves the previous catalog in place.
                    DMLoaiPhanAnhDT = new List<LoaiPhanAnhDoThi>(item);
                }
            }
            catch (Exception e)
            {

                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Each read builds a new Command. These commands carry no CanExecute, so they are always
        /// enabled.
        /// </summary>
        public Command XuLyCommand
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async (obj) =>
                {
                    NavigationParameters keys = new NavigationParameters();
                    keys.Add("ViPhamID", obj.PhanAnhHoSoID);
                    keys.Add("LinhVucID", obj.LinhVucID);
                    // IsHoSo marks the target screen's input as coming from this list. LinhVucID
                    // is passed along with the id.
                    keys.Add("IsHoSo", true);
                    await NavigationService.NavigateToAsync(typeof(XuLyLaiViewModel), keys);
                });

            }
        }

        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async (itemvp) =>
                {
                    NavigationParameters keys = new NavigationParameters();
                    keys.Add("ViPhamID", itemvp.PhanAnhHoSoID);
                    // IsXuLy is passed as false, unlike the reprocessing command, which opens
                    // XuLyLaiViewModel.
                    keys.Add("IsXuLy", false);
                    await NavigationService.NavigateToAsync(typeof(ChiTietPAHSViewModel), keys);
                });

            }
        }

        public Command XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    // IsBusy drops repeated taps while a navigation is already in progress.
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    NavigationParameters paras = new NavigationParameters();
                    List<string> lstImgURL = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        // The argument holds '@'-separated relative paths, and empty segments are
                        // skipped. For example, "a.jpg@@b.jpg" becomes two full URLs. A null or
                        // empty argument still opens the viewer, with an empty list.
                        string[] ListImg = tep.Split('@');
                        foreach (var item in ListImg)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                lstImgURL.Add(App._connectAPI.Url_Web + item);
                            }
                        }
                    }
                    paras.Add("ImgURL", lstImgURL);
                    paras.Add("Loai", "Link");
                    // The viewer opens at the first image.
                    paras.Add("Pos", 0);
                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), paras);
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
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        // This asks the API for the work group tied to this item, scoped by the
                        // item's ViTri, the user and the user's unit. Nothing navigates until a
                        // group comes back.
                        var group = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "12", obj.PhanAnhHoSoID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (group != null)
                        {
                            NavigationParameters keys = new NavigationParameters();
                            var infoGroupCongViec = new Models.Chats.Lichsu.LichSuModel();
                            infoGroupCongViec.groupCode = group.groupCode;
                            infoGroupCongViec.groupId = group.groupId;
                            // The display name is derived from the group code by a shared helper,
                            // while groupName keeps the server's value.
                            infoGroupCongViec.FullName = App._common.GetNameGroupCongViec(group.groupCode);
                            infoGroupCongViec.groupName = group.groupName;
                            infoGroupCongViec.FlagIDGroup = obj.PhanAnhHoSoID;
                            keys.Add("infoGroup", infoGroupCongViec);
                            // The loading overlay is hidden before navigation, so it does not stay
                            // over the chat page.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), keys);
                        }
                        else
                        {
                            // When no group is returned, the overlay is removed and the user stays
                            // on the list without any message.
                            App._common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception e)
                    {
                        App._common.HideLoading();
                        // Resetting IsBusy here lets the user try again after a failed lookup.
                        IsBusy = false;
                        Console.WriteLine(e);
                    }
                });
            }
        }
        public override void Destroy()
        {
            base.Destroy();
            // Unsubscribing stops a destroyed instance from receiving removal messages and keeps
            // MessagingCenter from holding on to it.
            MessagingCenter.Unsubscribe<string>(this, "_itemTinRac");
        }
    }
}
