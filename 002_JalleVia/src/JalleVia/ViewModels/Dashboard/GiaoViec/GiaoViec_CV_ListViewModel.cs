/*
 * Loads a paged list of App_ThongKe_GiaoViecByUserID_Result items for the portal and unit in
 * appSettings, filtered by the hanxuly value received on navigation and by a search text. Each
 * item's '@'-separated file strings and long content are turned into display fields. InitData
 * builds a fresh InfiniteScrollCollection and fetches page 1 itself. Later pages come from the
 * collection's OnLoadMore callback, and IsPhanTrang decides whether more are requested. A load
 * counter lets only the newest InitData apply its results. Item commands toggle display flags,
 * open attachments, and open the chat, detail and report screens; a shared copy, share and forward
 * modal works through TextCopy.
 */
using JalleVia.Models.Main;
using JalleVia.Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using JalleVia.InfiniteScrolling;
using Xamarin.Forms;
using System.Threading.Tasks;
using Plugin.Clipboard;
using Xamarin.Essentials;
using JalleVia.ViewModels.Chats;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using System.Diagnostics;
using JalleVia.HttpConnect;
using NugetNavigation;
using JalleVia.Commons.Settings;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    public class GiaoViec_CV_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Created in the constructor and used only for the first-page request; pages fetched by
        /// OnLoadMore go through App._connectAPI instead.
        /// </summary>
        ConnectServices _connectAPI;
        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get => _listData;
            set => SetProperty(ref _listData, value);
        }
        /// <summary>
        /// loaitk, hanxuly, keySearch and pageSize are sent unchanged with every page request.
        /// hanxuly stays null until a forward navigation supplies it, and keySearch stays an empty
        /// string until TimKiemCommand replaces it.
        /// </summary>
        string loaitk = "XL",hanxuly;
        /// <summary>
        /// The last page requested: InitData resets it to 1 and each OnLoadMore call increments it
        /// before fetching, so the first extra page asked for is 2.
        /// </summary>
        int pageNum;
        /// <summary>
        /// Counts InitData calls. Each call keeps its own number and compares it after the
        /// first-page await, so only the most recent call applies its results or reports its
        /// failure.
        /// </summary>
        int loadVersion;
        private bool _isModalCopy;
        private string _textCopy;
        private bool _isOption;
        string keySearch = "";
        int pageSize = 20;
        private IAppSettings appSettings;

        /// <summary>
        /// Starts with IsLoadingInit set and IsHaveData cleared; nothing is fetched until
        /// OnNavigationAsync calls InitData.
        /// </summary>
        public GiaoViec_CV_ListViewModel(INavigationService navigationService, IAppSettings appSettings)
                : base(navigationService)
        {
            IsLoadingInit = true;
            _connectAPI = new ConnectServices();
            this.appSettings = appSettings;
            IsHaveData = false;

        }
        /// <summary>
        /// Data loads in two cases only. One is a forward navigation that carries 'hanxuly', whose
        /// value is stored before InitData reads it. The other is a return navigation whose
        /// 'IsGoBack' is true. Any other navigation keeps the current list.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.ForwardTo)
            {
                if (parameters.ContainsKey("hanxuly"))
                {
                    hanxuly = parameters["hanxuly"]?.ToString();
                    InitData();
                }
               
            }
            else if (navigationType == NavigationType.BackTo)
            {
                if (parameters.ContainsKey("IsGoBack"))
                {
                    // The parameter must hold a boxed bool; any other type makes this cast throw
                    // InvalidCastException.
                    bool gb = (bool)parameters["IsGoBack"];
                    if (gb == true)
                    {
                         InitData();
                    }
                   
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// async void, so callers continue as soon as the first await is reached and cannot observe
        /// completion; exceptions from the first-page work are handled only by the catch below.
        /// </summary>
        private async void InitData()
        {
            // The number is taken before any await so the checks after the fetch and in the catch
            // can tell whether a newer call has started.
            int version = ++loadVersion;
            try
            {
                pageNum = 1;
                // A new collection replaces the old one so results from a previous search are not
                // mixed in. The callbacks read the fields when they run, so each later page uses
                // the current keySearch and hanxuly.
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>()
                {
                    OnLoadMore = async () =>
                    {

                        IsLoading = true;
                        // Incremented before the request, so each call fetches the page after the
                        // last one asked for.
                        pageNum++;
                        var items = await App._connectAPI.ThongKe_GiaoViecByUserID(appSettings.PortalID.ToString(), appSettings.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                        // A null result is treated as an empty page: nothing is parsed, and
                        // IsPhanTrang becomes false below.
                        foreach (var item in items ?? Enumerable.Empty<App_ThongKe_GiaoViecByUserID_Result>())
                        {
                            if (!string.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                // Attachment paths are joined with '@'. Empty pieces are skipped
                                // and each name is the text after the last '/'. For example
                                // 'a/b/x.pdf@c/y.doc@' gives x.pdf and y.doc, and the trailing
                                // empty piece is dropped.
                                var list = item.FileGiaoViec.Split('@');
                                List<ListFile> ar_chuaky = new List<ListFile>();
                                foreach (var i in list)
                                {
                                    if (!string.IsNullOrEmpty(i))
                                    {
                                        var lastItem = i.Split('/').Last();
                                        ar_chuaky.Add(new ListFile()
                                        {
                                            path = i,
                                            name = lastItem
                                        });
                                    }
                                }
                                item.attachFileEntrys = ar_chuaky;
                            }
                            // Report files use the same '@' and '/' parsing to fill
                            // attachFileBaoCao.
                            if (!string.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                var arr = item.FileBaoCao.Split('@');
                                List<ListFile> aryl = new List<ListFile>();
                                foreach (var i in arr)
                                {
                                    if (!string.IsNullOrEmpty(i))
                                    {
                                        var lastItem = i.Split('/').Last();
                                        aryl.Add(new ListFile()
                                        {
                                            path = i,
                                            name = lastItem
                                        });
                                    }
                                }
                                item.attachFileBaoCao = aryl;
                            }
                            // Content longer than 200 characters starts collapsed: a 250-character
                            // text shows its first 200 with IsXemThem true, which XemThemCommand
                            // later toggles. Null content fails the lifted comparison and takes
                            // the else branch, leaving noiDungRutGon null.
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
                        // A full page means more may follow. With pageSize 20, a page of 20 keeps
                        // paging on, while a page of 7 or a null result turns it off, because null
                        // >= 20 is false.
                        IsPhanTrang = (items?.Count >= pageSize) ? true : false;
                        IsLoading = false;
                        return items ?? Enumerable.Empty<App_ThongKe_GiaoViecByUserID_Result>();
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                var listcv = await _connectAPI.ThongKe_GiaoViecByUserID(appSettings.PortalID.ToString(), appSettings.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                // A newer InitData started while this fetch was pending, so this page is dropped
                // and IsLoadingInit is left for the newer call to clear.
                if (version != loadVersion)
                    return;
                if (listcv?.Count > 0)
                {
                    // A first item whose GiaoViecID is -1 is handled like an empty result: nothing
                    // is added and IsHaveData is raised, as in the null or empty case.
                    if (listcv[0].GiaoViecID != -1)
                    {
                        // This parsing repeats the OnLoadMore block so first-page and later items
                        // get the same display fields; a change to one block needs the same change
                        // in the other.
                        foreach (var item in listcv)
                        {
                            if (!string.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                var list = item.FileGiaoViec.Split('@');
                                List<ListFile> ar_chuaky = new List<ListFile>();
                                foreach (var i in list)
                                {
                                    if (!string.IsNullOrEmpty(i))
                                    {
                                        var lastItem = i.Split('/').Last();
                                        ar_chuaky.Add(new ListFile()
                                        {
                                            path = i,
                                            name = lastItem
                                        });
                                    }
                                }
                                item.attachFileEntrys = ar_chuaky;
                            }
                            if (!string.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                var arr = item.FileBaoCao.Split('@');
                                List<ListFile> aryl = new List<ListFile>();
                                foreach (var i in arr)
                                {
                                    if (!string.IsNullOrEmpty(i))
                                    {
                                        var lastItem = i.Split('/').Last();
                                        aryl.Add(new ListFile()
                                        {
                                            path = i,
                                            name = lastItem
                                        });
                                    }
                                }
                                item.attachFileBaoCao = aryl;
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
                            // Each item is added only after its display fields are filled in.
                            ListData.Add(item);
                        }
                    }
                    else
                    {
                        IsHaveData = true;
                    }

                }
                else
                {
                    IsHaveData = true;
                }
                // Set from the first page so OnCanLoadMore can answer; a result led by a -1 item
                // still counts toward the page size here.
                IsPhanTrang = (listcv?.Count >= pageSize) ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On failure the initial loading state is cleared and a message is shown.
                IsLoading = false;
                // Only the newest call clears IsLoadingInit and shows the toast; a failing stale
                // call stays silent apart from IsLoading.
                if (version == loadVersion)
                {
                    IsLoadingInit = false;
                    App._common.Toast("Không tải được dữ liệu");
                }
                Debugger.Break();
            }
        }

        /// <summary>
        /// Stores the search text, resets the loading and empty flags, and reloads from page 1.
        /// IsBusy covers only the synchronous start of InitData, up to its first await.
        /// </summary>
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((text) =>
                {
                    if (IsBusy == true)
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
        /// Reloads with the current hanxuly and keySearch and shows the initial loading state;
        /// unlike TimKiemCommand, it leaves IsHaveData as it is.
        /// </summary>
        public Command GoCapNhat
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy == true)
                        return;
                    IsBusy = true;
                    IsLoadingInit = true;

                    InitData();
                    IsBusy = false;
                });
            }

        }

        /// <summary>
        /// Flips IsShow on the tapped item, found through its index in ListData; IsBusy makes it
        /// ignore taps while another busy action runs.
        /// </summary>
        public Command ShowCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                 {
                     if (IsBusy) return;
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
        }
        /// <summary>
        /// The same toggle as ShowCommand, applied to IsShow_BC.
        /// </summary>
        public Command ShowCommand_BC
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy) return;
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
        }
        /// <summary>
        /// Opens a parsed attachment by its name and path; entries with an empty path are ignored.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.path))
                    {
                        App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu");
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Switches between the full and the 200-character text. When IsXemThem is true, the text
        /// is expanded and labeled ' [Thu gọn]'; otherwise it is cut back to 200 characters. The
        /// flag flips after either case. Content of 200 characters or fewer is never changed.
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
        /// Asks the server for the chat group of this item, passing its content, its id, and the
        /// user and unit from App._appSetting. A non-null reply is copied into a LichSuModel and
        /// the loading popup is hidden. The chat screen then opens with that model as 'infoGroup'.
        /// A null reply only hides the popup.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                   
                    try
                    {
                        if (IsBusy == true)
                            return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        long gid = obj.GiaoViecID;
                        var s = await App._connectAPI.CheckGroupCongViec(obj.NoiDungGiaoViec, "17" , gid, App._appSetting.UserID, App._appSetting.DonViID);
                        if (s != null)
                        {
                            var param = new NavigationParameters();
                            LichSuModel cls = new LichSuModel();
                            cls.groupCode = s.groupCode;
                            cls.groupId = s.groupId;
                            cls.FullName = App._common.GetNameGroupCongViec(s.groupCode);
                            cls.groupName = obj.NoiDungGiaoViec;
                            cls.FlagIDGroup = gid;
                            param.Add("infoGroup", cls);
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        // Both busy and loading are cleared so later taps still run after a failed
                        // request or navigation.
                        IsBusy = false;
                        App._common.HideLoading();
                        Debugger.Break();
                    }
                });
            }

        }

        /// <summary>
        /// Passes the item's GiaoViecID as 'ID', which GiaoViec_DetailViewModel reads on forward
        /// navigation to load the single item.
        /// </summary>
        public Command GoDetail
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    NavigationParameters param = new NavigationParameters();
                    param.Add("ID", obj.GiaoViecID);
                    await NavigationService.NavigateToAsync(typeof(GiaoViec_DetailViewModel), param);
                   
                });
            }

        }
        /// <summary>
        /// Shows or hides the copy modal; the text its actions work on is kept in TextCopy.
        /// </summary>
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

        public string TextCopy{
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

        /// <summary>
        /// Stores the text before showing the modal, because ClickCopyText, ShareApp and
        /// ClickChuyenTiep all read TextCopy.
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
        /// Closes the modal, puts TextCopy on the clipboard and confirms with a toast.
        /// </summary>
        public Command ClickCopyText
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép");
                });
            }
        }
        /// <summary>
        /// Closes the modal first, then opens the system share sheet with TextCopy and a title.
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
        /// Sends TextCopy as 'myUrl', with 'img' set to '0', to the shared-image chat screen. The
        /// modal closes only after that navigation call returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get
            {
                return new Command( async () =>
                {
                    if (IsBusy == false)
                    {
                        IsBusy = true;
                        var param = new NavigationParameters();
                        param.Add("myUrl", TextCopy);
                        param.Add("img", "0");
                        await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), param);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Passes the whole item, already parsed, as 'GiaoViecObj' rather than only its id.
        /// </summary>
        public Command GoBaoCao
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    param.Add("GiaoViecObj", obj);
                    await NavigationService.NavigateToAsync(typeof(BaoCaoViewModel), param);
                    IsBusy = false;
                });
            }
        }


    }
}
