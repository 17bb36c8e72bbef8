/*
 * Lists ISO dossier statistics for one unit, field, dossier type and status, with an optional date
 * range and a search key, and pages through them 10 at a time. OnNavigationAsync stores the
 * filters on the first navigation. InitData then builds a fresh InfiniteScrollCollection whose
 * OnLoadMore fetches the following pages, while it fetches the first page directly. A search
 * replaces the whole collection, and a reference check drops the result of a request that a newer
 * one has overtaken. Rows can open a detail page or a work chat group. A copy modal lets a text be
 * copied, shared or forwarded.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.HttpConnect;
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.ThongKeHSDaXuLy;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Dashboard.Iso;
using NugetNavigation;
using Plugin.Clipboard;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.TkeIso
{
    class ThongKeIso_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Keys for the optional date range. When a key is absent, the matching field stays null
        /// and is sent to the API as null.
        /// </summary>
        public const string tuNgayParam = "tuNgay";
        public const string denNgayParam = "denNgay";

        private string tuNgay;
        private string denNgay;

        ICommon _common;
        #region Danh Sach Thong Ke Iso
        private InfiniteScrollCollection<ThongKeIsoList> _danhsachIso;
        public InfiniteScrollCollection<ThongKeIsoList> DanhSachIso
        {
            get { return _danhsachIso; }
            set { SetProperty(ref _danhsachIso, value); }
        }
        #endregion
        /// <summary>
        /// Search text sent with every page request. It is empty until TimKiemCommand sets it.
        /// </summary>
        string keySearch = "";
        /// <summary>
        /// Number of the last page requested, starting at 1. InitData resets it to 1, and
        /// OnLoadMore increments it before each fetch.
        /// </summary>
        int PageIndex = 1;
        public IAppSettings _appSetting;
        public ThongKeIso_ListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSetting)
            : base(navigationService)
        {
            _common = common;
            _appSetting = appSetting;
        }
        string donViID;
        string cap;
        string linhVuc;
        string loaiHoSo;
        string loaiTK;
        /// <summary>
        /// The filters are read once, on the initial navigation. Every later request uses them
        /// unchanged, including searches and further pages.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Initial)
            {
                if (parameters.ContainsKey(tuNgayParam))
                {
                    tuNgay = parameters[tuNgayParam] as string;
                }

                if (parameters.ContainsKey(denNgayParam))
                {
                    denNgay = parameters[denNgayParam] as string;
                }

                // These keys are converted with ?.ToString(), so a null value gives a null filter.
                donViID = parameters["donViID"]?.ToString();
                cap = parameters["cap"]?.ToString();
                linhVuc = parameters["linhVuc"]?.ToString();
                loaiHoSo = parameters["loaiHoSo"]?.ToString();
                loaiTK = parameters["loaiTK"]?.ToString();
                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region CLick item
        public Command GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Opens the detail page for the tapped row, passing its hoSoMotCuaId under "IsoID".
        /// </summary>
        public Command GoChiTiet
        {
            get
            {
                return new Command<ThongKeIsoList>(async (item) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    var parameters = new NavigationParameters();
                    parameters.Add("IsoID", item.hoSoMotCuaId);
                    await NavigationService.NavigateToAsync<Iso_DetailViewModel>(parameters);
                    IsBusy = false;
                });
            }
        }
        #endregion
        #region Chat Ca nhan
        /// <summary>
        /// Finds or creates the work chat group for the tapped dossier and opens it. The group
        /// topic is built from the receipt number and the dossier type, so receipt 123 of type X
        /// gives "Hồ sơ: 123, về việc X". The loading overlay is hidden on every path: before
        /// navigating, when the server returns null, and on an exception.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command<ThongKeIsoList>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy)
                            return;

                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");
                        var ChuDeChatMasterCode = "Hồ sơ: " + obj.soBienNhan + ", về việc " + obj.tenLoaiHoSo;
                        var reqChat = await App._connectAPI.CheckGroupCongViec(ChuDeChatMasterCode, "3", obj.hoSoMotCuaId, _appSetting.UserID, _appSetting.DonViID);
                        if (reqChat != null)
                        {
                            var parameters = new NavigationParameters();
                            // The group info passed to the chat page carries the dossier id as
                            // FlagIDGroup and a display name built from the group code.
                            parameters.Add("infoGroup", new LichSuModel
                            {
                                groupCode = reqChat.groupCode,
                                groupId = reqChat.groupId,
                                FullName = App._common.GetNameGroupCongViec(reqChat.groupCode),
                                groupName = reqChat.groupName,
                                FlagIDGroup = obj.hoSoMotCuaId
                            });
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync<ChatCongViecViewModel>(parameters);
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
                    }
                });
            }
        }
        #endregion

        #region Seach
        /// <summary>
        /// Each invocation stores the key and starts a new load from page 1. If a result from an
        /// earlier load arrives later, InitData discards it.
        /// </summary>
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((value) =>
                {
                    keySearch = value;
                    InitData();
                });
            }
        }
        #endregion
        #region  Copy nội dung text chát trong nhóm
        /// <summary>
        /// IsModalCopy shows the copy modal, and TextCopy holds the text that the copy, share and
        /// forward commands act on.
        /// </summary>
        private bool _isModalCopy;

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
        /// The text is stored before the modal opens, so the three actions below see it.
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
        /// Closes the modal, puts TextCopy on the clipboard and shows a confirmation toast for 3000
        /// ms.
        /// </summary>
        public Command ClickCopyText
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                    //Copy Text
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 3000, 3, "", "");
                });
            }
        }

        /// <summary>
        /// Closes the modal first, then opens the platform share sheet with TextCopy.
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
        /// Sends TextCopy to the shared-chat page under "myUrl". The modal is closed only after the
        /// navigation call returns.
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
                        await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(navigationParams);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// Starts a fresh listing. The new collection is assigned to DanhSachIso at once and also
        /// kept in a local variable. After the first page returns, the two are compared. If another
        /// InitData has replaced the collection in the meantime, this result is dropped, so it is
        /// never added to the newer list.
        /// </summary>
        async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                PageIndex = 1;

                #region Chạy dữ liệu
                var danhSach = DanhSachIso = new InfiniteScrollCollection<ThongKeIsoList>
                {
                    OnLoadMore = async () =>
                       {
                           // PageIndex is advanced before the request, so the first load-more
                           // after the initial page asks for page 2.
                           IsLoading = true;
                           PageIndex = PageIndex + 1;
                           var itemDeem = await App._connectAPI.ThongKeIsotheocap_DanhSach(donViID, linhVuc, loaiHoSo, loaiTK, keySearch, PageIndex.ToString(), "10", cap, tuNgay, denNgay);

                           if (itemDeem != null)
                           {
                               // A full page of 10 means more may follow. For example, pages of
                               // 10, 10 and 4 items stop after the third page, because 4 is below
                               // 10 and sets IsPhanTrang to false, which OnCanLoadMore then
                               // returns.
                               IsPhanTrang = itemDeem?.Count >= 10 ? true : false;
                           }
                           else
                           {
                               IsPhanTrang = false;
                           }

                           IsLoading = false;
                           return itemDeem;
                       },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                #endregion

                #region Goi API
                var resultList = await App._connectAPI.ThongKeIsotheocap_DanhSach(donViID, linhVuc, loaiHoSo, loaiTK,keySearch, PageIndex.ToString(), "10", cap, tuNgay, denNgay);
                if (danhSach != DanhSachIso)
                    return;

                // A null or empty result adds nothing. IsHaveData then becomes false and the empty
                // state shows.
                if (resultList?.Count > 0)
                {
                    DanhSachIso.AddRange(resultList);
                }

                IsPhanTrang = resultList?.Count >= 10 ? true : false;
                IsHaveData = resultList?.Count > 0 ? true : false;
                IsLoadingInit = false;
                #endregion
            }
            catch (Exception ex)
            {
                // On any failure, paging stops and the page shows its empty state.
                IsPhanTrang = false;
                IsHaveData = false;
                IsLoadingInit = false;
            }
        }
    }
}
