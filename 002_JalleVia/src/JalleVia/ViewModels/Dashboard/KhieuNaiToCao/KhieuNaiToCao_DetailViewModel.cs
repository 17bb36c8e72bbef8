/*
 * Loads one complaint detail record from the API when the page is first navigated to, and offers
 * commands to go home, switch the visible detail section, open attachments, and copy, share or
 * forward a selected text through a small modal. OnNavigationAsync reads the "donThuId" parameter
 * into donthuID and starts InItData without awaiting it, so the page shows IsLoadingInit while the
 * request runs. The copy-modal commands share TextCopy. ClickOpenModalCopy must run first to set
 * it, and the copy, share and forward commands then read it and close the modal.
 */
using JalleVia.Commons;
using JalleVia.Models;
using JalleVia.Models.Chats;
using JalleVia.Models.Main;
using JalleVia.Services;
using JalleVia.ViewModels.Chats;
using Microsoft.AppCenter.Crashes;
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
    class KhieuNaiToCao_DetailViewModel : ViewModelBase
    {
        ICommon _common = null;

        /// <summary>
        /// Currently selected detail section. It starts at "1" and is replaced by whatever string
        /// the view passes to ChonLoaiChiTiet.
        /// </summary>
        string _loaiChiTiet = "1";

        ThongKeKNTC_Detail _chitiet_KNTC;
        public ThongKeKNTC_Detail ChiTiet_KNTC
        {
            get => _chitiet_KNTC;
            set => SetProperty(ref _chitiet_KNTC, value);
        }

        public string LoaiChiTiet
        {
            get => _loaiChiTiet;
            set => SetProperty(ref _loaiChiTiet, value);
        }

        /// <summary>
        /// Record id sent to the API. It keeps "0" when navigation supplies no "donThuId" key, and
        /// the request is still made with that value.
        /// </summary>
        string donthuID = "0";

        public KhieuNaiToCao_DetailViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            _common = common;
        }

        public ICommand GoHomeCommand
        {
            // Each get returns a new Command. IsBusy keeps a second tap from starting another
            // navigation while the first is awaited.
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                await NavigationService.NavigateBackToMainPageAsync();
                IsBusy = false;
            });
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

        public ICommand ChonLoaiChiTiet
        {
            get => new Command<string>((id) =>
            {
                if (IsBusy) return;
                IsBusy = true;

                LoaiChiTiet = id;

                IsBusy = false;
            });
        }

        public Command TapTinDinhKiem
        {
            get
            {
                // Opens an attachment through the app-wide common helper. An item with a null or
                // empty path is ignored, but IsBusy is still reset.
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
            // Closes the modal before writing TextCopy to the clipboard, then shows a toast with a
            // 3000 duration argument and a trailing argument of 3.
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
            // Forwards TextCopy to the shared-chat page as "myUrl" with "img" set to "0". The
            // modal is closed only after navigation returns.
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

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a New navigation loads data, so returning to this page keeps the existing
            // ChiTiet_KNTC.
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("donThuId"))
                {
                    var data = parameters["donThuId"];
                    donthuID = data.ToString();
                }
                InItData(donthuID);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Runs as async void, so its exceptions are caught here because no caller awaits it.
        /// IsHaveData is set true first so the empty-state view stays hidden during loading. It
        /// then reflects whether the API returned a non-null record.
        /// </summary>
        private async void InItData(string donThuId)
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                ChiTiet_KNTC = await App._connectAPI.ThongKeKhieuNaiToCao_ChiTiet(donThuId);
                IsHaveData = ChiTiet_KNTC == null ? false : true;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On failure only the loading flag is cleared, and ChiTiet_KNTC keeps whatever
                // value it held before.
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
    }
}
