/*
 * Shows a paged, searchable list of ViPham records filtered by values passed on first navigation,
 * and from it opens a record's detail, its chat group or its attached files. InitData builds a new
 * InfiniteScrollCollection, loads the page in PageIndex and installs OnLoadMore, which raises
 * PageIndex and fetches the next page with the same filters and KeyWork. After each fetch,
 * IsPhanTrang records whether the page held at least 10 items, and OnCanLoadMore uses it to decide
 * whether more pages are requested. TimKiemCommand resets PageIndex to 1 and calls InitData again.
 * The copy commands open and close a small modal that puts TextCopy on the clipboard.
 */
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using JalleVia.ViewModels;
using JalleVia.Models.VPTT;
using JalleVia.InfiniteScrolling;
using Plugin.Clipboard;
using JalleVia.Commons;
using JalleVia.Models.Chats;
using ShareXayDung.Models;
using JalleVia.Models.Chats.Lichsu;

namespace JalleVia.ViewModels.Dashboard.ViPhamTratTu
{
    class VPTT_ListViewModel : ViewModelBase
    {

        /// <summary>
        /// Filter values are set once in OnNavigationAsync and passed unchanged to every page
        /// fetch.
        /// </summary>
        private string _donViID = "";

        private string _userName = "";

        private string _trangThai = "";

        private string _tinhTrang = "";

        private string _loaiViPhamID = "";

        private string _loaipaid;

        /// <summary>
        /// A 1-based page number. InitData fetches its current value and OnLoadMore increments it
        /// before fetching; only TimKiemCommand sets it back to 1.
        /// </summary>
        private int PageIndex = 1;

        /// <summary>
        /// The injected instance is used by ClickCopyText; GoChat creates its own local Common.
        /// </summary>
        private ICommon _common;

        private InfiniteScrollCollection<ListTraCuuViPham> _danhSachVPTT;
        public InfiniteScrollCollection<ListTraCuuViPham> DanhSachVPTT
        {
            get { return _danhSachVPTT; }
            set
            {
                SetProperty(ref _danhSachVPTT, value);
            }
        }

        /// <summary>
        /// The fetches do not read this property; the search term comes from the TimKiemCommand
        /// parameter, stored in KeyWork.
        /// </summary>
        private string _keyWord;
        public string KeyWord
        {
            get { return _keyWord; }
            set
            {
                SetProperty(ref _keyWord, value);
            }
        }

        public VPTT_ListViewModel(INavigationService navigationService, ICommon common)
        : base(navigationService)
        {
            _common = common;
        }

        public ICommand GoChiTiet
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (ListTraCuuViPham obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    NavigationParameters navParam = new NavigationParameters();
                    // The ID is passed as a string because VPTT_DetailViewModel casts the
                    // parameter to string.
                    navParam.Add("ViPhamID", obj.ViPhamID.ToString());


                    await NavigationService.NavigateToAsync(typeof(VPTT_DetailViewModel), navParam);

                    IsBusy = false;
                });
            }
        }

        public ICommand GoChat
        {
            get
            {
                return new Command<ListTraCuuViPham>(async (ListTraCuuViPham obj) =>
                {
                    // This local instance hides the field, so ShowLoading and HideLoading below
                    // act on it.
                    ICommon _common = new Commons.Common();
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }

                        IsBusy = true;
                        _common.ShowLoading("Đang xử lý");
                        // ViPhamID is nullable; if it is null, .Value throws, and the catch hides
                        // the loading and clears IsBusy.
                        long _viPhamID = obj.ViPhamID.Value;

                        // Asks the server for the chat group tied to this record, using its ViTri,
                        // the record ID and the current user and unit.
                        resultDanhSachNhom _result = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (_result != null)
                        {
                            NavigationParameters param = new NavigationParameters();
                            // FlagIDGroup carries the record ID into the chat page alongside the
                            // returned group's code, ID and names.
                            LichSuModel _model = new LichSuModel()
                            {
                                groupCode = _result.groupCode,
                                groupId = _result.groupId,
                                FullName = App._common.GetNameGroupCongViec(_result.groupCode),
                                groupName = _result.groupName,
                                FlagIDGroup = _viPhamID
                            };
                            param.Add("infoGroup", _model);
                            // The loading indicator is hidden before navigating so it does not
                            // stay over the chat page.
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ViewModels.Chats.ChatCongViecViewModel), param);

                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        // Reached only after the chat page navigation completes, so taps are
                        // blocked until then.
                        IsBusy = false;


                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }



        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                _userName = (string)parameters["userName"];
                _trangThai = (string)parameters["trangThai"];
                _tinhTrang = (string)parameters["tinhTrang"];
                _loaiViPhamID = (string)parameters["loaiViPhamID"];
                _loaipaid = (string)parameters["LoaiPAID"];
                _donViID = (string)parameters["donViID"];
                // Not awaited; OnNavigationAsync returns while the first page is still loading.
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (string tep) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    NavigationParameters navParam = new NavigationParameters();

                    List<string> lstUrl = new List<string>();
                    if(!string.IsNullOrEmpty(tep))
                    {
                        // tep holds relative paths joined by '@'; each non-empty piece becomes
                        // Url_Web + piece, and the modal opens at index 0.
                        string[] arrTep = tep.Split('@');
                        
                        foreach(var temp in arrTep)
                        {
                            if(!string.IsNullOrEmpty(temp))
                            {
                                lstUrl.Add(App._connectAPI.Url_Web + temp);
                            }                              
                        }
                    }

                    navParam.Add("ImgURL", lstUrl);
                    navParam.Add("Loai", "Link");
                    navParam.Add("Pos", 0);

                    await NavigationService.NavigateToAsync(typeof(Modal.Modal_ViewMediaViewModel), navParam);

                    IsBusy = false;
                });
            }
        }

        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    await NavigationService.NavigateBackToMainPageAsync();

                    IsBusy = false;
                });
            }
        }

        private bool _isModalCopy;
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set
            {
                SetProperty(ref _isModalCopy, value);
            }
        }

        private string _textCopy;
        public string TextCopy
        {
            get { return _textCopy; }
            set
            {
                SetProperty(ref _textCopy, value);
            }
        }

        public ICommand ClickCopyText
        {
            get
            {
                return new Command(() =>
                {
                    // The modal is closed first, then TextCopy is copied and a toast is shown.
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 2000, 3, "", "");
                });
            }
        }

        public ICommand ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((str) =>
                {
                    // A null or empty string leaves the modal closed and TextCopy unchanged.
                    if (!string.IsNullOrEmpty(str))
                    {
                        TextCopy = str;
                        IsModalCopy = true;
                    }
                });
            }
        }

        public ICommand ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    // Cleared so a later open never shows stale text.
                    TextCopy = "";
                    IsModalCopy = false;
                });
            }
        }

        /// <summary>
        /// The search term sent with every fetch; it is null until the first search, so the first
        /// load sends null.
        /// </summary>
        private string KeyWork { get; set; }

        public ICommand TimKiemCommand
        {
            get
            {
                return new Command<string>((string value) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    KeyWork = value;
                    // Reset before InitData so a new search starts again from page 1.
                    PageIndex = 1;

                    InitData();

                    // InitData is not awaited, so IsBusy clears as soon as the reload starts, not
                    // when it ends.
                    IsBusy = false;
                });
            }
        }


        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;

                // Each call replaces the whole collection, so the old items and the old OnLoadMore
                // are no longer bound.
                DanhSachVPTT = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // load the next page

                        PageIndex++;

                        var items = await App._connectAPI.ThongKeViPhamTratTu_DS(_loaipaid, _userName, _trangThai, _tinhTrang, _loaiViPhamID, _donViID, PageIndex.ToString(), KeyWork);

                        if (items != null)
                        {
                            foreach (var model in items)
                            {
                                if (model.URL1 != null)
                                {
                                    model.URL1 = App._connectAPI.Url_Web + model.URL1;
                                }

                                if (model.URL2 != null)
                                {
                                    model.URL2 = App._connectAPI.Url_Web + model.URL2;
                                }

                                if (model.URL3 != null)
                                {
                                    model.URL3 = App._connectAPI.Url_Web + model.URL3;
                                }
                            }
                        }


                        // 10 or more items turn paging on; 7 items turn it off. A null reply gives
                        // a null comparison, which counts as false.
                        IsPhanTrang = items?.Count >= 10 ? true : false;

                        IsLoading = false;

                        // The collection receives the fetched items returned here, or null when
                        // the fetch failed.
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };


                // This snapshot detects a newer InitData that replaced DanhSachVPTT during the
                // await, for example a second search; the older result is then dropped so it does
                // not mix into the new list.
                var _danhSach = DanhSachVPTT;
                var _listCurrent = await App._connectAPI.ThongKeViPhamTratTu_DS(_loaipaid, _userName, _trangThai, _tinhTrang, _loaiViPhamID, _donViID, PageIndex.ToString(), KeyWork);
                if (_danhSach != DanhSachVPTT)
                {
                    return;
                }

                if (_listCurrent != null)
                {
                    foreach(var model in _listCurrent)
                    {
                        // Only null paths are skipped here, unlike the empty-string checks in the
                        // detail view.
                        if (model.URL1!=null)
                        {
                            model.URL1 = App._connectAPI.Url_Web + model.URL1;
                        }

                        if (model.URL2 != null)
                        {
                            model.URL2 = App._connectAPI.Url_Web + model.URL2;
                        }

                        if (model.URL3 != null)
                        {
                            model.URL3 = App._connectAPI.Url_Web + model.URL3;
                        }
                    }
                    DanhSachVPTT.AddRange(_listCurrent);
                }

                IsPhanTrang = _listCurrent?.Count >= 10 ? true : false;

                
                // A null or empty first page shows the empty state.
                IsHaveData = _listCurrent?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                IsHaveData = false;
                IsLoadingInit = false;
            }
        }
    }
}
