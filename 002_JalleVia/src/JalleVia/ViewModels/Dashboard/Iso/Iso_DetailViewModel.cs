/*
 * Shows one detail record fetched by an IsoID taken from the navigation parameters, and lets the
 * view switch between detail sections through the LoaiChiTiet string. A copy modal works on one
 * shared string: ClickOpenModalCopy stores the text in TextCopy and opens the modal. The copy,
 * share and forward commands then act on TextCopy and close the modal. IsBusy keeps the navigation
 * commands and the section switch from starting while another command holds it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using NugetNavigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using JalleVia.Commons;
using JalleVia.Models.Main;

namespace JalleVia.ViewModels.Dashboard.Iso
{
    class Iso_DetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Common services are injected here and used only for the toast after copying.
        /// </summary>
        ICommon _common;
        public Iso_DetailViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            _common = common;
        }

        //======================================================================
        #region Property Binding
        DanhSachHoSo _chitiet_Iso;
        public DanhSachHoSo ChiTiet_Iso
        {
            get { return _chitiet_Iso; }
            set { SetProperty(ref _chitiet_Iso, value); }
        }

        /// <summary>
        /// Starts as "1" and takes whatever string ChonLoaiChiTiet receives, with no check against
        /// the sections the view knows.
        /// </summary>
        string _loaiChiTiet = "1";
        public string LoaiChiTiet
        {
            get { return _loaiChiTiet; }
            set { SetProperty(ref _loaiChiTiet, value); }
        }
        #endregion

        #region Command
        /// <summary>
        /// Expression-bodied, so each read builds a new Command; IsBusy rejects a second tap while
        /// the back navigation is awaited.
        /// </summary>
        public ICommand GoHomeCommand => new Command(async () =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });
        /// <summary>
        /// The assignment is synchronous, so the IsBusy guard only matters when another command
        /// already holds IsBusy, and the tap is then ignored.
        /// </summary>
        public ICommand ChonLoaiChiTiet => new Command<string>((string id) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            LoaiChiTiet = id;
            IsBusy = false;
        });

        private bool _isModalCopy = false;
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


        private bool _isOption = false;
        public bool IsOption
        {
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }

        public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
        });


        /// <summary>
        /// TextCopy must be stored before the modal opens, because the copy, share and forward
        /// commands all read it.
        /// </summary>
        public Command ClickOpenModalCopy => new Command<string>((item) =>
        {
            TextCopy = item;
            IsModalCopy = true;
        });

        /// <summary>
        /// The modal closes before the clipboard write, so it is gone even if the toast is delayed.
        /// </summary>
        public Command ClickCopyText => new Command(async () =>
        {
            IsModalCopy = false;
            Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
            _common.Toast("Đã sao chép", 3000, 3);
        });

        /// <summary>
        /// Xamarin.Essentials Share opens the system share sheet with TextCopy as the text.
        /// </summary>
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });

        /// <summary>
        /// Sends TextCopy as "myUrl" with "img" "0" to the chat share page; the modal is closed
        /// only after the navigation call returns.
        /// </summary>
        public Command ClickChuyenTiep => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                var _a = new NavigationParameters();
                _a.Add("myUrl", TextCopy);
                _a.Add("img", "0");
                await NavigationService.NavigateToAsync(typeof(Chats.ChatSharedImageViewModel), _a);
                IsModalCopy = false;
                IsBusy = false;
            }
        });

        #endregion

        #region Initial
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Loads only on forward navigation, so returning to this page keeps the record already
            // shown.
            if (navigationType == NavigationType.Forward)
            {
                var _tenDangNhap = parameters["IsoID"]?.ToString();
                // InItData is async void and not awaited, so base navigation goes on while the
                // request runs.
                InItData(_tenDangNhap);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private async void InItData(string IsoID)
        {
            try
            {
                // IsHaveData is set true up front so the empty view does not show during loading.
                // A null response switches to no-data but leaves any earlier ChiTiet_Iso in place.
                // An exception ends loading the same way.
                IsLoadingInit = true; IsHaveData = true;
                var result_dssearch = await App._connectAPI.ThongKeIsoChiTiet(IsoID);
                if (result_dssearch != null)
                {
                    ChiTiet_Iso = result_dssearch;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }

        }
        #endregion

    }
}
