/*
 * Shows a paged, searchable list of complaint statistics for the key and department id passed at
 * navigation, and routes from an item to its detail page or to its work chat group. InitData
 * builds a fresh InfiniteScrollCollection and loads page 1. It gives the collection OnLoadMore and
 * OnCanLoadMore callbacks that fetch later pages while IsPhanTrang is true. TimKiemCommand stores
 * the search text in KeyWork and rebuilds the list, so every later page request uses the same key,
 * department id and search text. The copy, share and forward commands work on TextCopy, which
 * ClickOpenModalCopy sets.
 */
using JalleVia.Commons;
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.Models.Chats;
using ShareXayDung.Models;
using JalleVia.Models.Main;
using JalleVia.Services;
using JalleVia.ViewModels.Chats;
using JalleVia.Views.Dashboard.KhieuNaiToCao;
using NugetNavigation;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Clipboard;
using JalleVia.Models.Chats.Lichsu;

namespace JalleVia.ViewModels.Dashboard.KhieuNaiToCao
{
    class KhieuNaiToCao_ListViewModel : ViewModelBase
    {
        string _key = "";
        string phongBanId = "";
        /// <summary>
        /// A page with at least this many items means more pages may exist.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// One-based page number. It is reset to 1 on every InitData and incremented before each
        /// further request.
        /// </summary>
        int PageIndex = 1;
        ICommon _common = null;

        InfiniteScrollCollection<ThongKeKNTC> _danhSachKNTC;
        public InfiniteScrollCollection<ThongKeKNTC> DanhSachKNTC
        {
            get => _danhSachKNTC;
            set => SetProperty(ref _danhSachKNTC, value);
        }

        public KhieuNaiToCao_ListViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            _common = common;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // Both "key" and "phongBanId" must be present on a New navigation, because they
                // are read with the indexer and ToString without a check.
                _key = parameters["key"].ToString();
                phongBanId = parameters["phongBanId"].ToString();
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand GoHomeCommand
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                await NavigationService.NavigateBackToMainPageAsync();
                IsBusy = false;
            });
        }

        public ICommand GoChiTiet
        {
            // Passes the item's DonThuID under "donThuId", the key the detail view model's
            // OnNavigationAsync reads.
            get => new Command<ThongKeKNTC>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                var param = new NavigationParameters();
                param.Add("donThuId", obj.DonThuID);
                await NavigationService.NavigateToAsync<KhieuNaiToCao_DetailViewModel>(param);
                IsBusy = false;
            });
        }

        public Command GoChat
        {
            get
            {
                // Looks up the work chat group for an item by sending its TrichYeu, type code
                // "13", its numeric id, and the current user and unit ids. A non-null result is
                // copied into a LichSuModel and passed as "infoGroup" to the work-chat page. A
                // null result only hides the loading overlay. DonThuID must parse as a long,
                // otherwise the parse throws and the catch clears the busy and loading state.
                return new Command<ThongKeKNTC>(async (obj) =>
                {
                    ICommon _common = new JalleVia.Commons.Common();
                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");
                        var id = long.Parse(obj.DonThuID);
                        resultDanhSachNhom check = await App._connectAPI.CheckGroupCongViec(obj.TrichYeu, "13", id, App._appSetting.UserID, App._appSetting.DonViID);
                        if (check != null)
                        {
                            NavigationParameters p = new NavigationParameters();
                            LichSuModel lichSu = new LichSuModel();
                            lichSu.groupCode = check.groupCode;
                            lichSu.groupId = check.groupId;
                            lichSu.FullName = App._common.GetNameGroupCongViec(check.groupCode);
                            lichSu.groupName = check.groupName;
                            lichSu.FlagIDGroup = id;
                            p.Add("infoGroup", lichSu);
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync<ChatCongViecViewModel>(p);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        IsBusy = false;

                    }
                    catch (Exception)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }

        public ICommand XemThemCommand
        {
            get => new Command<ThongKeKNTC>(async (item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsBusy = false;
            });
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

        //search
        string KeyWork { get; set; }
        public ICommand TimKiemCommand
        {
            // Each search discards the current collection and restarts from page 1 with the new
            // text.
            get => new Command<string>((value) =>
            {
                KeyWork = value;
                InitData();
            });
        }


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
        /// Runs as async void and is called without await from navigation and search, so all its
        /// errors are handled here.
        /// </summary>
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                PageIndex = 1;
                // The new collection is both assigned and kept in a local, so the first page's
                // result can be matched to the collection it was requested for.
                var danhSach = DanhSachKNTC = new InfiniteScrollCollection<ThongKeKNTC>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Incremented before the request, so after page 1 has loaded the first
                        // scroll asks for page 2.
                        PageIndex++;
                        var list = await App._connectAPI.ThongKeKhieuNaiToCao_DS(_key, phongBanId, PageIndex.ToString(), KeyWork);
                        // A page of 7 items with pageSize 10 sets IsPhanTrang false, and
                        // OnCanLoadMore then stops further requests. A null list also gives false,
                        // because a lifted comparison with null is false.
                        IsPhanTrang = list?.Count >= pageSize;
                        IsLoading = false;

                        return list;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                var data = await App._connectAPI.ThongKeKhieuNaiToCao_DS(_key, phongBanId, PageIndex.ToString(), KeyWork);
                // If a newer search replaced DanhSachKNTC while this request was pending, this
                // stale result is dropped here. The flags are then left to the newer call.
                if (danhSach != DanhSachKNTC) return;
                if (data != null) DanhSachKNTC.AddRange(data);
                IsPhanTrang = data?.Count >= pageSize;
                // IsHaveData is false for both a null and an empty first page.
                IsHaveData = data?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On failure the list is shown as empty and the loading state is cleared.
                Debugger.Break();
                IsLoadingInit = false;
                IsHaveData = false;
            }
        }
    }
}
