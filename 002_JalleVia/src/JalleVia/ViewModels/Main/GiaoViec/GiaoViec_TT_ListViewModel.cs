/*
 * View model for a paged list of records fetched with _connectAPI.ThongKe_GiaoViecByUserID for the
 * signed-in user and unit, with per-item commands. OnNavigatedTo calls InitData, which resets
 * paging, builds a fresh InfiniteScrollCollection whose OnLoadMore fetches later pages, and fills
 * the first page; both paths turn '@'-separated file strings into ListFile entries and cut long
 * text to 200 characters. Commands flip display flags, open files, navigate with the tapped item,
 * and drive two modals through TextCopy and IsModalOption. GoOption stores _ItemOption for
 * GoSuaGiaoViec and GoDeleteGiaoViec, and GoTraLaiGiaoViec stores _tempItemDuyet for PopupCommand,
 * so those must run first.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using JalleVia.Services.ApiConnect;
using JalleVia.Services.InfiniteScrolling;
using Newtonsoft.Json;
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
    public class GiaoViec_TT_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Sent as the loaitk argument of every fetch; this class only assigns it here.
        /// </summary>
        private string loaitk = "DV";
        /// <summary>
        /// Read from the "hanxuly" navigation parameter and passed unchanged to the first-page
        /// fetch and every load-more fetch.
        /// </summary>
        private string hanxuly;
        /// <summary>
        /// Rows per page, and also the paging threshold: a fetch that returns fewer than 20 rows
        /// sets IsPhanTrang false and stops further loads.
        /// </summary>
        private int pageSize = 20;
        /// <summary>
        /// One-based page counter shared by InitData and OnLoadMore; InitData resets it to 1 and
        /// OnLoadMore increments it before fetching, so later calls ask for pages 2, 3 and so on.
        /// </summary>
        private int pageNum;
        /// <summary>
        /// Set only by TimKiemCommand and kept across reloads, so GoCapNhat and the reloads after
        /// approval or return repeat the last search text.
        /// </summary>
        private string keySearch = "";

        /// <summary>
        /// The shimmer flag starts true and is cleared by InitData once the first fetch finishes or
        /// fails.
        /// </summary>
        public GiaoViec_TT_ListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            IsHaveData = false;
            IsLoadShimmer = true;
		}

        /// <summary>
        /// Replaced by a new collection on every InitData rather than cleared, which lets InitData
        /// tell by reference whether a newer reload has started.
        /// </summary>
        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get => _listData;
            set => SetProperty(ref _listData, value);
        }

        /// <summary>
        /// Opened by GoTraLaiGiaoViec; closed by PopupCommand on "close" or on a successful
        /// "tuchoi".
        /// </summary>
        private bool _isShowDuyet;
        public bool IsShowDuyet
        {
            get => _isShowDuyet;
            set => SetProperty(ref _isShowDuyet, value);
        }

        /// <summary>
        /// Reply text required by PopupCommand "tuchoi"; null or empty gives an alert instead of an
        /// API call. It is not cleared after sending.
        /// </summary>
        private string _noiDungPhanHoi;
        public string NoiDungPhanHoi
        {
            get => _noiDungPhanHoi;
            set => SetProperty(ref _noiDungPhanHoi, value);
        }

        /// <summary>
        /// Item picked by GoTraLaiGiaoViec; PopupCommand "tuchoi" reads its GiaoViecID when
        /// sending.
        /// </summary>
        private App_ThongKe_GiaoViecByUserID_Result _tempItemDuyet;
        
        /// <summary>
        /// Only two cases load data: new navigation that carries a "hanxuly" key, and back
        /// navigation whose "IsGoBack" value is true. The IsGoBack value is cast directly, so it
        /// must be a bool. Other modes keep the current list.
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
                if (parameters.ContainsKey("IsGoBack") && (bool)parameters["IsGoBack"])
                {
                    InitData();
                }
            }
        }

        /// <summary>
        /// Callers do not wait for this async void method, so their code after the call runs while
        /// the fetch is still in progress.
        /// </summary>
        private async void InitData()
        {
            try
            {
                // Reset before the collection is built so the first OnLoadMore call increments it
                // to 2.
                pageNum = 1;
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        // Called by the collection for each further page. It shares pageNum and
                        // IsPhanTrang with the first-page code below and returns the prepared list
                        // to the collection.
                        IsLoading = true;
                        pageNum++;
                        var data = await _connectAPI.ThongKe_GiaoViecByUserID(_appSetting.UserID.ToString(), _appSetting.DonViID.ToString(), 
                            loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                        // The null-conditional comparison is false for both a null and an empty
                        // result, so the loop is skipped in those cases.
                        if (data?.Count > 0)
                        {
                            foreach (var item in data)
                            {
                                if (!string.IsNullOrEmpty(item.FileGiaoViec))
                                {
                                    item.IsListFile = true;
                                    // Example: "a/b/x.pdf@c/y.docx" gives two entries named x.pdf
                                    // and y.docx. Empty pieces from a leading, trailing or doubled
                                    // '@' are skipped below, and a piece with no '/' uses the
                                    // whole piece as its name.
                                    var listStr = item.FileGiaoViec.Split('@');
                                    var entrys = new List<ListFile>();
                                    foreach (var path in listStr)
                                    {
                                        if (!string.IsNullOrEmpty(path))
                                        {
                                            var arr = path.Split('/');
                                            var lastname = arr.Last();
                                            entrys.Add(new ListFile
                                            {
                                                path = path,
                                                name = lastname
                                            });
                                        }
                                    }
                                    item.attachFileEntrys = entrys;
                                }
                                if (!string.IsNullOrEmpty(item.FileBaoCao))
                                {
                                    item.IsListFileBaoCao = true;
                                    var listStr = item.FileBaoCao.Split('@');
                                    var entrys = new List<ListFile>();
                                    foreach (var path in listStr)
                                    {
                                        if (!string.IsNullOrEmpty(path))
                                        {
                                            var arr = path.Split('/');
                                            var lastname = arr.Last();
                                            entrys.Add(new ListFile
                                            {
                                                path = path,
                                                name = lastname
                                            });
                                        }
                                    }
                                    item.attachFileBaoCao = entrys;
                                }
                                // Null text makes the lifted comparison false and falls to the
                                // else branch, so noiDungRutGon becomes null. Text of exactly 200
                                // characters is shown in full.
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
                        // True only for a full page. For example, 20 rows allow another load and
                        // 13 rows stop it. A null result also gives false. A last page of exactly
                        // 20 rows leads to one more fetch, which returns fewer rows.
                        IsPhanTrang = data?.Count >= pageSize;
                        IsLoading = false;
                        return data;
                    },
                    OnCanLoadMore = () =>
                    {
                        // Reads the flag last set by either the first-page fetch or the most
                        // recent load-more.
                        return IsPhanTrang;
                    }
                };

                // The reference is captured before the await so the check below can find out
                // whether ListData was replaced during the request.
                var currentList = ListData;
                var dt = await _connectAPI.ThongKe_GiaoViecByUserID(_appSetting.UserID.ToString(), _appSetting.DonViID.ToString(),
                    loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                // If another InitData call, for example from a new search, replaced ListData
                // during the await, this older result is dropped. The loading flags are then left
                // for the newer call to clear.
                if (!ReferenceEquals(currentList, ListData)) return;
                // A result whose first row has no positive GiaoViecID is treated the same as an
                // empty one. IsHaveData is set true only in the else branch, when there is nothing
                // to show, and bound views rely on that meaning.
                if (dt?.Count > 0 && dt[0].GiaoViecID > 0)
                {
                    IsHaveData = false;
                    foreach (var item in dt)
                    {
                        if (!string.IsNullOrEmpty(item.FileGiaoViec))
                        {
                            item.IsListFile = true;
                            var listStr = item.FileGiaoViec.Split('@');
                            var entrys = new List<ListFile>();
                            foreach (var path in listStr)
                            {
                                if (!string.IsNullOrEmpty(path))
                                {
                                    var arr = path.Split('/');
                                    var lastname = arr.Last();
                                    entrys.Add(new ListFile
                                    {
                                        path = path,
                                        name = lastname
                                    });
                                }
                            }
                            item.attachFileEntrys = entrys;
                        }
                        if (!string.IsNullOrEmpty(item.FileBaoCao))
                        {
                            item.IsListFileBaoCao = true;
                            var listStr = item.FileBaoCao.Split('@');
                            var entrys = new List<ListFile>();
                            foreach (var path in listStr)
                            {
                                if (!string.IsNullOrEmpty(path))
                                {
                                    var arr = path.Split('/');
                                    var lastname = arr.Last();
                                    entrys.Add(new ListFile
                                    {
                                        path = path,
                                        name = lastname
                                    });
                                }
                            }
                            item.attachFileBaoCao = entrys;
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
                        // Items go into the collection one at a time, after each has been
                        // prepared.
                        ListData.Add(item);
                    }
                }
                else
                {
                    IsHaveData = true;
                }
                // Same full-page rule as OnLoadMore: 20 rows keep paging on and fewer turn it off.
                IsPhanTrang = dt?.Count >= pageSize;
                IsLoadingInit = false;
                IsLoadShimmer = false;
            }
            catch (Exception)
            {
                // Any failure is absorbed here. The loading flags are cleared and the collection
                // keeps whatever items were added before the exception.
                IsLoadShimmer = false;
                IsLoading = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        /// <summary>
        /// Each read of this property creates a new Command. Opens the entry picked from the split
        /// file list, passing the derived name, its path and the "NhiemVu" tag to OpenFileDocument.
        /// Entries with an empty path are ignored.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get => new Command<ListFile>((obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                if (!string.IsNullOrEmpty(obj.path))
                {
                    _common.OpenFileDocument(obj.name, "", obj.path, "NhiemVu");
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// IndexOf finds the tapped object by reference, so this flips IsShow on that item, which
        /// controls its attached-file list.
        /// </summary>
        public Command ShowCommand
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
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

        /// <summary>
        /// Same toggle as ShowCommand, applied to IsShow_BC for the FileBaoCao list.
        /// </summary>
        public Command ShowCommand_BC
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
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

        /// <summary>
        /// IsXemThem true means the text is currently cut. Example with 350 characters: after
        /// loading, 200 are shown; the first tap shows all 350 with the collapse label; the next
        /// tap returns to 200. Texts of 200 characters or fewer are ignored, and this command has
        /// no IsBusy guard.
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
            });
        }

        /// <summary>
        /// Stores the search text and reloads from page 1. IsLoadingInit is set here and cleared by
        /// InitData when its first fetch completes.
        /// </summary>
        public Command TimKiemCommand
        {
            get => new Command<string>((text) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsLoadingInit = true;
                IsHaveData = false;
                keySearch = text;
                InitData();
                IsBusy = false;
            });
        }

        /// <summary>
        /// Reloads from page 1 with the current hanxuly and keySearch.
        /// </summary>
        public Command GoCapNhat
        {
            get => new Command(() =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsLoadingInit = true;
                InitData();
                IsBusy = false;
            });
        }

        /// <summary>
        /// Looks up the chat group for the item's text and ID. A non-null result is wrapped in a
        /// LichSuModel and opens "/ChatCongViec", and the loading indicator is hidden before
        /// navigation. A null result only hides the indicator. On an exception, the catch block
        /// resets IsBusy and hides the indicator.
        /// </summary>
        public Command GoChat
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                try
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    _common.ShowLoading("Đang vào nhóm...");
                    long giaoviecID = obj.GiaoViecID;
                    string tenviec = obj.NoiDungGiaoViec;
                    var dt = await _connectAPI.CheckGroupCongViec(tenviec, "17", giaoviecID, _appSetting.UserID, _appSetting.DonViID);
                    if (dt != null)
                    {
                        var para = new NavigationParameters();
                        var infoGroup = new Models.Chats.Lichsu.LichSuModel()
                        {
                            groupCode = dt.groupCode,
                            groupId = dt.groupId,
                            FullName = _common.GetNameGroupCongViec(dt.groupCode),
                            groupName = tenviec,
                            FlagIDGroup = giaoviecID,
                        };
                        para.Add("infoGroup", infoGroup);
                        _common.HideLoading();
                        await NavigationService.NavigateAsync("/ChatCongViec", para);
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

        /// <summary>
        /// Passes only the numeric GiaoViecID under the "ID" key; this command has no IsBusy guard.
        /// </summary>
        public Command GoDetail
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                var para = new NavigationParameters();
                para.Add("ID", obj.GiaoViecID);
                await NavigationService.NavigateAsync("/GiaoViec_Detail", para);
            });
        }

        /// <summary>
        /// Toggled by GoOption and closed by the copy, edit and delete commands.
        /// </summary>
        private bool _isModalOption;
        public bool IsModalOption
        {
            get => _isModalOption;
            set => SetProperty(ref _isModalOption, value);
        }

        private bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

        /// <summary>
        /// Text shared by the copy, share and forward commands. ClickOpenModalCopy sets it.
        /// </summary>
        private string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }

        private bool _isOption;
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
        }

        /// <summary>
        /// Closes both modals together.
        /// </summary>
        public Command ClickCloseModalCopy
        {
            get => new Command(() =>
            {
                IsModalCopy = false;
                IsModalOption = false;
            });
        }

        /// <summary>
        /// Replaces the option modal with the copy modal, holding the tapped text.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get => new Command<string>((item) =>
            {
                TextCopy = item;
                IsModalOption = false;
                IsModalCopy = true;
            });
        }

        /// <summary>
        /// The modal closes first, then TextCopy goes to the system clipboard and a short toast
        /// confirms it.
        /// </summary>
        public Command ClickCopyText
        {
            get => new Command(() =>
            {
                IsModalCopy = false;
                CrossClipboard.Current.SetText(TextCopy);
                _common.Toast("Đã sao chép", 3000);
            });
        }

        /// <summary>
        /// Opens the platform share sheet from Xamarin.Essentials with TextCopy as the text.
        /// </summary>
        public Command ShareApp
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;
                await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
                {
                    Text = TextCopy,
                    Title = "Chia sẻ tin nhắn"
                });
            });
        }

        /// <summary>
        /// Forwards TextCopy under "myUrl" with "img" set to "0". The copy modal closes only after
        /// the navigation call returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    var para = new NavigationParameters();
                    para.Add("myUrl", TextCopy);
                    para.Add("img", "0");
                    await NavigationService.NavigateAsync("/ChatSharedImage", para);
                    IsModalCopy = false;
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Makes no API call. It opens the reply popup and remembers the item; the return request
        /// itself is sent by PopupCommand "tuchoi".
        /// </summary>
        public Command GoTraLaiGiaoViec
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsShowDuyet = true;
                _tempItemDuyet = obj;
                IsBusy = false;
            });
        }

        /// <summary>
        /// After confirmation, sends IsDuyet true with no reply text and reloads the list when the
        /// result is non-null. A cancelled dialog or a null result leaves the list as it is.
        /// </summary>
        public Command GoDuyetGiaoViec
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                if (await _common.Confirm("Thông báo", "Bạn có muốn duyệt không?", "Đồng ý", "Thoát"))
                {
                    var para = new GiaoViec_Params
                    {
                        GiaoViecID = obj.GiaoViecID,
                        NguoiGiaoViecID = _appSetting.UserID,
                        TenNguoiGiaoViec = _appSetting.FullName,
                        IsDuyet = true,
                    };
                    var result = await _connectAPI.App_Duyet_TraLai_GiaoViec(para);
                    if (result != null)
                    {
                        InitData();
                    }
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Edits the item stored by GoOption, so GoOption must have run before this command.
        /// </summary>
        public Command GoSuaGiaoViec
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsModalOption = false;
                var para = new NavigationParameters();
                para.Add("GiaoViecObj", _ItemOption);
                await NavigationService.NavigateAsync("/SuaGiaoViec", para);
                IsBusy = false;
            });
        }

        /// <summary>
        /// Only a result of 1 counts as success. The matching row is removed locally without a
        /// refetch. The break is needed because removing from a collection while foreach is still
        /// enumerating it would fail on the next step.
        /// </summary>
        public Command GoDeleteGiaoViec
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsModalOption = false;
                var confirm = await _common.Confirm("Thông báo", "Bạn có muốn xóa giao việc này?", "Đồng ý", "Hủy");
                if (confirm)
                {
                    var res = await _connectAPI.ThongKe_GiaoViec_Delete(_ItemOption.GiaoViecID.ToString());
                    if (res == 1)
                    {
                        foreach (var item in ListData)
                        {
                            if (item.GiaoViecID == _ItemOption.GiaoViecID)
                            {
                                ListData.Remove(item);
                                break;
                            }
                        }
                    }
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Set by GoOption and read by GoSuaGiaoViec and GoDeleteGiaoViec.
        /// </summary>
        private App_ThongKe_GiaoViecByUserID_Result _ItemOption;

        /// <summary>
        /// Toggles the option modal and records the tapped item. Tapping any item while the modal
        /// is open closes it, but still replaces _ItemOption with that item.
        /// </summary>
        public Command GoOption
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                _ItemOption = obj;
                IsModalOption = !IsModalOption;
                IsModalCopy = false;
                IsBusy = false;
            });
        }

        /// <summary>
        /// Passes the whole item under "GiaoViecObj", the same key used by GoSuaGiaoViec and
        /// GoBaoCao.
        /// </summary>
        public Command GoPhanCongGiaoViec
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                var para = new NavigationParameters();
                para.Add("GiaoViecObj", obj);
                await NavigationService.NavigateAsync("/PhanCong", para);
                IsBusy = false;
            });
        }

        public Command GoBaoCao
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                var para = new NavigationParameters();
                para.Add("GiaoViecObj", obj);
                await NavigationService.NavigateAsync("/BaoCao", para);
                IsBusy = false;
            });
        }

        /// <summary>
        /// The loading indicator is shown for every parameter, including "close". Values other than
        /// "close" and "tuchoi" do nothing. HideLoading comes after the catch, so it also runs when
        /// an exception is raised.
        /// </summary>
        public Command PopupCommand
        {
            get => new Command<string>(async (param) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                try
                {
                    _common.ShowLoading("Đang xử lý");
                    if (param != null)
                    {
                        switch (param)
                        {
                            case "close":
                                IsShowDuyet = false;
                                break;
                            // Sends IsDuyet false with the reply placed in NoiDungGiaoViec for the
                            // item stored by GoTraLaiGiaoViec. When the result is null, the popup
                            // stays open and the list is not reloaded.
                            case "tuchoi":
                                if (!string.IsNullOrEmpty(NoiDungPhanHoi))
                                {
                                    var para = new GiaoViec_Params
                                    {
                                        GiaoViecID = _tempItemDuyet.GiaoViecID,
                                        NguoiGiaoViecID = _appSetting.UserID,
                                        TenNguoiGiaoViec = _appSetting.FullName,
                                        IsDuyet = false,
                                        NoiDungGiaoViec = NoiDungPhanHoi
                                    };
                                    var result = await _connectAPI.App_Duyet_TraLai_GiaoViec(para);
                                    if (result != null)
                                    {
                                        IsShowDuyet = false;
                                        InitData();
                                    }
                                }
                                else
                                {
                                    // The alert is shown on the application's current main page,
                                    // while the loading indicator is still up.
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung phản hồi", "Thoát");
                                }
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                    Debugger.Break();
                }
                _common.HideLoading();
                IsBusy = false;
            });
        }
    }
}
