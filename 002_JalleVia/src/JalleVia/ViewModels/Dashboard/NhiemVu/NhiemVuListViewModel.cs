/*
 * Loads the list of tasks for a statistics type and unit id passed at navigation. It lets the user
 * open a task's file, enter its work chat group, or copy, share and forward a selected text.
 * OnNavigationAsync reads the parameters on a New navigation and starts GetData without awaiting
 * it. GetData replaces ListNhiemVu with a new collection when the API returns items. GoChat joins
 * five task fields into one group name and uses the donviID kept from navigation, so it depends on
 * OnNavigationAsync having run first.
 */
using JalleVia.Commons;
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.Models.Chats;
using ShareXayDung.Models;
using JalleVia.Models.Main;
using JalleVia.Services;
using JalleVia.ViewModels.Chats;
using JalleVia.Views.Chats;
using NugetNavigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Clipboard;
using JalleVia.Models.ChiTieu;
using JalleVia.Models.Chats.Lichsu;

namespace JalleVia.ViewModels.Dashboard.NhiemVu
{
    public class NhiemVuListViewModel : ViewModelBase
    {
        ICommon _common = null;
        private ObservableCollection<ListNhiemVu> _listNhiemVu;
        public ObservableCollection<ListNhiemVu> ListNhiemVu
        {
            get { return _listNhiemVu; }
            set { SetProperty(ref _listNhiemVu, value); }
        }

        string loaithongke = "";
        string donviID = "";
        public NhiemVuListViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            // IsLoading starts true so the view shows loading until GetData finishes, whether it
            // succeeds or fails.
            IsLoading = true;
            _common = common;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // "LoaiThongKe" is read only when "DonViID" is present. Without "DonViID", both
                // fields keep their empty defaults and GetData is still called with them.
                if (parameters.ContainsKey("DonViID"))
                {
                    loaithongke = parameters["LoaiThongKe"]?.ToString();
                    donviID = parameters["DonViID"]?.ToString();
                }
                GetData(loaithongke, donviID);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Runs as async void, so errors are caught here. ListNhiemVu is replaced only when items
        /// come back. An empty or null result leaves it unchanged and sets IsHaveData false.
        /// </summary>
        private async void GetData(string loaithongke, string donviID)
        {
            try
            {
                var data = await App._connectAPI.GetChiTietNhiemVu(loaithongke, donviID);
                if (data?.Count > 0)
                {
                    ListNhiemVu = new ObservableCollection<ListNhiemVu>(data);
                    IsHaveData = true;
                }
                else
                    IsHaveData = false;
                IsLoading = false;
            }
            catch (Exception)
            {
                // On failure only IsLoading is cleared, and IsHaveData keeps its previous value.
                IsLoading = false;
            }
        }

        public Command GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListNhiemVu>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.FileUrl))
                    {
                        // The file name is the text after the last '/'. For example,
                        // "a/b/report.pdf" gives "report.pdf". A URL with no '/' gives an empty
                        // name, but the full URL is still passed.
                        int lastSlashIndex = obj.FileUrl.LastIndexOf('/');
                        string fileName = "";
                        if (lastSlashIndex != -1)
                        {
                            fileName = obj.FileUrl.Substring(lastSlashIndex + 1);
                        }
                        _common.OpenFileDocument(fileName, obj.FileUrl, "", "NhiemVu");
                    }
                    IsBusy = false;
                });
            }
        }

        public Command GoChat
        {
            get
            {
                return new Command<ListNhiemVu>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");
                        var NhiemVuID = obj.ID;
                        // Fields are joined with "☹" between them, so five values give a string
                        // with four separators. Null fields become empty text in the
                        // concatenation.
                        var ChiTietNhiemVu = obj.TenNhiemVu + "☹" + obj.NoiDungPhanHoi + "☹" + obj.ThoiHanBaoCao + "☹" + obj.NgayNopBaoCao + "☹" + obj.NoiDungThucHien;
                        // Uses type code "16" with the task id and the current user and unit ids.
                        // A null result means no group, and only the loading overlay is hidden.
                        resultDanhSachNhom check = await App._connectAPI.CheckGroupCongViec(ChiTietNhiemVu, "16", NhiemVuID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (check != null)
                        {
                            NavigationParameters p = new NavigationParameters();
                            LichSuModel lichSu = new LichSuModel();
                            lichSu.groupCode = check.groupCode;
                            lichSu.groupId = check.groupId;
                            lichSu.FullName = App._common.GetNameGroupCongViec(check.groupCode);
                            // The group name stored for the chat page is the joined task text
                            // rather than the name the API returns. The unit id from navigation is
                            // passed along with it.
                            lichSu.groupName = ChiTietNhiemVu;
                            lichSu.FlagIDGroup = NhiemVuID;
                            lichSu.donviID = donviID;
                            p.Add("infoGroup", lichSu);
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync<ChatCongViecViewModel>(p);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        // IsBusy is reset after navigation returns, or right away when no group is
                        // found.
                        IsBusy = false;
                    }
                    catch (Exception e)
                    {
                        // Any failure, including one inside the API call, clears the busy flag and
                        // the loading overlay so the command can be used again.
                        IsBusy = false;
                        _common.HideLoading();
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }
        //option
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
            });
        }

        public Command ClickOpenModalCopy
        {
            get => new Command<string>((item) =>
            {
                TextCopy = item;
                IsModalCopy = true;
            });
        }

        public Command ClickCopyText
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;
                CrossClipboard.Current.SetText(TextCopy);
                _common.Toast("Đã sao chép", 3000, 3);
            });
        }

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
            });
        }

        public Command ClickChuyenTiep
        {
            // Forwards the selected text to the shared-chat page as "myUrl" with "img" "0". IsBusy
            // blocks repeats until navigation returns.
            get => new Command(async () =>
            {
                if (!IsBusy)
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
}
