/*
 * A view model that loads one item's details from _connectAPI.ChiTietTinNong, using the "PAID"
 * navigation parameter, and shortens ngayTiepNhan to its first space-separated part before showing
 * it. It also offers a copy-to-clipboard modal and a command that goes back to the root page,
 * guarded by IsBusy.
 */
using System;
using System.Linq;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using Plugin.Clipboard;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.TinNong
{
    public class ChiTietTinNongViewModel : ViewModelBase
    {
        ChiTietTinNongModel _chiTiet;
        public ChiTietTinNongModel ChiTiet
        {
            get { return _chiTiet; }
            set { SetProperty(ref _chiTiet, value); }
        }

        bool _isModalCopy;
        string _textCopy;

        public ChiTietTinNongViewModel(INavigationService navigationService,
            ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            IsLoadShimmer = true;
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // There is no navigation-mode check, so the details are fetched again on every
            // navigation to this page, including coming back to it.
            InitChiTiet(parameters["PAID"].ToString());

        }
        /// <summary>
        /// This is async void and is not awaited, and nothing here catches exceptions from the
        /// request.
        /// </summary>
        async void InitChiTiet(string id)
        {
            // IsHaveData is true only while the request is running and is set to false once it
            // returns, whatever the result.
            IsHaveData = true;
            var data = await _connectAPI.ChiTietTinNong(id);
            if (data != null)
            {
                // Keeps only the text before the first space. A value with no space is kept whole,
                // and null stays null.
                data.ngayTiepNhan = data.ngayTiepNhan?.Split(' ')?.FirstOrDefault();
                ChiTiet = data;
            }
            // A null response leaves ChiTiet unchanged and still stops the shimmer.
            IsHaveData = false;
            IsLoadShimmer = false;
        }

        public Command GoBackRoot
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await NavigationService.GoBackToRootAsync();
                    IsBusy = false;
                });
            }
        }

        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }
        public Command ClickCopyText
        {
            get
            {
                return new Command(() =>
                {
                    // The modal is closed before TextCopy is written to the clipboard and the
                    // toast is shown.
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 2000, 3);
                });
            }
        }
        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((str) =>
                {
                    // Null or empty strings are ignored, so the modal never opens with nothing to
                    // copy.
                    if (!string.IsNullOrEmpty(str))
                    {
                        TextCopy = str;
                        IsModalCopy = true;
                    }
                });
            }
        }
        public Command ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    TextCopy = "";
                    IsModalCopy = false;
                });
            }
        }
    }
}
