/*
 * A view model for a paged list of Chilrden_List items, fetched from _connectAPI.ThongKeDatDaiDS
 * using the fieldCode and staticCode received on first navigation. InitData loads page 1 and
 * builds an InfiniteScrollCollection. Its OnLoadMore fetches each following page of 20, and its
 * OnCanLoadMore reads IsPhanTrang, which every fetch sets from the size of the page it got back.
 * Commands let the user copy a string through a modal, open an item's detail page, go home, or
 * open or create a chat group for an item. IsBusy keeps the navigation commands from running twice
 * at once.
 */
using System;
using System.Collections.Generic;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.DatDai;
using JalleVia.Models.SQLite.DatDai;
using JalleVia.Services.InfiniteScrolling;
using Microsoft.AppCenter.Crashes;
using Plugin.Clipboard;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.DatDai
{
    class DatDaiListViewModel: ViewModelBase
    {
        /// <summary>
        /// Set once in OnNavigatedTo and passed unchanged to every page request, together with an
        /// empty string as the second argument.
        /// </summary>
        string fieldCode;
        string staticCode;

        InfiniteScrollCollection<Chilrden_List> _danhsachDatDai;
        public InfiniteScrollCollection<Chilrden_List> DanhSachDatDai
        {
            get { return _danhsachDatDai; }
            set { SetProperty(ref _danhsachDatDai, value); }
        }

        /// <summary>
        /// Starts at 1 for the initial request, and OnLoadMore increments it before fetching, so
        /// the first load-more asks for page 2. It is never reset, because InitData runs only once
        /// per page instance.
        /// </summary>
        int pageIndex = 1;

        bool _isModalCopy;
        string _textCopy;

        public DatDaiListViewModel(INavigationService navigationService,
            ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            // The shimmer stays on until InitData either finishes or fails.
            IsLoadShimmer = true;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only New navigation loads data, so going back to this page keeps the loaded list and
            // the current page index.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                fieldCode = (string)parameters["fieldCode"];
                staticCode = (string)parameters["staticCode"];

                InitData();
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
                // The getter builds a new Command on every read. The modal is closed before
                // TextCopy is written to the clipboard and the toast is shown.
                return new Command(() =>
                {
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
        public Command GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Ignores taps while a navigation started by this view model is still running.
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await NavigationService.GoBackToRootAsync();
                    IsBusy = false;
                });
            }
        }
        public Command GoChiTiet
        {
            get
            {
                return new Command<Chilrden_List>(async (item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Only the item's fileId is handed to the detail page.
                    NavigationParameters param = new NavigationParameters
                    {
                        { "fileId", item.fileId}
                    };
                    await NavigationService.NavigateAsync("/DatDaiDetail", param);
                    IsBusy = false;
                });
            }
        }

        public Command GoChat
        {
            get
            {
                return new Command<Chilrden_List>(async (obj) =>
                {
                    try
                    {
                        // This early return happens inside the try block, so neither the loading
                        // overlay nor IsBusy is touched.
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");

                        long FileID = obj.fileId;
                        // The group name is a fixed prefix followed by the item's receiptNumber.
                        // For example, receipt 123 gives the prefix plus "123".
                        string groupName = "Hồ sơ đất đai - SBN: " + obj.receiptNumber;

                        var checkResult = await _connectAPI.CheckGroupCongViec(groupName, "14", FileID, _appSetting.UserID, _appSetting.DonViID);
                        // A null result means no group came back: the overlay is hidden and the
                        // user stays on this page.
                        if (checkResult != null)
                        {
                            NavigationParameters param = new NavigationParameters();
                            var itemDSNhom = new Models.Chats.Lichsu.LichSuModel();

                            itemDSNhom.groupCode = checkResult.groupCode;
                            itemDSNhom.groupId = checkResult.groupId;

                            itemDSNhom.FullName = "Trao đổi hồ sơ đất đai";

                            itemDSNhom.groupName = checkResult.groupName;
                            itemDSNhom.FlagIDGroup = FileID;

                            param.Add("infoGroup", itemDSNhom);

                            // The overlay is hidden before navigating, so it does not stay over
                            // the chat page.
                            _common.HideLoading();
                            await NavigationService.NavigateAsync("/ChatCongViec", param);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        // On any failure, the overlay is hidden and IsBusy is cleared so the
                        // command can run again, and the error is reported to App Center Crashes.
                        _common.HideLoading();
                        IsBusy = false;
                        Crashes.TrackError(ex);
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }

        /// <summary>
        /// This is async void and is not awaited by OnNavigatedTo, so every exception must be
        /// caught here.
        /// </summary>
        private async void InitData()
        {
            try
            {
                // Set to true before the request so the empty state is not shown while the first
                // page loads.
                IsHaveData = true;
                DanhSachDatDai = new InfiniteScrollCollection<Chilrden_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        pageIndex++;
                        var result = await _connectAPI.ThongKeDatDaiDS(fieldCode, "", staticCode, pageIndex, 20);

                        // Another page is allowed only when this one returned at least 10 items.
                        // For example, 15 keeps paging and 9 stops it. A null result compares as
                        // false.
                        IsPhanTrang = result?.Count >= 10 ? true : false;
                        IsLoading = false;

                        return result;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                // The collection is assigned before the first fetch, so the bound list already has
                // an instance when page 1 arrives.
                var result_init = await _connectAPI.ThongKeDatDaiDS(fieldCode, "", staticCode, pageIndex, 20);

                if (result_init != null)
                {
                    DanhSachDatDai.AddRange(result_init);
                }

                // For example, 20 items give IsPhanTrang and IsHaveData both true, and 0 items
                // give both false. A null result also gives false for both, because a lifted
                // comparison with null is false.
                IsPhanTrang = result_init?.Count >= 10 ? true : false;
                IsHaveData = result_init?.Count > 0 ? true : false;
                IsLoadShimmer = false;
            }
            catch (Exception e)
            {
                // A failure shows the empty state and stops the shimmer.
                IsHaveData = false;
                IsLoadShimmer = false;
                Crashes.TrackError(e);
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
