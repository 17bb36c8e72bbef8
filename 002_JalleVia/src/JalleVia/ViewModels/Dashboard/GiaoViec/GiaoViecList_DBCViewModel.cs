/*
 * Shows a paged list of task-assignment records requested by user, unit, list kind, assigner and
 * search text. On a new navigation, OnNavigationAsync reads the parameters, sets the title and
 * starts InitData. InitData resets paging, builds an InfiniteScrollCollection whose load-more
 * callback fetches later pages, and loads page 1 itself. Both paths split attachment strings into
 * file entries and cut long content to 200 characters. The other commands toggle item sections,
 * search, open files, enter a chat or detail page, and copy, share or forward the TextCopy set by
 * ClickOpenModalCopy.
 */
using System;

using System.Collections.Generic;
using System.Threading.Tasks;
using JalleVia.Commons.Settings;
using JalleVia.HttpConnect;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.ViewModels.Chats;
using NugetNavigation;
using Plugin.Clipboard;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    public class GiaoViecList_DBCViewModel : ViewModelBase
    {
        ConnectServices _connectAPI;
        /// <summary>
        /// Sent to the server as the string "True" or "False"; set only when the navigation carries
        /// "isDonVi".
        /// </summary>
        private bool isDV = false;
        /// <summary>
        /// Page number last requested, starting at 1. InitData resets it, and each load-more raises
        /// it before its request.
        /// </summary>
        int pageNum = 1;
        /// <summary>
        /// Raised by every InitData call, so a first-page reply that arrives after a newer call has
        /// started can be recognised as stale and dropped.
        /// </summary>
        private int initVersion = 0;
        private IAppSettings appSettings;
        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get { return _listData; }
            set { SetProperty(ref _listData, value); }
        }
        /// <summary>
        /// List kind: it picks the title and is sent with every request; "DGV" stays in force
        /// unless a "LoaiTK" parameter replaces it.
        /// </summary>
        string loaitk = "DGV";
        string userID = "";
        string nguoiGiaoID = "";
        /// <summary>
        /// A reply with at least this many rows is taken to mean another page may exist.
        /// </summary>
        int pageSize = 20;
        /// <summary>
        /// True when opened with "isDonVi". The refresh button then shows a home icon, and
        /// GoCapNhat returns to the main page instead of reloading.
        /// </summary>
        private bool _isShowHome = false;
        private string keySearch = "";
        public string IsTextIcon
        {
            get { return _isTextIcon; }
            set { SetProperty(ref _isTextIcon, value); }
        }
        private string _isTextIcon = "ic_refresh_white.png";
        public GiaoViecList_DBCViewModel(INavigationService navigationService, IAppSettings appSettings)
            : base(navigationService)
        {
            _connectAPI = new ConnectServices();
            this.appSettings = appSettings;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a fresh navigation loads data; other navigation types keep whatever list is
            // already shown.
            if (navigationType == NavigationType.New)
            {
                // Without "LoaiTK" nothing is read or loaded, and the default kind, empty user ID
                // and default title stay.
                if (parameters.ContainsKey("LoaiTK"))
                {
                    loaitk = parameters["LoaiTK"]?.ToString();
                    userID = parameters["userID"]?.ToString();
                    if (parameters.ContainsKey("isDonVi"))
                    {
                        _isShowHome = true;
                        IsTextIcon = "ic_home_white_filled.png";
                        // The "isDonVi" value must be a boxed bool for this cast to succeed.
                        isDV = (bool)parameters["isDonVi"];
                        nguoiGiaoID = parameters["nguoiGiaoID"]?.ToString();
                    }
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
                    // InitData is async void and is not awaited, so navigation finishes while the
                    // list is still loading.
                    InitData();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Rebuilds the list from page 1 using the current userID, loaitk, isDV, nguoiGiaoID and
        /// keySearch. The collection's callbacks handle later pages. Search and refresh call this
        /// again, each time replacing ListData.
        /// </summary>
        async void InitData()
        {
            IsHaveData = true;
            IsLoadingInit = true;
            // If two searches run quickly, the first captures 1 and the second 2. When the first
            // reply arrives, initVersion is 2, so that reply is ignored.
            var version = ++initVersion;
            try
            {
                // Reset before the collection is built so that the first load-more asks for page
                // 2.
                pageNum = 1;
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Raised before the request so the request carries the next page number.
                        pageNum++;
                        var list = await App._connectAPI.ThongKe_GiaoViecList(userID, appSettings.DonViID.ToString(), loaitk, isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                        if (list == null)
                        {
                            pageNum--;
                            IsLoading = false;
                            return new List<App_ThongKe_GiaoViecByUserID_Result>();
                        }

                        // A null result ends this load early and the same page is asked for again next time.
                        foreach (var entry in list)
                        {
                            if (!string.IsNullOrEmpty(entry.FileGiaoViec))
                            {
                                entry.IsListFile = true;
                                // FileGiaoViec holds '@'-separated paths, and empty pieces are
                                // skipped. For "a/b/x.pdf@@c/y.doc" this gives two entries named
                                // "x.pdf" and "y.doc", each keeping its full path.
                                var arr = entry.FileGiaoViec.Split('@');
                                var arr_file = new List<ListFile>();
                                foreach (var item in arr)
                                {
                                    if (!string.IsNullOrEmpty(item))
                                    {
                                        var arr1 = item.Split('/');
                                        // The name is the last '/' segment; a path with no '/' is
                                        // its own name.
                                        var filename = arr1[arr1.Length - 1];
                                        arr_file.Add(new ListFile() { path = item, name = filename });
                                    }
                                }
                                entry.attachFileEntrys = arr_file;
                            }
                            // Report attachments are parsed the same way as the assignment files,
                            // but go into separate properties.
                            if (!string.IsNullOrEmpty(entry.FileBaoCao))
                            {
                                entry.IsListFileBaoCao = true;
                                var arr = entry.FileBaoCao.Split('@');
                                var arr_file = new List<ListFile>();
                                foreach (var item in arr)
                                {
                                    if (!string.IsNullOrEmpty(item))
                                    {
                                        var arr1 = item.Split('/');
                                        var filename = arr1[arr1.Length - 1];
                                        arr_file.Add(new ListFile() { path = item, name = filename });
                                    }
                                }
                                entry.attachFileBaoCao = arr_file;
                            }
                            // Null content skips this branch, because null > 200 is false, so
                            // noiDungRutGon becomes null. Content of 201 or more characters shows
                            // its first 200 plus the "Xem thêm" marker.
                            if (entry.NoiDungGiaoViec?.Length > 200)
                            {
                                entry.IsXemThem = true;
                                entry.noiDungRutGon = entry.NoiDungGiaoViec.Substring(0, 200);
                                entry.TextXemThem = " ...[Xem thêm]";
                            }
                            else
                            {
                                entry.noiDungRutGon = entry.NoiDungGiaoViec;
                            }
                        }

                        // A page of exactly pageSize rows keeps paging on, so the next load may
                        // come back empty.
                        IsPhanTrang = (list?.Count >= pageSize);
                        IsLoading = false;
                        return list;
                    },
                    OnCanLoadMore = () =>
                    {
                        // Further loading is allowed only while the last page was full.
                        return IsPhanTrang;
                    }
                };

                // The first page is fetched directly with pageNum 1 while the collection starts
                // empty.
                var gv = await _connectAPI.ThongKe_GiaoViecList(userID, appSettings.DonViID.ToString(), loaitk, isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                // A newer InitData has replaced ListData in the meantime, so this reply must not
                // be added to the new list.
                if (version != initVersion)
                {
                    return;
                }
                // A null or empty reply leaves the list empty and clears IsHaveData.
                if (gv?.Count > 0)
                {
                    foreach (var entry in gv)
                    {
                        if (!string.IsNullOrEmpty(entry.FileGiaoViec))
                        {
                            entry.IsListFile = true;
                            var arr = entry.FileGiaoViec.Split('@');
                            var arr_file = new List<ListFile>();
                            foreach (var item in arr)
                            {
                                if (!string.IsNullOrEmpty(item))
                                {
                                    var arr1 = item.Split('/');
                                    var filename = arr1[arr1.Length - 1];
                                    arr_file.Add(new ListFile() { path = item, name = filename });
                                }
                            }
                            entry.attachFileEntrys = arr_file;
                        }
                        if (!string.IsNullOrEmpty(entry.FileBaoCao))
                        {
                            entry.IsListFileBaoCao = true;
                            var arr = entry.FileBaoCao.Split('@');
                            var arr_file = new List<ListFile>();
                            foreach (var item in arr)
                            {
                                if (!string.IsNullOrEmpty(item))
                                {
                                    var arr1 = item.Split('/');
                                    var filename = arr1[arr1.Length - 1];
                                    arr_file.Add(new ListFile() { path = item, name = filename });
                                }
                            }
                            entry.attachFileBaoCao = arr_file;
                        }
                        if (entry.NoiDungGiaoViec?.Length > 200)
                        {
                            entry.IsXemThem = true;
                            entry.noiDungRutGon = entry.NoiDungGiaoViec.Substring(0, 200);
                            entry.TextXemThem = " ...[Xem thêm]";
                        }
                        else
                        {
                            entry.noiDungRutGon = entry.NoiDungGiaoViec;
                        }
                        // Rows are added one at a time after their fields are prepared, so each
                        // arrives already formatted.
                        ListData.Add(entry);
                    }
                }
                else
                {
                    IsHaveData = false;
                }
                // A null reply compares as false, which turns paging off.
                IsPhanTrang = (gv?.Count >= pageSize);
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                IsLoading = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }
        /// <summary>
        /// Each read of this property builds a new Command. InitData is not awaited, so IsBusy
        /// clears as soon as the reload starts, not when it ends.
        /// </summary>
        public Command GoCapNhat => new Command(async () =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            if (_isShowHome)
            {
                await NavigationService.NavigateBackToMainPageAsync();
            }
            else {
                IsLoadingInit = true;
                InitData();
            }
            IsBusy = false;
        });
        /// <summary>
        /// The text becomes keySearch for page 1 and for every later page until the next search; an
        /// empty string is sent as it is.
        /// </summary>
        public Command TimKiemCommand => new Command<string>((text) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            IsLoadingInit = true;
            keySearch = text;
            InitData();
            IsBusy = false;
        });
        /// <summary>
        /// Flips the IsShow flag of the tapped item, which is looked up in ListData by reference.
        /// </summary>
        public Command ShowCommand => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            if (!obj.IsShow)
            {
                ListData[ListData.IndexOf(obj)].IsShow = true;
            }
            else
            {
                ListData[ListData.IndexOf(obj)].IsShow = false;
            }
            IsBusy = false;
        });
        /// <summary>
        /// Same as ShowCommand, but flips IsShow_BC, the report section's flag.
        /// </summary>
        public Command ShowCommand_BC => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            if (!obj.IsShow_BC)
            {
                ListData[ListData.IndexOf(obj)].IsShow_BC = true;
            }
            else
            {
                ListData[ListData.IndexOf(obj)].IsShow_BC = false;
            }
            IsBusy = false;
        });
        /// <summary>
        /// Opens an attachment by its name and path; entries with an empty path are ignored.
        /// </summary>
        public Command TapTinDinhKiem => new Command<ListFile>((obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            if (!String.IsNullOrEmpty(obj.path))
            {
                App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu");
            }
            IsBusy = false;
        });
        /// <summary>
        /// IsXemThem is true while the text is cut. For 350 characters of content, the first tap
        /// shows all 350 with " [Thu gọn]", and the next tap cuts it back to 200. Content of 200
        /// characters or fewer is never toggled.
        /// </summary>
        public Command XemThemCommand => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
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
        /// <summary>
        /// Asks the server for the chat group of this assignment, using type "17" and the current
        /// user and unit. It opens ChatCongViecViewModel only when a group comes back, and hides
        /// the loading overlay on every path.
        /// </summary>
        public Command GoChat => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
        {
            try
            {
                if (IsBusy) { return; }
                IsBusy = true;
                App._common.ShowLoading("Đang vào nhóm...");
                long giaoviecID = obj.GiaoViecID;
                // The assignment's content text is used both as the lookup key and as the group
                // name passed to the chat page.
                string nhiemvuID = obj.NoiDungGiaoViec;
                var checkGroupCode = await App._connectAPI.CheckGroupCongViec(nhiemvuID, "17",
                            giaoviecID, App._appSetting.UserID,
                            App._appSetting.DonViID);
                if (checkGroupCode != null)
                {
                    NavigationParameters parameters = new NavigationParameters();
                    LichSuModel itemLichSu = new LichSuModel
                    {
                        groupCode = checkGroupCode.groupCode,
                        groupId = checkGroupCode.groupId,
                        FullName = App._common.GetNameGroupCongViec(checkGroupCode.groupCode),
                        groupName = nhiemvuID,
                        FlagIDGroup = giaoviecID
                    };
                    parameters.Add("infoGroup", itemLichSu);
                    App._common.HideLoading();
                    await NavigationService.NavigateToAsync<ChatCongViecViewModel>(parameters);
                }
                else
                {
                    App._common.HideLoading();
                }
                // Reset only after the navigation await, so repeated taps are ignored until the
                // chat page has opened.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                App._common.HideLoading();
                System.Diagnostics.Debugger.Break();
            }
        });
        /// <summary>
        /// Visibility of the copy/share/forward modal, which ClickOpenModalCopy opens and the
        /// action commands close.
        /// </summary>
        private bool _isModalCopy = false;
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

        private bool _isOption;
        public bool IsOption
        {
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }
        public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
        });
        /// <summary>
        /// Stores the pressed text for the copy, share and forward commands, then shows the modal.
        /// </summary>
        public Command ClickOpenModalCopy => new Command<string>((item) =>
        {
            TextCopy = item;
            IsModalCopy = true;
        });
        /// <summary>
        /// Closes the modal, puts TextCopy on the clipboard and shows a confirmation toast.
        /// </summary>
        public Command ClickCopyText => new Command(async () =>
        {
            IsModalCopy = false;
            CrossClipboard.Current.SetText(TextCopy);
            App._common.Toast("Đã sao chép", 3000, 3, "");
        });
        /// <summary>
        /// Passes TextCopy to the platform share sheet through Xamarin.Essentials.
        /// </summary>
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });
        /// <summary>
        /// Forwards TextCopy as "myUrl" with "img" set to "0". The modal closes only after the
        /// navigation has completed.
        /// </summary>
        public Command ClickChuyenTiep => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("myUrl", TextCopy);
                parameters.Add("img", "0");

                await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(parameters);
                IsModalCopy = false;
                IsBusy = false;
            }
        });
        /// <summary>
        /// Opens the detail page, passing GiaoViecID as "ID".
        /// </summary>
        public Command GoDetail => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("ID", obj.GiaoViecID);
            await NavigationService.NavigateToAsync<GiaoViec_DetailViewModel>(parameters);
        });
    }
}
