/*
 * Shows one record that arrives through the "objHoSo" navigation parameter, tracks which detail
 * section is selected, and offers a small modal for copying text to the clipboard. OnNavigatedTo
 * stores the record and sets IsHaveData from whether its DanhSachQuaTrinh list exists.
 * ChonLoaiChiTiet switches the section held in LoaiChiTiet. The copy commands share TextCopy and
 * IsModalCopy: ClickOpenModalCopy fills them, and ClickCopyText or ClickCloseModalCopy empties or
 * closes them.
 */
using JalleVia.Commons.Settings;
using JalleVia.Commons;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Services.InfiniteScrolling;
using JalleVia.Models.Chats;
using System;
using JalleVia.Models.Main;
using Xamarin.Forms;
using Prism.Navigation;
using Microsoft.AppCenter.Crashes;
using Plugin.Clipboard;

namespace JalleVia.ViewModels.Main.TimKiem
{
    class ChiTietHoSoViewModel : ViewModelBase
    {
        public ChiTietHoSoViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
            : base(navigationService, common, appSettings)
        {
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Without this key nothing is assigned, so ChiTiet_TraCuuHoSo stays null and
            // IsHaveData keeps its earlier value.
            if (parameters.ContainsKey("objHoSo"))
            {
                // The cast needs the parameter to hold a DanhSachHoSoMotCua. Any other type throws
                // InvalidCastException here.
                DanhSachHoSoMotCua _objHoSo = (DanhSachHoSoMotCua)parameters["objHoSo"];

                ChiTiet_TraCuuHoSo = _objHoSo;
                // This checks only that the list exists, not that it has entries, so an empty
                // DanhSachQuaTrinh still gives true.
                IsHaveData = _objHoSo.DanhSachQuaTrinh != null ? true : false;
            }

        }

        /// <summary>
        /// "1" selects the first detail section until ChonLoaiChiTiet passes another id from the
        /// view.
        /// </summary>
        string _loaiChiTiet = "1";
        public string LoaiChiTiet
        {
            get { return _loaiChiTiet; }
            set
            {
                SetProperty(ref _loaiChiTiet, value);
            }
        }

        public Command ChonLoaiChiTiet
        {
            get
            {
                // Each read of the property builds a new Command. The IsBusy check drops a tap
                // while other work holds the flag. The switch itself runs synchronously and clears
                // the flag at once.
                return new Command<string>((id) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    LoaiChiTiet = id;
                    IsBusy = false;
                });
            }
        }

        DanhSachHoSoMotCua _ChiTiet_TraCuuHoSo;
        public DanhSachHoSoMotCua ChiTiet_TraCuuHoSo
        {
            get => _ChiTiet_TraCuuHoSo;
            set
            {
                SetProperty(ref _ChiTiet_TraCuuHoSo, value);
            }
        }

        public Command GoDB
        {
            get
            {
                return new Command(async () =>
                {
                    // The absolute URI rebuilds the navigation stack from the root, so the user
                    // cannot go back to this page.
                    await NavigationService.NavigateAsync(new Uri("/MasterDetailPage_Main/NavigationPage/MainTabbedPage", UriKind.Absolute));
                });
            }
        }
        #region CHIA SẼ 
        bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set
            {
                SetProperty(ref _isModalCopy, value);
            }
        }

        string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set
            {
                SetProperty(ref _textCopy, value);
            }
        }

        public Command ClickCopyText
        {
            get
            {
                return new Command(() =>
                {
                    // The modal closes first, then the text that ClickOpenModalCopy stored in
                    // TextCopy is copied and a toast confirms it.
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép");
                });

            }
        }
        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((str) =>
                {
                    // Null or empty strings are ignored and the modal stays closed, so this path
                    // never opens it with nothing to copy.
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
                    // TextCopy is cleared so that a later copy or forward does not reuse stale
                    // text.
                    TextCopy = "";
                    IsModalCopy = false;
                });
            }
        }

        #endregion
    }
}
