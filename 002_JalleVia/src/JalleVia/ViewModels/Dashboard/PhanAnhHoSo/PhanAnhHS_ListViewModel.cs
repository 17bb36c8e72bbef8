/*
 * Shows a filtered list of ThongKePhanAnhHoSo_List rows page by page, with search, copy to
 * clipboard, detail and chat actions. The five filters (userName, trangThai, tinhTrang,
 * loaiViPhamID, donViID) arrive as navigation parameters and stay in fields. InitData builds a new
 * infinite-scroll collection, fetches page 1 with those filters plus KeyWord, and leaves later
 * pages to the collection's OnLoadMore callback. PageIndex and IsPhanTrang are shared by the first
 * fetch and that callback, so each InitData resets paging. Each row's URL1, URL2 and URL3 get
 * Url_Web prepended when not null before they are shown.
 */
using JalleVia.Commons;
using NugetNavigation;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Chats;
using ShareXayDung.Models;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.ViewModels.Chats;
using Plugin.Clipboard;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.PhanAnhHoSo
{
    class PhanAnhHS_ListViewModel : ViewModelBase
    {
        public PhanAnhHS_ListViewModel(NugetNavigation.INavigationService navigationService,
            ICommon common) : base(navigationService)
        {
            // Initialize 
            _common = common;
        }

        private string _donViID = "";
        private string _userName = "";
        private string _trangThai = "";
        private string _tinhTrang = "";
        private string _loaiViPhamID = "";

        public override Task OnNavigationAsync(NugetNavigation.INavigationParameters parameters, NugetNavigation.NavigationType navigationType)
        {
            if (navigationType == NugetNavigation.NavigationType.Forward)
            {
                // All five filters are replaced together before InitData, so the first page and
                // every later page use the same set.
                _userName = (string)parameters["userName"];
                _trangThai = (string)parameters["trangThai"];
                _tinhTrang = (string)parameters["tinhTrang"];
                _loaiViPhamID = (string)parameters["loaiViPhamID"];
                _donViID = (string)parameters["donViID"];

                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private ICommon _common;

        private InfiniteScrollCollection<ThongKePhanAnhHoSo_List> _danhSachPhanAnhHoSo;
        public InfiniteScrollCollection<ThongKePhanAnhHoSo_List> DanhSachPhanAnhHoSo
        {
            get => _danhSachPhanAnhHoSo;
            set => SetProperty(ref _danhSachPhanAnhHoSo, value);
        }
        /// <summary>
        /// Number of the last page requested: InitData resets it to 1 and OnLoadMore increments it
        /// before each fetch, so the first scroll load asks for page 2.
        /// </summary>
        private int PageIndex = 1;
        private string _keyWord;
        public string KeyWord
        {
            get => _keyWord;
            set => SetProperty(ref _keyWord, value);
        }

        //Click View Detail
        public ICommand GoChiTiet
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async (item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    NugetNavigation.NavigationParameters parameters = new NugetNavigation.NavigationParameters();
                    // The detail page gets the row's PhanAnhHoSoID as a string under the key
                    // ViPhamID.
                    parameters.Add("ViPhamID", item.PhanAnhHoSoID.ToString());

                    await NavigationService.NavigateToAsync(typeof(PhanAnhHS_DetailViewModel), parameters);

                    IsBusy = false;
                });
            }
        }

        //Click GoChat
        public Command GoChat
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async (obj) =>
                {
                    // A new Common instance is created here and shadows the injected _common
                    // field, so the loader shown and hidden in this command comes from that
                    // instance.
                    var _common = new Common();
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");


                        // Looks up the chat group for this row, sending its NoiDungPhanAnh, the
                        // code "12", its PhanAnhHoSoID and the user and unit ids from app
                        // settings; a null result hides the loader and stays on the list.
                        resultDanhSachNhom infoNhomKTraCuocHop = await App._connectAPI.CheckGroupCongViec(obj.NoiDungPhanAnh, "12", obj.PhanAnhHoSoID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (infoNhomKTraCuocHop != null)
                        {
                            NugetNavigation.NavigationParameters parameters = new NugetNavigation.NavigationParameters();
                            LichSuModel itemNew = new LichSuModel();
                            itemNew.groupCode = infoNhomKTraCuocHop.groupCode;
                            itemNew.groupId = infoNhomKTraCuocHop.groupId;
                            itemNew.FullName = App._common.GetNameGroupCongViec(infoNhomKTraCuocHop.groupCode);
                            itemNew.groupName = infoNhomKTraCuocHop.groupName;
                            // The row's PhanAnhHoSoID is passed along with the group info as
                            // FlagIDGroup.
                            itemNew.FlagIDGroup = obj.PhanAnhHoSoID;
                            parameters.Add("infoGroup", itemNew);

                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parameters);
                        }
                        else
                            _common.HideLoading();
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

        #region Copy
        // View Open Modal
        private bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

        private string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }

        //Command Copy
        public ICommand ClickCopyText => new Command(() =>
        {
            IsModalCopy = false;
            CrossClipboard.Current.SetText(TextCopy);
            _common.Toast("Đã sao chép", 2000, 3);
        });

        //Command Event Open Modal
        public ICommand ClickOpenModalCopy => new Command<string>((str) =>
        {
            // Null or empty text does not open the modal, so it opens only when there is text to
            // copy.
            if (!string.IsNullOrEmpty(str))
            {
                TextCopy = str;
                IsModalCopy = true;
            }
        });

        public ICommand ClickCloseModalCopy => new Command(() =>
        {
            TextCopy = "";
            IsModalCopy = false;
        });
        #endregion

        //Tìm kiếm
        public ICommand TimKiemCommand
        {
            get => new Command<string>((value) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                KeyWord = value;
                // InitData is async void and returns at its first await, so IsBusy is released
                // while the search request is still running; the new empty collection is bound
                // straight away.
                InitData();
                IsBusy = false;
            });
        }
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                PageIndex = 1;

                // Each call builds a new collection and keeps it in danhSach, so the check after
                // the first fetch can tell whether a later search or navigation has replaced it.
                var danhSach = DanhSachPhanAnhHoSo = new InfiniteScrollCollection<ThongKePhanAnhHoSo_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;

                        // The page number moves forward before the request, so the next scroll
                        // asks for the following page even if this one fails.
                        PageIndex = PageIndex + 1;
                        var data = await App._connectAPI.ThongKePhanAnhHoSo_DS(_userName, _trangThai, _tinhTrang, _loaiViPhamID, _donViID, PageIndex.ToString(), KeyWord);
                        if (data != null)
                        {
                            foreach (var item in data)
                            {
                                // Each non-null path gets Url_Web prepended; null paths are left
                                // null.
                                if (item.URL1 != null)
                                    item.URL1 = App._connectAPI.Url_Web + item.URL1;
                                if (item.URL2 != null)
                                    item.URL2 = App._connectAPI.Url_Web + item.URL2;
                                if (item.URL3 != null)
                                    item.URL3 = App._connectAPI.Url_Web + item.URL3;
                            }
                        }

                        // Ten rows counts as a full page: 10 or more allows another load; fewer,
                        // or a null result (the lifted comparison gives false), stops paging.
                        IsPhanTrang = data?.Count >= 10;

                        IsLoading = false;
                        return data;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                var list = await App._connectAPI.ThongKePhanAnhHoSo_DS(_userName, _trangThai, _tinhTrang, _loaiViPhamID, _donViID, PageIndex.ToString(), KeyWord);
                // If another InitData has replaced the collection while this request was running,
                // this older result is dropped instead of being added to the newer list.
                if (danhSach != DanhSachPhanAnhHoSo)
                    return;
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        if (item.URL1 != null)
                            item.URL1 = App._connectAPI.Url_Web + item.URL1;
                        if (item.URL2 != null)
                            item.URL2 = App._connectAPI.Url_Web + item.URL2;
                        if (item.URL3 != null)
                            item.URL3 = App._connectAPI.Url_Web + item.URL3;
                    }
                    DanhSachPhanAnhHoSo.AddRange(list);
                }
                // Example: a first page of 10 rows turns on paging and shows data; 4 rows shows
                // data with paging off; null sets both to false.
                IsPhanTrang = list?.Count >= 10;
                IsHaveData = list?.Count > 0;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // A failure clears IsLoadingInit and shows the list as having no data.
                IsLoadingInit = false;
                IsHaveData = false;
                IsBusy = false;
            }
        }

        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Goes back to the app's main page, not to the previous page.
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }
    }
}
