/*
 * Loads and shows one task record, and lets the user act on its text, its attachments and its work
 * chat. On the first navigation the record ID string in "ChiDaoID" is fetched into ChiTiet_ChiDao.
 * Separately, ClickOpenModalCopy stores a text in TextCopy and opens a modal, and the copy, share
 * and forward commands all act on that stored text. IsBusy is shared by the navigation, attachment
 * and chat commands, so a second tap is ignored while one of them runs.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using JalleVia.Commons;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.ViewModels.Chats;
using NugetNavigation;
using Plugin.Clipboard;
using ShareXayDung.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.ChiDao
{
    class ChiDao_DetailViewModel : ViewModelBase
    {
        ICommon _common;
        /// <summary>
        /// Stays null until InItData receives a non-null response; GoChat reads nhiemVuId and
        /// trichYeu from it.
        /// </summary>
        ThongKeChiDao_List _chitiet_ChiDao;
        bool _isModalCopy;
        string _textCopy;
        bool _isOption;
        public ChiDao_DetailViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            this._common = common;
        }
        public ThongKeChiDao_List ChiTiet_ChiDao
        {
            get => _chitiet_ChiDao;
            set => SetProperty(ref _chitiet_ChiDao, value);
        }

        /// <summary>
        /// Each read of the property builds a new Command, so the IsBusy check is the only thing
        /// that stops repeated taps from stacking back-navigations.
        /// </summary>
        public ICommand GoHomeCommand => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });
        /// <summary>
        /// Runs synchronously, so IsBusy is cleared as soon as OpenFileDocument returns; a null
        /// attachment only toggles the flag.
        /// </summary>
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
        /// <summary>
        /// Must run before ClickCopyText, ShareApp or ClickChuyenTiep, because those read TextCopy
        /// rather than taking a parameter.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get => new Command<string>((item) =>
            {
                TextCopy = item;
                IsModalCopy = true;
            });
        }
        /// <summary>
        /// The lambda is marked async but awaits nothing, so the modal closes, the clipboard is set
        /// and the toast shows in one synchronous pass.
        /// </summary>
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
        /// <summary>
        /// Forwards TextCopy as "myUrl", with "img" set to "0". The modal closes only after the
        /// navigation call completes.
        /// </summary>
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
        /// The record is loaded only on Initialize, so returning to this page later does not fetch
        /// it again.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Initialize)
            {
                InItData(parameters["ChiDaoID"] as string);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// async void, so OnNavigationAsync does not wait for the fetch. IsHaveData is set to true
        /// first so the empty view is not shown while loading. Afterwards it reflects whether
        /// ChiTiet_ChiDao holds any record, so a null response keeps an earlier one.
        /// </summary>
        private async void InItData(string ChiDaoID)
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                ThongKeChiDao_List data = await App._connectAPI.ChiDao_Detail(ChiDaoID);
                if (data != null)
                    ChiTiet_ChiDao = data;
                IsHaveData = !(ChiTiet_ChiDao == null);
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
        /// <summary>
        /// Asks CheckGroupCongViec for the work group tied to this record, passing the summary,
        /// "1", the task ID and the current user and unit IDs. On a result it builds a LichSuModel
        /// whose FlagIDGroup is the task ID and opens the work chat. On a null result it only hides
        /// the loading overlay.
        /// </summary>
        public Command GoChat
        {
            get => new Command(async () =>
            {
                try
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    _common.ShowLoading("Đang vào nhóm...");
                    //Xử lý hội thoại vào phòng và tạo hội thoại công việc
                    long indexOfOther = ChiTiet_ChiDao.nhiemVuId;
                    resultDanhSachNhom ketqua;
                    ketqua = await App._connectAPI.CheckGroupCongViec(ChiTiet_ChiDao.trichYeu, "1", indexOfOther, App._appSetting.UserID, App._appSetting.DonViID);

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

                        // The overlay is hidden before navigating, so it does not stay over the
                        // chat page.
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
                    System.Diagnostics.Debugger.Break();
                }
            });
        }
    }
}
