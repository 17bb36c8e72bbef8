/*
 * Shows a paged, searchable list of assigned-work records for one user and lets each record be
 * expanded, opened in detail, or taken into its work group chat. OnNavigatedTo reads the list
 * type, user and unit filters, then InitData builds a fresh InfiniteScrollCollection: it loads
 * page 1 itself and hands later pages to the collection's OnLoadMore callback. Both paths send the
 * same fields to ThongKe_GiaoViecList and post-process each record the same way. They split
 * '@'-separated attachment paths into file entries and cut long content to 200 characters. A copy
 * modal shares one TextCopy value across the copy, share and forward commands.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.Services.ApiConnect;
using JalleVia.Services.InfiniteScrolling;
using FFImageLoading;
using Plugin.Clipboard;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.GiaoViec
{
    public class GiaoViecListViewModel : ViewModelBase
    {
        /// <summary>
        /// Keeps this default unless the navigation parameters carry LoaiTK, and is sent unchanged
        /// to every list request.
        /// </summary>
        private string loaitk = "DGV";//DGV:Đã giao,DBC:đã báo cáo
        private string userID = "";
        /// <summary>
        /// isDV and nguoiGiaoID change only when an isDonVi parameter arrives; otherwise every
        /// request still sends "False" and an empty string.
        /// </summary>
        private bool isDV = false; private string nguoiGiaoID = "";
        #region listData
        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get => _listData;
            set => SetProperty(ref _listData, value);
        }

        #endregion

        /// <summary>
        /// A page with fewer than pageSize records ends paging: 20 records keep IsPhanTrang true,
        /// 13 set it false.
        /// </summary>
        private int pageSize = 20;
        /// <summary>
        /// Starts at 0, but InitData sets it to 1 before the first request, and OnLoadMore
        /// increments before fetching, so the second request asks for page 2.
        /// </summary>
        private int pageNum = 0;
        /// <summary>
        /// Set by TimKiemCommand and reused by every later request, including load-more pages,
        /// until the next search replaces it.
        /// </summary>
        string keySearch = "";
        #region init
        public GiaoViecListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            // The shimmer stays visible until InitData finishes its first page or fails.
            IsLoadShimmer = true;
        }
        #endregion

        /// <summary>
        /// When true, the header button goes back to the root page instead of reloading; IsTextIcon
        /// holds the icon that matches that action.
        /// </summary>
        private bool _isShowHome;
        private string _isTextIcon;
        #region binding
        public string IsTextIcon
        {
            get => _isTextIcon;
            set => SetProperty(ref _isTextIcon, value);
        }
        #endregion


        #region onNavigatedTo
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Only a new navigation loads data; returning to this page by going back keeps the
            // existing list without a new request.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                if (parameters.ContainsKey("LoaiTK"))
                {
                    // userID is read only inside this branch, so a navigation without LoaiTK loads
                    // nothing at all.
                    loaitk = parameters["LoaiTK"]?.ToString();
                    userID = parameters["userID"]?.ToString();
                    if (parameters.ContainsKey("isDonVi"))
                    {
                        _isShowHome = true;
                        IsTextIcon = "ic_home_white_filled.png";
                        // The value must be a boxed bool, because a direct cast has no fallback
                        // for other types.
                        isDV = (bool)parameters["isDonVi"];
                        nguoiGiaoID = parameters["nguoiGiaoID"]?.ToString();
                    }
                    else
                    {
                        IsTextIcon = "ic_refresh_white.png";
                    }

                    // A type other than the two known codes still gets a generic title, and that
                    // type is still sent to the API.
                    if(loaitk=="DGV")
                        Title = "Công việc đã giao";
                    else if(loaitk == "DBC")
                        Title = "Công việc đã báo cáo";
                    else
                        Title = "Danh sách giao việc";
                    InitData();

                }
            }

        }
        #endregion

        #region data
        /// <summary>
        /// Being async void, the method returns to its caller at the first await, so callers cannot
        /// wait for the load; failures are handled only by the catch below.
        /// </summary>
        private async void InitData()
        {
            IsHaveData = true;
            try
            {
                // Resetting to 1 makes a refresh or a new search start again from the first page.
                pageNum = 1;
                // A new collection replaces the bound one, so any paging state of the earlier list
                // is dropped with it.
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        pageNum++;
                        var items = await _connectAPI.ThongKe_GiaoViecList(userID, _appSetting.DonViID.ToString(), loaitk, isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                        // A null response stops further paging and gives the collection an empty
                        // page.
                        if (items == null)
                        {
                            IsPhanTrang = false;
                            IsLoading = false;
                            return new List<App_ThongKe_GiaoViecByUserID_Result>();
                        }

                        foreach (var item in items)
                        {
                            
                            if (!string.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                // Example: "a/b/x.pdf@c/y.doc@" yields two entries named "x.pdf"
                                // and "y.doc"; the empty piece after the trailing '@' is skipped.
                                var arr = item.FileGiaoViec.Split('@');

                                List<ListFile> listAttachFile = new List<ListFile>();
                                foreach (var o in arr)
                                {
                                    if (!string.IsNullOrEmpty(o))
                                    {
                                        var name = o.Split('/').Last();
                                        listAttachFile.Add(new ListFile
                                        {
                                            path = o,
                                            name = name
                                        });
                                    }
                                }
                                item.attachFileEntrys = listAttachFile;
                            }

                            // Report files are parsed the same way but kept apart in
                            // attachFileBaoCao and flagged by IsListFileBaoCao.
                            if (!string.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                var arr_BC = item.FileBaoCao.Split('@');

                                List<ListFile> listAttachFile_BC = new List<ListFile>();
                                foreach (var o in arr_BC)
                                {
                                    if(!string.IsNullOrEmpty(o))
                                    {
                                        var name = o.Split('/').Last();

                                        listAttachFile_BC.Add(new ListFile
                                        {
                                            path = o,
                                            name = name
                                        });
                                    }    
                                    
                                }
                                item.attachFileBaoCao = listAttachFile_BC;
                            }
                            // IsXemThem true means the text is currently cut to 200 characters.
                            // For null content the comparison is false, so noiDungRutGon becomes
                            // null.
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
                        // A full page of 20 allows another load; a shorter page ends paging.
                        IsPhanTrang = items?.Count >= pageSize ? true : false;
                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                // The collection is captured before awaiting so the result can be checked against
                // it afterwards.
                var current = ListData;
                var list = await _connectAPI.ThongKe_GiaoViecList(userID, _appSetting.DonViID.ToString(), loaitk, isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                // If another InitData call, such as a search typed during a refresh, replaced
                // ListData meanwhile, this older result is discarded. Its records do not mix into
                // the newer list, and that newer call clears the loading flags.
                if (!ReferenceEquals(ListData, current))
                    return;

                // Page 1 is processed exactly like the load-more pages, but added one by one. A
                // null or empty result instead sets IsHaveData false so the empty state shows.
                if (list?.Count > 0)
                {
                    foreach (var item in list)
                    {
                        if (!string.IsNullOrEmpty(item.FileGiaoViec))
                        {
                            item.IsListFile = true;
                            var arr = item.FileGiaoViec.Split('@');

                            List<ListFile> listAttachFile = new List<ListFile>();

                            foreach (var o in arr)
                            {
                                if (!string.IsNullOrEmpty(o))
                                {
                                    var name = o.Split('/').Last();
                                    listAttachFile.Add(new ListFile
                                    {
                                        path = o,
                                        name = name
                                    });
                                }
                            }

                            item.attachFileEntrys = listAttachFile;
                        }

                        if (!string.IsNullOrEmpty(item.FileBaoCao))
                        {
                            item.IsListFileBaoCao = true;
                            var arr_BC = item.FileBaoCao.Split('@');

                            List<ListFile> listAttachFile_BC = new List<ListFile>();
                            foreach (var o in arr_BC)
                            {
                                if (!string.IsNullOrEmpty(o))
                                {
                                    var name = o.Split('/').Last();

                                    listAttachFile_BC.Add(new ListFile
                                    {
                                        path = o,
                                        name = name
                                    });
                                }

                            }
                            item.attachFileBaoCao = listAttachFile_BC;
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
                else IsHaveData = false;
                
                // A null list makes the comparison false, so paging is off.
                IsPhanTrang = list?.Count >= pageSize ? true : false;
                IsLoadingInit = false;
                IsLoadShimmer = false;
            }
            catch (Exception)
            {
                IsLoadShimmer = false;
                IsLoading = false;
                IsLoadingInit = false;
                Debugger.Break();
            }

        }
        #endregion

        #region commands



        /// <summary>
        /// Because InitData is not awaited, IsBusy clears as soon as the request starts.
        /// Overlapping refreshes are therefore possible, and the collection check inside InitData
        /// sorts out which result is kept.
        /// </summary>
        public Command GoCapNhat
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (_isShowHome)
                    await NavigationService.GoBackToRootAsync();
                else
                {
                    IsLoadingInit = true;
                    InitData();
                }
                IsBusy = false;

                return;
            });
        }


        /// <summary>
        /// Stores the search text and restarts from page 1; an empty or null text is sent as given.
        /// </summary>
        public Command TimKiemCommand
        {
            get => new Command<string>((text) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                IsLoadingInit = true;
                keySearch = text;
                InitData();
                IsBusy = false;
                return;
            });
        }
        /// <summary>
        /// Flips IsShow on the tapped record, which is looked up in ListData, so the record must
        /// belong to the current list.
        /// </summary>
        public Command ShowCommand
        {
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

                return;
            });
        }

        /// <summary>
        /// Does the same as ShowCommand for the report section's IsShow_BC flag.
        /// </summary>
        public Command ShowCommand_BC
        {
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

                return;
            });
        }
        /// <summary>
        /// Entries with an empty path are ignored; others are opened through _common using the name
        /// and path split out in InitData.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get => new Command<ListFile>((obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (!string.IsNullOrEmpty(obj.path))
                {
                    _common.OpenFileDocument(obj.name, "" ,obj.path, "NhiemVu", false, false);
                }
                IsBusy = false;
                return;
            });
        }

        /// <summary>
        /// Example with 350 characters: the first tap shows all 350 with " [Thu gọn]", the next tap
        /// goes back to the first 200 with the "Xem thêm" suffix. Shorter content does nothing, and
        /// there is no IsBusy guard.
        /// </summary>
        public Command XemThemCommand
        {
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

                return;
            });
        }

        /// <summary>
        /// Asks the API for the group chat tied to this work record and opens it. A null result
        /// only hides the loading overlay, and any exception resets IsBusy and hides it as well.
        /// </summary>
        public Command GoChat
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                try
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    _common.ShowLoading("Đang vào nhóm...");
                    long _giaoviecID = obj.GiaoViecID;
                    var _noidung = obj.NoiDungGiaoViec;

                    // The work content, record ID, and current user and unit are sent so the
                    // server can return the matching group.
                    resultDanhSachNhom _chatsResult = await _connectAPI.CheckGroupCongViec(_noidung, "17", _giaoviecID, _appSetting.UserID, _appSetting.DonViID );
                    if (_chatsResult != null)
                    {
                        var navigationParams = new NavigationParameters();

                        // The chat page reads this model from the "infoGroup" parameter. The
                        // record's content becomes the group name and its ID goes into
                        // FlagIDGroup.
                        LichSuModel topiclist = new LichSuModel();
                        topiclist.groupCode = _chatsResult.groupCode;
                        topiclist.groupId = _chatsResult.groupId;
                        topiclist.FullName = _common.GetNameGroupCongViec(_chatsResult.groupCode);
                        topiclist.groupName = _noidung;
                        topiclist.FlagIDGroup = _giaoviecID;

                        navigationParams.Add("infoGroup", topiclist);

                        // The overlay is hidden before navigating, so it does not stay over the
                        // chat page.
                        _common.HideLoading();
                        await NavigationService.NavigateAsync(new Uri("/ChatCongViec", UriKind.Relative), navigationParams);
                    }
                    else
                    {
                        _common.HideLoading();
                    }

                    IsBusy = false;
                }
                catch (Exception)
                {
                    IsBusy = false;
                    _common.HideLoading();
                    Debugger.Break();
                }

            });
        }

        #region ModalCopy
        /// <summary>
        /// ClickOpenModalCopy stores the pressed text in TextCopy and shows the modal. Copy, share
        /// and forward then act on that stored text and close the modal.
        /// </summary>
        bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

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
            get => new Command(() =>
            {
                IsModalCopy = false;

                return;
            });
        }

        public Command ClickOpenModalCopy
        {
            get => new Command<string>((item) =>
            {
                TextCopy = item;
                IsModalCopy = true;


                return;
            });
        }
        /// <summary>
        /// Closes the modal, puts TextCopy on the clipboard and shows a short confirmation toast.
        /// </summary>
        public Command ClickCopyText
        {
            get => new Command(() =>
            {
                IsModalCopy = false;

                CrossClipboard.Current.SetText(TextCopy);
                _common.Toast("Đã sao chép", 3000, 3);
                return;
            });
        }
        /// <summary>
        /// Closes the modal first, then opens the system share sheet with TextCopy.
        /// </summary>
        public Command ShareApp
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;

                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = TextCopy,
                    Title = "Chia sẻ tin nhắn"
                });

                return;
            });
        }
        /// <summary>
        /// Forwards TextCopy to the shared-chat page with "img" set to "0". The modal closes only
        /// after navigation returns, and IsBusy blocks repeat taps meanwhile.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    var navigationParams = new NavigationParameters();
                    navigationParams.Add("myUrl", TextCopy);
                    navigationParams.Add("img", "0");
                    await NavigationService.NavigateAsync(new Uri("/ChatSharedImage", UriKind.Relative), navigationParams);
                    IsModalCopy = false;
                    IsBusy = false;
                }
                return;
            });
        }
        #endregion
        /// <summary>
        /// Opens the detail page with the record's GiaoViecID passed as "ID"; unlike most commands
        /// here it has no IsBusy guard.
        /// </summary>
        public Command GoDetail
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                NavigationParameters pas = new NavigationParameters();
                pas.Add("ID", obj.GiaoViecID);
                await NavigationService.NavigateAsync(new Uri("/GiaoViec_Detail", UriKind.Relative), pas);
                return;
            });
        }
        #endregion
    }
}
