/*
 * Shows a paged, searchable list of task records for the current user and unit, in two tabs that
 * choose the query type. Commands act on single records: open, approve, return, edit, delete,
 * assign, report, discuss in a chat group and copy or share text. InitData resets paging and
 * builds a fresh InfiniteScrollCollection whose OnLoadMore fetches later pages, then fetches page
 * one itself and appends it; both paths prepare each record the same way. The fields loaitk,
 * hanxuly and keySearch feed the first fetch and every later page, so commands change them before
 * calling InitData again. Most commands use IsBusy so a second tap while one is running is
 * ignored, and modal commands keep their target record in _tempItemDuyet or _ItemOption for a
 * later command to use.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.Models.Main.QTHT;
using JalleVia.Modules.Main.HoSoCongViec;
using JalleVia.Services.ApiConnect;
using JalleVia.Services.InfiniteScrolling;
using JalleVia.ViewModels.Chats.LichSuChats;
using JalleVia.Views.Chats;
using Prism.Navigation;
using Plugin.Clipboard;
using Prism.Services;
using Syncfusion.Data.Extensions;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.ViewModels.Main.GiaoViec
{
    /// <summary>
    /// View model for the task list page; it relies on ViewModelBase for _connectAPI, _common,
    /// _appSetting, NavigationService and the loading flags.
    /// </summary>
    public class GiaoViec_TP_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Query type sent to the API: "DV" when LoaiTap is "1", otherwise "XL". InitData sets it
        /// before the first fetch, and OnLoadMore reads the field when it runs, so later pages use
        /// the same value.
        /// </summary>
        string loaitk = "DV";
        /// <summary>
        /// Read from the "hanxuly" navigation parameter on first navigation and passed unchanged to
        /// every fetch; it stays null if the parameter value is null.
        /// </summary>
        private string hanxuly;
        /// <summary>
        /// 1-based page index. InitData resets it to 1 and OnLoadMore increments it before
        /// fetching, so the first scroll load asks for page "2".
        /// </summary>
        int pageNum;
        /// <summary>
        /// Rows per page. It is also the threshold for more data: a page of 20 or more rows sets
        /// IsPhanTrang, and a shorter page stops further loading.
        /// </summary>
        int pageSize = 20;
        string keySearch = "";
        /// <summary>
        /// Copied onto IsHideButton of each loaded record. ChonTap sets it to true for tab "1" and
        /// false for any other tab before reloading.
        /// </summary>
        bool _isHideButton = true;
        /// <summary>
        /// Starts with the initial-load and shimmer flags on, so the page shows placeholders until
        /// InitData finishes its first page. IsHaveData starts true so the empty state stays hidden
        /// during that load.
        /// </summary>
        public GiaoViec_TP_ListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
           : base(navigationService, common, appSettings)
        {

            IsLoadingInit = true;
            IsHaveData = true;
            IsLoadShimmer = true;
        }
        /// <summary>
        /// InitData replaces this with a new collection on every reload instead of clearing it.
        /// SetProperty raises the change so bindings switch to the new instance.
        /// </summary>
        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get => _listData;
            set => SetProperty(ref _listData, value);
        }

        /// <summary>
        /// Selected tab. "1" maps to loaitk "DV" and hidden buttons; any other value maps to "XL"
        /// and visible buttons.
        /// </summary>
        private string _loaiTap = "1";
        public string LoaiTap
        {
            get => _loaiTap;
            set => SetProperty(ref _loaiTap, value);
        }

        /// <summary>
        /// Tab labels carry the counts in parentheses. InitData rewrites both from the first row of
        /// page one, so a totalCount of 7 gives "Tôi giao (7)". If that page has no data, the
        /// previous labels stay.
        /// </summary>
        private string _tapname = "Tôi giao (0)";
        public string TapName
        {
            get => _tapname;
            set => SetProperty(ref _tapname, value);
        }

        private string _tapname1 = "Cần làm (0)";
        public string TapName_1
        {
            get => _tapname1;
            set => SetProperty(ref _tapname1, value);
        }

        /// <summary>
        /// Visibility of the return popup. GoTraLaiGiaoViec opens it; PopupCommand closes it on
        /// "close" or after a successful return.
        /// </summary>
        private bool _isShowDuyet;
        public bool IsShowDuyet
        {
            get => _isShowDuyet;
            set => SetProperty(ref _isShowDuyet, value);
        }

        /// <summary>
        /// Text typed into the return popup. PopupCommand "tuchoi" refuses to send while it is null
        /// or empty.
        /// </summary>
        private string _noiDungPhanHoi;
        public string NoiDungPhanHoi
        {
            get => _noiDungPhanHoi;
            set => SetProperty(ref _noiDungPhanHoi, value);
        }
        /// <summary>
        /// Record picked by GoTraLaiGiaoViec. PopupCommand "tuchoi" reads its GiaoViecID, so the
        /// popup must have been opened through that command first.
        /// </summary>
        private App_ThongKe_GiaoViecByUserID_Result _tempItemDuyet;
        /// <summary>
        /// Loads data only on forward navigation that carries "hanxuly", or on back navigation
        /// where "IsGoBack" is true. Any other arrival keeps the current list as it is.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                if (parameters.ContainsKey("hanxuly"))
                {
                    hanxuly = parameters["hanxuly"]?.ToString();
                    InitData();
                }
            }
            else if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                if (parameters.ContainsKey("IsGoBack"))
                {
                    if ((bool)parameters["IsGoBack"] == true)
                    {
                        InitData();
                    }
                }
            }
        }


        /// <summary>
        /// Declared async void, so callers go on as soon as it reaches its first await and never
        /// see its exceptions; the catch below handles them. Order: reset paging, build the
        /// collection with its load-more delegates, choose loaitk, fetch page one, then append it.
        /// </summary>
        async void InitData()
        {
            try
            {

                pageNum = 1;
                // OnLoadMore fetches the next page, prepares its rows and returns them rather than
                // adding them itself. Only page one is added directly with Add further down.
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Incremented before the request, so the page number in the URL is always
                        // the next page after the last one loaded.
                        pageNum++;
                        var items = await _connectAPI.ThongKe_GiaoViecByUserID(_appSetting.UserID.ToString(), _appSetting.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                        // A null or empty result skips preparation. IsPhanTrang then becomes
                        // false, because a null count compared with >= gives false, and null is
                        // returned.
                        if (items?.Count > 0)
                        {
                            foreach (var item in items)
                            {
                                item.IsHideButton = _isHideButton;
                                // FileGiaoViec holds '@'-separated paths. Empty segments from
                                // doubled or trailing '@' are skipped, and each name is the text
                                // after the last '/'. For example "a/b/x.pdf@@c.doc" gives two
                                // entries named "x.pdf" and "c.doc".
                                if (!string.IsNullOrEmpty(item.FileGiaoViec))
                                {
                                    item.IsListFile = true;
                                    string[] newFiles = item.FileGiaoViec.Split('@');
                                    List<ListFile> listFile = new List<ListFile>();
                                    foreach (var path_File in newFiles)
                                    {
                                        if (!string.IsNullOrEmpty(path_File))
                                        {
                                            string File = path_File.Split('/').Last();
                                            listFile.Add(new ListFile { path = path_File, name = File });
                                        }
                                    }
                                    item.attachFileEntrys = listFile;
                                }

                                // Same split for report files, which go into attachFileBaoCao and
                                // set IsListFileBaoCao.
                                if (!string.IsNullOrEmpty(item.FileBaoCao))
                                {
                                    item.IsListFileBaoCao = true;
                                    string[] files = item.FileBaoCao.Split('@');
                                    List<ListFile> listFile = new List<ListFile>();
                                    foreach (var path_File in files)
                                    {
                                        if (!string.IsNullOrEmpty(path_File))
                                        {
                                            string File = path_File.Split('/').Last();
                                            listFile.Add(new ListFile { path = path_File, name = File });
                                        }
                                    }
                                    item.attachFileBaoCao = listFile;
                                }

                                // Content longer than 200 characters is shown as its first 200
                                // characters with the see-more suffix, and IsXemThem is set so
                                // XemThemCommand can expand it. Null content fails the ?. test and
                                // leaves noiDungRutGon null.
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
                        }
                        // A full page means there may be more. A page shorter than pageSize turns
                        // off OnCanLoadMore for the rest of this collection's life.
                        IsPhanTrang = items?.Count >= pageSize;
                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                // Set after the collection is built but before any fetch. OnLoadMore reads loaitk
                // only when it runs, so it sees this value.
                if (LoaiTap == "1")
                {
                    loaitk = "DV";
                }
                else loaitk = "XL";
                // Keeps the collection this call built. If another InitData replaces ListData
                // while the request is awaited, the check below drops this older result so rows
                // from a previous tab or search don't land in the new list.
                var requestList = ListData;
                var listData = await _connectAPI.ThongKe_GiaoViecByUserID(_appSetting.UserID.ToString(), _appSetting.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                if (requestList != ListData) return;
                // A page counts as data only if its first row has a positive GiaoViecID. An empty
                // list, or a first row with ID 0 or less, shows the empty state.
                if (listData?.Count > 0 && listData[0].GiaoViecID > 0)
                {
                    IsHaveData = true;
                    // Both tab counts come from the first row, whichever tab is active, so
                    // switching tabs refreshes both labels.
                    TapName = "Tôi giao (" + listData[0].totalCount + ")";
                    TapName_1 = "Cần làm (" + listData[0].totalCount_XuLy + ")";
                    IsHaveData = true;
                    foreach (var item in listData)
                    {
                        item.IsHideButton = _isHideButton;
                        if (!string.IsNullOrEmpty(item.FileGiaoViec))
                        {
                            item.IsListFile = true;
                            string[] newFiles = item.FileGiaoViec.Split('@');
                            List<ListFile> listFile = new List<ListFile>();
                            foreach (var path_File in newFiles)
                            {
                                if (!string.IsNullOrEmpty(path_File))
                                {
                                    string File = path_File.Split('/').Last();
                                    listFile.Add(new ListFile { path = path_File, name = File });
                                }
                            }
                            item.attachFileEntrys = listFile;
                        }

                        if (!string.IsNullOrEmpty(item.FileBaoCao))
                        {
                            item.IsListFileBaoCao = true;
                            string[] files = item.FileBaoCao.Split('@');
                            List<ListFile> listFile = new List<ListFile>();
                            foreach (var path_File in files)
                            {
                                if (!string.IsNullOrEmpty(path_File))
                                {
                                    string File = path_File.Split('/').Last();
                                    listFile.Add(new ListFile { path = path_File, name = File });
                                }
                            }
                            item.attachFileBaoCao = listFile;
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

                        // Rows from page one are appended here; later pages come back through
                        // OnLoadMore.
                        ListData.Add(item);
                    }
                }
                else
                {
                    // Labels keep their earlier counts when no data comes back.
                    IsHaveData = false;
                }


                // Same full-page rule as in OnLoadMore. For example, 20 rows enables load-more and
                // 13 rows disables it.
                IsPhanTrang = listData?.Count >= pageSize;

                // These flags are cleared only when this call is still current. A call dropped by
                // the stale check leaves them for the newer call to clear.
                IsLoadingInit = false;

                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                // On error the shimmer and load-more spinner are turned off, but IsLoadingInit and
                // the partly built list stay as they are.
                IsLoadShimmer = false;
                IsLoading = false;
                Debugger.Break();
            }
        }
        /// <summary>
        /// Opens a tapped attachment by name and path under the "NhiemVu" category. An empty path
        /// does nothing.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.path))
                    {
                        _common.OpenFileDocument(obj.name, "", obj.path, "NhiemVu");
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Flips IsShow on the tapped row, found through its index in ListData, so the change
        /// applies to the instance the list holds.
        /// </summary>
        public Command ShowCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;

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

        /// <summary>
        /// Same toggle as ShowCommand, applied to IsShow_BC.
        /// </summary>
        public Command ShowCommand_BC
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;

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
        /// <summary>
        /// Refresh clears the search text and reloads the current tab. IsBusy is released as soon
        /// as InitData reaches its first await; the stale-result check in InitData is what keeps
        /// overlapping reloads apart.
        /// </summary>
        public Command GoCapNhat
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;
                    IsLoadingInit = true;
                    keySearch = string.Empty;
                    InitData();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Toggles a long text between preview and full text. For a 250-character text with
        /// IsXemThem true, a tap shows all 250 characters with the collapse suffix and sets
        /// IsXemThem false; the next tap cuts it back to 200. Texts of 200 characters or fewer are
        /// ignored.
        /// </summary>
        public Command XemThemCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (obj.NoiDungGiaoViec?.Length > 200)
                    {
                        if (obj.IsXemThem == true)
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
        /// Tapping the active tab does nothing. Otherwise it stores the tab and the button flag
        /// before InitData, because InitData reads both. keySearch is kept, so an active search
        /// carries over to the new tab.
        /// </summary>
        public Command ChonTap
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    if (loai != LoaiTap)
                    {
                        if (IsBusy == true) { return; }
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
        /// Clears IsHaveData and shows the initial loader before reloading with the typed text,
        /// which may be null.
        /// </summary>
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((text) =>
                {
                    if (IsBusy == true) { return; }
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
        /// Asks the API for the chat group linked to this record, using the content as group name,
        /// the fixed "17" and the record ID with the user and unit. If a group comes back, it opens
        /// ChatCongViec with a LichSuModel describing it. The leading "/" makes this an absolute
        /// Prism navigation that resets the stack.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy == true) { return; }
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");

                        var ID = obj.GiaoViecID;
                        var tenNhom = obj.NoiDungGiaoViec;

                        var nhomObj = await _connectAPI.CheckGroupCongViec(tenNhom, "17", ID, _appSetting.UserID, _appSetting.DonViID);
                        if (nhomObj != null)
                        {
                            NavigationParameters navigationParams = new NavigationParameters();
                            LichSuModel listLS = new LichSuModel();

                            listLS.groupCode = nhomObj.groupCode;
                            listLS.groupId = nhomObj.groupId;
                            listLS.FullName = _common.GetNameGroupCongViec(nhomObj.groupCode);
                            listLS.groupName = tenNhom;
                            listLS.FlagIDGroup = ID;

                            navigationParams.Add("infoGroup", listLS);
                            // Loading is hidden before navigating away, so the overlay doesn't
                            // stay over the chat page.
                            _common.HideLoading();
                            await this.NavigationService.NavigateAsync($"/{nameof(ChatCongViec)}", navigationParams);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        IsBusy = false;
                        

                    }
                    catch (Exception ex)
                    {
                        // On failure it releases IsBusy and hides the loader so the list stays
                        // usable.
                        IsBusy = false;
                        _common.HideLoading();
                        Debugger.Break();
                    }
                });
            }
        }
        /// <summary>
        /// Opens the detail page for the tapped record, passing its GiaoViecID as "ID".
        /// </summary>
        public Command GoDetail
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    NavigationParameters navigationParams = new NavigationParameters();
                    navigationParams.Add("ID", obj.GiaoViecID);
                    await this.NavigationService.NavigateAsync("/GiaoViec_Detail", navigationParams);
                });
            }
        }

        /// <summary>
        /// Visibility of the per-record options modal; GoOption toggles it.
        /// </summary>
        bool _isModalOption;
        public bool IsModalOption
        {
            get => _isModalOption;
            set => SetProperty(ref _isModalOption, value);
        }

        bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

        /// <summary>
        /// Text for the copy modal, set by ClickOpenModalCopy. Copy, share and forward all read it.
        /// </summary>
        string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }

        bool _isOption = false;
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
        }

        /// <summary>
        /// Closes both the copy modal and the options modal.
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
        /// Closes the modal before copying TextCopy to the clipboard, then shows a confirmation
        /// toast.
        /// </summary>
        public Command ClickCopyText
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 3000, 3);

                });
            }
        }

        /// <summary>
        /// Opens the system share sheet through Xamarin.Essentials with TextCopy as the text.
        /// </summary>
        public Command ShareApp
        {
            get
            {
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


        /// <summary>
        /// Sends TextCopy as "myUrl" with "img" set to "0" to ChatSharedImage. The copy modal
        /// closes only after the navigation call returns.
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
                        var navigationParams = new NavigationParameters();
                        navigationParams.Add("myUrl", TextCopy);
                        navigationParams.Add("img", "0");

                        await NavigationService.NavigateAsync($"/{nameof(ChatSharedImage)}", navigationParams);
                        IsModalCopy = false;
                        IsBusy = false;
                    }

                });
            }
        }

        /// <summary>
        /// Calls no API. It only remembers the record and opens the popup; the return request is
        /// sent later by PopupCommand "tuchoi".
        /// </summary>
        public Command GoTraLaiGiaoViec
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;
                    IsShowDuyet = true;
                    _tempItemDuyet = obj;
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// After confirmation it sends an approval with IsDuyet true through the same endpoint used
        /// for returns. A non-null result reloads the list; cancelling leaves it unchanged.
        /// </summary>
        public Command GoDuyetGiaoViec
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;
                    if (await _common.Confirm("Thông báo", "Bạn có muốn duyệt không?", "Đồng ý", "Thoát"))
                    {
                        var Params = new GiaoViec_Params
                        {
                            GiaoViecID = obj.GiaoViecID,
                            NguoiGiaoViecID = _appSetting.UserID,
                            TenNguoiGiaoViec = _appSetting.FullName,
                            IsDuyet = true

                        };
                        var result = await _connectAPI.App_Duyet_TraLai_GiaoViec(Params);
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
        /// Edits the record stored by GoOption, passing it as "GiaoViecObj". The options modal
        /// closes before navigating.
        /// </summary>
        public Command GoSuaGiaoViec
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;
                    IsModalOption = false;
                    NavigationParameters navigationParams = new NavigationParameters();
                    navigationParams.Add("GiaoViecObj", _ItemOption);
                    await this.NavigationService.NavigateAsync("/SuaGiaoViec", navigationParams);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// After confirmation it deletes the record stored by GoOption. A result of 1 removes the
        /// first row with that ID locally, without reloading.
        /// </summary>
        public Command GoDeleteGiaoViec
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;
                    IsModalOption = false;
                    if (await _common.Confirm("Thông báo", "Bạn có muốn xóa giao việc này?", "Đồng ý", "Hủy"))
                    {
                        var result = await _connectAPI.ThongKe_GiaoViec_Delete(_ItemOption.GiaoViecID.ToString());
                        if (result == 1)
                        {
                            foreach (var item in ListData)
                            {
                                if (item.GiaoViecID == _ItemOption.GiaoViecID)
                                {
                                    ListData.Remove(item);
                                    // Stops the loop right after Remove, because moving on with an
                                    // enumerator over a changed collection would throw.
                                    break;
                                }
                            }
                        }
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Record whose options modal was opened last; edit and delete read it.
        /// </summary>
        App_ThongKe_GiaoViecByUserID_Result _ItemOption;
        /// <summary>
        /// Stores the tapped record and flips the options modal. A tap while it is open closes it
        /// but still replaces _ItemOption. The copy modal is closed so only one modal shows.
        /// </summary>
        public Command GoOption
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;
                    _ItemOption = obj;
                    IsModalOption = !IsModalOption;
                    IsModalCopy = false;
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Opens the assignment page with the tapped record as "GiaoViecObj".
        /// </summary>
        public Command GoPhanCongGiaoViec
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;
                    NavigationParameters navigationParams = new NavigationParameters();
                    navigationParams.Add("GiaoViecObj", obj);
                    await this.NavigationService.NavigateAsync("/PhanCong", navigationParams);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Opens the report page with the tapped record as "GiaoViecObj".
        /// </summary>
        public Command GoBaoCao
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;
                    NavigationParameters navigationParams = new NavigationParameters();
                    navigationParams.Add("GiaoViecObj", obj);
                    await this.NavigationService.NavigateAsync("/BaoCao", navigationParams);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Handles the return popup buttons: "close" hides it, "tuchoi" sends the return, and any
        /// other value only shows and hides the loader. The loader appears for every value,
        /// including "close".
        /// </summary>
        public Command PopupCommand
        {
            get
            {
                return new Command<string>(async (param) =>
                {
                    if (IsBusy == true) { return; }
                    IsBusy = true;
                    try
                    {
                        _common.ShowLoading("Đang xử lý");
                        switch (param)
                        {
                            case "close":

                                IsShowDuyet = false;

                                break;
                            case "tuchoi":

                                if (!string.IsNullOrEmpty(NoiDungPhanHoi))
                                {
                                    // Sends a return with IsDuyet false, carrying the typed reason
                                    // in NoiDungGiaoViec for the record kept in _tempItemDuyet.
                                    var Params = new GiaoViec_Params
                                    {
                                        GiaoViecID = _tempItemDuyet.GiaoViecID,
                                        NguoiGiaoViecID = _appSetting.UserID,
                                        TenNguoiGiaoViec = _appSetting.FullName,
                                        IsDuyet = false,
                                        NoiDungGiaoViec = NoiDungPhanHoi
                                    };
                                    var result = await _connectAPI.App_Duyet_TraLai_GiaoViec(Params);
                                    if (result != null)
                                    {
                                        IsShowDuyet = false;
                                        InitData();
                                    }

                                }
                                else
                                {
                                    // With no reason typed, the popup stays open and an alert asks
                                    // for one.
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung trả lại", "Thoát");
                                }
                                break;



                        }

                    }
                    catch (Exception ex)
                    {
                        Debugger.Break();
                    }
                    // Runs after the try/catch, so the loader is hidden and IsBusy is released on
                    // success and on error alike.
                    _common.HideLoading();
                    IsBusy = false;
                });
            }
        }
    }
}
