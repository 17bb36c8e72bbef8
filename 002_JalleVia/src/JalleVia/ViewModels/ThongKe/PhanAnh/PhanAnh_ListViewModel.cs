/*
 * Lists violation reports for the filters passed on first navigation and loads them page by page
 * from the server into an infinite-scroll collection. OnNavigatedTo stores the filters and calls
 * InitData, and TimKiemCommand also calls it with new search text. Each call starts again at page
 * 1 with a fresh collection whose OnLoadMore fetches the following pages. Every fetched item has
 * URL1 to URL3 made absolute by prefixing Url_Web. Row commands open the detail page, open the
 * chat group for a report, or show its attached files, and the copy commands work through
 * IsModalCopy and TextCopy.
 */
using System;
using System.Collections.Generic;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.VPTT;
using JalleVia.Services.InfiniteScrolling;
using Microsoft.AppCenter.Crashes;
using Plugin.Clipboard;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.ThongKe.PhanAnh
{
    public class PhanAnh_ListViewModel : ViewModelBase
    {
        #region --Khởi tạo--
        /// <summary>
        /// Filter values sent unchanged with every page request; they are filled from navigation
        /// parameters and stay empty until then.
        /// </summary>
        private string _donViID = "";
        private string _userName = "";
        private string _trangThai = "";
        private string _tinhTrang = "";
        private string _loaiViPhamID = "";
        /// <summary>
        /// Page number of the last requested page; InitData resets it to 1 and OnLoadMore advances
        /// it.
        /// </summary>
        private int PageIndex = 1;
        public PhanAnh_ListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
            : base(navigationService, common, appSettings)
        {
            IsLoadShimmer = true;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                // Only a fresh navigation reloads, so coming back from detail or chat keeps the
                // loaded pages. Each value must match its cast type, otherwise the catch is
                // reached and InitData is not called.
                if (parameters.GetNavigationMode() == NavigationMode.New)
                {
                    _userName = (string) parameters["userName"];
                    _trangThai = (string) parameters["trangThai"];
                    _tinhTrang = (string) parameters["tinhTrang"];
                    _loaiViPhamID = (string) parameters["loaiViPhamID"];
                    _donViID = (string) parameters["donViID"];
                    _isPhanAnh = (bool) parameters["isPhanAnh"];
                    InitData();
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }


        #endregion
        #region -- Public properties --


        private InfiniteScrollCollection<ListTraCuuViPham> _danhSachVPTT;

        public InfiniteScrollCollection<ListTraCuuViPham> DanhSachVPTT
        {
            get => _danhSachVPTT;
            set => SetProperty(ref _danhSachVPTT, value);
        }
        
         private string _keyWord;
        public string KeyWord
        {
            get => _keyWord;
            set => SetProperty(ref _keyWord, value);
        }
        #endregion
        #region --Command--
        public Command GoChiTiet
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    if(IsBusy)
                        return;
                    IsBusy = true;
                    var navigationParams = new NavigationParameters();
                    // Nullable ToString gives an empty string when ViPhamID has no value, so the
                    // detail page then receives "".
                    navigationParams.Add("ViPhamID", obj.ViPhamID.ToString());
                    await NavigationService.NavigateAsync(new Uri("/PhanAnh_ChiTiet", UriKind.Relative), navigationParams);
                    IsBusy = false;
                });
            }
        }

        public Command GoChat
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        // The overlay is hidden on every path: before navigating, when no group
                        // comes back, and in the catch.
                        _common.ShowLoading("Đang xử lý");
                        // Value throws when ViPhamID is null; the catch hides the overlay and
                        // resets IsBusy.
                        var ViPhamID = obj.ViPhamID.Value;

                        // Looks up the chat group for this report using the row's ViTri, the
                        // report ID and the signed-in user's ID and unit; a null result leaves the
                        // user on this list.
                        var resultGroupInfo =
                            await _connectAPI.CheckGroupCongViec(obj.ViTri, "5", ViPhamID, _appSetting.UserID, _appSetting.DonViID);
                        if (resultGroupInfo != null)
                        {
                            var navigationParams = new NavigationParameters();
                            // The chat page receives the group's code, ID and name, a fixed title,
                            // and the report ID in FlagIDGroup.
                            var info = new LichSuModel();
                            info.groupCode = resultGroupInfo.groupCode;
                            info.groupId = resultGroupInfo.groupId;
                            info.FullName = "Trao đổi phản ánh";
                            info.groupName = resultGroupInfo.groupName;
                            info.FlagIDGroup = ViPhamID;
                            navigationParams.Add("infoGroup", info);
                            _common.HideLoading();
                            await NavigationService.NavigateAsync(new Uri("/ChatCongViec", UriKind.Relative),
                                navigationParams);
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
                    }
                   
                });
            }
        }

        //Xem tập tin
        public Command XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    var navigationParams = new NavigationParameters();

                    List<string> url = new List<string>();
                    // tep holds relative paths joined by '@'. For example, "a.jpg@@b.jpg" gives
                    // two URLs, each prefixed with Url_Web, and the empty piece is skipped. A null
                    // or empty tep still opens the viewer with an empty list.
                    if (!string.IsNullOrEmpty(tep))
                    {
                        var linkSp = tep.Split('@');
                        foreach (var t in linkSp)
                        {
                            if (!string.IsNullOrEmpty(t))
                            {
                                url.Add(_connectAPI.Url_Web + t);
                            }
                        }
                    }

                    navigationParams.Add("ImgURL", url);
                    navigationParams.Add("Loai", "Link");
                    // Pos 0 opens the viewer at the first URL.
                    navigationParams.Add("Pos", 0);
                    await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative),
                        navigationParams);
                    IsBusy = false;
                });
            }
        }

        public Command GoHomeCommand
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
                    // Null or empty text leaves the dialog closed and TextCopy unchanged.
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
        #region private properties
        bool _isModalCopy;
        string _textCopy;

        public Command TimKiemCommand
        {
            get
            {
                // InitData is async void, so IsBusy is cleared as soon as its first await starts.
                // A second search can begin while the first request is pending; the collection
                // check in InitData handles that case.
                return new Command<string>((value) =>
                {
                    if(IsBusy)
                        return;
                    IsBusy = true;
                    KeyWork = value;
                    InitData();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Search text sent with each page request; only TimKiemCommand sets it, so it is null
        /// until the first search.
        /// </summary>
        string KeyWork { get; set; }

        /// <summary>
        /// Passed through to the list request as its last argument; set from the isPhanAnh
        /// navigation parameter.
        /// </summary>
        private bool _isPhanAnh;
        #endregion
        #region function
        private async void InitData()
        {
            try
            {
                // Set before loading so the empty-state view stays hidden while the first page
                // loads.
                IsHaveData = true;
                PageIndex = 1;
                // A new collection per call replaces all shown rows. Its OnLoadMore reads the
                // filter fields and KeyWork at call time, so later pages follow the latest search.
                DanhSachVPTT = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore =
                        async () =>
                        {
                            try
                            {
                            IsLoading = true;
                            // The page number is increased before the request; an empty page is
                            // not rolled back, a failed request is.
                            PageIndex++;
                            var data = await _connectAPI.ThongKeViPhamTratTu_DS_New(_userName, _trangThai, _tinhTrang,
                                _loaiViPhamID, _donViID, PageIndex.ToString(), KeyWork,_appSetting.UserName,"1",_isPhanAnh);
                            if (data != null)
                            {
                                foreach (var item in data)
                                {
                                    // Null URLs are left null; the others gain the Url_Web prefix,
                                    // the same step InitData applies to the first page.
                                    if (item.URL1 != null)
                                    {
                                        item.URL1 = _connectAPI.Url_Web + item.URL1;
                                    }

                                    if (item.URL2 != null)
                                    {
                                        item.URL2 = _connectAPI.Url_Web + item.URL2;
                                    }

                                    if (item.URL3 != null)
                                    {
                                        item.URL3 = _connectAPI.Url_Web + item.URL3;
                                    }
                                }
                            }

                            // Ten items count as a full page: 10 items keep OnCanLoadMore true,
                            // while 7 items or a null result stop further loading.
                            IsPhanTrang = data?.Count >= 10;
                            IsLoading = false;
                            return data;
                            }
                            catch (Exception)
                            {
                                PageIndex--;
                                IsLoading = false;
                                return null;
                            }
                        },
                    OnCanLoadMore = () => { return IsPhanTrang; }
                };
                // Captures this call's collection. If another InitData call replaced DanhSachVPTT
                // while the request was pending, this older result is dropped instead of being
                // added to the newer list.
                var current = DanhSachVPTT;
                var resultALl = await _connectAPI.ThongKeViPhamTratTu_DS_New(_userName, _trangThai, _tinhTrang,
                    _loaiViPhamID, _donViID, PageIndex.ToString(),KeyWork, _appSetting.UserName, "1",_isPhanAnh);
                if (current != DanhSachVPTT)
                    return;

                if (resultALl != null)
                {
                    foreach (var item in resultALl)
                    {
                        if (item.URL1 != null)
                        {
                            item.URL1 = _connectAPI.Url_Web + item.URL1;
                        }

                        if (item.URL2 != null)
                        {
                            item.URL2 = _connectAPI.Url_Web + item.URL2;
                        }

                        if (item.URL3 != null)
                        {
                            item.URL3 = _connectAPI.Url_Web + item.URL3;
                        }
                    }

                    DanhSachVPTT.AddRange(resultALl);
                }
                IsPhanTrang = resultALl?.Count >= 10;
                // A null or empty first page sets IsHaveData to false, because the
                // null-conditional comparison yields false for null.
                IsHaveData = resultALl?.Count > 0;
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                // On failure the collection stays empty and IsHaveData stays true from the start;
                // the error is reported to App Center Crashes.
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

       

        
        #endregion
    }
}
