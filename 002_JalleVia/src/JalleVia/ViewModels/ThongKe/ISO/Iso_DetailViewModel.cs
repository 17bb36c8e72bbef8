/*
 * Shows the detail of one ISO record, fetched from the server by the HoSoID passed on first
 * navigation, and offers a copy dialog for its text fields. GetChiTietHoSo formats the sender line
 * and trims the two date strings before it publishes the record in ChiTiet_Iso. Copying takes two
 * steps: ClickOpenModalCopy stores the text and shows the dialog, then ClickCopyText puts TextCopy
 * on the clipboard. ClickCloseModalCopy clears the text instead.
 */
using System;
using System.Linq;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using Microsoft.AppCenter.Crashes;
using Plugin.Clipboard;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.ThongKe.ISO
{
    internal class Iso_DetailViewModel : ViewModelBase
    {
        #region -- Public properties --
        ChiTietIso _chiTiet_Iso;
        public ChiTietIso ChiTiet_Iso
        {
            get => _chiTiet_Iso;
            set => SetProperty(ref _chiTiet_Iso, value);
        }

        /// <summary>
        /// Selected detail section; it starts at "1" and is replaced by the string parameter of
        /// ChonLoaiChiTiet.
        /// </summary>
        string _loaiChiTiet = "1";

        public string LoaiChiTiet
        {
            get => _loaiChiTiet;
            set => SetProperty(ref _loaiChiTiet, value);
        }
        #endregion
        #region --Command--
        public Command GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await NavigationService.GoBackToRootAsync();
                });
            }
        }


        public Command ChonLoaiChiTiet
        {
            get
            {
                return new Command<string>((id) =>
                {
                    if(IsBusy)
                        return;
                    IsBusy = true;
                    LoaiChiTiet = id;
                    IsBusy = false;
                });
            }
        }

        public Command GoBackRoot
        {
            get
            {
                return new Command(async () =>
                {
                    if(IsBusy)
                        return;
                    IsBusy = true;
                    await NavigationService.GoBackToRootAsync();
                    IsBusy = false;
                });
            }
        }
        #endregion

        #region --Override---
        public Iso_DetailViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
            : base(navigationService, common, appSettings)
        {
            IsLoadShimmer = true;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only a fresh navigation loads the record, so returning from a later page keeps what
            // is shown; HoSoID must hold an int for the cast.
            if (parameters.GetNavigationMode() == NavigationMode.New
                && parameters.ContainsKey("HoSoID"))
            {
                GetChiTietHoSo((int)parameters["HoSoID"]);
            }
        }
        #endregion
        #region page properties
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

        public Command ClickCopyText
        {
            get
            {
                return new Command(() =>
                {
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
                    // Null or empty text opens no dialog and keeps the previous TextCopy.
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
        #endregion
        #region --functions---

        private async void GetChiTietHoSo(int hsid)
        {
            try
            {
                // Set before the request so the empty-state view does not show while loading.
                IsHaveData = true;
                var result = await _connectAPI.ChiTietHSIso(hsid.ToString());
                if (result != null)
                {
                    // The address part is added only when DiaChi has text: "Ông/Bà " plus
                    // TenNguoiGui, then " tại " plus DiaChi.
                    result.nguoiNopView = !string.IsNullOrEmpty(result.DiaChi)
                        ? "Ông/Bà " + result.TenNguoiGui + " tại " + result.DiaChi
                        : "Ông/Bà " + result.TenNguoiGui;
                    // Keeps the text before the first space, so a value like "A B" becomes "A"; a
                    // null date throws here and ends in the catch.
                    result.NgayNhan = result.NgayNhan.Split(' ').FirstOrDefault();
                    result.NgayHenTra = result.NgayHenTra.Split(' ').FirstOrDefault();
                    ChiTiet_Iso = result;
                }

                // When the server returns null, ChiTiet_Iso keeps any record from an earlier call,
                // and IsHaveData reflects that record.
                IsHaveData = ChiTiet_Iso != null;
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                // On failure IsHaveData stays true from the start of the method. The error is
                // reported through App Center Crashes, and execution stops in an attached
                // debugger.
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion
    }
}
