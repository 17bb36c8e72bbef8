/*
 * Shows a paged, searchable list of directives for one unit and one status code, with attachment
 * opening, a copy modal and entry into a work chat group. OnNavigatedTo takes "type" and
 * "phongBanID", which the main page's GoDanhSach commands send, and InitData builds a fresh
 * InfiniteScrollCollection. InitData loads the first page itself and wires OnLoadMore to fetch
 * later pages by moving PageIndex. A page of 20 or more items sets IsPhanTrang, and OnCanLoadMore
 * returns that flag to allow another fetch. TimKiemCommand stores a keyword and rebuilds the list,
 * so every fetch sends the same type, unit and keyword.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.Services.InfiniteScrolling;

using Prism.Navigation;

using System;
using System.Diagnostics;

using System.Windows.Input;
using Xamarin.Forms;

using Microsoft.AppCenter.Crashes;


namespace JalleVia.ViewModels.ThongKe.ChiDao
{
    public class ChiDao_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Replaced by a new instance on each InitData call, so the view rebinds and earlier pages
        /// are dropped.
        /// </summary>
        private InfiniteScrollCollection<ThongKeChiDao_List> _danhsachChiDao;
        public InfiniteScrollCollection<ThongKeChiDao_List> DanhSachChiDao
        {
            get { return _danhsachChiDao; }
            set { SetProperty(ref _danhsachChiDao, value); }
        }

        private string _userID = "";
        private string _donViID = "";
        /// <summary>
        /// PageIndex starts at 1 and grows as pages load; a search puts it back to 1, so the
        /// new query starts from its first page.
        /// </summary>
        int PageIndex = 1;
        /// <summary>
        /// The status code chosen on the main page, either chuaXuLyDungHanCode or
        /// chuaXuLyTreHanCode, forwarded unchanged to ChiDaoList.
        /// </summary>
        string type;
        /// <summary>
        /// The noiPhatHanhId of the chosen unit, sent as a string on every ChiDaoList call.
        /// </summary>
        long _phongBanID;
        public ChiDao_ListViewModel(INavigationService navigationService,
            ICommon common,
            IAppSettings appSettings) :
            base(navigationService,
                common, appSettings)
        {
            _userID = _appSetting.UserID.ToString();
            _donViID = _appSetting.DonViID.ToString();
            IsLoadShimmer = true;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                type = (string)parameters["type"];
                // An unboxing cast: the parameter must be stored as a long, or this cast throws
                // outside any try block.
                _phongBanID = (long)parameters["phongBanID"];
                InitData(); 
            }
        }

        public ICommand GoHomeCommand => new Xamarin.Forms.Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.GoBackToRootAsync();
            IsBusy = false;
        });

        #region Danh sách thống kê chỉ đạo
        /// <summary>
        /// Vào chi tiết chỉ đạo
        /// </summary>
        public ICommand GoChiTiet
        {
            // Sends chiDaoId as a string under "ChiDaoID", the key that
            // ChiDao_DetailViewModel.OnNavigatedTo reads.
            get => new Xamarin.Forms.Command<ThongKeChiDao_List>(async (item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("ChiDaoID", item.chiDaoId.ToString());
                await NavigationService.NavigateAsync(new Uri("/ChiDao_Detail", UriKind.Relative), parameters);
                IsBusy = false;
            });
        }

        /// <summary>
        /// Vào nhóm chat công việc
        /// </summary>
        public Xamarin.Forms.Command GoChat
        {
            // Asks CheckGroupCongViec for the work group tied to this directive, passing its
            // content, "1", its ID and the current user and unit. A non-null result is wrapped in
            // a LichSuModel and passed as "infoGroup" to /ChatCongViec. The loading overlay is
            // hidden on every path before the command ends.
            get => new Xamarin.Forms.Command<ThongKeChiDao_List>(async (obj) =>
            {
                try
                {
                    // The busy check sits inside the try block, and its early return leaves the
                    // overlay and IsBusy as they were.
                    if (IsBusy) return;
                    IsBusy = true;
                    _common.ShowLoading("Đang vào nhóm...");
                    long chidaiID = obj.chiDaoId;
                    var resultGroup = await _connectAPI.CheckGroupCongViec(obj.noiDungChiDao, "1", chidaiID, _appSetting.UserID, _appSetting.DonViID); ;
                    if (resultGroup != null)
                    {
                        NavigationParameters parameters = new NavigationParameters();
                        LichSuModel item = new LichSuModel();
                        item.groupCode = resultGroup.groupCode;
                        item.groupId = resultGroup.groupId;
                        item.FullName = "Trao đổi công việc";
                        item.groupName = resultGroup.groupName;
                        // FlagIDGroup carries the directive ID into the chat page.
                        item.FlagIDGroup = chidaiID;
                        parameters.Add("infoGroup", item);
                        _common.HideLoading();
                        await NavigationService.NavigateAsync(new Uri("/ChatCongViec", UriKind.Relative), parameters);
                    }
                    else
                    {
                        _common.HideLoading();
                    }
                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    _common.HideLoading();
                    IsBusy = false;
                    Crashes.TrackError(ex);
                    Debugger.Break();
                }
            });
        }
        #endregion

        /// <summary>
        /// Opens an attachment by the same path rule as the detail page, for example
        /// "/tepdinhkem/get_taixuongbase64/42".
        /// </summary>
        public ICommand TapTinDinhKiem => new Xamarin.Forms.Command<AttachFile>((obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            if (obj != null)
            {
                string dinhKemUrl = $"/tepdinhkem/get_taixuongbase64/{obj.fileentryid.ToString()}";
                _common.OpenFileDocument(obj.title, obj.fileentryid.ToString(), dinhKemUrl, "CD", false);
            }
            IsBusy = false;
        });

        #region Copy tin nhắn or voice
        /// <summary>
        /// Đóng mở modalsheet contact
        /// </summary>
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }

        private bool _isModalCopy;

        /// <summary>
        /// Từ khóa copy
        /// </summary>
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }

        private string _textCopy;

        /// <summary>
        /// Click copy text
        /// </summary>
        public ICommand ClickCopyText=> new Xamarin.Forms.Command(() =>
        {
            IsModalCopy = false;
            Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
            _common.Toast("Đã sao chép", 2000, 3);
        });
        /// <summary>
        /// Command xử lý sự kiện OPen modal copy, lưu lại từ khóa copy
        /// </summary>
        public ICommand ClickOpenModalCopy => new Xamarin.Forms.Command<string>((str) =>
        {
            if (!string.IsNullOrEmpty(str))
            {
                TextCopy = str;
                IsModalCopy = true;
            }
        });

        /// <summary>
        /// Command xử lý sự kiện đóng modal copy, xóa từ khóa copy
        /// </summary>
        public ICommand ClickCloseModalCopy => new Xamarin.Forms.Command(() =>
        {
            TextCopy = "";
            IsModalCopy = false;
        });
        #endregion

        #region Tìm kiếm
        /// <summary>
        /// Lưu từ khóa tìm kiếm
        /// </summary>
        private string KeyWork { get; set; }
        /// <summary>
        /// Tìm kiếm
        /// </summary>
        public ICommand TimKiemCommand => new Xamarin.Forms.Command<string>((string value) =>
        {
            // KeyWork is stored and InitData sends it to ChiDaoList with each page.
            KeyWork = value;
            PageIndex = 1;
            // Rebuilding the collection discards all pages loaded for the previous keyword.
            InitData();
        });
        #endregion

        async void InitData()
        {
            // The Unix epoch in UTC. Both the first-page loop and the OnLoadMore closure use it to
            // turn millisecond strings into dates.
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            try
            {
                // Set to true up front so the empty state is hidden during the load; it is
                // recomputed from the first page at 431.
                IsHaveData = true;
                DanhSachChiDao = new InfiniteScrollCollection<ThongKeChiDao_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // The counter is incremented before the fetch and put back if the call
                        // fails, so the page is asked for again.
                        PageIndex++;
                        try
                        {
                        var result = await _connectAPI.ChiDaoList(PageIndex.ToString(), type, _phongBanID.ToString(), KeyWork);
                        // A null or empty page skips the date conversion and is handed back to the
                        // collection as it is.
                        if (result != null && result.Count > 0)
                        {
                            foreach (var item in result)
                            {
                                // For example, "0" becomes 01/01/1970 in UTC before the shift to
                                // local time. long.Parse throws on non-numeric text, and the catch
                                // below then undoes the page step.
                                if (!string.IsNullOrEmpty(item?.hanXuLy)) item.hanXuLy = start.AddMilliseconds(long.Parse(item?.hanXuLy)).ToLocalTime().ToString("dd/MM/yyyy");
                                if (!string.IsNullOrEmpty(item?.ngayVanBan)) item.ngayVanBan = start.AddMilliseconds(long.Parse(item?.ngayVanBan)).ToLocalTime().ToString("dd/MM/yyyy");
                                item.IsListFile = (item.attachFileEntrys?.Count > 0) ? true : false;
                            }
                        }
                        // With a threshold of 20, a page of 20 items allows another fetch and a
                        // page of 19 stops paging. A null page compares as false.
                        IsPhanTrang = (result?.Count >= 20) ? true : false;
                        IsLoading = false;
                        return result;
                        }
                        catch (Exception)
                        {
                            // Puts PageIndex back so the next scroll asks for the same page.
                            // IsPhanTrang keeps its last value, so loading more can still be
                            // tried.
                            PageIndex--;
                            IsLoading = false;
                            return null;
                        }
                    },
                    OnCanLoadMore = () =>
                    {
                        // Reads the flag set by the most recent successful fetch, either the first
                        // page or an OnLoadMore call.
                        return IsPhanTrang;
                    }
                };

                // The first fetch uses the current PageIndex, which is 1 on first entry and after a search.
                var current = DanhSachChiDao;
                var data = await _connectAPI.ChiDaoList(PageIndex.ToString(), type, _phongBanID.ToString(), KeyWork);
                // A search during the await replaces DanhSachChiDao. This stale first page is then
                // dropped and not added to the newer list.
                if (current != DanhSachChiDao)
                    return;
                if (data != null)
                {
                    if (data != null && data.Count > 0)
                    {
                        foreach (var item in data)
                        {
                            if (!string.IsNullOrEmpty(item?.hanXuLy)) item.hanXuLy = start.AddMilliseconds(long.Parse(item?.hanXuLy)).ToLocalTime().ToString("dd/MM/yyyy");
                            if (!string.IsNullOrEmpty(item?.ngayVanBan)) item.ngayVanBan = start.AddMilliseconds(long.Parse(item?.ngayVanBan)).ToLocalTime().ToString("dd/MM/yyyy");
                            item.IsListFile = (item.attachFileEntrys?.Count > 0) ? true : false;
                        }
                    }
                    // Adds the first page, which may be an empty list, to the collection that the
                    // view is bound to.
                    DanhSachChiDao.AddRange(data);
                }
                IsPhanTrang = (data?.Count >= 20) ? true : false;
                // Null data or zero items shows the empty state; any items hide it.
                IsHaveData = (data?.Count > 0) ? true : false;
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                // IsHaveData stays true from the start of the load, and the collection stays
                // empty.
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }
    }
}
