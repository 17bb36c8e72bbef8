/*
 * Shows a paged, searchable list of task records for one type code and unit, received from the
 * summary screen. Navigation supplies "type" and "phongBanID", plus an optional "typeApi" that
 * switches to a second endpoint and adds the user name to the request. InitData replaces
 * DanhSachChiDao with a fresh InfiniteScrollCollection and fetches page 1. Later pages come
 * through OnLoadMore for as long as IsPhanTrang stays true. The search command resets the page and
 * rebuilds the list. Rows can open the detail page or the work chat, and a copy modal acts on
 * TextCopy.
 */
using JalleVia.Commons;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using NugetNavigation;
using System.Threading.Tasks;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Main;
using JalleVia.Commons.Settings;
using Xamarin.Essentials;
using Plugin.Clipboard;
using JalleVia.Models.Chats;
using JalleVia.ViewModels.Chats;
using System.Diagnostics;
using JalleVia.Models.Chats.Lichsu;
using ShareXayDung.Models;

namespace JalleVia.ViewModels.Dashboard.ChiDao
{
    class ChiDao_ListViewModel : ViewModelBase
    {
        ICommon _common;
        public ChiDao_ListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService)
        {
            this._common = common;
        }
        /// <summary>
        /// Shared between the first load and OnLoadMore; it is raised before each extra request and
        /// set back to 1 only by a search.
        /// </summary>
        private int PageIndex = 1;
        InfiniteScrollCollection<ThongKeChiDao_List> _danhsachChiDao;
        string type;
        string typeNew;
        long _phongBanID;
        bool _isModalCopy;
        string _textCopy;
        bool _isOption;
        public InfiniteScrollCollection<ThongKeChiDao_List> DanhSachChiDao
        {
            get => _danhsachChiDao;
            set => SetProperty(ref _danhsachChiDao, value);
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Initialize)
            {
                type = parameters["type"] as string;
                // Unboxing with (long) needs the parameter to be a boxed long; a boxed int or a
                // missing key throws here.
                _phongBanID = (long)parameters["phongBanID"];

                if (parameters.ContainsKey("typeApi"))
                {
                    // Any non-empty value switches InitData to the reminder endpoint; the value
                    // itself is not otherwise used.
                    typeNew = parameters["typeApi"].ToString();
                }
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand GoHomeCommand => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });
        /// <summary>
        /// Sends nhiemVuId converted to a string, because the detail page reads "ChiDaoID" with "as
        /// string" and would get null from a boxed number.
        /// </summary>
        public ICommand GoChiTiet
        {
            get => new Command<ThongKeChiDao_List>(async (item) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                NavigationParameters navigationParameters = new NavigationParameters();
                navigationParameters.Add("ChiDaoID", item.nhiemVuId.ToString());
                await NavigationService.NavigateToAsync<ChiDao_DetailViewModel>(navigationParameters);
                IsBusy = false;
            });
        }
        /// <summary>
        /// Same group lookup and chat navigation as on the detail page, but driven by the tapped
        /// row instead of a loaded record.
        /// </summary>
        public Command GoChat
        {
            get => new Command<ThongKeChiDao_List>(async (obj) =>
            {
                try
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    _common.ShowLoading("Đang vào nhóm...");
                    //Xử lý hội thoại vào phòng và tạo hội thoại công việc
                    long indexOfOther = obj.nhiemVuId;
                    resultDanhSachNhom ketqua;
                    ketqua = await App._connectAPI.CheckGroupCongViec(obj.trichYeu, "1", indexOfOther, App._appSetting.UserID, App._appSetting.DonViID);

                    if (ketqua != null)
                    {
                        NavigationParameters navigationParameters = new NavigationParameters();
                        LichSuModel objHT = new LichSuModel
                        {
                            groupCode = ketqua.groupCode,
                            groupId = ketqua.groupId,
                            FullName = App._common.GetNameGroupCongViec(ketqua.groupCode),
                            groupName = ketqua.groupName,
                            FlagIDGroup = indexOfOther
                        };
                        navigationParameters.Add("infoGroup", objHT);

                        _common.HideLoading();
                        await NavigationService.NavigateToAsync<ChatCongViecViewModel>(navigationParameters);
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
                    Debugger.Break();
                }
            });
        }
        public ICommand TapTinDinhKiem
        {
            get => new Command<AttachFile>((obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (obj != null)
                {
                    _common.OpenFileDocument(obj.tenTepTin, obj.url, "", "VB_CD");
                }
                IsBusy = false;
            });
        }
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
                _common.Toast("Đã sao chép", 3000);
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

                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("myUrl", TextCopy);
                    navigationParameters.Add("img", "0");
                    await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(navigationParameters);
                    IsModalCopy = false;
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Null until the first search; passed to ChiDaoList as is on every page request.
        /// </summary>
        string KeyWork { get; set; }

        /// <summary>
        /// Sets the term and resets paging to 1, then InitData replaces the whole collection rather
        /// than filtering the current one.
        /// </summary>
        public ICommand TimKiemCommand => new Command<string>((value) =>
        {
            KeyWork = value;
            PageIndex = 1;
            InitData();
        });

        /// <summary>
        /// async void, started both from navigation and from search, so two runs can overlap. The
        /// stale-response check below covers that case.
        /// </summary>
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                var username = "";
                string url = "/api/danhSachNhiemVuChiDaoTheoDonVi";

                // The reminder endpoint also needs the user name; the default endpoint gets an
                // empty string.
                if (!string.IsNullOrEmpty(typeNew))
                {
                    url = "/api/danhSachChiDaoNhacViec";
                    username = App._appSetting.UserName;
                }

                DanhSachChiDao = new InfiniteScrollCollection<ThongKeChiDao_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        PageIndex++;

                        var items = await App._connectAPI.ChiDaoList(PageIndex.ToString(), type, _phongBanID.ToString(), KeyWork, username, url);

                        IsPhanTrang = (items?.Count >= 10);
                        IsLoading = false;

                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // Keeps a reference to the collection built by this run. If a search replaced
                // DanhSachChiDao during the await, this older response is dropped instead of being
                // added to the new list.
                var _currentItems = DanhSachChiDao;
                List<ThongKeChiDao_List> data = await App._connectAPI.ChiDaoList(PageIndex.ToString(), type, _phongBanID.ToString(), KeyWork, username, url);
                if (_currentItems != DanhSachChiDao)
                    return;
                // A null response counts as no data: the loading ends and the no-result view shows.
                if (data != null)
                {
                    DanhSachChiDao.AddRange(data);
                }
                // The lifted comparisons give false on a null list, so null is treated like an
                // empty first page.
                IsPhanTrang = (data?.Count >= 10);
                IsHaveData = (data?.Count > 0);
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
    }
}
