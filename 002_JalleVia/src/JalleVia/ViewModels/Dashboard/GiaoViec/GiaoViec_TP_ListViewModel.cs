/*
 * Backs a two-tab, paged, searchable list of App_ThongKe_GiaoViecByUserID_Result records fetched
 * through ThongKe_GiaoViecByUserID, plus the commands that act on a single record. Navigation
 * calls InitData, which resets paging, fetches page one, prepares each record for display and
 * installs an InfiniteScrollCollection whose OnLoadMore callback fetches later pages with the same
 * filters. The tab (LoaiTap), search text (keySearch) and hanxuly filter are shared fields read by
 * both the first-page load and the load-more callback. Per-record commands either toggle display
 * flags in place, open a popup or modal that stores the record for a later command, or navigate to
 * another view model.
 */
using JalleVia.Commons.Settings;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.Models.MapRealtime;
using JalleVia.Models.SQLite.SettingModule;
using JalleVia.ViewModels.Chats;
using NugetNavigation;
using Plugin.Clipboard;
using Plugin.Geolocator;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    public class GiaoViec_TP_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Instance client used by the first-page fetch and by delete; the load-more callback and
        /// most other commands go through App._connectAPI instead.
        /// </summary>
        private HttpConnect.ConnectServices _connectAPI;
        /// <summary>
        /// hanxuly arrives through navigation parameters and is passed unchanged to every list
        /// fetch; loaitk is the list-type argument, rewritten from LoaiTap on each InitData ("1"
        /// gives "DV", anything else "XL").
        /// </summary>
        private string hanxuly, loaitk = "DV";
        /// <summary>
        /// pageNum is shared by InitData, which resets it to 1, and OnLoadMore, which increments it
        /// before each fetch; pageSize also decides whether another page is expected.
        /// </summary>
        private int pageNum, pageSize = 20;
        private IAppSettings appSettings;
        private ISettingSQLite _settingSQLite;
        /// <summary>
        /// Starts empty so the first load is unfiltered; only TimKiemCommand changes it, and it
        /// stays in effect for later tab switches and reloads.
        /// </summary>
        private String keySearch = "";
        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        private bool _isShowDuyet;
        private string _noiDungPhanHoi;
        /// <summary>
        /// Record chosen by GoTraLaiGiaoViec; PopupCommand's "tuchoi" branch reads it, so the popup
        /// must be opened through that command first.
        /// </summary>
        private App_ThongKe_GiaoViecByUserID_Result _tempItemDuyet;
        /// <summary>
        /// Record chosen by GoOption; GoSuaGiaoViec and GoDeleteGiaoViec act on it and take no
        /// parameter of their own.
        /// </summary>
        private App_ThongKe_GiaoViecByUserID_Result _ItemOption;
        /// <summary>
        /// Incremented by each InitData call so an older call whose fetch returns late can tell it
        /// has been superseded and drop its result.
        /// </summary>
        private int _initVersion;
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get { return _listData; }
            set { SetProperty(ref _listData, value); }
        }
        /// <summary>
        /// Tab selector; "1" picks the "DV" list type and hides per-record buttons, any other value
        /// picks "XL" and shows them.
        /// </summary>
        public string LoaiTap
        {
            get { return _loaiTap; }
            set { SetProperty(ref _loaiTap, value); }
        }
        public string TapName
        {
            get { return _tapname; }
            set { SetProperty(ref _tapname, value); }
        }
        public string TapName_1
        {
            get { return _tapname1; }
            set { SetProperty(ref _tapname1, value); }
        }
        public bool IsShowDuyet
        {
            get { return _isShowDuyet; }
            set { SetProperty(ref _isShowDuyet, value); }
        }
        public string NoiDungPhanHoi
        {
            get { return _noiDungPhanHoi; }
            set { SetProperty(ref _noiDungPhanHoi, value); }
        }
        /// <summary>
        /// Copied onto every loaded record's IsHideButton; ChonTap sets it before reloading so new
        /// records match the selected tab.
        /// </summary>
        bool _isHideButton = true;
        string _loaiTap = "1";
        /// <summary>
        /// The tab captions are rebuilt from the totals carried by the first record of each
        /// first-page fetch.
        /// </summary>
        string _tapname = "Tôi giao (0)";
        string _tapname1 = "Cần làm (0)";
        /// <summary>
        /// Starting with IsLoadingInit and IsHaveData true puts the view in its loading state until
        /// InitData finishes and leaves the empty-list state hidden.
        /// </summary>
        public GiaoViec_TP_ListViewModel(INavigationService navigationService, IAppSettings appSettings, ISettingSQLite _settingSQLite) : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = true;
            _connectAPI = new HttpConnect.ConnectServices();
            this.appSettings = appSettings;
            this._settingSQLite = _settingSQLite;
        }
        /// <summary>
        /// A forward navigation loads only when a "hanxuly" parameter is present; a back navigation
        /// reloads only when "IsGoBack" is present and true, so returning from an edit or report
        /// screen can refresh the list.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                if (parameters.ContainsKey("hanxuly"))
                {
                    hanxuly = parameters["hanxuly"]?.ToString();
                    InitData();
                }
            }
            else if (navigationType == NavigationType.Back)
            {
                if (parameters.ContainsKey("IsGoBack"))
                {
                    // The cast requires the parameter to hold a boxed bool; any other type makes
                    // the cast throw.
                    if ((bool)parameters["IsGoBack"])
                    {
                        InitData();

                    }
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Rebuilds the list from page one. Because it is async void, callers continue as soon as
        /// the first await is reached, so busy flags they clear afterwards do not wait for loading
        /// to finish.
        /// </summary>
        async void InitData()
        {
            try
            {
                pageNum = 1;
                // Example: a tab switch starts call 1, a search starts call 2 before call 1's
                // fetch returns; call 1 then sees version 1 against _initVersion 2 and returns
                // without touching the list.
                var version = ++_initVersion;

                // The new, empty collection replaces the old one immediately, so the view clears
                // before page one arrives; later pages are added by the collection itself from
                // what OnLoadMore returns.
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // The page number is advanced before fetching, so page 2 is the first one
                        // requested here after InitData has loaded page 1.
                        pageNum++;
                        // Uses the current loaitk, hanxuly and keySearch fields, so later pages
                        // follow whatever tab and search were set when they are requested.
                        var items = await App._connectAPI.ThongKe_GiaoViecByUserID(appSettings.PortalID.ToString(), appSettings.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                        // A null result skips the preparation loop and is returned as is;
                        // IsPhanTrang then becomes false.
                        if (items != null)
                        foreach (var i in items)
                        {
                            i.IsHideButton = _isHideButton;
                            // Attachment paths are '@'-separated and the display name is the last
                            // '/' segment. Example: "a/b/x.pdf@@c/y.doc" splits into "a/b/x.pdf",
                            // "" and "c/y.doc"; the empty piece is skipped, giving names "x.pdf"
                            // and "y.doc".
                            if (!string.IsNullOrEmpty(i.FileGiaoViec))
                            {
                                i.IsListFile = true;
                                var array = i.FileGiaoViec.Split('@');
                                List<ListFile> li = new List<ListFile>();
                                foreach (var j in array)
                                {
                                    if (!string.IsNullOrEmpty(j))
                                    {
                                        var nameFile = j.Split('/').Last();
                                        li.Add(new ListFile
                                        {
                                            path = j,
                                            name = nameFile
                                        });
                                    }
                                }
                                i.attachFileEntrys = li;
                            }

                            // Same splitting as the attachment list, applied to the report files
                            // and stored separately so each list can be expanded on its own.
                            if (!string.IsNullOrEmpty(i.FileBaoCao))
                            {
                                i.IsListFileBaoCao = true;
                                var array = i.FileBaoCao.Split('@');
                                List<ListFile> li = new List<ListFile>();
                                foreach (var j in array)
                                {
                                    if (!string.IsNullOrEmpty(j))
                                    {
                                        var nameFile = j.Split('/').Last();
                                        li.Add(new ListFile
                                        {
                                            path = j,
                                            name = nameFile
                                        });
                                    }
                                }
                                i.attachFileBaoCao = li;
                            }

                            // Content longer than 200 characters starts collapsed: the first 200
                            // characters are shown with the expand text, and XemThemCommand swaps
                            // between short and full text. Shorter or null content is shown whole.
                            if (i.NoiDungGiaoViec?.Length > 200)
                            {
                                i.IsXemThem = true;
                                i.noiDungRutGon = i.NoiDungGiaoViec.Substring(0, 200);
                                i.TextXemThem = " ...[Xem thêm]";
                            }
                            else
                            {
                                i.noiDungRutGon = i.NoiDungGiaoViec;
                            }
                        }
                        // A full page suggests more may exist. With pageSize 20, 20 items keep
                        // paging on, 13 items stop it; a null list compares as false and also
                        // stops it.
                        IsPhanTrang = (items?.Count >= pageSize) ? true : false;
                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        // The collection asks this before each load-more, so once a short page
                        // arrives no further requests are made until InitData runs again.
                        return IsPhanTrang;
                    }
                };
                // The list type is set after the collection is created but before any fetch, so
                // both the first page and later pages use the tab chosen now.
                if (LoaiTap == "1")
                {
                    loaitk = "DV";
                }
                else
                {
                    loaitk = "XL";
                }
                var items_static = await _connectAPI.ThongKe_GiaoViecByUserID(appSettings.PortalID.ToString(), appSettings.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                // Results from a superseded call are dropped here, before any shared state such as
                // tab captions or the list is written.
                if (version != _initVersion)
                    return;
                if (items_static?.Count > 0)
                {
                    IsHaveData = true;
                    // The first record carries the totals for both tabs, so both captions are
                    // refreshed from every first-page fetch whichever tab is showing.
                    TapName = "Tôi giao (" + items_static[0].totalCount + ")";
                    TapName_1 = "Cần làm (" + items_static[0].totalCount_XuLy + ")";
                    // A first record with GiaoViecID -1 still updates the captions but no records
                    // are added, leaving the list empty while IsHaveData stays true.
                    if(items_static[0].GiaoViecID != -1)
                    {
                        IsHaveData = true;
                        foreach (var i in items_static)
                        {
                            i.IsHideButton = _isHideButton;
                            if (!string.IsNullOrEmpty(i.FileGiaoViec))
                            {
                                i.IsListFile = true;
                                var array = i.FileGiaoViec.Split('@');
                                List<ListFile> li = new List<ListFile>();
                                foreach (var j in array)
                                {
                                    if (!string.IsNullOrEmpty(j))
                                    {
                                        var nameFile = j.Split('/').Last();
                                        li.Add(new ListFile
                                        {
                                            path = j,
                                            name = nameFile
                                        });
                                    }
                                }
                                i.attachFileEntrys = li;
                            }

                            if (!string.IsNullOrEmpty(i.FileBaoCao))
                            {
                                i.IsListFileBaoCao = true;
                                var array = i.FileBaoCao.Split('@');
                                List<ListFile> li = new List<ListFile>();
                                foreach (var j in array)
                                {
                                    if (!string.IsNullOrEmpty(j))
                                    {
                                        var nameFile = j.Split('/').Last();
                                        li.Add(new ListFile
                                        {
                                            path = j,
                                            name = nameFile
                                        });
                                    }
                                }
                                i.attachFileBaoCao = li;
                            }

                            if (i.NoiDungGiaoViec?.Length > 200)
                            {
                                i.IsXemThem = true;
                                i.noiDungRutGon = i.NoiDungGiaoViec.Substring(0, 200);
                                i.TextXemThem = " ...[Xem thêm]";
                            }
                            else
                            {
                                i.noiDungRutGon = i.NoiDungGiaoViec;
                            }

                            // Records go into _listData, the collection installed at the start of
                            // this call; the version check above keeps an older call from adding
                            // into a newer collection.
                            _listData.Add(i);
                        }
                    }
                }
                else
                {
                    // A null or empty result shows the empty-list state.
                    IsHaveData = false;
                }
                IsPhanTrang = (items_static?.Count >= pageSize) ? true : false;

                IsLoadingInit = false;
            }
            catch (Exception)
            {
                IsLoading = false;
                System.Diagnostics.Debugger.Break();
            }
        }
        /// <summary>
        /// Opens an attachment by its name and full path; entries with an empty path are ignored.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.path))
                    {
                        App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu", false);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Toggles whether the attachment list of a record is expanded. The record must be an item
        /// of _listData, since its index there is used to write the flag.
        /// </summary>
        public Command ShowCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (!obj.IsShow)
                    {
                        _listData[_listData.IndexOf(obj)].IsShow = true;
                    }
                    else
                    {
                        _listData[_listData.IndexOf(obj)].IsShow = false;
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Same toggle as ShowCommand, applied to the report file list.
        /// </summary>
        public Command ShowCommand_BC
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (!obj.IsShow_BC)
                    {
                        _listData[_listData.IndexOf(obj)].IsShow_BC = true;
                    }
                    else
                    {
                        _listData[_listData.IndexOf(obj)].IsShow_BC = false;
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Reloads the list from page one with the current tab, search text and hanxuly.
        /// </summary>
        public Command GoCapNhat
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsLoadingInit = true;
                    InitData();
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// IsXemThem true means the text is currently shortened. Example: with 350 characters and
        /// IsXemThem true, a tap shows all 350 and the collapse text, then IsXemThem becomes false;
        /// the next tap restores the 200-character text. Content of 200 or fewer characters ignores
        /// taps.
        /// </summary>
        public Command XemThemCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (obj.NoiDungGiaoViec?.Length > 200)
                    {
                        if (obj.IsXemThem)
                        {
                            obj.noiDungRutGon = obj.NoiDungGiaoViec;
                            obj.TextXemThem = " [Thu gọn]";
                        }
                        else
                        {
                            obj.noiDungRutGon = obj.NoiDungGiaoViec.Substring(0, 200);
                            obj.TextXemThem = " ...[Xem thêm]";
                        }
                        obj.IsXemThem = !obj.IsXemThem;
                    }
                });
            }
        }
        /// <summary>
        /// Tapping the tab already selected does nothing; a new tab sets the button flag for
        /// incoming records and reloads, with the search text kept.
        /// </summary>
        public Command ChonTap
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    if (loai != LoaiTap)
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        LoaiTap = loai;
                        if (LoaiTap != "1")
                        {
                            _isHideButton = false;
                        }
                        else
                        {
                            _isHideButton = true;
                        }
                        InitData();
                        IsBusy = false;
                    }
                });
            }
        }
        /// <summary>
        /// Stores the search text and reloads; IsHaveData is cleared first so the previous results'
        /// state is not shown during the search.
        /// </summary>
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((text) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsLoadingInit = true;
                    IsHaveData = false;
                    keySearch = text;
                    InitData();
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Looks up or creates the chat group tied to a record, using the record's content as the
        /// group name and its GiaoViecID as the flag, then opens that group's chat. A null result
        /// just hides the loading overlay.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        var flagID = obj.GiaoViecID;
                        var name = obj.NoiDungGiaoViec;
                        resultDanhSachNhom result = await App._connectAPI.CheckGroupCongViec(name, "17", flagID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (result != null)
                        {
                            NavigationParameters nav = new NavigationParameters();
                            LichSuModel lichSuModel = new LichSuModel();
                            lichSuModel.groupCode = result.groupCode;
                            lichSuModel.groupId = result.groupId;
                            lichSuModel.FullName = App._common.GetNameGroupCongViec(result.groupCode);
                            lichSuModel.groupName = name;
                            lichSuModel.FlagIDGroup = flagID;
                            nav.Add("infoGroup", lichSuModel);
                            // The overlay is hidden before navigating so it does not remain over
                            // the chat screen.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), nav);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        App._common.HideLoading();
                        System.Diagnostics.Debugger.Break();
                    }
                   
                });
            }
        }
        /// <summary>
        /// Opens the detail view with only the record's GiaoViecID under "ID"; it has no IsBusy
        /// check, so repeated taps can start several navigations.
        /// </summary>
        public Command GoDetail
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    NavigationParameters nav = new NavigationParameters();
                    nav.Add("ID", obj.GiaoViecID);
                    await NavigationService.NavigateToAsync(typeof(GiaoViec_DetailViewModel), nav);
                });
            }
        }
        bool _isModalOption, _isModalCopy, _isOption;

        public bool IsModalOption
        {
            get { return _isModalOption; }
            set { SetProperty(ref _isModalOption, value); }
        }

        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }

        string _textCopy;

        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }
        public bool IsOption
        {
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }
        /// <summary>
        /// Closes both the copy modal and the option modal.
        /// </summary>
        public Command ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                    IsModalOption = false;
                });
            }
        }
        /// <summary>
        /// Stores the text that the copy, share and forward commands act on and opens the copy
        /// modal.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((item) =>
                {
                    TextCopy = item;
                    IsModalCopy = true;
                });
            }

        }
        /// <summary>
        /// Closes the modal, puts TextCopy on the clipboard and shows a short toast.
        /// </summary>
        public Command ClickCopyText
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép", 3000, 3, "", "");
                });
            }
        }
        /// <summary>
        /// Sends TextCopy to the platform share sheet through Xamarin.Essentials.
        /// </summary>
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    await Share.RequestAsync(new ShareTextRequest()
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                });
            }

        }
        /// <summary>
        /// Forwards TextCopy to the shared-image chat view as "myUrl", with "img" set to "0"; the
        /// modal closes only after navigation returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get
            {
                return new Command(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        NavigationParameters nav = new NavigationParameters();
                        nav.Add("myUrl", TextCopy);
                        nav.Add("img", "0");
                        await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), nav);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Opens the reply popup and remembers the record; the actual request is sent later by
        /// PopupCommand with "tuchoi".
        /// </summary>
        public Command GoTraLaiGiaoViec
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsShowDuyet = true;
                    _tempItemDuyet = obj;
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// After the user confirms, sends the record with IsDuyet true and reloads the list when
        /// the server returns a result; a cancelled dialog or null result leaves the list
        /// unchanged.
        /// </summary>
        public Command GoDuyetGiaoViec
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var confirm = await App._common.Confirm("Thông báo", "Bạn có muốn duyệt không?", "Đồng ý", "Thoát");
                    if (confirm)
                    {
                        GiaoViec_Params g = new GiaoViec_Params()
                        {
                            GiaoViecID = obj.GiaoViecID,
                            NguoiGiaoViecID = App._appSetting.PortalID,
                            TenNguoiGiaoViec = App._appSetting.FullName,
                            IsDuyet = true
                        };
                        var result = await App._connectAPI.App_Duyet_TraLai_GiaoViec(g);
                        if (result != null)
                        {
                            InitData();
                        }
                    }

                    IsBusy = false;
                });
            }

        }
        /// <summary>
        /// Passes the record stored by GoOption to the edit view.
        /// </summary>
        public Command GoSuaGiaoViec
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsModalOption = false;
                    NavigationParameters nav = new NavigationParameters();
                    nav.Add("GiaoViecObj", _ItemOption);
                    await NavigationService.NavigateToAsync(typeof(SuaGiaoViecViewModel), nav);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Deletes the record stored by GoOption; only a result of 1 is handled, by removing the
        /// matching row locally instead of reloading.
        /// </summary>
        public Command GoDeleteGiaoViec
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsModalOption = false;
                    var confirm = await App._common.Confirm("Thông báo", "Bạn có muốn xóa giao việc này?", "Đồng ý", "Hủy");
                    if (confirm)
                    {
                        var result = await _connectAPI.ThongKe_GiaoViec_Delete(_ItemOption.GiaoViecID.ToString());

                        if (result == 1)
                        {
                            // The loop stops right after Remove, because continuing to enumerate a
                            // collection after changing it would throw.
                            foreach (var i in _listData)
                            {
                                if (i.GiaoViecID == _ItemOption.GiaoViecID)
                                {
                                    _listData.Remove(i);
                                    break;
                                }
                            }
                            // Refreshes the stored totals in SQLite under the current user name in
                            // the background; the task is not awaited, so IsBusy is cleared
                            // without waiting for it.
                            _ = Task.Run(async () =>
                               {
                                   var items_tong = await App._connectAPI.ThongKe_GiaoViec_Tong(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.RoleName);
                                   if (items_tong != null)
                                   {
                                       await _settingSQLite.SaveSettingModules_GiaoViec(items_tong, App._appSetting.UserName);
                                   }
                               });

                        }
                    }


                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Remembers the record for the edit and delete commands, toggles the option modal and
        /// closes the copy modal so only one is shown.
        /// </summary>
        public Command GoOption
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    _ItemOption = obj;
                    IsModalOption = !IsModalOption;
                    IsModalCopy = false;
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Passes the whole record to the assignment view under "GiaoViecObj".
        /// </summary>
        public Command GoPhanCongGiaoViec
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters nav = new NavigationParameters();
                    nav.Add("GiaoViecObj", obj);
                    await NavigationService.NavigateToAsync(typeof(PhanCongViewModel), nav);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Passes the whole record to the report view under "GiaoViecObj".
        /// </summary>
        public Command GoBaoCao
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters nav = new NavigationParameters();
                    nav.Add("GiaoViecObj", obj);
                    await NavigationService.NavigateToAsync(typeof(BaoCaoViewModel), nav);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Handles the reply popup: "close" hides it and "tuchoi" sends the reply; any other value
        /// does nothing besides showing and hiding the loading overlay.
        /// </summary>
        public Command PopupCommand
        {
            get
            {
                return new Command<string>(async (param) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    try
                    {
                        App._common.ShowLoading("Đang xử lý");
                        switch (param)
                        {
                            case "close":
                                IsShowDuyet = false;
                                break;
                            case "tuchoi":
                                // An empty reply is not sent; the user is asked to enter text and
                                // the popup stays open.
                                if (!string.IsNullOrEmpty(NoiDungPhanHoi))
                                {
                                    GiaoViec_Params g = new GiaoViec_Params()
                                    {
                                        GiaoViecID = _tempItemDuyet.GiaoViecID,
                                        NguoiGiaoViecID = App._appSetting.PortalID,
                                        TenNguoiGiaoViec = App._appSetting.FullName,
                                        IsDuyet = false,
                                        NoiDungGiaoViec = NoiDungPhanHoi
                                    };
                                    var result = await App._connectAPI.App_Duyet_TraLai_GiaoViec(g);
                                    if (result != null)
                                    {
                                        // After a successful reply a realtime notice is sent for
                                        // the returned GiaoViecID, addressed to the record's
                                        // NguoiThucHienID; for example NguoiThucHienID 42 gives
                                        // the list value "CN_42".
                                        DataRealtime dataRealtime = new DataRealtime()
                                        {
                                            loai = "GV",
                                            Id = result.GiaoViecID,
                                            groupId = 0,
                                            list = "CN_" + _tempItemDuyet.NguoiThucHienID.ToString(),
                                            userId = 0,
                                            donviId = 0
                                        };
                                        App._client.RealTimeToServer(dataRealtime);
                                        IsShowDuyet = false;
                                        // The popup closes and the list reloads only when the
                                        // server returned a result; otherwise the popup stays open
                                        // with the text kept.
                                        InitData();
                                    }
                                }
                                else
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung trả lại", "Thoát");
                                }
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                    // Runs after both normal completion and a caught exception, so the overlay and
                    // IsBusy are always reset.
                    App._common.HideLoading();
                    IsBusy = false;
                });
            }
        }
    }

}
