/*
 * Drives a two-mode search screen and a copy/share popup. SearchCommand stores the keyword for the
 * mode held in LoaiTimkiem and calls InitTraCuuVB or InitTraCuuHS. Each of these builds a new
 * InfiniteScrollCollection, fills it with page 1 from App._connectAPI, and lets OnLoadMore fetch
 * later pages while IsPhanTrang stays true. A page with fewer than 20 items ends paging. The popup
 * commands all share TextCopy: ClickOpenModalCopy sets it, and the copy, share and forward
 * commands read it.
 */
using JalleVia.Commons;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Main;
using FFImageLoading;
using Newtonsoft.Json;
using NugetNavigation;
using Realms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.TimKiem
{
    public class TimKiemViewModel : ViewModelBase
    {
        private readonly ICommon _common;
        public TimKiemViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            _common = common;
        }

        public bool IsModalOption { get => _isModalOption; set => SetProperty(ref _isModalOption, value); } // hiển thị modal option
        public bool IsModalCopy { get => _isModalCopy; set => SetProperty(ref _isModalCopy, value); } // hiển thị modal sao chép

        string _textCopy;
        public string TextCopy { get => _textCopy; set => SetProperty(ref _textCopy, value); }
        bool _isModalOption, _isModalCopy;
        bool _isOption;
        public bool IsOption { get => _isOption; set => SetProperty(ref _isOption, value); }

        // Đóng modal sao chép
        public Command ClickCloseModalCopy => new Command(() =>
        {
            // Closing the copy popup also clears the option popup, so both overlays disappear
            // together.
            IsModalCopy = false; IsModalOption = false;
        });

        // Mở modal tùy chọn
        public Command ClickOpenModalCopy => new Command<string>((item) =>
        {
            // Copy, share and forward all read TextCopy, so this command must run before any of
            // them.
            TextCopy = item;
            IsModalCopy = true;
        });

        // Sao chép đoạn tin nhắn
        public Command ClickCopyText => new Command(async () =>
        {
            IsModalCopy = false;
            Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
            App._common.Toast("Đã sao chép", 3000, 3);
        });

        // chia sẻ đoạn tin nhắn
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });

        // Chuyển tiếp tin nhắn
        public Command ClickChuyenTiep => new Command(async () =>
        {
            // The IsBusy check stops a second tap from pushing the chat screen again while a
            // navigation is still in progress.
            if (IsBusy)
                return;

            IsBusy = true;
            NavigationParameters p = new NavigationParameters();
            // The copied text goes to the target screen under the key "myUrl", and "img" is set to
            // "0".
            p.Add("myUrl", TextCopy);
            p.Add("img", "0");
            await NavigationService.NavigateToAsync(typeof(Chats.ChatSharedImageViewModel), p);
            // The popup is hidden only after the navigation task has completed.
            IsModalCopy = false;
            IsBusy = false;
        });

        /// <summary>
        /// Starts at "1", so searches use the VB branch until ChonLoaiVB chooses another value.
        /// </summary>
        private string _loaiTimkiem = "1";
        public string LoaiTimkiem { get => _loaiTimkiem; set => SetProperty(ref _loaiTimkiem, value); } // loại tìm kiếm

        public DelegateCommand<string> ChonLoaiVB => new DelegateCommand<string>((loai) =>
        {
            // Choosing the mode that is already active does nothing. A change only affects later
            // searches and leaves any loaded lists in place.
            if (loai != LoaiTimkiem)
            {
                if (IsBusy)
                    return;

                IsBusy = true;

                LoaiTimkiem = loai;

                IsBusy = false;

            }
        });

        public ICommand TapTinDinhKiem => new Command<attachFileEntryDTOS>(async (obj) =>
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;

                // A null argument opens nothing. Otherwise the title and the file entry id (as
                // text) are passed with the tag "TK_VB".
                if (obj != null)
                {
                    _common.OpenFileDocument(obj.title, obj.fileentryid.ToString(), "", "TK_VB");
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                IsBusy = false;
            }
        });

        public ICommand SearchCommand => new Command<string>((value) =>
        {
            try
            {
                // A null or empty keyword shows a toast and leaves both result lists as they are.
                if (!string.IsNullOrEmpty(value))
                {
                    // Only "1" selects the VB search; any other value selects the HS search.
                    if (LoaiTimkiem == "1")
                    {
                        KeywordSearch_VB = value;
                        // InitTraCuuVB is async void, so the command returns before any results
                        // arrive. The view follows progress through IsLoadingInit_VB.
                        InitTraCuuVB();

                    }
                    else
                    {
                        KeywordSearch_HS = value;
                        InitTraCuuHS();
                    }
                }
                else
                {
                    _common.Toast("Vui lòng nhập nội dung tìm kiếm.", 4000, 3, "style", "background");

                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debugger.Break();
            }
        });

        int _heightListLinhVuc;
        public int HeightListLinhVuc { get => _heightListLinhVuc; set => SetProperty(ref _heightListLinhVuc, value); }
        /// <summary>
        /// The later page fetches in OnLoadMore read these keywords again, so they must keep the
        /// term that started the current list.
        /// </summary>
        private string KeywordSearch_VB { get; set; }
        private string KeywordSearch_HS { get; set; }

        //------------------------VĂN BẢN--------------------------

        bool _isHaveData_VB = true;
        public bool IsHaveData_VB { get => _isHaveData_VB; set => SetProperty(ref _isHaveData_VB, value); }

        bool _isHaveData_HS = true;
        public bool IsHaveData_HS { get => _isHaveData_HS; set => SetProperty(ref _isHaveData_HS, value); }

        bool _isLoadingInit_VB = false;
        public bool IsLoadingInit_VB { get => _isLoadingInit_VB; set => SetProperty(ref _isLoadingInit_VB, value); }

        bool _isLoadingInit_HS = false;
        public bool IsLoadingInit_HS { get => _isLoadingInit_HS; set => SetProperty(ref _isLoadingInit_HS, value); }

        InfiniteScrollCollection<listDocument> _listTraCuuVanBan;
        public InfiniteScrollCollection<listDocument> ListTraCuuVanBan { get => _listTraCuuVanBan; set => SetProperty(ref _listTraCuuVanBan, value); }

        InfiniteScrollCollection<DanhSachHoSo> _listListTraCuuHoSo;
        public InfiniteScrollCollection<DanhSachHoSo> ListTraCuuHoSo { get => _listListTraCuuHoSo; set => SetProperty(ref _listListTraCuuHoSo, value); }

        /// <summary>
        /// Replaces the VB list on every search, so results from an earlier keyword never mix with
        /// new ones.
        /// </summary>
        private async void InitTraCuuVB()
        {
            IsLoadingInit_VB = true;

            IsHaveData_VB = true;

            // The OnLoadMore lambda captures this local and pre-increments it. The first load-more
            // requests page 2, then 3, and each new search starts a fresh counter at 1.
            int PageIndex = 1;

            // tải thêm danh sách văn bản
            ListTraCuuVanBan = new InfiniteScrollCollection<listDocument>
            {
                OnLoadMore = async () =>
                {
                    IsLoading = true;

                    List<listDocument> tmp = await App._connectAPI.TimKiemVanBan(KeywordSearch_VB, "", "", (++PageIndex).ToString());

                    // A null result or a short page turns paging off. For example, 20 items keeps
                    // it on and 7 items turns it off.
                    IsPhanTrang = tmp == null || tmp.Count < 20 ? false : true;

                    IsLoading = false;

                    return tmp;
                },
                OnCanLoadMore = () =>
                {
                    return IsPhanTrang;
                }
            };

            // The first page is loaded after the new collection has been assigned, so the view
            // binds to the empty list first.
            List<listDocument> _tmpVanBan = await App._connectAPI.TimKiemVanBan(KeywordSearch_VB, "", "", PageIndex.ToString());
            if (_tmpVanBan != null)
                ListTraCuuVanBan.AddRange(_tmpVanBan);

            // A first page of 20 items allows loading more. A page of 12 items stops paging but
            // still counts as having data.
            IsPhanTrang = ListTraCuuVanBan.Count < 20 ? false : true;
            // An empty or null first page sets IsHaveData_VB to false.
            IsHaveData_VB = ListTraCuuVanBan.Count > 0;
            IsLoadingInit_VB = false;
        }

        //------------------------HỒ SƠ--------------------------
        private async void InitTraCuuHS()
        {
            IsLoadingInit_HS = true;

            IsHaveData_HS = true;

            int PageIndex = 1;

            // tải thêm danh sách hồ sơ
            ListTraCuuHoSo = new InfiniteScrollCollection<DanhSachHoSo>
            {
                OnLoadMore = async () =>
                {
                    IsLoading = true;

                    // The arguments are the page number and a page size of "20", matching the
                    // 20-item threshold used to end paging.
                    List<DanhSachHoSo> tmp = await App._connectAPI.TimKiemHoSo(KeywordSearch_HS, (++PageIndex).ToString(), "20");

                    IsPhanTrang = tmp == null || tmp.Count < 20 ? false : true;

                    IsLoading = false;

                    return tmp;
                },
                OnCanLoadMore = () =>
                {
                    return IsPhanTrang;
                }
            };

            List<DanhSachHoSo> _tmpHoSo = await App._connectAPI.TimKiemHoSo(KeywordSearch_HS, PageIndex.ToString(), "20");
            if (_tmpHoSo != null)
                ListTraCuuHoSo.AddRange(_tmpHoSo);

            IsPhanTrang = ListTraCuuHoSo.Count < 20 ? false : true;
            // Zero items on page 1 sets IsHaveData_HS to false, which the view can use to show its
            // empty state.
            IsHaveData_HS = ListTraCuuHoSo.Count > 0;
            IsLoadingInit_HS = false;

        }

    }
}
