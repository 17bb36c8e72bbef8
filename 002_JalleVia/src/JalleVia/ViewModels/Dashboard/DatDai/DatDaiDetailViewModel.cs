/*
 * Loads one record by id when the page is first opened and exposes it for binding. It also builds
 * a flattened path through the record's treeJobCycle tree and offers a copy, share and forward
 * modal for a chosen text. OnNavigationAsync reads "fileId" and starts InItData without awaiting
 * it, so IsLoadingInit and IsHaveData settle after the API call returns. InItData fills
 * ChiTiet_QuaTrinh through doSomething before it sets ChiTiet_DatDai. The modal commands share
 * TextCopy: ClickOpenModalCopy sets it, and the copy, share and forward commands read it and close
 * the modal.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Chats;
using JalleVia.Models.DatDai;
using JalleVia.ViewModels.Chats;
using NugetNavigation;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalleVia.ViewModels.Dashboard.DatDai
{
    class DatDaiDetailViewModel : ViewModelBase
    {
        private ICommon _common;
        public DatDaiDetailViewModel(
            INavigationService navigationService,
            ICommon common
            ) : base(navigationService)
        {
            _common = common;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("fileId"))
                {
                    // The value goes through ToString before Convert.ToInt64, so a boxed number
                    // and a numeric string both work: 42 or "42" gives 42. A non-numeric string
                    // throws FormatException here, before any loading starts.
                    long fieldId = Convert.ToInt64(parameters["fileId"].ToString());
                    // InItData is async void, so this returns at its first await and the base call
                    // runs while the fetch is still pending.
                    InItData(fieldId);
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Khởi tạo dữ liệu
        /// </summary>
        private async void InItData(long fieldId)
        {
            try
            {
                this.IsLoadingInit = true;
                // IsHaveData starts true and gets its real value only after the fetch. If the call
                // throws, the catch turns both flags off.
                this.IsHaveData = true;

                var _datadat = await App._connectAPI.ThongKeDatDaiDetail(fieldId);

                if (_datadat != null && _datadat.treeJobCycle != null)
                {
                    QuaTrinh _chitiet = new QuaTrinh();
                    _chitiet = _datadat.treeJobCycle;
                    this.ChiTiet_QuaTrinh.Add(_chitiet);
                    doSomething(_chitiet);
                }

                this.ChiTiet_DatDai = _datadat;

                // A null response makes IsHaveData false. A response without treeJobCycle still
                // counts as data but adds nothing to ChiTiet_QuaTrinh.
                this.IsHaveData = ChiTiet_DatDai != null;

                this.IsLoadingInit = false;
            }
            catch (Exception)
            {
                this.IsHaveData = false;
                this.IsLoadingInit = false;
            }

        }

        /// <summary>
        /// đệ qui lấy 1 dòng 
        /// </summary>
        /// <param name="de"></param>
        private void doSomething(QuaTrinh de)
        {
            // Only children[0] is followed at each level, so the result is one root-to-leaf line
            // rather than the whole tree. For root A with children [B, C], where B has children
            // [D], ChiTiet_QuaTrinh receives A, B and D, and C is never added. A null or empty
            // children list ends the recursion.
            if (de.children != null && de.children.Any())
            {
                this.ChiTiet_QuaTrinh.Add(de.children[0]);
                doSomething(de.children[0]);
            }
        }


        Chilrden_Detail _chitiet_DatDai;
        public Chilrden_Detail ChiTiet_DatDai
        {
            get { return _chitiet_DatDai; }
            set { SetProperty(ref _chitiet_DatDai, value); }
        }

        ObservableCollection<QuaTrinh> _chitiet_QuaTrinh = new ObservableCollection<QuaTrinh>();
        public ObservableCollection<QuaTrinh> ChiTiet_QuaTrinh
        {
            get { return _chitiet_QuaTrinh; }
            set { SetProperty(ref _chitiet_QuaTrinh, value); }
        }

        /// <summary>
        /// Starts as "1"; ChonLoaiChiTiet replaces it with its string command parameter.
        /// </summary>
        private string _loaiChiTiet = "1";
        public string LoaiChiTiet
        {
            get { return _loaiChiTiet; }
            set { SetProperty(ref _loaiChiTiet, value); }
        }

        #region Common


        /// <summary>
        /// Click để gọi qua trang chủ
        /// </summary>
        public Command GoHomeCommand
        {
            get
            {
                // Each read of this property builds a new Command. IsBusy blocks repeat taps until
                // navigation back to the main page completes.
                return new Command(async () =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    this.IsBusy = false;
                });
            }
        }

        public Command ChonLoaiChiTiet
        {
            get
            {
                return new Command<string>((id) =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    this.LoaiChiTiet = id;
                    this.IsBusy = false;
                });
            }
        }

        #region Copy text

        bool _isModalCopy;
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }

        string _textCopy;
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }

        bool _isOption;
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
                    this.IsModalCopy = false;
                });
            }
        }

        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((item) =>
                {
                    // ClickCopyText, ShareApp and ClickChuyenTiep all act on whatever text this
                    // last stored.
                    this.TextCopy = item;
                    this.IsModalCopy = true;
                });
            }
        }

        public Command ClickCopyText
        {
            get
            {
                return new Command(async () =>
                {
                    this.IsModalCopy = false;
                    Plugin.Clipboard.CrossClipboard.Current.SetText(this.TextCopy);
                    _common.Toast("Đã sao chép", 3000, 3);
                });
            }
        }
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    this.IsModalCopy = false;
                    // Hands TextCopy to the platform share sheet through Xamarin.Essentials; the
                    // modal is closed before the sheet opens.
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Text = this.TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                });
            }
        }

        public Command ClickChuyenTiep
        {
            get
            {
                return new Command(async () =>
                {
                    if (!this.IsBusy)
                    {
                        this.IsBusy = true;
                        INavigationParameters pram = new NavigationParameters();
                        // TextCopy is sent under "myUrl" together with "img" set to "0". The modal
                        // closes and IsBusy clears only after NavigateToAsync returns.
                        pram.Add("myUrl", this.TextCopy);
                        pram.Add("img", "0");


                        await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), pram);
                        this.IsModalCopy = false;
                        this.IsBusy = false;
                    }
                });
            }
        }


        #endregion


        #endregion
    }
}
