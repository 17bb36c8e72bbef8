/*
 * A view model for a paged list of App_ThongKe_GiaoViecByUserID_Result items. It also runs the
 * per-item actions that open files, toggle views, navigate, copy or share text, and approve,
 * return or delete items. Navigation or a command calls InitData, which resets paging and fetches
 * page 1 itself; each later page is fetched by the collection's OnLoadMore callback. Every fetched
 * item is preprocessed the same way: its '@'-separated file strings become ListFile lists and its
 * content gets a 200-character short form. Most commands share the IsBusy flag as a re-entry
 * guard. GoOption stores the item that edit and delete act on, GoTraLaiGiaoViec stores the item
 * that PopupCommand returns, and TextCopy feeds the copy, share and forward commands.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.Generic;
using NugetNavigation;
using static JalleVia.Commons.Constanst.Constanst;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Main;
using JalleVia.HttpConnect;
using JalleVia.Models.Chats;
using JalleVia.Models.MapRealtime;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.ViewModels.Chats;
using Xamarin.Essentials;
using JalleVia.Commons.Settings;
using JalleVia.Models.SQLite.SettingModule;
using Plugin.Clipboard;
using ShareXayDung.Models;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    public class GiaoViec_TT_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Used for the first-page fetch and for delete; load-more, approve, return and chat calls
        /// go through App._connectAPI instead.
        /// </summary>
        ConnectServices _connectAPI;
        /// <summary>
        /// Fixed value passed as the third argument to every list fetch, both first page and
        /// load-more.
        /// </summary>
        private string loaitk = "DV";
        /// <summary>
        /// Taken from the "hanxuly" navigation parameter and sent unchanged with every list fetch;
        /// it can be null if the parameter value was null.
        /// </summary>
        private string hanxuly;
        /// <summary>
        /// One-based page counter: InitData resets it to 1 and OnLoadMore increments it before
        /// fetching, so the first load-more asks for page 2.
        /// </summary>
        private int pageNum;
        /// <summary>
        /// Sent as the page size and also used to decide whether another page exists: a page with
        /// fewer than 20 rows ends paging.
        /// </summary>
        private int pageSize = 20;
        /// <summary>
        /// Starts empty, is replaced by TimKiemCommand's text and stays in effect for every later
        /// reload and load-more until searched again.
        /// </summary>
        private string keySearch = "";
        IAppSettings appSettings;
        ISettingSQLite _settingSQLite;
        /// <summary>
        /// Starts in the initial-loading state with the empty-state flag off; no data is fetched
        /// here, only when OnNavigationAsync calls InitData.
        /// </summary>
        public GiaoViec_TT_ListViewModel(INavigationService navigationService,
            IAppSettings appSettings,
            ISettingSQLite _settingSQLite) : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = false;
            _connectAPI = new ConnectServices();
            this.appSettings = appSettings;
            this._settingSQLite = _settingSQLite;
        }

        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        /// <summary>
        /// InitData replaces this with a new collection on each reload, so bindings receive a new
        /// instance rather than a cleared one.
        /// </summary>
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get { return _listData; }
            set { SetProperty(ref _listData, value); }
        }
        private bool _isShowDuyet;
        /// <summary>
        /// Visibility of the reply popup: GoTraLaiGiaoViec opens it, and PopupCommand closes it on
        /// "close" or after a successful return.
        /// </summary>
        public bool IsShowDuyet
        {
            get { return _isShowDuyet; }
            set { SetProperty(ref _isShowDuyet, value); }
        }
        private string _noiDungPhanHoi;
        /// <summary>
        /// Reply text bound to the popup; PopupCommand's "tuchoi" branch refuses to send while it
        /// is null or empty.
        /// </summary>
        public string NoiDungPhanHoi
        {
            get { return _noiDungPhanHoi; }
            set { SetProperty(ref _noiDungPhanHoi, value); }
        }
        /// <summary>
        /// Item chosen by GoTraLaiGiaoViec; PopupCommand reads its GiaoViecID and NguoiThucHienID,
        /// so it stays null until that command runs.
        /// </summary>
        App_ThongKe_GiaoViecByUserID_Result _tempItemDuyet;
        /// <summary>
        /// Item chosen by GoOption; GoSuaGiaoViec and GoDeleteGiaoViec act on it, so those need
        /// GoOption to have run first.
        /// </summary>
        App_ThongKe_GiaoViecByUserID_Result _ItemOption;
        /// <summary>
        /// A new navigation loads data only when the "hanxuly" key is present; a back navigation
        /// reloads only when "IsGoBack" is present and true. The value is unboxed directly, so it
        /// must be a bool.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("hanxuly"))
                {
                    this.hanxuly = parameters["hanxuly"]?.ToString();
                    // InitData is async void and not awaited, so this method returns to the base
                    // call before the first page arrives.
                    InitData();
                }
            }
            else if (navigationType == NavigationType.Back)
            {
                if (parameters.ContainsKey("IsGoBack")){
                    if ((bool)parameters["IsGoBack"])
                    {
                        InitData();
                    }
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Rebuilds the list from page 1: creates a new collection wired for load-more, fetches
        /// page 1, preprocesses and adds its items, then sets the paging and empty-state flags.
        /// </summary>
        async void InitData()
        {
            try
            {
                // Reset before the collection exists so OnLoadMore continues from page 2 even
                // after a search or refresh.
                pageNum = 1;
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        // Runs when the collection asks for more: increments pageNum, fetches that
                        // page with the same filters and returns the preprocessed rows to the
                        // collection.
                        IsLoading = true;
                        pageNum += 1;
                        try
                        {
                        // A null result makes the following foreach throw, which lands in the
                        // catch and returns an empty list.
                        var items = await App._connectAPI.ThongKe_GiaoViecByUserID((appSettings.PortalID).ToString(), (appSettings.DonViID).ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                        foreach (var item in items)
                        {
                            // The file string is '@'-separated and empty pieces are skipped. For
                            // example "a/b/x.pdf@c/y.doc@" gives two entries named x.pdf and
                            // y.doc, each keeping its full path.
                            if (!string.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                var files = item.FileGiaoViec.Split('@');
                                var i = new List<ListFile>();
                                foreach (var file in files)
                                {
                                    if (!string.IsNullOrEmpty(file))
                                    {
                                        var f = file.Split('/').Last();
                                        i.Add(new ListFile { path = file, name = f });
                                    }
                                }
                                item.attachFileEntrys = i;
                            }
                            // Same split as above, but for the report files, filling
                            // attachFileBaoCao and IsListFileBaoCao.
                            if (!string.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                var files = item.FileBaoCao.Split('@');
                                var i = new List<ListFile>();
                                foreach (var file in files)
                                {
                                    if (!string.IsNullOrEmpty(file))
                                    {
                                        var f = file.Split('/').Last();
                                        i.Add(new ListFile { path = file, name = f });
                                    }
                                }
                                item.attachFileBaoCao = i;
                            }
                            // Content longer than 200 characters shows its first 200 plus the
                            // expand label and starts collapsed. Exactly 200 characters or null
                            // falls to the else branch, because a null Length compares as false.
                            if (item.NoiDungGiaoViec?.Length > 200)
                            {
                                item.IsXemThem = true;
                                item.noiDungRutGon = item.NoiDungGiaoViec.Substring(0, 200);
                                item.TextXemThem = " ...[Xem thêm]";
                            }
                            else {
                                item.noiDungRutGon = item.NoiDungGiaoViec;
                            }
                        }
                        // A full page keeps paging on: 20 rows give true, 13 give false.
                        IsPhanTrang = items?.Count >= pageSize ? true : false;
                        IsLoading = false;
                        return items;
                        }
                        catch (Exception)
                        {
                            // Any error stops further load-more calls and returns nothing to
                            // append.
                            IsPhanTrang = false;
                            IsLoading = false;
                            return new List<App_ThongKe_GiaoViecByUserID_Result>();
                        }
                    },
                    OnCanLoadMore = () =>
                    {
                        // Both the first fetch and each load-more update IsPhanTrang, so paging
                        // stops as soon as a short or failed page arrives.
                        return IsPhanTrang;
                    }
                };
                // Captured so that, if another InitData replaces ListData while this fetch is
                // pending, this older result is dropped instead of being mixed into the new list.
                var currentList = ListData;
                var items2 = await _connectAPI.ThongKe_GiaoViecByUserID((appSettings.PortalID).ToString(), (appSettings.DonViID).ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                if (currentList != ListData)
                    return;
                if (items2?.Count > 0)
                {
                    // A first row with GiaoViecID -1 is treated like an empty result; this check
                    // applies to page 1 only, not to load-more pages.
                    if (items2[0].GiaoViecID != -1)
                    {
                        foreach (var item in items2)
                        {
                            if (!string.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                var files = item.FileGiaoViec.Split('@');
                                var i = new List<ListFile>();
                                foreach (var file in files)
                                {
                                    if (!string.IsNullOrEmpty(file))
                                    {
                                        var f = file.Split('/').Last();
                                        i.Add(new ListFile { path = file, name = f });
                                    }
                                }
                                item.attachFileEntrys = i;
                            }
                            if (!string.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                var files = item.FileBaoCao.Split('@');
                                var i = new List<ListFile>();
                                foreach (var file in files)
                                {
                                    if (!string.IsNullOrEmpty(file))
                                    {
                                        var f = file.Split('/').Last();
                                        i.Add(new ListFile { path = file, name = f });
                                    }
                                }
                                item.attachFileBaoCao = i;
                            }
                            if (item.NoiDungGiaoViec?.Length > 200)
                            {
                                item.IsXemThem = true;
                                item.noiDungRutGon = item.NoiDungGiaoViec.Substring(0, 200);
                                item.TextXemThem = " ...[Xem thêm]";
                            }
                            else
                            {
                                item.noiDungRutGon = item.NoiDungGiaoViec;
                            }
                            // Page 1 rows are added one at a time after the same preprocessing the
                            // load-more callback applies.
                            ListData.Add(item);
                        }
                    }
                    else {
                        // IsHaveData is set true only in the two empty cases, the -1 marker row or
                        // a null or empty result.
                        IsHaveData = true;
                    }
                }
                else
                {
                    IsHaveData = true;
                }
                // Same full-page rule as load-more; a single marker row gives false, so no
                // load-more follows an empty first page.
                IsPhanTrang = items2?.Count >= pageSize ? true : false;
                IsLoadingInit = false;

            }
            catch (Exception)
            {
                // On failure the loading states are cleared and the user is told the list could
                // not be loaded.
                IsLoading = false;
                IsLoadingInit = false;
                Debugger.Break();
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Không tải được dữ liệu", "Thoát");
            }
        }
        public Command TapTinDinhKiem
        {
            get
            {
                // Opens the tapped attachment from attachFileEntrys or attachFileBaoCao through
                // the shared file opener, only when it has a path.
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.path))
                        App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu", false);
                    IsBusy = false;
                });
            }
        }
        public Command ShowCommand
        {
            get
            {
                // Toggles IsShow on the matching list element; obj must be in ListData, since
                // IndexOf returns -1 for an absent item and indexing with it throws.
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (!obj.IsShow)
                        ListData[ListData.IndexOf(obj)].IsShow = true;
                    else
                        ListData[ListData.IndexOf(obj)].IsShow = false;
                    IsBusy = false;
                });
            }
        }
        public Command ShowCommand_BC
        {
            get
            {
                // Same toggle as ShowCommand, for the report section flag IsShow_BC.
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (!obj.IsShow_BC)
                        ListData[ListData.IndexOf(obj)].IsShow_BC = true;
                    else
                        ListData[ListData.IndexOf(obj)].IsShow_BC = false;
                    IsBusy = false;
                });
            }
        }
        public Command XemThemCommand
        {
            get
            {
                // Acts only on content over 200 characters. IsXemThem true means currently
                // truncated, so the full text and collapse label are set before the flag flips;
                // the next tap restores the 200-character cut. There is no IsBusy guard.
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

        public Command TimKiemCommand
        {
            get
            {
                // Stores the search text, shows the initial loader and clears the empty state.
                // IsBusy is released at once because InitData runs without being awaited.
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
        public Command GoCapNhat
        {
            get
            {
                // Reloads from page 1 with the current hanxuly and keySearch; the guard is
                // released immediately since InitData is not awaited.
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

        public Command GoChat
        {
            get
            {
                // Asks the server for the chat group of this item, passing the content, the fixed
                // "17", the item ID and the current user and unit. A null reply just hides the
                // loader, while a group is wrapped in a LichSuModel under "infoGroup" for the chat
                // page.
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        resultDanhSachNhom GV = await App._connectAPI.CheckGroupCongViec(obj.NoiDungGiaoViec, "17", obj.GiaoViecID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (GV != null)
                        {
                            var data = new NavigationParameters();
                            var upd = new LichSuModel();
                            upd.groupCode = GV.groupCode;
                            upd.groupId = GV.groupId;
                            upd.FullName = App._common.GetNameGroupCongViec(GV.groupCode);
                            upd.groupName = obj.NoiDungGiaoViec;
                            upd.FlagIDGroup = obj.GiaoViecID;
                            data.Add("infoGroup", upd);
                            // The loader is hidden before navigating so it does not stay over the
                            // chat page.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync<ChatCongViecViewModel>(data);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (System.Exception)
                    {
                        // On any error the guard and loader are cleared so the list stays usable.
                        IsBusy = false;
                        App._common.HideLoading();
                        Debugger.Break();
                    }
                });
            }
        }
        public Command GoDetail
        {
            get
            {
                // Opens the detail page with only the item ID; unlike most commands it has no
                // IsBusy guard.
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    NavigationParameters data = new NavigationParameters();
                    data.Add("ID", obj.GiaoViecID);
                    await NavigationService.NavigateToAsync<GiaoViec_DetailViewModel>(data);
                });
            }
        }
        private bool _isModalOption;
        /// <summary>
        /// Visibility of the per-item options menu, toggled by GoOption and closed by the edit,
        /// delete and copy commands.
        /// </summary>
        public bool IsModalOption
        {
            get { return _isModalOption; }
            set { SetProperty(ref _isModalOption, value); }
        }
        private bool _isModalCopy;
        /// <summary>
        /// Visibility of the copy/share/forward modal that works on TextCopy.
        /// </summary>
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }
        private string _textCopy;
        /// <summary>
        /// Text that ClickCopyText, ShareApp and ClickChuyenTiep all act on; set by
        /// ClickOpenModalCopy.
        /// </summary>
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }
        private bool _isOption;
        public bool IsOption
        {
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }
        public Command ClickCloseModalCopy
        {
            get
            {
                // Closes both modals together, so no options menu is left showing under the copy
                // modal.
                return new Command(() =>
                {
                    IsModalCopy = false;
                    IsModalOption = false;
                });
            }
        }
        public Command ClickOpenModalCopy
        {
            get
            {
                // Switches from the options menu to the copy modal, holding the chosen text for
                // the following copy, share or forward.
                return new Command<string>((item) =>
                {
                    TextCopy = item;
                    IsModalOption = false;
                    IsModalCopy = true;
                });
            }
        }
        public Command ClickCopyText
        {
            get
            {
                // Closes the modal, places TextCopy on the clipboard and shows a success toast.
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép", 3000, 3, FontAwesomeIcons.CheckCircle, IconToastMessagesColor.Success);
                });
            }
        }
        public Command ShareApp
        {
            get
            {
                // Closes the modal and opens the platform share sheet through Xamarin.Essentials
                // with TextCopy as the body.
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                });
            }
        }
        public Command ClickChuyenTiep
        {
            get
            {
                // Forwards TextCopy to the shared-image chat page as "myUrl", with "img" set to
                // "0". The modal is closed only after navigation returns.
                return new Command(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var data = new NavigationParameters();
                        data.Add("myUrl", TextCopy);
                        data.Add("img", "0");
                        await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(data);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
        public Command GoTraLaiGiaoViec
        {
            get
            {
                // Only opens the reply popup and remembers the item; the actual return request is
                // sent by PopupCommand with "tuchoi".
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
        public Command GoDuyetGiaoViec
        {
            get
            {
                // After confirmation, sends an approval (IsDuyet true) with the current PortalID
                // and FullName as the sender. Any non-null result reloads the list from page 1,
                // and a declined confirmation changes nothing.
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var rs = await App._common.Confirm("Thông báo", "Bạn có muốn duyệt không?", "Đồng ý", "Thoát");
                    if (rs)
                    {
                        GiaoViec_Params data = new GiaoViec_Params();
                        data.GiaoViecID = obj.GiaoViecID;
                        data.NguoiGiaoViecID = App._appSetting.PortalID;
                        data.TenNguoiGiaoViec = App._appSetting.FullName;
                        data.IsDuyet = true;
                        var result = await App._connectAPI.App_Duyet_TraLai_GiaoViec(data);
                        if (result != null)
                        {
                            InitData();
                        }
                    }
                    IsBusy = false;
                });
            }
        }
        public Command GoSuaGiaoViec
        {
            get
            {
                // Closes the options menu and opens the edit page with the item stored by GoOption
                // as "GiaoViecObj".
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsModalOption = false;
                    var data = new NavigationParameters();
                    data.Add("GiaoViecObj", _ItemOption);
                    await NavigationService.NavigateToAsync<SuaGiaoViecViewModel>(data);
                    IsBusy = false;
                });
            }
        }
        public Command GoDeleteGiaoViec
        {
            get
            {
                // After confirmation, deletes the GoOption item by ID and treats only a response
                // of 1 as success. The first matching row is removed locally; the break is
                // required because removing from ListData while still enumerating it would throw
                // on the next step.
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsModalOption = false;
                    var rs = await App._common.Confirm("Thông báo", "Bạn có muốn xóa giao việc này?", "Đồng ý", "Hủy");
                    if (rs)
                    {
                        var data = await _connectAPI.ThongKe_GiaoViec_Delete(_ItemOption.GiaoViecID.ToString());
                        if (data == 1)
                        {
                            foreach (var item in ListData)
                            {
                                if(item.GiaoViecID == _ItemOption.GiaoViecID)
                                {
                                    ListData.Remove(item);
                                    break;
                                }
                            }
                            // Fetches the updated totals and saves them to SQLite under the
                            // current UserName in the background. It is not awaited, so IsBusy is
                            // released without waiting and its errors do not reach this command.
                            Task.Run(async () =>
                            {
                                var dataAll = await App._connectAPI.ThongKe_GiaoViec_Tong(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.RoleName);
                                if (dataAll != null)
                                {
                                    await _settingSQLite.SaveSettingModules_GiaoViec(dataAll, App._appSetting.UserName);
                                }
                            });
                        }
                    }
                    IsBusy = false;
                });
            }
        }
        public Command GoOption
        {
            get
            {
                // Remembers the tapped item and toggles the options menu, so a second tap closes
                // it; the copy modal is always closed.
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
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
        public Command GoPhanCongGiaoViec
        {
            get
            {
                // Opens the assignment page, passing the whole item as "GiaoViecObj".
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var data = new NavigationParameters();
                    data.Add("GiaoViecObj", obj);
                    await NavigationService.NavigateToAsync<PhanCongViewModel>(data);
                    IsBusy = false;
                });
            }
        }
        public Command GoBaoCao
        {
            get
            {
                // Opens the report page, passing the whole item as "GiaoViecObj" like the
                // assignment command.
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var data = new NavigationParameters();
                    data.Add("GiaoViecObj", obj);
                    await NavigationService.NavigateToAsync<BaoCaoViewModel>(data);
                    IsBusy = false;
                });
            }
        }
        public Command PopupCommand
        {
            get
            {
                // Handles the reply popup: "close" hides it, and "tuchoi" returns the item stored
                // by GoTraLaiGiaoViec. Other values do nothing but still show and hide the loader.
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
                                // A return needs reply text; it is sent with IsDuyet false and the
                                // reply in NoiDungGiaoViec.
                                if (!string.IsNullOrEmpty(NoiDungPhanHoi))
                                {
                                    GiaoViec_Params data = new GiaoViec_Params();
                                    data.GiaoViecID = _tempItemDuyet.GiaoViecID;
                                    data.NguoiGiaoViecID = App._appSetting.PortalID;
                                    data.TenNguoiGiaoViec = App._appSetting.FullName;
                                    data.IsDuyet = false;
                                    data.NoiDungGiaoViec = NoiDungPhanHoi;
                                    var result = await App._connectAPI.App_Duyet_TraLai_GiaoViec(data);
                                    if (result != null)
                                    {
                                        // On success a realtime "GV" notice goes to the list "CN_"
                                        // plus NguoiThucHienID, e.g. 57 gives "CN_57". The popup
                                        // then closes and the list reloads.
                                        DataRealtime rs = new DataRealtime();
                                        rs.loai = "GV";
                                        rs.Id = result.GiaoViecID;
                                        rs.groupId = 0;
                                        rs.list = "CN_" + _tempItemDuyet.NguoiThucHienID.ToString();
                                        rs.userId = 0;
                                        rs.donviId = 0;
                                        App._client.RealTimeToServer(rs);
                                        IsShowDuyet = false;
                                        InitData();
                                    }
                                }
                                else
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung phản hồi", "Thoát");
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        Debugger.Break();
                    }
                    // Placed after the try/catch so the loader and IsBusy are cleared whether the
                    // branch succeeded, was rejected or threw.
                    App._common.HideLoading();
                    IsBusy = false;
                });
            }
        }
    }
}
