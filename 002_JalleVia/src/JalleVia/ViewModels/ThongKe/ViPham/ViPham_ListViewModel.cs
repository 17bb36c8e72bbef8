/*
 * Loads a paged list of violation records from the API, filtered by values read on first
 * navigation, and offers commands to open a record's details, its group chat, its attached files
 * and a copy-to-clipboard modal. OnNavigatedTo stores the filters and calls InitData. InitData
 * replaces DanhSachVPTT with a new infinite-scroll collection, fetches the current page itself,
 * and sets OnLoadMore to fetch the pages after it. PageIndex and KeyWork are shared by the first
 * load, the load-more callback and the search command, so a search resets PageIndex to 1 before
 * reloading.
 */
using System;
using System.Collections.Generic;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.VPTT;
using JalleVia.Services.InfiniteScrolling;
using JalleVia.Views.Modal;
using Microsoft.AppCenter.Crashes;
using Plugin.Clipboard;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.ThongKe.ViPham
{
    public class ViPham_ListViewModel : ViewModelBase
    {
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                // Filters are read and data loaded only on a New navigation, so coming back from a
                // details or chat page keeps the loaded list and does not fetch again.
                if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.New)
                {
                    _userName = (String)parameters["userName"];
                    _trangThai = (String)parameters["trangThai"];
                    _tinhTrang = (string)parameters["tinhTrang"];
                    _loaiViPhamID= (string)parameters["loaiViPhamID"];
                    _donViID= (string)parameters["donViID"];
                    // Unboxing to Boolean throws if the value is null or not a bool; the catch
                    // then skips InitData and the list stays unloaded.
                    _isPhanAnh= (Boolean)parameters["isPhanAnh"];
                    // LoaiPA is read with ?.ToString, so a null value gives a null filter instead
                    // of an exception.
                    _loaiPA = parameters["LoaiPA"]?.ToString();
                    InitData();
                }
            }
            catch (Exception )
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        #region ==========Property binding==========

        public InfiniteScrollCollection<ListTraCuuViPham> DanhSachVPTT { get => _danhSachVPTT; set => SetProperty(ref _danhSachVPTT, value); }
        public string KeyWord { get => _keyWord; set => SetProperty(ref _keyWord, value); }
        public Command GoChiTiet
        {
            get => new Command<ListTraCuuViPham> (async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var navigationParams = new NavigationParameters();
                // If ViPhamID has no value, ToString on the nullable gives an empty string rather
                // than throwing.
                navigationParams.Add("ViPhamID", obj.ViPhamID.ToString());
                await NavigationService.NavigateAsync(new Uri("/ViPham_ChiTiet", UriKind.Relative), navigationParams);
                IsBusy = false;
            });
        }
        public Command GoChat
        {
            get => new Command<ListTraCuuViPham>(async (obj) =>
            {
                try
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    _common.ShowLoading("Đang xử lý");
                    // ViPhamID is nullable; .Value throws on null, which lands in the catch that
                    // hides the loading and clears IsBusy.
                    var _viPhamID = obj.ViPhamID.Value;
                    // A non-null result describes the chat group linked to this record; null means
                    // there is no group to open, and the command only hides the loading overlay.
                    var resultDanhSachNhom = await _connectAPI.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, _appSetting.UserID, _appSetting.DonViID);
                    if (resultDanhSachNhom != null)
                    {
                        NavigationParameters navigationParams = new NavigationParameters();
                        // The chat page receives the group's code, id and name, and FlagIDGroup
                        // carries the violation id.
                        var addIfoGroup = new LichSuModel
                        {
                            groupCode = resultDanhSachNhom.groupCode,
                            groupId = resultDanhSachNhom.groupId,
                            FullName = "Trao đổi phản ánh",
                            groupName = resultDanhSachNhom.groupName,
                            FlagIDGroup = _viPhamID
                        };
                        navigationParams.Add("infoGroup", addIfoGroup);
                        // The loading overlay is hidden before the navigation is awaited, so it
                        // does not stay up while the chat page opens.
                        _common.HideLoading();
                        await NavigationService.NavigateAsync(new Uri("/ChatCongViec", UriKind.Relative), navigationParams);
                    }    
                    else
                        _common.HideLoading();

                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                    _common.HideLoading();
                    IsBusy = false;
                }
            });
        }
        public Command XemTapTin
        {
            get => new Command<string>(async (tep) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                NavigationParameters Parameter = new NavigationParameters();
                var tapTin = new List<string>();
                if (!string.IsNullOrEmpty(tep))
                {
                    // tep holds relative paths joined by '@'; empty segments are skipped. Example:
                    // "a.jpg@@b.png" gives Url_Web+"a.jpg" and Url_Web+"b.png".
                    var url = tep.Split(new char[] { '@' });
                    foreach (var item in url)
                    {
                        if (!string.IsNullOrEmpty(item))
                            tapTin.Add(_connectAPI.Url_Web + item);
                    }
                }
                // A null or empty tep still opens the media page, with an empty list; Pos 0 starts
                // at the first file.
                Parameter.Add("ImgURL", tapTin);
                Parameter.Add("Loai", "Link");
                Parameter.Add("Pos", 0);
                await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative), Parameter);
                IsBusy = false;
            });
        }

        public Command GoHomeCommand
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                await NavigationService.GoBackToRootAsync();
                IsBusy = false;
            });
        }


        public bool IsModalCopy { get => _isModalCopy; set => SetProperty(ref _isModalCopy, value); }
        public String TextCopy { get => _textCopy; set => SetProperty(ref _textCopy, value); }
        /// <summary>
        /// Copies whatever TextCopy holds, which is set by ClickOpenModalCopy, and then closes the
        /// modal.
        /// </summary>
        public Command ClickCopyText
        {
            get => new Command(() =>
            {
                IsModalCopy = false;
                CrossClipboard.Current.SetText(TextCopy);
                _common.Toast("Đã sao chép", 2000, 3);
            });
        }
        public Command ClickOpenModalCopy
        {
            get => new Command<String>((str) =>
            {
                // A null or empty string does not open the modal, so ClickCopyText never runs on
                // such a value through this path.
                if (!string.IsNullOrEmpty(str))
                {
                    TextCopy = str;
                    IsModalCopy = true;
                }
            });
        }
        public Command ClickCloseModalCopy
        {
            get => new Command(() =>
            {
                TextCopy = "";
                IsModalCopy = false;
            });
        }
        #endregion
        #region ==========Biến==========

        InfiniteScrollCollection<ListTraCuuViPham> _danhSachVPTT;
        String _keyWord;
        /// <summary>
        /// PageIndex is the 1-based page number sent to the API. InitData sends it as it stands,
        /// and OnLoadMore sends it after adding one.
        /// </summary>
        int PageIndex = 1;
        String _donViID = "";
        String _userName = "";
        String _trangThai = "";
        String _tinhTrang = "";
        String _loaiViPhamID = "";
        /// <summary>
        /// KeyWork holds the term passed to TimKiemCommand and is sent with every page request. It
        /// starts null, and the bound KeyWord property is kept separately.
        /// </summary>
        String KeyWork { get; set; }
        Boolean _isPhanAnh;
        String _loaiPA;
        bool _isModalCopy;
        String _textCopy;
        #endregion

        #region ==========Methods==========

        /// <summary>
        /// Hàm khởi tạo
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="common"></param>
        /// <param name="appSettings"></param>
        public ViPham_ListViewModel(
            INavigationService navigationService,
            ICommon common,
            IAppSettings appSettings
            ) : base(navigationService, common, appSettings)
        {
            // The shimmer stays on until the first page arrives or fails.
            IsLoadShimmer = true;
          
        }

        /// <summary>
        /// Tìm kiếm theo từ key search
        /// </summary>
        public Command TimKiemCommand => new Command<string>((string value) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            KeyWork = value;
            PageIndex = 1;
            // InitData is async void and returns at its first await, so IsBusy is cleared before
            // results arrive. Overlapping searches are handled by the collection check inside
            // InitData.
            InitData();
            IsBusy = false;
        });

        /// <summary>
        /// Khởi tạo dữ liệu
        /// </summary>
        async void InitData()
        {
            try
            {
                // IsHaveData starts true and is recomputed from the first page's count once it
                // arrives.
                IsHaveData = true;
                // A new collection throws away earlier results, and its OnLoadMore reads the
                // current filters and PageIndex each time it runs.
                DanhSachVPTT = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // PageIndex is advanced before the request, so the first scroll after the
                        // initial load asks for page 2; a failed request puts it back.
                        this.PageIndex = this.PageIndex + 1;
                        try
                        {
                        var items = await _connectAPI.ThongKeViPhamTratTu_DS_New(_userName
                            , _trangThai
                            , _tinhTrang
                            , _loaiViPhamID
                            , _donViID
                            , PageIndex.ToString()
                            , KeyWork
                            ,_appSetting.UserName,_loaiPA,_isPhanAnh);
                        // Attachment paths come back relative; Url_Web is put in front of each
                        // non-null URL1 to URL3.
                        if (items != null)
                            foreach (var itemNew in items)
                            {
                                if (itemNew.URL1 != null)
                                    itemNew.URL1 = _connectAPI.Url_Web + itemNew.URL1;
                                if (itemNew.URL2 != null)
                                    itemNew.URL2 = _connectAPI.Url_Web + itemNew.URL2;
                                if (itemNew.URL3 != null)
                                    itemNew.URL3 = _connectAPI.Url_Web + itemNew.URL3;
                            }
                        // A page with fewer than 10 items, or a null result, turns off further
                        // loading through OnCanLoadMore. For example, 10 items keep paging and 7
                        // stop it.
                        IsPhanTrang = items?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return items;
                        }
                        catch (Exception)
                        {
                            this.PageIndex = this.PageIndex - 1;
                            IsLoading = false;
                            return null;
                        }

                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                // The collection is captured before the await. If a newer search replaces
                // DanhSachVPTT meanwhile, this older response is dropped instead of being added to
                // the new list.
                var current = DanhSachVPTT;
                var result = await _connectAPI.ThongKeViPhamTratTu_DS_New(_userName
                    , _trangThai
                    , _tinhTrang
                    , _loaiViPhamID
                    , _donViID
                    , PageIndex.ToString()
                    , KeyWork
                    , _appSetting.UserName, _loaiPA, _isPhanAnh);
                if (current != DanhSachVPTT)
                    return;
                if (result != null)
                {
                    foreach (var itemNew in result)
                    {
                        if (itemNew.URL1 != null)
                            itemNew.URL1 = _connectAPI.Url_Web + itemNew.URL1;
                        if (itemNew.URL2 != null)
                            itemNew.URL2 = _connectAPI.Url_Web + itemNew.URL2;
                        if (itemNew.URL3 != null)
                            itemNew.URL3 = _connectAPI.Url_Web + itemNew.URL3;
                    }
                    DanhSachVPTT.AddRange(result);
                }
               
                IsPhanTrang = result?.Count >= 10 ? true : false;
                // A null result makes both comparisons false, so IsPhanTrang and IsHaveData both
                // become false.
                IsHaveData = result?.Count > 0 ? true : false;
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                // The shimmer is cleared on failure too; IsHaveData keeps the true set at the
                // start.
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion
    }
}
