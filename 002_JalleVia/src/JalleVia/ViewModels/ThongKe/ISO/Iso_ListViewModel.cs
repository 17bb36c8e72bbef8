/*
 * Shows a paged, searchable list of ISO records for one record type and one statistic kind, and
 * lets the user open a record's detail, join its chat group or copy a piece of text. OnNavigatedTo
 * stores the type and kind from the navigation parameters and calls InitData. InitData builds a
 * fresh InfiniteScrollCollection, fetches page 1 itself and leaves later pages to the collection's
 * OnLoadMore callback. IsPhanTrang links the two: each fetch turns it off when fewer than 10 items
 * come back, and OnCanLoadMore reads it to decide whether scrolling asks for more. A search runs
 * InitData again with the keyword, which replaces the collection and starts over at page 1.
 */
using Acr.UserDialogs;
using JalleVia.Commons;
using JalleVia.Commons.Constants;
using JalleVia.Commons.Settings;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.Services.Connect;
using JalleVia.Services.InfiniteScrolling;
using Microsoft.AppCenter.Crashes;
using Plugin.Clipboard;
using Plugin.FirebasePushNotification;
using Prism.Navigation;
using Syncfusion.Data.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace JalleVia.ViewModels.ThongKe.ISO
{
    class Iso_ListViewModel : ViewModelBase
    {
                
        /// <summary>
        /// Replaced as a whole on every InitData call, never cleared in place, so an older load can
        /// be told apart from the current one by reference.
        /// </summary>
        private InfiniteScrollCollection<DanhSachHoSoMotCua> _dsLoaiHsIso;

        public InfiniteScrollCollection<DanhSachHoSoMotCua> DsLoaiHsIso
        {
            get { return _dsLoaiHsIso; }
            set { SetProperty(ref _dsLoaiHsIso, value); }
        }

        #region Copytext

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

        /// <summary>
        /// Each read of these command properties builds a new Command. The copy flow is
        /// ClickOpenModalCopy to show the dialog with its text, then ClickCopyText or
        /// ClickCloseModalCopy to hide it.
        /// </summary>
        public Command ClickCopyText
        {
            get
            {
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
                    // Null or empty text opens nothing, so the dialog only shows when there is
                    // something to copy.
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
                    // Closing discards the text; only ClickOpenModalCopy sets it again.
                    TextCopy = "";
                    IsModalCopy = false;
                });
            }
        }
        #endregion

        #region Tìm kiếm
        public Command TimKiemCommand
        {
            get
            {
                // The keyword goes into InitData, whose load-more callback captures it. Every
                // later page of this search is therefore fetched with the same keyword until the
                // next search; a null or empty keyword is passed through unchanged.
                return new Command<string>((keysearch) =>
                {
                    try
                    {
                        InitData(keysearch);
                    }
                    catch (Exception)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }
        #endregion


        #region Navigation

        public Command GoChiTiet
        {
            get
            {
                return new Command<DanhSachHoSoMotCua>(async obj =>
                {
                    var param = new NavigationParameters();
                    param.Add("HoSoID", obj.HoSoMotCuaId);
                    await NavigationService.NavigateAsync(new Uri("/Iso_Detail", UriKind.Relative), param);
                });
            }
        }

        public Command GoChatCommand
        {
            get
            {
                return new Command<DanhSachHoSoMotCua>(async (obj) =>
                {
                    try
                    {
                        // IsBusy keeps a second tap from starting a second group lookup while the
                        // first is awaited; it is reset on the success path, the null-group path
                        // and in the catch.
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");
                        //check group here
                        var gr = await _connectAPI.CheckGroupCongViec(obj.nguoiNopView, "3", Convert.ToInt32(obj.HoSoMotCuaId), _appSetting.UserID, _appSetting.DonViID);
                        if (gr != null)
                        {
                            var param = new NavigationParameters();
                            LichSuModel itemht = new LichSuModel();
                            itemht.groupCode = gr.groupCode;
                            itemht.groupId = gr.groupId;
                            itemht.FullName = "Trao đổi ISO";
                            itemht.groupName = gr.groupName;
                            itemht.FlagIDGroup = Convert.ToInt32(obj.HoSoMotCuaId);
                            param.Add("infoGroup", itemht);
                            // Loading is hidden before the navigation is awaited, while IsBusy
                            // stays set until that navigation completes.
                            _common.HideLoading();
                            await NavigationService.NavigateAsync(new Uri("/ChatCongViec", UriKind.Relative), param);

                        }
                        else
                        {
                            // With no group returned, no chat page is opened; only the loading
                            // indicator is hidden.
                            _common.HideLoading();
                        }
                        IsBusy = false;
                        
                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                        Crashes.TrackError(ex);
                        System.Diagnostics.Debugger.Break();
                    }
                   
                });
            }
        }

        public Command GoBackRoot
        {
            get
            {
                return new Command(async () =>
                {
                    await NavigationService.GoBackToRootAsync();
                });
            }
        }
        #endregion

        private int _loaihs;
        private string _loaiTK;
        /// <summary>
        /// The shimmer starts on and stays on until the first InitData ends, whether it succeeds or
        /// fails.
        /// </summary>
        public Iso_ListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
            : base(navigationService, common, appSettings)
        {
            IsLoadShimmer = true;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                // Only a fresh navigation loads data, so coming back from the detail or chat page
                // keeps the current list.
                if (parameters.GetNavigationMode() == NavigationMode.New)
                {
                    // Without loaiHoSo the fields keep their previous values (0 and null on first
                    // use), and the list is still loaded with them.
                    if (parameters.ContainsKey("loaiHoSo"))
                    {
                        _loaihs = (int)parameters["loaiHoSo"];
                        _loaiTK = (string)parameters["loaiTK"];
                    }
                    InitData(null);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

        private async void InitData(string keysearch)
        {
            try
            {
                // Set true first so the empty state isn't shown while page 1 is in flight.
                IsHaveData = true;
                // A local counter captured by the closure below, so each search restarts at 1 and
                // an earlier search's pages never share it.
                int PageIndex = 1;
                DsLoaiHsIso = new InfiniteScrollCollection<DanhSachHoSoMotCua>
                {
                    OnLoadMore = async () =>
                   {
                       
                       IsLoading = true;
                      
                        // Increment before fetching: the first load-more asks for page 2, because
                        // page 1 is fetched below. A failed fetch puts it back, so the page is
                        // asked for again.
                        PageIndex++;

                       try
                       {
                       var items = await _connectAPI.DSHoSoIso_loaiTK(_loaihs.ToString(), _loaiTK, PageIndex.ToString(), keysearch);
                       if (items != null)
                       {
                           if (items?.DanhSachHoSoMotCua?.Count > 0)
                           {
                               foreach (var item in items?.DanhSachHoSoMotCua)
                               {
                                   item.nguoiNopView = !string.IsNullOrEmpty(item.DiaChi) ? "Ông/Bà " + item.TenNguoiGui + " tại " + item.DiaChi : "Ông/Bà " + item.TenNguoiGui;
                               }
                               // Ten items is the threshold: a full page keeps paging on and a
                               // short one ends it. For example, 10 items back keeps IsPhanTrang
                               // true, while 4 items turns it off.
                               IsPhanTrang = items.DanhSachHoSoMotCua.Count < 10 ? false : true;
                               IsLoading = false;
                               return items.DanhSachHoSoMotCua;
                           }
                       }
                       IsLoading = false;
                       IsPhanTrang = false;
                       // An empty page turns paging off and adds nothing.
                       return null;
                       }
                       catch (Exception)
                       {
                           PageIndex--;
                           IsLoading = false;
                           return null;
                       }
                   },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                    
                };
                // The collection is remembered before page 1 is awaited. If a search started in
                // the meantime has replaced DsLoaiHsIso, this older result is dropped instead of
                // being added to the newer list.
                var current = DsLoaiHsIso;
                var data = await _connectAPI.DSHoSoIso_loaiTK(_loaihs.ToString(), _loaiTK, PageIndex.ToString(), keysearch);
                if (!ReferenceEquals(current, DsLoaiHsIso))
                    return;
                if (data?.DanhSachHoSoMotCua != null)
                {
                    foreach (var item in data?.DanhSachHoSoMotCua)
                    {
                        item.nguoiNopView = !string.IsNullOrEmpty(item.DiaChi) ? "Ông/Bà " + item.TenNguoiGui + " tại "+ item.DiaChi : "Ông/Bà " + item.TenNguoiGui;

                        // Each date keeps only the text before its first space; a value without a
                        // space stays whole, and a null value throws into the catch.
                        item.NgayNhan = item.NgayNhan.Split(' ').FirstOrDefault();
                        item.NgayHenTra = item.NgayHenTra.Split(' ').FirstOrDefault();
                    }
                    DsLoaiHsIso.AddRange(data.DanhSachHoSoMotCua);
                }
                // At this point the collection holds only page 1, so this applies the same
                // ten-item rule as OnLoadMore. An empty page 1 also sets IsHaveData false.
                IsPhanTrang = DsLoaiHsIso.Count < 10 ? false : true;
                IsHaveData = DsLoaiHsIso.Count > 0 ? true : false;
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                // On failure the shimmer is hidden but IsHaveData stays true, so the empty state
                // is not shown.
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

    }
}
