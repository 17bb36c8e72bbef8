/*
 * Shows a paged, searchable list from ThongKeTinNongDS, requested with the trangThai, tinhTrang
 * and loaiViPhamID received on navigation, ten rows per page. InitData builds a fresh
 * InfiniteScrollCollection, fetches the page at pageIndex and adds it. The collection's OnLoadMore
 * then fetches later pages, and IsPhanTrang, set from each page's size, tells it whether to ask
 * for more. TimKiemCommand stores KeyWork, resets pageIndex and reruns InitData. Row commands open
 * the detail page, a work-group chat, or a media viewer, and a copy modal shares TextCopy among
 * its commands.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Dashboard.ViPhamTratTu;
using JalleVia.ViewModels.Modal;
using JalleVia.Views.Chats;
using JalleVia.Views.Dashboard.ViPhamTratTu;
using JalleVia.Views.Modal;
using NugetNavigation;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.DuongDayNong
{
    public class TinNong_ListViewModel : ViewModelBase
    {

        private ICommon _common;
        /// <summary>
        /// Supplies UserName and DonViID for every ThongKeTinNongDS call; GoChat reads
        /// App._appSetting instead.
        /// </summary>
        private IAppSettings _appSetting;
        public TinNong_ListViewModel(
            INavigationService navigationService,
            ICommon common,
            IAppSettings appSetting
            ) : base(navigationService)
        {

            _common = common;
            _appSetting = appSetting;
        }

        string trangThai;
        string tinhTrang;
        string loaiViPhamID;

        /// <summary>
        /// Page number sent to the API, starting at 1. OnLoadMore increments it before each fetch
        /// and TimKiemCommand resets it, so after a search the next scroll asks for page 2 again.
        /// </summary>
        private int pageIndex = 1;

        private InfiniteScrollCollection<ListTraCuuViPham> _items;
        public InfiniteScrollCollection<ListTraCuuViPham> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // Values are read with ?.ToString(), so a null value stays null instead of
                // throwing.
                this.trangThai = parameters["trangThai"]?.ToString();
                this.tinhTrang = parameters["tinhTrang"]?.ToString();
                this.loaiViPhamID = parameters["loaiViPhamID"]?.ToString();
                // The discard starts loading without awaiting it, so base.OnNavigationAsync runs
                // while the first page is still being fetched.
                _ = InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private async Task InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                // A new collection is created on every call, so a search starts from an empty list
                // instead of appending to old results.
                Items = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    
                    OnLoadMore = async () =>
                    {
                        this.IsLoading = true;
                        // Incremented before the call, so the first scroll after page 1 requests
                        // page 2.
                        pageIndex++;

                        var _list = await  App._connectAPI.ThongKeTinNongDS(_appSetting.UserName, trangThai, tinhTrang, _appSetting.UserName, _appSetting.DonViID.ToString(), loaiViPhamID, pageIndex.ToString(), "10", this.KeyWork);
                        if (_list != null)
                        {
                            foreach (var item in _list)
                            {
                                if (item.URL1 != null)
                                {
                                    // Relative URL1, URL2 and URL3 become absolute by prefixing
                                    // App._connectAPI.Url_Web; null fields stay null. The
                                    // first-page path below applies the same rewrite.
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
                        // A page of 10 or more rows means more may follow. A page of 7 rows, or a
                        // null result (null >= 10 is false), stops further loading through
                        // OnCanLoadMore.
                        this.IsPhanTrang = _list?.Count >= 10;
                        this.IsLoading = false;

                        return _list;
                    },
                    // determine if more items can be loaded (returns bool)
                    OnCanLoadMore = () =>
                    {
                        return this.IsPhanTrang;
                    },
                };


                // Snapshot of the collection this call created. If another InitData call replaces
                // Items while this fetch is awaited, the check below drops this page instead of
                // mixing results from two searches. The newer call then owns IsLoadingInit and
                // IsHaveData.
                var _currentItems = Items;
                var data = await App._connectAPI.ThongKeTinNongDS(_appSetting.UserName, trangThai, tinhTrang, _appSetting.UserName, _appSetting.DonViID.ToString(), loaiViPhamID, pageIndex.ToString(), "10", this.KeyWork);
                if (_currentItems != Items)
                    return;

                if (data != null)
                {
                    foreach (var item in data)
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
                    Items.AddRange(data);
                }
                // Decided from the first page the same way as in OnLoadMore: 10 rows enable
                // loading more, while fewer rows or null disable it.
                this.IsPhanTrang = data?.Count >= 10;

                // A null or empty first page shows the no-data state.
                this.IsHaveData = data?.Count > 0;

                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On failure the loading state is ended and a message is shown.
                IsLoadingInit = false;
                _common.Toast("Không tải được dữ liệu", 2000);
                this.IsBusy = false;
                Debugger.Break();
            }
        }
        /// <summary>
        /// Search text sent with every page request; it is null until the first search.
        /// </summary>
        private string KeyWork { get; set; }
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>(async (value) =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    // Search resets paging and reloads; IsBusy is held until the results arrive.
                    this.KeyWork = value;
                    this.pageIndex = 1;
                    await InitData();
                    this.IsBusy = false;
                });
            }
        }
        public ICommand GoChiTiet
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    INavigationParameters pram = new NavigationParameters();
                    // The detail page receives the id as a string under "ViPhamID".
                    pram.Add("ViPhamID", obj.ViPhamID.ToString());

                    await NavigationService.NavigateToAsync(typeof(VPTT_DetailViewModel), pram);

                    this.IsBusy = false;
                });
            }
        }

        public ICommand GoChat 
        {
            get 
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    
                    
                    // This local Common instance shadows the injected _common for the overlay
                    // calls in this command.
                    ICommon _common = new Common();
                    try
                    {
                        // The IsBusy check sits inside the try but before ShowLoading, so an
                        // ignored tap shows no overlay.
                        if (this.IsBusy)
                            return;

                        this.IsBusy = true;
                        _common.ShowLoading("Đang xử lý");

                        // Value throws when ViPhamID is null; the catch hides the overlay and
                        // clears IsBusy.
                        var viPhamID = obj.ViPhamID.Value;

                        // Called with the row's ViTri, the fixed code "5", the row id, and UserID
                        // and DonViID from App._appSetting.
                        ShareXayDung.Models.resultDanhSachNhom _groupChats = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "5", viPhamID, App._appSetting.UserID, App._appSetting.DonViID);

                        if (_groupChats != null)
                        {
                            INavigationParameters pram = new NavigationParameters();
                            // The chat page receives a LichSuModel built from the returned group,
                            // with FullName derived from groupCode and FlagIDGroup set to the row
                            // id. The overlay is hidden before navigating.
                            Models.Chats.Lichsu.LichSuModel chitiet = new Models.Chats.Lichsu.LichSuModel();
                            chitiet.groupCode = _groupChats.groupCode;
                            chitiet.groupId = _groupChats.groupId;
                            chitiet.FullName = App._common.GetNameGroupCongViec(_groupChats.groupCode);
                            chitiet.groupName = _groupChats.groupName;
                            chitiet.FlagIDGroup = viPhamID;
                            pram.Add("infoGroup", chitiet);
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), pram);
                        }
                        else
                        {
                            // A null group result only hides the overlay and leaves the user on
                            // this list.
                            _common.HideLoading();
                        }

                        this.IsBusy = false;
                    }
                    catch (Exception)
                    {
                        _common.HideLoading();
                        this.IsBusy = false;
                    }
                    
                });
            }        
        }

        #region tai tập tin

        /// <summary>
        /// Xem tập tin
        /// </summary>
        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    INavigationParameters pram = new NavigationParameters();
                    List<string> _listUrl = new List<string>();
                    // A null or empty tep still opens the viewer, with an empty list.
                    if (!string.IsNullOrEmpty(tep) )
                    {
                        // Pieces are split on '@', and empty pieces are dropped before Url_Web is
                        // prefixed. For example, "a.jpg@@b.png" gives two URLs, Url_Web + "a.jpg"
                        // and Url_Web + "b.png".
                        var _listTep = tep.Split('@');

                        foreach (var item in _listTep)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                _listUrl.Add(App._connectAPI.Url_Web + item);
                            }
                        }
                    }
                    pram.Add("ImgURL", _listUrl);
                    pram.Add("Loai", "Link");
                    pram.Add("Pos", 0);

                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), pram);
                    this.IsBusy = false;
                });
            }
        }

        #endregion

        #region Common

        #region gotobacktomapimm

        /// <summary>
        /// Click để gọi qua trang chủ
        /// </summary>
        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    this.IsBusy = false;
                });
            }
        }


        #endregion


        #region Copy text

        private bool _isModalCopy;
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }

        private string _textCopy;
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }

        public ICommand ClickCopyText
        {
            get
            {
                // Copies whatever ClickOpenModalCopy last stored; the toast follows the clipboard
                // write.
                return new Command(() =>
                {
                    this.IsModalCopy = false;
                    Plugin.Clipboard.CrossClipboard.Current.SetText(this.TextCopy);
                    _common.Toast("Đã sao chép", 2000);
                });
            }
        }
        public ICommand ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((str) =>
                {
                    // Null or empty text is ignored, so the modal opens only with something to
                    // copy.
                    if (!string.IsNullOrEmpty(str))
                    {
                        this.TextCopy = str;
                        this.IsModalCopy = true;
                    }
                });
            }
        }
        public ICommand ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    // Clearing TextCopy here means a later ClickCopyText without a fresh open
                    // copies an empty string.
                    this.TextCopy = "";
                    this.IsModalCopy = false;
                });
            }
        }


        #endregion

        #endregion
    }
}
