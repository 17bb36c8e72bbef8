/*
 * Shows a paged list of DatDai files for one fieldCode and staticCode, with actions for each item.
 * An item can open its details or its work-chat group, and a copy modal can copy, share or forward
 * a chosen text. OnNavigationAsync stores the two codes sent by DatDaiMainViewModel and starts
 * InitData. InitData builds an InfiniteScrollCollection whose OnLoadMore fetches later pages, then
 * loads page 1 itself. The first load and every later fetch share pageIndex, and IsPhanTrang, set
 * after each fetch, decides whether the collection asks for more.
 */
using JalleVia.Commons;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Chats;
using JalleVia.Models.DatDai;
using JalleVia.ViewModels.Chats;
using NugetNavigation;
using Plugin.Clipboard;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace JalleVia.ViewModels.Dashboard.DatDai
{
    class DatDaiListViewModel : ViewModelBase
    {
        private readonly ICommon _common;
        public DatDaiListViewModel(INavigationService navigationService, ICommon common) : base(navigationService) {
            _common = common;
        }

        #region Khai báo biến
        string fieldCode;
        string staticCode;
        /// <summary>
        /// Number of the last page requested. It is 1 for the first load and is raised by one
        /// before each further fetch.
        /// </summary>
        private int pageIndex = 1;
        
        #endregion

        #region Khai báo hiển thị
        public bool IsModalCopy { get => _isModalCopy; set => SetProperty(ref _isModalCopy, value); }
        public string TextCopy { get => _textCopy; set => SetProperty(ref _textCopy, value); }
        public bool IsOption { get => _isOption; set => SetProperty(ref _isOption, value); }
        private bool _isModalCopy; private string _textCopy; private bool _isOption;
        #endregion
        public InfiniteScrollCollection<Chilrden_List> DanhSachDatDai { get => _danhsachDatDai; set => SetProperty(ref _danhsachDatDai, value); }
        private InfiniteScrollCollection<Chilrden_List> _danhsachDatDai;
        public Command ClickCloseModalCopy { get => new Command(() => { IsModalCopy = false; }); } 
        /// <summary>
        /// Copy modal flow: ClickOpenModalCopy stores the text and shows the modal. ClickCopyText,
        /// ShareApp or ClickChuyenTiep then act on TextCopy and close the modal.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get => new Command<string>(item =>
            {
                TextCopy = item;
                IsModalCopy = true;
            });
        }
        public Command ClickCopyText { get => new Command(async () => {
            IsModalCopy = false;
            // Copies TextCopy to the clipboard, then shows a three-second confirmation toast.
            CrossClipboard.Current.SetText(TextCopy);
            _common.Toast("Đã sao chép", 3000, 3);
        }); }
        public Command ShareApp
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;
                // Opens the platform share sheet with the stored text. The modal is closed before
                // the sheet appears.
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
                    // The stored text is forwarded as myUrl with img "0". The modal closes only
                    // after that navigation returns.
                    var _param = new NavigationParameters();
                    _param.Add("myUrl", TextCopy);
                    _param.Add("img", "0");
                    await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(_param);
                    IsModalCopy = false;
                    IsBusy = false;
                }
            });
        }
        public Command GoHomeCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });
        public Command GoChiTiet => new Command<Chilrden_List>(async (item) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            var _navigationParams = new NavigationParameters();
            _navigationParams.Add("fileId", item.fileId);
            await NavigationService.NavigateToAsync<DatDaiDetailViewModel>(_navigationParams);
            IsBusy = false;
        });
        public Command GoChat => new Command<Chilrden_List>(async (obj) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                _common.ShowLoading("Đang vào nhóm...");
                // The chat group is looked up with type "14", the fileId and a name built from the
                // receipt number. The chat's group name comes back from the API, and no unit id is
                // passed on.
                var FileID = obj.fileId;
                var name = "Hồ sơ đất đai - SBN: " + obj.receiptNumber;
                var result = await App._connectAPI.CheckGroupCongViec(name, "14", FileID, App._appSetting.UserID, App._appSetting.DonViID);
                if (result != null)
                {
                    var _navigationParams = new NavigationParameters();
                    var infoGroup = new JalleVia.Models.Chats.Lichsu.LichSuModel()
                    {
                        groupCode = result.groupCode,
                        groupId = result.groupId,
                        FullName = App._common.GetNameGroupCongViec(result.groupCode),
                        groupName = result.groupName,
                        FlagIDGroup = FileID
                    };

                    _navigationParams.Add("infoGroup", infoGroup);
                    _common.HideLoading();
                    await NavigationService.NavigateToAsync<ChatCongViecViewModel>(_navigationParams);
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


        #region InitData
        /// <summary>
        /// Both codes are cast straight to string, so the caller must store string values under
        /// fieldCode and staticCode. Back navigation does not reload.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType = NavigationType.Forward)
        {
            if (navigationType == NavigationType.Forward)
            {
                fieldCode = (string)parameters["fieldCode"];
                staticCode = (string)parameters["staticCode"];
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                // IsHaveData starts true so the list area shows while the first page loads. It is
                // corrected after the fetch.
                IsHaveData = true;

                DanhSachDatDai = new InfiniteScrollCollection<Chilrden_List>()
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // load the next page

                        pageIndex++;
                        // Each fetch asks for 20 items, and a page with 10 or more keeps
                        // IsPhanTrang true. For example, pages of 20 and then 15 both allow
                        // another fetch, while an empty or null page stops it.
                        var listReceived = await App._connectAPI.ThongKeDatDaiDS(fieldCode, "", staticCode, pageIndex, 20);
                        IsPhanTrang = listReceived?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return listReceived;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                // The first page is fetched directly with pageIndex 1. A null result adds nothing,
                // and the null-propagating checks then set both IsPhanTrang and IsHaveData to
                // false.
                var danhsachCV = await App._connectAPI.ThongKeDatDaiDS(fieldCode, "", staticCode, pageIndex, 20);
                if (danhsachCV != null)
                {
                    DanhSachDatDai.AddRange(danhsachCV);
                }
                IsPhanTrang = danhsachCV?.Count >= 10 ? true : false;
                IsHaveData = danhsachCV?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        #endregion
    }
}
