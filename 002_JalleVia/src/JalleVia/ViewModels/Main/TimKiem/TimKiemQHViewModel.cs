/*
 * Search screen with two modes chosen by LoaiTimkiem: "1" searches documents through
 * _connectAPI.TimKiemVanBan, and any other value searches records through TimKiemHoSo.
 * SearchCommand stores the keyword for the active mode and rebuilds that mode's
 * InfiniteScrollCollection, whose OnLoadMore fetches further pages with the same keyword. Each
 * mode keeps its own loading and has-data flags. Both modes write the inherited IsPhanTrang and
 * IsLoading, so those reflect whichever list loaded last. The other members support the results: a
 * copy-to-clipboard modal, opening attachments, expanding long document subjects and opening a
 * record's detail page.
 */
using System;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Services.InfiniteScrolling;
using PushNotificationLocal.Plugin.Abstractions;
using PushNotificationLocal.Plugin;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using Microsoft.AppCenter.Crashes;
using System.Net.Http;
using JalleVia.Models.Main;





namespace JalleVia.ViewModels.Main.TimKiem
{
    public class TimKiemQHViewModel : ViewModelBase
    {
        public TimKiemQHViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
        }

        /// <summary>
        /// IsModalCopy and TextCopy drive the copy modal. ClickOpenModalCopy fills and shows it,
        /// ClickCopyText copies and hides it, and ClickCloseModalCopy clears and hides it.
        /// </summary>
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

        public Command ClickCopyText
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                    // The modal is hidden before the text is copied, and TextCopy is left set.
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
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
                    // Null or empty text leaves the modal closed and TextCopy unchanged.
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



        /// <summary>
        /// Starts in document mode ("1"). SearchCommand reads this value to choose which list and
        /// keyword to use.
        /// </summary>
        private string _loaiTimkiem = "1";
        public string LoaiTimkiem
        {
            get { return _loaiTimkiem; }
            set { SetProperty(ref _loaiTimkiem, value); }
        }
        public Command<string> ChonLoaiVB
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    // Choosing the mode that is already active does nothing. Switching only
                    // changes the mode and does not rerun a search, so each mode's list keeps its
                    // last results.
                    if (loai != LoaiTimkiem)
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        LoaiTimkiem = loai;
                        IsBusy = false;
                    }

                });
            }
        }

        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<attachFileEntryDTOS>((file) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (file != null)
                    {
                        // The server path is the download route followed by the attachment's
                        // fileentryid. The title and the companyid text are passed to
                        // OpenFileDocument along with it.
                        string fileUrl = "/tepdinhkem/get_taixuongbase64/" + file?.fileentryid;
                        _common.OpenFileDocument(file?.title, file?.companyid.ToString(), fileUrl, "VB", false, true);
                    }
                    IsBusy = false;


                });
            }
        }
        public Command GoChiTiet_HS
        {
            get
            {
                return new Command<Models.Main.DanhSachHoSoMotCua>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var nav = new NavigationParameters();
                    // The record's HoSoMotCuaId is passed under "HoSoID". The leading slash makes
                    // this an absolute navigation that replaces the page stack.
                    nav.Add("HoSoID", obj.HoSoMotCuaId);

                    await NavigationService.NavigateAsync(new Uri("/Iso_Detail", UriKind.Relative), nav);
                    IsBusy = false;
                });
            }
        }

        public Command XemThemCommand
        {
            get
            {
                // Toggles between the short and full text of a document subject. Every list item
                // with the tapped Id is updated, and only subjects longer than 150 characters
                // change, since shorter ones already show in full.
                return new Command<ListDocument>((item) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (item != null)
                    {

                        foreach (var ietm in ListTraCuuVanBan)
                        {
                            if (ietm.Id == item.Id)
                            {
                                if (ietm.Subject?.Length > 150)
                                {
                                    // When IsSeeMore is false, the item is cut back to its first
                                    // 150 characters with the "... [Xem thêm]" label and IsSeeMore
                                    // becomes true. Otherwise the full subject is restored with
                                    // the " [Thu gọn]" label.
                                    if (!ietm.IsSeeMore)
                                    {
                                        ietm.IsSeeMore = true;
                                        ietm.NoiDungRutGon = ietm.Subject.Substring(0, 150);
                                        ietm.IsText = "... [Xem thêm]";
                                    }
                                    else
                                    {
                                        ietm.IsSeeMore = false;
                                        ietm.NoiDungRutGon = ietm.Subject;
                                        ietm.IsText = " [Thu gọn]";
                                    }
                                }
                            }


                        }
                    }
                    IsBusy = false;
                });
            }
        }
        public Command SearchCommand
        {
            get
            {
                return new Command<string>((value) =>
                {
                    // The keyword is kept in the mode's own field because OnLoadMore on the
                    // rebuilt list reads it again for every further page.
                    if (LoaiTimkiem == "1")
                    {
                        KeywordSearch_VB = value;
                        InitTraCuuVB();
                    }
                    else
                    {
                        KeywordSearch_HS = value;
                        InitTraCuuHS();
                    }




                });
            }
        }

        private int _heightListLinhVuc;
        public int HeightListLinhVuc
        {
            get { return _heightListLinhVuc; }
            set { SetProperty(ref _heightListLinhVuc, value); }
        }



        /// <summary>
        /// Last keyword submitted in each mode, read by both the first fetch and the later pages of
        /// that mode's list.
        /// </summary>
        private string KeywordSearch_VB { get; set; }

        private string KeywordSearch_HS { get; set; }

        private bool _isHaveData_VB = true;
        public bool IsHaveData_VB
        {
            get { return _isHaveData_VB; }
            set { SetProperty(ref _isHaveData_VB, value); }
        }

        private bool _isHaveData_HS = true;
        public bool IsHaveData_HS
        {
            get { return _isHaveData_HS; }
            set { SetProperty(ref _isHaveData_HS, value); }
        }

        private bool _isLoadingInit_VB;
        public bool IsLoadingInit_VB
        {
            get { return _isLoadingInit_VB; }
            set { SetProperty(ref _isLoadingInit_VB, value); }
        }

        private bool _isLoadingInit_HS;
        public bool IsLoadingInit_HS
        {
            get { return _isLoadingInit_HS; }
            set { SetProperty(ref _isLoadingInit_HS, value); }
        }

        private string _loaiVanBan;
        public string LoaiVanBan
        {
            get { return _loaiVanBan; }
            set { SetProperty(ref _loaiVanBan, value); }
        }
        private string _typeVB;
        public string TypeVB
        {
            get { return _typeVB; }
            set { SetProperty(ref _typeVB, value); }
        }


        private InfiniteScrollCollection<ListDocument> _listTraCuuVanBan;
        public InfiniteScrollCollection<ListDocument> ListTraCuuVanBan
        {
            get => _listTraCuuVanBan;
            set
            {
                SetProperty(ref _listTraCuuVanBan, value);
            }
        }

        private InfiniteScrollCollection<DanhSachHoSoMotCua> _listListTraCuuHoSo;
        public InfiniteScrollCollection<DanhSachHoSoMotCua> ListTraCuuHoSo
        {
            get => _listListTraCuuHoSo;
            set
            {
                SetProperty(ref _listListTraCuuHoSo, value);
            }
        }

        private AttachFile _itemFile;
        public AttachFile ItemFile
        {
            get => _itemFile;
            set
            {
                SetProperty(ref _itemFile, value);
            }
        }

        /// <summary>
        /// Builds a fresh document list for KeywordSearch_VB. PageIndex and phanTrangVB are locals
        /// captured by the OnLoadMore and OnCanLoadMore closures, so each search starts again at
        /// page 1 and a replaced list keeps its own counter.
        /// </summary>
        private async void InitTraCuuVB()
        {
            try
            {
                IsLoadingInit_VB = true;
                IsHaveData_VB = true;
                int PageIndex = 1;
                bool phanTrangVB = false;
                ListTraCuuVanBan = new InfiniteScrollCollection<ListDocument>
                {

                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // PageIndex is incremented before the call, so the first load-more asks
                        // for page 2, the next for page 3, and so on.
                        var _items = await _connectAPI.TimKiemVanBan(KeywordSearch_VB, (++PageIndex).ToString());

                        if (_items?.Count > 0)
                        {
                            foreach (var item in _items)
                            {
                                // A subject over 150 characters is shown as its first 150
                                // characters with the "... [Xem thêm]" label, which XemThemCommand
                                // later toggles. A shorter or null subject is shown as it is.
                                if (item.Subject?.Length > 150)
                                {
                                    item.NoiDungRutGon = item.Subject.Substring(0, 150);
                                    item.IsText = "... [Xem thêm]";
                                }
                                else
                                {
                                    item.NoiDungRutGon = item.Subject;
                                }
                                // Each attachment row gets 30 units, so three attachments give a
                                // ListHeight of 90. Items without attachments keep their
                                // ListHeight.
                                if (item.attachFileEntryDTOS?.Count > 0)
                                    item.ListHeight = 30 * item.attachFileEntryDTOS.Count;
                            }




                        }
                        // A page of 10 or more items counts as full and keeps paging on. For
                        // example, a second page of 4 items sets phanTrangVB to false, and
                        // OnCanLoadMore then stops further loads.
                        IsPhanTrang = phanTrangVB = _items?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return _items;
                    },
                    OnCanLoadMore = () => phanTrangVB
                };

                // The first page is fetched with PageIndex 1 and prepared the same way as later
                // pages before it is added.
                var listItem = await _connectAPI.TimKiemVanBan(KeywordSearch_VB, PageIndex.ToString());
                if (listItem?.Count > 0)
                {
                    foreach (ListDocument item in listItem)
                    {
                        if (item.Subject?.Length > 150)
                        {
                            item.NoiDungRutGon = item.Subject.Substring(0, 150);
                            item.IsText = "... [Xem thêm]";
                        }
                        else
                        {
                            item.NoiDungRutGon = item.Subject;
                        }
                        if (item.attachFileEntryDTOS?.Count > 0)
                            item.ListHeight = 30 * item.attachFileEntryDTOS.Count;
                    }
                    ListTraCuuVanBan.AddRange(listItem);
                }
                // The collection was created empty above, so its count here equals the first
                // page's size. With 10 results paging is enabled; with 0 results IsHaveData_VB is
                // set to false.
                IsPhanTrang = phanTrangVB = ListTraCuuVanBan?.Count >= 10 ? true : false;
                IsHaveData_VB = ListTraCuuVanBan?.Count > 0 ? true : false;
                IsLoadingInit_VB = false;
            }
            catch (Exception ex)
            {
                // On failure the flags are recomputed from whatever the list holds, so
                // IsHaveData_VB ends true if the list already has items, despite the false set
                // just before.
                IsLoadingInit_VB = false;
                IsHaveData_VB = false;
                IsPhanTrang = ListTraCuuVanBan?.Count >= 10 ? true : false;
                IsHaveData_VB = ListTraCuuVanBan?.Count > 0 ? true : false;
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();

            }
        }

        /// <summary>
        /// Record counterpart of InitTraCuuVB. TimKiemHoSo returns an object whose
        /// DanhSachHoSoMotCua list holds the page, and PageIndex and phanTrangHS are captured by
        /// the closures in the same way.
        /// </summary>
        private async void InitTraCuuHS()
        {
            try
            {

                IsLoadingInit_HS = true;
                IsHaveData_HS = true;
                int PageIndex = 1;
                bool phanTrangHS = false;
                ListTraCuuHoSo = new InfiniteScrollCollection<DanhSachHoSoMotCua>
                {

                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        var _items = await _connectAPI.TimKiemHoSo(KeywordSearch_HS, (++PageIndex).ToString());

                        if (_items?.DanhSachHoSoMotCua?.Count > 0)
                        {
                            foreach (DanhSachHoSoMotCua item in _items.DanhSachHoSoMotCua)
                            {
                                // nguoiNopView is "Ông/Bà" and the sender's name, followed by "
                                // tại " and the address only when DiaChi is not null or empty.
                                item.nguoiNopView = !string.IsNullOrEmpty(item.DiaChi) ? "Ông/Bà " + item.TenNguoiGui + " tại " + item.DiaChi : "Ông/Bà " + item.TenNguoiGui;
                                // NgayNhan and NgayHenTra keep only the text before their first
                                // space.
                                item.NgayNhan = item.NgayNhan.Split(' ').FirstOrDefault();
                                item.NgayHenTra = item.NgayHenTra.Split(' ').FirstOrDefault();
                            }



                        }
                        // Same rule as the document list: fewer than 10 records on a page, or no
                        // response at all, ends paging.
                        IsPhanTrang = phanTrangHS = _items?.DanhSachHoSoMotCua?.Count >= 10 ? true : false;
                        IsLoading = false;
                        // Null is returned when the response or its list is missing.
                        return _items?.DanhSachHoSoMotCua;
                    },
                    OnCanLoadMore = () => phanTrangHS
                };

                var listItem = await _connectAPI.TimKiemHoSo(KeywordSearch_HS, PageIndex.ToString());
                if (listItem?.DanhSachHoSoMotCua?.Count > 0)
                {
                    foreach (DanhSachHoSoMotCua item in listItem.DanhSachHoSoMotCua)
                    {
                        item.nguoiNopView = !string.IsNullOrEmpty(item.DiaChi) ? "Ông/Bà " + item.TenNguoiGui + " tại " + item.DiaChi : "Ông/Bà " + item.TenNguoiGui;
                        item.NgayNhan = item.NgayNhan.Split(' ').FirstOrDefault();
                        item.NgayHenTra = item.NgayHenTra.Split(' ').FirstOrDefault();
                    }
                    ListTraCuuHoSo.AddRange(listItem.DanhSachHoSoMotCua);
                }
                // ListTraCuuHoSo was created fresh above, so this count is the first page's size.
                IsPhanTrang = phanTrangHS = ListTraCuuHoSo.Count >= 10 ? true : false;
                IsHaveData_HS = ListTraCuuHoSo.Count > 0 ? true : false;
                IsLoadingInit_HS = false;
            }
            catch (Exception ex)
            {
                // Unlike the document search, a failure here sets IsHaveData_HS to false whatever
                // the list holds, and leaves IsPhanTrang as it was.
                IsHaveData_HS = false;
                IsLoadingInit_HS = false;
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();

            }
        }
    }
}
