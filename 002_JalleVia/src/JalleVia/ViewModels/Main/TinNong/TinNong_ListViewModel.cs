/*
 * Loads a paged list of reports for the unit and type passed in by navigation, and shortens long
 * texts for display. It lets the user expand a text, open its details, enter its chat group, or
 * copy and forward a piece of text. OnNavigatedTo hands donViID and loaiXL to InitData. InitData
 * builds an InfiniteScrollCollection whose OnLoadMore fetches later pages through a shared page
 * counter, then fetches the first page itself. IsPhanTrang gates further loading. Both fetch paths
 * apply the same 120-character shortening, and ReadMoreText toggles between the short and full
 * text.
 */
using JalleVia.Commons.Settings;
using JalleVia.Commons;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Services.InfiniteScrolling;
using JalleVia.Models.Chats;
using System;
using System.Collections.Generic;
using System.Linq;
using JalleVia.Models.Main;
using Xamarin.Forms;
using Prism.Navigation;
using Microsoft.AppCenter.Crashes;

using Plugin.Clipboard;

namespace JalleVia.ViewModels.Main.TinNong
{
    public class TinNong_ListViewModel : ViewModelBase
    {
        #region Key search as you type
        private string _keySearch;
        #endregion

        #region Init
        public TinNong_ListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
            : base(navigationService, common, appSettings)
        {
            // The shimmer placeholder stays on until InitData finishes or fails.
            this.IsLoadShimmer = true;

        }
        #endregion

        #region Command
        public Command ReadMoreText
        {
            get
            {
                // The item is found by thongDiepPhanAnhId rather than by reference, and the loop
                // stops at the first match. A 200-character text toggles between its full 200
                // characters with "[thu gọn]" and its first 120 with "[xem thêm]". A text of 120
                // characters or fewer matches neither branch and never changes.
                return new Command<TinNongList>(RMT =>
                {
                    foreach (var item in TinNongList)
                    {
                        if (item.thongDiepPhanAnhId == RMT.thongDiepPhanAnhId)
                        {
                            if (item.IsShowButton == true)
                            {
                                item.IsShowButton = false;
                                item.noiDungRutGon = item.noiDungPhanAnh;
                                item.IsText = "  [thu gọn]";
                            }
                            else if(!string.IsNullOrEmpty(item.noiDungPhanAnh)&&item.noiDungPhanAnh.Length> 120)
                            {
                                item.IsShowButton = true;
                                item.noiDungRutGon = item.noiDungPhanAnh.Substring(0, 120);
                                item.IsText = "...  [xem thêm]";
                            }

                            break;
                        }
                    }
                });
            }
        }

        public Command ItemTappedCommand
        {
            get
            {
                return new Command<TinNongList>(async (TinNongList obj) =>
                {
                    var parameters = new NavigationParameters();
                    // The detail page receives only the id, under the key "PAID".
                    parameters.Add("PAID", obj.thongDiepPhanAnhId);
                    await NavigationService.NavigateAsync(new Uri("/ChiTietTinNong", UriKind.Relative), parameters);
                });
            }
        }

        

        public Command GoChatCommand
        {
            get
            {
                return new Command<TinNongList>(async (TinNongList obj) =>
               {
                   try
                   {
                       // The flag stays set across the awaited group check and navigation, so
                       // repeated taps cannot start a second request meanwhile.
                       if (IsBusy)
                           return;
                       IsBusy = true;
                       _common.ShowLoading("Đang vào nhóm...");

                       // noiDungRutGon is the text shown at that moment, either shortened or full.
                       // If the id cannot be converted to an int, the exception lands in the catch
                       // below.
                       resultDanhSachNhom objData = await _connectAPI.CheckGroupCongViec(obj.noiDungRutGon,"4",Convert.ToInt32(obj.thongDiepPhanAnhId), _appSetting.UserID, _appSetting.DonViID);
                       // A null result only hides the loading overlay and leaves the user on this
                       // page.
                       if (objData != null)
                       {
                           NavigationParameters nav = new NavigationParameters();
                            LichSuModel lichSu = new LichSuModel();
                            lichSu.groupCode = objData.groupCode;
                            lichSu.groupId = objData.groupId;
                            lichSu.FullName = "Trao đổi tin nóng";
                            lichSu.groupName = objData.groupName;
                            lichSu.FlagIDGroup = Convert.ToInt32(obj.thongDiepPhanAnhId);
                            nav.Add("infoGroup", lichSu);

                            // The overlay is hidden before navigation starts, so it is gone while
                            // the chat page opens.
                            _common.HideLoading();
                           
                            await NavigationService.NavigateAsync(new Uri("/ChatCongViec", UriKind.Relative), nav);

                            
                       }
                       else
                       {
                           _common.HideLoading();

                       }

                        // IsBusy is cleared only after navigation completes. The catch clears it
                        // as well, so the command stays usable after a failure.
                        IsBusy = false;

                    }
                   catch (Exception currentEx)
                   {
                       _common.HideLoading();
                       IsBusy = false;
                        // The error goes to App Center Crashes, and the command stays usable.
                        Crashes.TrackError(currentEx);
                        System.Diagnostics.Debugger.Break();
                   }
               });
            }
        }

        #region Sự kiện Back Root trang
        public Command GoBackRoot => new Command(async () =>
        {
            await NavigationService.GoBackToRootAsync();
        });
        #endregion

        #region Init Data

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only loaiXL is checked, but donViID is read as well, so both are expected to arrive
            // together.
            if (parameters.ContainsKey("loaiXL"))
            {
                string loaiXL = parameters["loaiXL"].ToString();
                string donViID = parameters["donViID"].ToString();
                // InitData is async void, so this method returns before any data has loaded.
                InitData(donViID, loaiXL);
            }
        }

        public string KeySearch
        {
            get
            {
                return _keySearch;
            }
            set
            {
                SetProperty(ref _keySearch, value);
            }
        }

        private InfiniteScrollCollection<TinNongList> tinNongList;
        public InfiniteScrollCollection<TinNongList> TinNongList
        {
            get { return tinNongList; }
            set
            {
                SetProperty(ref tinNongList, value);
            }
        }

        private bool _isLoadingmore;
        public bool IsLoadingmore
        {
            get
            {
                return _isLoadingmore;
            }
            set
            {
                SetProperty(ref _isLoadingmore, value);
            }
        }

        /// <summary>
        /// PageIndex is a local captured by OnLoadMore, so both fetch paths share one counter. The
        /// first fetch uses page 1 and leaves it at 2, and each later load uses the current value
        /// and then increments it, giving pages 2, 3 and so on.
        /// </summary>
        private async void InitData(string donViID, string loaiXL)
        {
            try
            {
                // IsHaveData is set true before loading so the empty-state view does not show
                // while the first page loads.
                IsHaveData = true;
                int PageIndex = 1;
                TinNongList = new InfiniteScrollCollection<TinNongList>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoadingmore = true;
                        var items = await _connectAPI.DanhSachTinNong(donViID,loaiXL,(PageIndex++).ToString());
                        if (items?.Count > 0)
                        {
                            foreach (var item in items)
                            {
                                // Only the text before the first space is kept.
                                item.ngayNhan = item.ngayNhan.Split(' ').FirstOrDefault();
                                // A 150-character text gets its first 120 characters plus "...
                                // [xem thêm]". An 80-character text is shown whole with no button.
                                if (!string.IsNullOrEmpty(item.noiDungPhanAnh) && item.noiDungPhanAnh.Length > 120)
                                {
                                    item.noiDungRutGon = item.noiDungPhanAnh.Substring(0, 120);
                                    item.IsShowButton = true;
                                    item.IsText = "...  [xem thêm]";
                                }
                                else
                                {
                                    item.noiDungRutGon = item.noiDungPhanAnh;
                                    item.IsShowButton = false;
                                }
                            }

                            // A page of fewer than 10 items counts as the last one. A page of
                            // exactly 10 keeps paging on, so the next call may come back empty and
                            // take the null path below.
                            IsPhanTrang = items?.Count < 10 ? false : true;

                            IsLoadingmore = false;

                            return items;
                        }

                        // A null or empty page switches paging off, and returning null adds
                        // nothing.
                        IsLoadingmore = false;
                        IsPhanTrang = false;
                        return null;
                    },
                    OnCanLoadMore = () =>
                    {
                        // This is the load-more condition given to the collection, so a false
                        // IsPhanTrang stops OnLoadMore from being used.
                        return IsPhanTrang;
                    }
                };
                // The first page is fetched here, outside OnLoadMore, after the collection exists.
                var result = await _connectAPI.DanhSachTinNong(donViID, loaiXL, (PageIndex++).ToString());

                if (result?.Count > 0)
                {
                    foreach (var item in result)
                    {
                        item.ngayNhan = item.ngayNhan.Split(' ').FirstOrDefault();
                        if (!string.IsNullOrEmpty(item.noiDungPhanAnh) && item.noiDungPhanAnh.Length > 120)
                        {
                            item.noiDungRutGon = item.noiDungPhanAnh.Substring(0, 120);
                            item.IsShowButton = true;
                            item.IsText = "...  [xem thêm]";
                        }
                        else
                        {
                            item.noiDungRutGon = item.noiDungPhanAnh;
                            item.IsShowButton = false;
                        }
                    }

                    TinNongList.AddRange(result);
                }

                // At this point the list holds only the first page. With 7 items, paging is off
                // and IsHaveData is true. With 0 items, both are false.
                IsPhanTrang = TinNongList.Count < 10 ? false : true;
                IsHaveData = TinNongList.Count > 0 ? true : false;
                IsLoadShimmer = false;
            }
            catch (Exception currentEx)
            {
                // On failure only the shimmer is cleared. IsHaveData stays true and the list keeps
                // whatever was already added.
                IsLoadShimmer = false;
                Crashes.TrackError(currentEx);
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion

        #region CHIA SẼ 
        /// <summary>
        /// The text is forwarded to the ChatSharedImage page under "myUrl", with "img" set to "0".
        /// The modal closes only after navigation returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get
            {
                return new Command(async () =>
                {
                    NavigationParameters param = new NavigationParameters();
                    param.Add("myUrl", TextCopy);
                    param.Add("img", "0");
                    await NavigationService.NavigateAsync(new Uri("ChatSharedImage", UriKind.Relative), param);
                    IsModalCopy = false;
                });

            }
        }

        /// <summary>
        /// The open, copy and close commands below use this flag and TextCopy the same way as in
        /// ChiTietHoSoViewModel.
        /// </summary>
        bool isModalCopy;
        public bool IsModalCopy
        {
            get => isModalCopy;
            set
            {
                SetProperty(ref isModalCopy, value);
            }
        }

        string textCopy;
        public string TextCopy
        {
            get => textCopy;
            set
            {
                SetProperty(ref textCopy, value);
            }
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
                    // Empty or null input leaves the modal closed.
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
                    // The stored text is cleared so that ClickChuyenTiep or ClickCopyText cannot
                    // later send the previous selection.
                    TextCopy = "";
                    IsModalCopy = false;
                });
            }
        }

        #endregion
    }

    #endregion
}
