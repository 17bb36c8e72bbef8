/*
 * Loads a paged list of assignment records from the server into an infinite-scrolling collection,
 * and backs the page that shows it with commands. Navigation parameters set the query filters
 * once. InitData then builds a fresh collection whose load-more callback fetches later pages,
 * while the first page is fetched directly and added item by item. Before display, each record's
 * '@'-separated attachment strings become file lists and long content gets a 200-character
 * preview. Other commands toggle per-item panels, open attachments, join a chat group, open
 * details, and drive a copy/share/forward modal built around TextCopy, with several of them using
 * the shared IsBusy flag to ignore taps while one is running.
 */
namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    using JalleVia.Commons.Settings;
    using JalleVia.HttpConnect;
    using JalleVia.InfiniteScrolling;
    using JalleVia.Models.Chats;
    using JalleVia.Models.Chats.Lichsu;
    using JalleVia.Models.Main;
    using JalleVia.ViewModels.Chats;
    using NugetNavigation;
    using Plugin.Clipboard;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class GiaoViecListViewModel : ViewModelBase
    {
        /// <summary>
        /// This instance fetches the first page only; the load-more callback calls App._connectAPI
        /// instead.
        /// </summary>
        private ConnectServices _connectAPI;
        /// <summary>
        /// Sent as the list-type filter on every request and also picks the page title; it keeps
        /// this default only until a LoaiTK parameter arrives.
        /// </summary>
        private string loaitk = "DGV";
        private string userID = "";
        /// <summary>
        /// Sent to the server through ToString, so the request carries "True" or "False".
        /// </summary>
        private bool isDV = false;
        private string nguoiGiaoID = "";
        /// <summary>
        /// One-based page counter: InitData resets it to 1 and each load-more increments it before
        /// calling, so the first scroll request asks for page 2.
        /// </summary>
        private int pageNum = 1;
        /// <summary>
        /// Besides the request size, a page returning at least this many items is what keeps
        /// further paging enabled.
        /// </summary>
        private int pageSize = 20;
        /// <summary>
        /// Set by TimKiemCommand and kept across refreshes, so later pages and reloads reuse the
        /// last search text.
        /// </summary>
        private string keySearch = "";
        private IAppSettings appSettings;
        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get => _listData;
            set => SetProperty(ref _listData, value);
        }
        /// <summary>
        /// Becomes true only when an isDonVi parameter is passed; it turns the refresh button into
        /// a go-home button.
        /// </summary>
        private bool _isShowHome = false;
        private string _isTextIcon = "ic_refresh_white.png";
        public string IsTextIcon
        {
            get => _isTextIcon;
            set => SetProperty(ref _isTextIcon, value);
        }
        public GiaoViecListViewModel(INavigationService navigationService
            , IAppSettings appSettings
            ) : base(navigationService)
        {
            _connectAPI = new ConnectServices();
            this.appSettings = appSettings;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Loading happens only on a new navigation, so coming back to this page keeps the
            // existing list.
            if (navigationType == NavigationType.New)
            {
                // Without a LoaiTK parameter no data is loaded and all filters keep their
                // defaults.
                if (parameters.ContainsKey("LoaiTK"))
                {
                    loaitk = parameters["LoaiTK"]?.ToString();
                    userID = parameters["userID"]?.ToString();
                    if (parameters.ContainsKey("isDonVi"))
                    {
                        _isShowHome = true;
                        IsTextIcon = "ic_home_white_filled.png";
                        // Direct cast, so the isDonVi value must be a boxed bool.
                        isDV = (bool)parameters["isDonVi"];
                        nguoiGiaoID = parameters["nguoiGiaoID"]?.ToString();
                    }
                    // Any value other than the two known codes gets the generic title but is still
                    // passed to the server unchanged.
                    if (loaitk == "DGV")
                    {
                        Title = "Công việc đã giao";
                    }
                    else if (loaitk == "DBC")
                    {
                        Title = "Công việc đã báo cáo";
                    }
                    else
                    {
                        Title = "Danh sách giao việc";
                    }
                    // InitData is async void and not awaited, so navigation completes before the
                    // data arrives.
                    InitData();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Builds a new collection wired for infinite scrolling, then fetches and prepares page 1
        /// into it; IsHaveData starts true and is cleared only if page 1 comes back empty.
        /// </summary>
        private async void InitData()
        {
            IsHaveData = true;
            IsLoadingInit = true;
            try
            {
                pageNum = 1;
                // Replacing the collection, rather than clearing it, lets the SetProperty
                // notification rebind the list and drops any earlier load-more callback along with
                // its collection.
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        pageNum++;
                        //goi API
                        var data = await App._connectAPI.ThongKe_GiaoViecList(userID, appSettings.DonViID.ToString(), loaitk, isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                        // A null page stops further paging and adds nothing.
                        if (data == null)
                        {
                            IsPhanTrang = false;
                            IsLoading = false;
                            return new System.Collections.Generic.List<App_ThongKe_GiaoViecByUserID_Result>();
                        }
                        foreach (App_ThongKe_GiaoViecByUserID_Result item in data)
                        {
                            // Example: "a/b/x.pdf@c/y.doc@" splits into "a/b/x.pdf", "c/y.doc" and
                            // "", the empty piece is skipped, and the names become "x.pdf" and
                            // "y.doc".
                            if (!string.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                string[] arrListStr = item.FileGiaoViec.Split('@');
                                var list = new System.Collections.Generic.List<ListFile>();
                                foreach (var path in arrListStr)
                                {
                                    if (!string.IsNullOrEmpty(path))
                                    {
                                        var name = (path.Split('/')).Last();
                                        list.Add(new ListFile { path = path, name = name });
                                    }
                                }
                                item.attachFileEntrys = list;
                            }
                            if (!string.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                string[] arrListStr = item.FileBaoCao.Split('@');
                                var list = new System.Collections.Generic.List<ListFile>();
                                foreach (var path in arrListStr)
                                {
                                    if (!string.IsNullOrEmpty(path))
                                    {
                                        var name = (path.Split('/')).Last();
                                        list.Add(new ListFile { path = path, name = name });
                                    }
                                }
                                item.attachFileBaoCao = list;
                            }
                            // With null content the null-conditional comparison is false, so the
                            // else branch copies null into the preview.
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
                        }
                        // Example with pageSize 20: a page of 20 items keeps paging on, a page of
                        // 15 turns it off.
                        IsPhanTrang = data?.Count >= pageSize ? true : false;
                        IsLoading = false;
                        return data;
                    },
                    OnCanLoadMore = () =>
                    {
                        // The collection asks this before each load-more, so paging stops as soon
                        // as IsPhanTrang is false.
                        return IsPhanTrang;
                    }
                };
                // The current collection is captured so that, if another InitData replaces
                // ListData during the await, this stale page 1 is discarded instead of being added
                // to the newer list.
                var currentList = ListData;
                var listData = await _connectAPI.ThongKe_GiaoViecList(userID, appSettings.DonViID.ToString(), loaitk, isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                if (currentList != ListData) return;
                // A null or empty first page shows the no-data state.
                if (listData?.Count > 0)
                {
                    foreach (App_ThongKe_GiaoViecByUserID_Result item in listData)
                    {
                        if (!string.IsNullOrEmpty(item.FileGiaoViec))
                        {
                            item.IsListFile = true;
                            string[] arrListStr = item.FileGiaoViec.Split('@');
                            var list = new System.Collections.Generic.List<ListFile>();
                            foreach (var path in arrListStr)
                            {
                                if (!string.IsNullOrEmpty(path))
                                {
                                    var name = (path.Split('/')).Last();
                                    list.Add(new ListFile { path = path, name = name });
                                }
                            }
                            item.attachFileEntrys = list;
                        }
                        if (!string.IsNullOrEmpty(item.FileBaoCao))
                        {
                            item.IsListFileBaoCao = true;
                            string[] arrListStr = item.FileBaoCao.Split('@');
                            var list = new System.Collections.Generic.List<ListFile>();
                            foreach (var path in arrListStr)
                            {
                                if (!string.IsNullOrEmpty(path))
                                {
                                    var name = (path.Split('/')).Last();
                                    list.Add(new ListFile { path = path, name = name });
                                }
                            }
                            item.attachFileBaoCao = list;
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
                        // Added one at a time to the collection that already holds the load-more
                        // callback.
                        ListData.Add(item);
                    }
                }
                else
                {
                    IsHaveData = false;
                }
                // A null result makes the comparison false, so paging is disabled.
                IsPhanTrang = listData?.Count >= pageSize ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // Clearing both loading flags keeps the spinners from staying on after a failed
                // load.
                IsLoading = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        //lenh click
        public Command GoCapNhat
        {
            get
            {
                // With _isShowHome set, the button navigates back to the main page; otherwise it
                // reloads from page 1 using the current filters.
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (_isShowHome)
                    {
                        await NavigationService.NavigateBackToMainPageAsync();
                    }
                    else
                    {
                        IsLoadingInit = true;
                        // InitData is async void, so IsBusy is released as soon as the reload
                        // starts rather than when it finishes.
                        InitData();
                    }
                    IsBusy = false;
                });
            }
        }
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((text) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    IsLoadingInit = true;
                    // The search text is stored before reloading so page 1 and all later pages use
                    // the same filter.
                    keySearch = text;
                    InitData();
                    IsBusy = false;
                });
            }
        }
        public Command ShowCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // Flips the item's IsShow flag through the list entry found by IndexOf, which
                    // refers to the same object as obj.
                    if (obj.IsShow == false)
                    {
                        ListData[ListData.IndexOf(obj)].IsShow = true;
                    }
                    else
                    {
                        ListData[ListData.IndexOf(obj)].IsShow = false;
                    }
                    IsBusy = false;
                });
            }
        }
        public Command ShowCommand_BC
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // Same toggle as ShowCommand, but for the report panel flag IsShow_BC.
                    if (obj.IsShow_BC == false)
                    {
                        ListData[ListData.IndexOf(obj)].IsShow_BC = true;
                    }
                    else
                    {
                        ListData[ListData.IndexOf(obj)].IsShow_BC = false;
                    }
                    IsBusy = false;
                });
            }
        }
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // Entries with an empty path are ignored.
                    if (!string.IsNullOrEmpty(obj.path))
                    {
                        App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu", false);
                    }
                    IsBusy = false;
                });
            }
        }
        public Command XemThemCommand
        {
            get
            {
                // No IsBusy guard; it toggles between the full text and the 200-character preview.
                // Example with 350 characters: while IsXemThem is true, a tap shows all 350 and
                // sets it false, and the next tap restores the first 200.
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    // Content of 200 characters or fewer was never shortened, so taps on it do
                    // nothing.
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
        public Command GoChat
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        // The record ID and its full content are sent as the group key and title,
                        // and the content also becomes the chat's group name.
                        long GiaoViecID = obj.GiaoViecID;
                        string title = obj.NoiDungGiaoViec;
                        var datas = await App._connectAPI.CheckGroupCongViec(title, "17", GiaoViecID, App._appSetting.UserID, App._appSetting.DonViID);
                        // A null result means no group was returned; only the loading indicator is
                        // hidden and the user stays here.
                        if (datas != null)
                        {
                            var param = new NavigationParameters();
                            LichSuModel lichSuModel = new LichSuModel
                            {
                                groupCode = datas.groupCode,
                                groupId = datas.groupId,
                                FullName = App._common.GetNameGroupCongViec(datas.groupCode),
                                groupName = title,
                                FlagIDGroup = GiaoViecID
                            };
                            param.Add("infoGroup", lichSuModel);
                            // The loading indicator is hidden before navigating so it does not
                            // cover the chat page.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync<ChatCongViecViewModel>(param);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // On any failure the busy flag and loading indicator are reset so later
                        // taps still work.
                        IsBusy = false;
                        App._common.HideLoading();
                        Debugger.Break();
                    }
                });
            }
        }
        /// <summary>
        /// Modal state: TextCopy holds the text chosen by ClickOpenModalCopy, which the copy, share
        /// and forward commands then use.
        /// </summary>
        private bool _isModalCopy = false;
        private string _textCopy;
        private bool _isOption = false;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
        }
        public Command ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                });
            }
        }
        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((item) =>
                {
                    // The text is stored before the modal opens so every modal action reads the
                    // selected value.
                    TextCopy = item;
                    IsModalCopy = true;
                });
            }
        }
        public Command ClickCopyText
        {
            get
            {
                // Closes the modal first, then puts TextCopy on the clipboard and shows a
                // confirmation toast.
                return new Command(async () =>
                {
                    //đóng modal
                    IsModalCopy = false;
                    //copy
                    CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép", 3000, 3, "", "");
                });
            }
        }
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    // Xamarin.Essentials opens the platform share sheet with TextCopy as the
                    // shared text.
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
                return new Command(async () =>
                {
                    // Repeated taps are ignored while a forward navigation is in progress.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        //Chuyển tiếp đến đến màn hình nhóm chat luôn
                        var data = new NavigationParameters();
                        // The text is forwarded under "myUrl", with "img" set to "0".
                        data.Add("myUrl", TextCopy);
                        data.Add("img", "0");
                        await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(data);
                        // The modal is closed only after the navigation call returns.
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
        public Command GoDetail
        {
            get
            {
                // No IsBusy guard; the record's GiaoViecID is passed under the "ID" key to the
                // detail page.
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    var data = new NavigationParameters();
                    data.Add("ID", obj.GiaoViecID);
                    await NavigationService.NavigateToAsync<GiaoViec_DetailViewModel>(data);
                });
            }
        }
    }
}
