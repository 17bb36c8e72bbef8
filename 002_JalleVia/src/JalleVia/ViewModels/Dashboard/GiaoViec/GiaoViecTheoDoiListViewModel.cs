/*
 * Shows a paged, searchable list of assigned-task records for one user, filtered by a list type
 * that arrives as a navigation parameter, and offers commands on each record. On a new navigation,
 * OnNavigationAsync reads the parameters, sets the title and calls InitData. InitData builds a
 * fresh infinite-scroll collection, fetches page 1 itself, and wires OnLoadMore to fetch later
 * pages with the same filter fields. Both load paths turn the '@'-separated attachment strings
 * into file lists and cut long content to 200 characters for the "Xem thêm" toggle. The copy-modal
 * commands share TextCopy between open, copy, share and forward.
 */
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
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    public class GiaoViecTheoDoiListViewModel : ViewModelBase
    {
        /// <summary>
        /// Only the first-page request in InitData goes through this instance; load-more requests
        /// go through App._connectAPI.
        /// </summary>
        ConnectServices _connectAPI;
        /// <summary>
        /// Sent to the API as the list type and used to pick the title; the default "DGV" is
        /// replaced by the "LoaiTK" navigation parameter.
        /// </summary>
        string loaitk = "DGV";
        bool isDV;
        string userID = "";
        string nguoiGiaoID = "";
        /// <summary>
        /// Page number sent to the API: InitData resets it to 1, and OnLoadMore increments it
        /// before each request, so the first scroll asks for page 2.
        /// </summary>
        int pageNum;
        /// <summary>
        /// A page that returns at least this many rows keeps IsPhanTrang true: 20 rows allows
        /// another load, 13 rows stops paging.
        /// </summary>
        int pageSize = 20;
        /// <summary>
        /// Stays empty until TimKiemCommand sets it, then persists into later refreshes and
        /// load-more requests.
        /// </summary>
        string keySearch = "";

        IAppSettings appSettings;

        InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get => _listData;
            set => SetProperty(ref _listData, value);
        }

        /// <summary>
        /// Starts as the refresh icon and is swapped for the home icon when the page opens with
        /// "isDonVi", matching GoCapNhat going home instead of reloading.
        /// </summary>
        string _isTextIcon = "ic_refresh_white.png";
        public string IsTextIcon
        {
            get => _isTextIcon;
            set => SetProperty(ref _isTextIcon, value);
        }

        public GiaoViecTheoDoiListViewModel(INavigationService navigationService, IAppSettings appSettings) : base(navigationService)
        {
            _connectAPI = new ConnectServices();
            this.appSettings = appSettings;
        }

        /// <summary>
        /// Set only when "isDonVi" is present; it switches GoCapNhat from reloading to navigating
        /// back to the main page.
        /// </summary>
        bool _isShowHome;
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a New navigation loads data, so returning from a pushed page such as detail or
            // chat keeps the current rows.
            if (navigationType == NavigationType.New)
            {
                // Without "LoaiTK" nothing loads and the title stays unset.
                if (parameters.ContainsKey("LoaiTK"))
                {
                    // A null "LoaiTK" value leaves loaitk null, which falls through to the default
                    // title below.
                    loaitk = parameters["LoaiTK"]?.ToString();
                    userID = parameters["userID"]?.ToString();

                    if (parameters.ContainsKey("isDonVi"))
                    {
                        _isShowHome = true;
                        IsTextIcon = "ic_home_white_filled.png";

                        // The value must be a boxed bool; any other type makes this cast throw.
                        isDV = (bool)parameters["isDonVi"];
                        nguoiGiaoID = parameters["nguoiGiaoID"]?.ToString();
                    }

                    // Any other value, null included, gets the generic "Danh sách giao việc"
                    // title, and loaitk is still sent to the API unchanged.
                    if (loaitk == "DGV")
                    {
                        Title = "Công việc đã giao";
                    }
                    else if (loaitk == "DBC")
                    {
                        Title = "Công việc đã báo cáo";
                    }
                    else if (loaitk == "TheoDoi")
                    {
                        Title = "Công việc theo dõi";
                    }
                    else
                    {
                        Title = "Danh sách giao việc";
                    }
                    InitData();
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// InitData
        /// </summary>
        private async void InitData()
        {
            // Set true before loading so the empty-state view stays hidden; it becomes false only
            // if page 1 comes back empty.
            IsHaveData = true;
            IsLoadingInit = true;
            try
            {
                // Reset before the collection is built, so page 1 is fetched here and load-more
                // starts at 2.
                pageNum = 1;
                // Replacing ListData drops the previous rows, and the new instance also serves as
                // the token checked after the first-page await.
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;

                        pageNum++;
                        // The filter fields are read when the scroll happens, so a search typed
                        // earlier also applies to the extra pages.
                        var items = await App._connectAPI.ThongKe_GiaoViecList(userID, appSettings.DonViID.ToString(),
                            loaitk, isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());

                        //Các xử lý dữ liệu
                        foreach (var item in items ?? Enumerable.Empty<App_ThongKe_GiaoViecByUserID_Result>())
                        {
                            // Each non-empty '@' segment becomes a ListFile whose path is the
                            // segment and whose name is the text after its last '/';
                            // "a/b/x.pdf@@c/y.doc" gives x.pdf and y.doc, and the empty middle
                            // segment is skipped.
                            if (!string.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                string[] attachFileEntry = item.FileGiaoViec?.Split('@');
                                List<ListFile> lstFile = new List<ListFile>();
                                foreach (var i in attachFileEntry)
                                {
                                    if (!string.IsNullOrEmpty(i))
                                    {
                                        string name = i.Split('/')?.Last();
                                        lstFile.Add(new ListFile { path = i, name = name });
                                    }
                                }
                                item.attachFileEntrys = lstFile;
                            }
                            // Report attachments are parsed the same way into attachFileBaoCao.
                            if (!string.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                string[] attachFileEntry = item.FileBaoCao?.Split('@');
                                List<ListFile> lstFile = new List<ListFile>();
                                foreach (var i in attachFileEntry)
                                {
                                    if (!string.IsNullOrEmpty(i))
                                    {
                                        string name = i.Split('/')?.Last();
                                        lstFile.Add(new ListFile { path = i, name = name });
                                    }
                                }
                                item.attachFileBaoCao = lstFile;
                            }
                            // Content over 200 characters is shown as its first 200 with the "
                            // ...[Xem thêm]" link and IsXemThem true. Null content fails the
                            // comparison and takes the else branch, leaving noiDungRutGon null.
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

                        // A null result compares as false, so a failed or empty page also stops
                        // paging.
                        IsPhanTrang = items?.Count >= pageSize ? true : false;
                        IsLoading = false;
                        // These processed items are what the collection receives as the new page.
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        // Further scroll loads are allowed only while the last page was full.
                        return IsPhanTrang;
                    }
                };

                // If a refresh or search replaces ListData while this request is awaited, the
                // older response is dropped so its rows never mix into the newer list.
                var currentList = ListData;
                var data = await _connectAPI.ThongKe_GiaoViecList(userID, appSettings.DonViID.ToString(), loaitk, isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                if (currentList != ListData) return;
                // A null or empty first page falls to the else branch and shows the empty state.
                if (data?.Count > 0)
                {
                    foreach (var item in data)
                    {
                        // Same attachment and content processing as OnLoadMore; a change here has
                        // to be made in both places.
                        if (!string.IsNullOrEmpty(item.FileGiaoViec))
                        {
                            item.IsListFile = true;
                            string[] attachFileEntry = item.FileGiaoViec?.Split('@');
                            List<ListFile> lstFile = new List<ListFile>();
                            foreach (var i in attachFileEntry)
                            {
                                if (!string.IsNullOrEmpty(i))
                                {
                                    string name = i.Split('/')?.Last();
                                    lstFile.Add(new ListFile { path = i, name = name });
                                }
                            }
                            item.attachFileEntrys = lstFile;
                        }
                        if (!string.IsNullOrEmpty(item.FileBaoCao))
                        {
                            item.IsListFileBaoCao = true;
                            string[] attachFileEntry = item.FileBaoCao?.Split('@');
                            List<ListFile> lstFile = new List<ListFile>();
                            foreach (var i in attachFileEntry)
                            {
                                if (!string.IsNullOrEmpty(i))
                                {
                                    string name = i.Split('/')?.Last();
                                    lstFile.Add(new ListFile { path = i, name = name });
                                }
                            }
                            item.attachFileBaoCao = lstFile;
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
                        ListData.Add(item);
                    }
                }
                else
                {
                    IsHaveData = false;
                }

                // For example, 20 rows turn paging on and 7 rows turn it off; a null response
                // turns it off.
                IsPhanTrang = data?.Count >= pageSize ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // Clears both spinners so the view leaves the loading state and keeps whatever
                // rows were already added.
                IsLoading = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        #region Command
        /// <summary>
        /// In home mode this goes back to the main page; otherwise it reloads from page 1 with the
        /// current search text.
        /// </summary>
        public Command GoCapNhat
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                if (_isShowHome)
                {
                    await NavigationService.NavigateBackToMainPageAsync();
                }
                else
                {
                    IsLoadingInit = true;
                    // InitData is async void and returns at its first await, so IsBusy only guards
                    // the start of the reload.
                    InitData();
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Click tìm kiếm
        /// </summary>
        public Command TimKiemCommand
        {
            // Stores the search text and reloads from page 1; later scroll loads reuse the same
            // text.
            get => new Command<string>((text) =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                IsLoadingInit = true;

                keySearch = text;
                InitData();

                IsBusy = false;
            });
        }

        public Command ShowCommand
        {
            // Toggles the expanded section of a record. obj must be an item in ListData, because
            // IndexOf returns -1 otherwise and the indexer throws.
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (IsBusy)
                    return;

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
        }

        public Command ShowCommand_BC
        {
            // Does the same toggle for the report section through IsShow_BC.
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (IsBusy)
                    return;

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
        }

        /// <summary>
        /// TapTinDinhKiem
        /// </summary>
        public Command TapTinDinhKiem
        {
            // Opens the tapped attachment by its name and path; an entry with an empty path is
            // ignored.
            get => new Command<ListFile>((obj) =>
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

        /// <summary>
        /// Xem thêm
        /// </summary>
        public Command XemThemCommand
        {
            // IsXemThem true means the text is currently cut, so a tap expands it and shows " [Thu
            // gọn]", and the next tap cuts it back. Content of 200 characters or fewer is never
            // toggled.
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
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

        /// <summary>
        /// Vào nhóm công việc
        /// </summary>
        public Command GoChat
        {
            // Asks the server for the task's chat group, passing its content and ID, then opens
            // the group chat. A null result only hides the loading overlay.
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                try
                {
                    // Returns before ShowLoading, so an ignored tap leaves no overlay.
                    if (IsBusy) return;
                    IsBusy = true;
                    App._common.ShowLoading("Đang vào nhóm...");
                    long giaoviecID = obj.GiaoViecID;
                    string noidung = obj.NoiDungGiaoViec;
                    var result = await App._connectAPI.CheckGroupCongViec(noidung, "17", giaoviecID, App._appSetting.UserID, App._appSetting.DonViID);
                    if (result != null)
                    {
                        NavigationParameters param = new NavigationParameters();
                        LichSuModel itemtext = new LichSuModel();
                        itemtext.groupCode = result.groupCode;
                        itemtext.groupId = result.groupId;
                        // The display name comes from the group code, while groupName carries the
                        // task content.
                        itemtext.FullName = App._common.GetNameGroupCongViec(result.groupCode);
                        itemtext.groupName = noidung;
                        itemtext.FlagIDGroup = giaoviecID;
                        param.Add("infoGroup", itemtext);
                        App._common.HideLoading();
                        await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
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
                    Debugger.Break();
                }
            });
        }
        #endregion

        #region ModalCopy
        /// <summary>
        /// Shown by ClickOpenModalCopy; copy, share and forward all close it.
        /// </summary>
        bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

        /// <summary>
        /// Text held between opening the modal and the chosen copy, share or forward action.
        /// </summary>
        string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }

        bool _isOption;
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
        }

        public Command ClickCloseModalCopy
        {
            get => new Command(() => IsModalCopy = false);
        }

        /// <summary>
        /// Open modal
        /// </summary>
        public Command ClickOpenModalCopy
        {
            // Stores the text before showing the modal, so every action works on this record's
            // text.
            get => new Command<string>((item) =>
            {
                TextCopy = item;
                IsModalCopy = true;
            });
        }

        /// <summary>
        /// Sao chép
        /// </summary>
        public Command ClickCopyText
        {
            // Puts TextCopy on the clipboard and confirms with a three-second toast.
            get => new Command(async () =>
            {
                IsModalCopy = false;
                CrossClipboard.Current.SetText(TextCopy);
                App._common.Toast("Đã sao chép", 3000, 3, "", "");
            });
        }

        /// <summary>
        /// Chia sẻ tin nhắn
        /// </summary>
        public Command ShareApp
        {
            // Passes TextCopy to the platform share sheet after closing the modal.
            get => new Command(async () =>
            {
                IsModalCopy = false;
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = TextCopy,
                    Title = "Chia sẻ tin nhắn"
                });
            });
        }

        /// <summary>
        /// Chuyển tiếp
        /// </summary>
        public Command ClickChuyenTiep
        {
            // Sends TextCopy to the share screen as "myUrl" with "img" set to "0"; the modal
            // closes only after that navigation returns.
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;

                    NavigationParameters param = new NavigationParameters();
                    param.Add("myUrl", TextCopy);
                    param.Add("img", "0");
                    await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), param);

                    IsModalCopy = false;
                    IsBusy = false;
                }
            });
        }
        #endregion

        /// <summary>
        /// Chi tiết
        /// </summary>
        public Command GoDetail
        {
            // Opens the task detail screen with GiaoViecID passed as "ID".
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                NavigationParameters param = new NavigationParameters();
                param.Add("ID", obj.GiaoViecID);
                await NavigationService.NavigateToAsync(typeof(GiaoViec_DetailViewModel), param);
            });
        }
    }
}
