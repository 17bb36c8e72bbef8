/*
 * Drives a paged, filterable list of DMThongTinCongTrinhModel records fetched through
 * _connectAPI.ThongTinCongTrinh_GetAllByImei, with one shared SearchAll_imei object as the filter.
 * Setting LoaiChiTiet selects a tab: based on IsLanhDao it sets the tab labels, builds a fresh
 * filter with a TinhTrangID, sets the action button state, and reloads through GetDsDKSC. Ward,
 * street, date and keyword changes write into the same filter object and reload. Item commands
 * store the tapped record in _dsDaGuiItem, _dsDaGuiItemFile or _dsDaGuiItemXM, and later commands
 * (GoSuaChua, GoTacVu, TapTinDinhKiem, TapTinDinhKiemXM) read it from there. That means an option
 * or show-file tap has to happen first. Most commands return early while IsBusy is set.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models;
using JalleVia.Models.VPTT;
using JalleVia.Services.InfiniteScrolling;
using Microsoft.AppCenter.Crashes;
using Plugin.Clipboard;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.DangKySuaChua
{
    public class TraCuuDKSC_AllViewModel : ViewModelBase
    {
        InfiniteScrollCollection<DMThongTinCongTrinhModel> _dsDaGui;
        ObservableCollection<DMThongTinCongTrinhModel> _dsDaGui_timKiem;
        public InfiniteScrollCollection<DMThongTinCongTrinhModel> DSDaGui
        {
            get { return _dsDaGui; }
            set { SetProperty(ref _dsDaGui, value); }
        }
        /// <summary>
        /// Records remembered between taps: _dsDaGuiItem for GoSuaChua and GoTacVu,
        /// _dsDaGuiItemFile for TapTinDinhKiem, and _dsDaGuiItemXM for TapTinDinhKiemXM.
        /// </summary>
        DMThongTinCongTrinhModel _dsDaGuiItem, _dsDaGuiItemXM, _dsDaGuiItemFile;
        /// <summary>
        /// The filter that every load reads. GetDsDKSC's OnLoadMore closure reads the search
        /// property on each call, so after a tab change it pages through the new object.
        /// </summary>
        SearchAll_imei search_tam;
        public SearchAll_imei search
        {
            get => search_tam;
            set { SetProperty(ref search_tam, value); }
        }
        bool _buttonsua, _isModalOption;
        public bool ButtonSua
        {
            get => _buttonsua;
            set { SetProperty(ref _buttonsua, value); }
        }
        public bool IsModalOption
        {
            get => _isModalOption;
            set { SetProperty(ref _isModalOption, value); }
        }
        string _TextTacVu;
        public string TextTacVu
        {
            get => _TextTacVu;
            set { SetProperty(ref _TextTacVu, value); }
        }
        bool _isLanhDao;
        public bool IsLanhDao
        {
            get => _isLanhDao;
            set { SetProperty(ref _isLanhDao, value); }
        }
        string _tab1;
        public string tab1
        {
            get => _tab1;
            set { SetProperty(ref _tab1, value); }
        }
        string _tab2;
        public string tab2
        {
            get => _tab2;
            set { SetProperty(ref _tab2, value); }
        }
        string _tab3;
        public string tab3
        {
            get => _tab3;
            set { SetProperty(ref _tab3, value); }
        }
        string _loaichitiet;
        public string LoaiChiTiet
        {
            get => _loaichitiet;
            set
            {
                SetProperty(ref _loaichitiet, value);
                // A null value is stored but triggers no filter change or reload. SetProperty's
                // result is not checked, so setting the same tab again still rebuilds the filter
                // and reloads.
                if (value != null)
                {

                    // The IsLanhDao branch has two tabs and leaves tab3 unchanged. A value with no
                    // matching case, such as "3" here, keeps the current filter but still reloads
                    // at the end.
                    if (IsLanhDao == true)
                    {
                        tab1 = "Đã xác minh";
                        tab2 = "Đã duyệt";
                        switch (value)
                        {
                            case "1":
                                // Each new filter object carries only the paging fields,
                                // TinhTrangID and, on tab "2" in the other branch, UserID. Ward,
                                // street, date and keyword values on the previous object are not
                                // copied over.
                                search = new SearchAll_imei { PageNum = 1, PageSize = 10, TinhTrangID = 3 };
                                ButtonSua = true;
                                TextTacVu = "Duyệt";
                                break;
                            case "2":
                                search = new SearchAll_imei { PageNum = 1, PageSize = 10, TinhTrangID = 4 };
                                ButtonSua = false;
                                TextTacVu = "";
                                break;
                        }
                    }
                    else
                    {
                        tab1 = "Tiếp nhận";
                        tab2 = "Hẹn xác minh";
                        tab3 = "Đã xác minh";
                        switch (value)
                        {
                            case "1":
                                search = new SearchAll_imei { PageNum = 1, PageSize = 10, TinhTrangID = 1 };
                                ButtonSua = false;
                                TextTacVu = "Hẹn xác minh";
                                break;
                            case "2":
                                // Only this tab limits results to the signed-in user's UserID.
                                search = new SearchAll_imei { UserID = _appSetting.UserID, PageNum = 1, PageSize = 10, TinhTrangID = 2 };
                                ButtonSua = true;
                                TextTacVu = "Xác minh";
                                break;
                            case "3":
                                search = new SearchAll_imei { PageNum = 1, PageSize = 10, TinhTrangID = 3 };
                                ButtonSua = true;
                                TextTacVu = "";
                                break;
                        }
                    }
                    GetDsDKSC();
                }
            }
        }
        /// <summary>
        /// Resets ward, street and dates, then reloads. IsBusy stays true until GetDsDKSC clears it
        /// on success or failure. Clearing PhuongItem and DuongItem does not trigger extra loads,
        /// because both setters return early on null. The keyword on search is kept.
        /// </summary>
        public Command GoCapNhat => new Command(() =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            search.DuongID = 0;
            search.PhuongXaID = 0;
            PhuongItem = null;
            DuongItem = null;
            // The start date is midnight 90 days back. The end date keeps the current time,
            // whereas the constructor uses today's date only.
            search.TuNgay = TuNgay = DateTime.Now.Date.AddDays(-90);
            search.DenNgay = DenNgay = DateTime.Now;
            GetDsDKSC();
        });
        /// <summary>
        /// LoaiChiTiet's setter starts GetDsDKSC, which returns to this command at its first await.
        /// IsBusy is therefore released here while the fetch is still running.
        /// </summary>
        public Command ChonLoaiChiTiet => new Command<string>((id) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            LoaiChiTiet = id;
            IsBusy = false;
        });
        bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set { SetProperty(ref _isModalCopy, value); }
        }
        string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set { SetProperty(ref _textCopy, value); }
        }
        bool _isOption;
        public bool IsOption
        {
            get => _isOption;
            set { SetProperty(ref _isOption, value); }
        }

        public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
            IsModalOption = false;
        });
        /// <summary>
        /// Opening the copy sheet closes the option sheet, so only one of the two is visible at a
        /// time.
        /// </summary>
        public Command ClickOpenModalCopy => new Command<string>((item) =>
        {
            TextCopy = item;
            IsModalOption = false;
            IsModalCopy = true;
        });
        public Command ClickCopyText => new Command(() =>
        {
            IsModalCopy = false;
            // Copies whatever text ClickOpenModalCopy last stored, then shows a three-second
            // success toast.
            CrossClipboard.Current.SetText(TextCopy);
            _common.Toast("Đã sao chép", 3000, ToastPresets.Success);
        });
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });
        /// <summary>
        /// Sends TextCopy to the /ChatSharedImage page under "myUrl", with "img" set to "0". The
        /// sheet closes only after navigation completes.
        /// </summary>
        public Command ClickChuyenTiep => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                var param = new NavigationParameters();
                param.Add("myUrl", TextCopy);
                param.Add("img", "0");
                await NavigationService.NavigateAsync("/ChatSharedImage", param);
                IsModalCopy = false;
                IsBusy = false;
            }
        });

        /// <summary>
        /// Remembers the tapped record for GoSuaChua and GoTacVu, and toggles the option sheet, so
        /// a second tap on any record closes it.
        /// </summary>
        public Command GoOption => new Command<DMThongTinCongTrinhModel>((obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            _dsDaGuiItem = obj;
            IsModalOption = !IsModalOption;
            IsModalCopy = false;
            IsBusy = false;
        });
        /// <summary>
        /// Passes whatever _dsDaGuiItem holds: the record from the last GoOption or ClickShowFile
        /// tap, or null after GoTacVu has cleared it.
        /// </summary>
        public Command GoSuaChua => new Command(async () =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            IsModalOption = false;
            var param = new NavigationParameters();
            param.Add("Model", _dsDaGuiItem);
            await NavigationService.NavigateAsync("/EditTT_DKSC", param);
            IsBusy = false;
        });

        /// <summary>
        /// Picks the next step from the record's IDTinhTrang. A value of 1 opens /HenXacMinh, 2
        /// opens /XacMinh, and 3 asks for confirmation and then approves. Any other value does
        /// nothing apart from closing the sheet.
        /// </summary>
        public Command GoTacVu => new Command(async () =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            IsModalOption = false;
            if (_dsDaGuiItem != null)
            {
                var param = new NavigationParameters();
                switch (_dsDaGuiItem.IDTinhTrang)
                {
                    case 2:
                        param.Add("Model", _dsDaGuiItem);
                        await NavigationService.NavigateAsync("/XacMinh", param);
                        break;
                    case 1:
                        param.Add("Model", _dsDaGuiItem);
                        await NavigationService.NavigateAsync("/HenXacMinh", param);
                        break;
                    case 3:
                        try
                        {
                            bool kq = await _common.Confirm("Thông báo", "Xác nhận duyệt cho đăng ký sửa chữa này?", "Đồng ý", "Hủy");
                            if (kq)
                            {
                                Duyet_Resuilt model = new Duyet_Resuilt
                                {
                                    CongTrinhID = _dsDaGuiItem.CongTrinhID,
                                    FullName = _appSetting.FullName,
                                    UserID = _appSetting.UserID
                                };
                                // DuyetCongTrinh returns the device tokens to notify. Only when at
                                // least one comes back does it push a notification tagged with the
                                // CongTrinhID and "DKSC" and then reload the list. A null or empty
                                // result skips both.
                                var list_token_arr = await _connectAPI.DuyetCongTrinh(model);
                                if (list_token_arr != null && list_token_arr?.Count > 0)
                                {
                                    string title_noti = "Thông báo";
                                    string content_noti = "Đăng ký sửa chữa của Ông/Bà đã được duyệt";
                                    List<string> list_token = new List<string>();
                                    foreach (var item in list_token_arr)
                                    {
                                        list_token.Add(item.token);
                                    }
                                    await _connectAPI.PushNotifiAsync(list_token, title_noti, content_noti, _dsDaGuiItem.CongTrinhID.ToString(), "DKSC");
                                    GetDsDKSC();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Debugger.Break();
                        }
                        break;
                }
            }
            // Cleared after every run, including when the dialog is cancelled, so the next action
            // needs a fresh GoOption tap.
            _dsDaGuiItem = null;
            IsBusy = false;
        });

        /// <summary>
        /// Opens the viewer over the attachments of the record whose file panel was last opened by
        /// ClickShowFile, passing the tapped file's PicID as the position.
        /// </summary>
        public Command TapTinDinhKiem => new Command<Camera_FilePicker>((obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            if (obj != null)
                XemMedia(obj.PicID, _dsDaGuiItemFile.fileDinhKems);
            IsBusy = false;
        });
        /// <summary>
        /// Same as TapTinDinhKiem, but uses LstFileXacMinh of the record last opened by
        /// ClickShowFile_XM.
        /// </summary>
        public Command TapTinDinhKiemXM => new Command<Camera_FilePicker>((obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            if (obj != null)
                XemMedia(obj.PicID, _dsDaGuiItemXM.LstFileXacMinh);
            IsBusy = false;
        });
        /// <summary>
        /// Toggles the record's file panel. Only opening it updates _dsDaGuiItem and
        /// _dsDaGuiItemFile; closing leaves them pointing at the record.
        /// </summary>
        public Command ClickShowFile => new Command<DMThongTinCongTrinhModel>((obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            obj.IsShowItemFile = !obj.IsShowItemFile;
            if (obj.IsShowItemFile == true)
            {
                _dsDaGuiItem = obj;
                _dsDaGuiItemFile = obj;
            }
            IsBusy = false;
        });
        /// <summary>
        /// Toggles the second file panel. Only opening it updates _dsDaGuiItemXM.
        /// </summary>
        public Command ClickShowFile_XM => new Command<DMThongTinCongTrinhModel>((obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            obj.IsShowItemFile_XM = !obj.IsShowItemFile_XM;
            if (obj.IsShowItemFile_XM == true)
            {
                _dsDaGuiItemXM = obj;
            }
            IsBusy = false;
        });
        public Command GoChiTiet => new Command<DMThongTinCongTrinhModel>(async (value) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            var param = new NavigationParameters();
            param.Add("Model", value);
            await NavigationService.NavigateAsync("/ChiTietDKSC", param);
            IsBusy = false;
        });
        public Command GoChat => new Command<DMThongTinCongTrinhModel>(async (obj) =>
        {
            _common.ShowLoading("Đang vào nhóm...");
            try
            {
                _common.HideLoading();
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _common.HideLoading();
                Debugger.Break();
            }
        });
        /// <summary>
        /// Forwards the typed text to TimKiemHandle, which applies it as the keyword and reloads.
        /// </summary>
        public Command TimKiemCommand => new Command<string>((string value) =>
        {
            TimKiemHandle(value);
        });

        ObservableCollection<ListPhuong> _dmPhuongs;
        ListPhuong _phuongItem;
        ListDuong _duongItem;
        ObservableCollection<ListDuong> _dmDuongs;

        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value); }
        }

        /// <summary>
        /// Choosing a ward writes it into the filter, resets the street to 0 and clears DuongItem
        /// (its setter returns on null). PhuongDaChon then loads the ward's streets and reloads the
        /// list. A null ward, as set by GoCapNhat, changes nothing else.
        /// </summary>
        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value == null)
                    return;
                if (search != null)
                {
                    search.PhuongXaID = value.PhuongID;
                    search.DuongID = 0;
                    DuongItem = null;
                    PhuongDaChon(value.PhuongID);
                }
            }
        }

        /// <summary>
        /// Choosing a street writes DuongID into the filter and reloads. A null street, as set by
        /// PhuongItem and GoCapNhat, only clears the selection.
        /// </summary>
        public ListDuong DuongItem
        {
            get => _duongItem;
            set
            {
                SetProperty(ref _duongItem, value);
                if (value == null)
                    return;
                if (search != null)
                {
                    search.DuongID = value.DuongID;
                    GetDsDKSC();
                }
            }
        }

        public ObservableCollection<ListDuong> DmDuongs
        {
            get { return _dmDuongs; }
            set { SetProperty(ref _dmDuongs, value); }
        }


        /// <summary>
        /// Loads the ward list once per new navigation. A null result keeps the current list, and
        /// errors are reported to Crashes.
        /// </summary>
        async void GetPhuong()
        {
            try
            {
                var dmPhuong = await _connectAPI.GetPhuong();
                if (dmPhuong != null)
                    DmPhuongs = dmPhuong;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }
        /// <summary>
        /// Fetches the street list for the ward. The record list reloads only when a street list
        /// comes back, and that reload starts before DmDuongs is replaced.
        /// </summary>
        async void PhuongDaChon(int? phuongId)
        {
            try
            {
                var dmDuong = await _connectAPI.GetDuong(phuongId.ToString());
                if (dmDuong != null)
                {
                    GetDsDKSC();
                    DmDuongs = dmDuong;
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }

        DateTime? _tuNgay;
        public DateTime? TuNgay
        {
            get { return _tuNgay; }
            set { SetProperty(ref _tuNgay, value); }
        }
        DateTime? _denNgay;
        public DateTime? DenNgay
        {
            get { return _denNgay; }
            set { SetProperty(ref _denNgay, value); }
        }

        /// <summary>
        /// Reloads only when the picked day changes. For example, moving TuNgay from one day to the
        /// next copies both dates into search and reloads, while a change in time alone on the same
        /// day does nothing.
        /// </summary>
        public Command DateChange => new Command(() =>
        {
            if (search != null)
            {
                if (search.TuNgay?.Date != TuNgay?.Date || search.DenNgay?.Date != DenNgay?.Date)
                {
                    search.TuNgay = TuNgay;
                    search.DenNgay = DenNgay;
                    GetDsDKSC();
                }
            }
        });

        /// <summary>
        /// Two-tab mode is on only when RoleNameDKSC equals "DKSuaChua_LD". The starting dates go
        /// only into the backing fields, and the filter built here is replaced when LoaiChiTiet is
        /// set.
        /// </summary>
        public TraCuuDKSC_AllViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
            : base(navigationService, common, appSettings)
        {
            _tuNgay = DateTime.Now.Date.AddDays(-90);
            _denNgay = DateTime.Now.Date;
            search = new SearchAll_imei { PageNum = 1, PageSize = 10 };
            IsLanhDao = _appSetting.RoleNameDKSC == "DKSuaChua_LD" ? true : false;
            if (IsLanhDao == true)
            {
                TextTacVu = "Duyệt";
                ButtonSua = true;
            }
            else
            {
                TextTacVu = "Hẹn xác minh";
                ButtonSua = true;
            }

            // Selecting tab "1" here runs the first load from the constructor and overwrites
            // ButtonSua and TextTacVu with that tab's values.
            LoaiChiTiet = "1";
            IsLoadShimmer = true;
        }
        /// <summary>
        /// The setup below runs only on a new navigation, not when returning to this page.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                IsLoadShimmer = true;
                GetPhuong();
                // "XM" opens tab "3" and "HXM" opens tab "2", each starting another reload. For an
                // IsLanhDao user, "3" matches no case in LoaiChiTiet, so the current filter stays.
                if (parameters.ContainsKey("Model"))
                {
                    var mod = parameters["Model"].ToString();
                    switch (mod)
                    {
                        case "XM":
                            LoaiChiTiet = "3";
                            break;
                        case "HXM":
                            LoaiChiTiet = "2";
                            break;
                        default: break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from page 1. The first page is fetched directly. OnLoadMore
        /// post-increments PageNum before fetching, so the following calls request pages 2, 3 and
        /// so on. Paging continues only while a page returns at least 10 items: 10 items allows
        /// another page, and 7 stops it.
        /// </summary>
        async void GetDsDKSC()
        {
            try
            {
                search.PageNum = 1;
                IsLoadShimmer = true;
                DSDaGui = new InfiniteScrollCollection<DMThongTinCongTrinhModel>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        var page = search.PageNum++;
                        var items = await _connectAPI.ThongTinCongTrinh_GetAllByImei(search);
                        IsPhanTrang = items?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // Keeps a reference to the collection built above. If a newer call replaces
                // DSDaGui during the fetch, this result is dropped and the newer call updates the
                // flags.
                var dsHienTai = DSDaGui;
                var ds = await _connectAPI.ThongTinCongTrinh_GetAllByImei(search);
                if (dsHienTai != DSDaGui)
                    return;
                if (ds?.Count > 0)
                    DSDaGui.AddRange(ds);
                IsPhanTrang = ds?.Count >= 10 ? true : false;
                IsHaveData = ds?.Count > 0 ? true : false;
                IsLoadShimmer = false;
                // This releases the IsBusy flag set by GoCapNhat before it called this method. The
                // catch block resets IsBusy too.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // On failure, every loading flag is reset and the list is marked empty, so the
                // view leaves its shimmer and busy state.
                IsPhanTrang = false;
                IsHaveData = false;
                IsLoadingInit = false;
                IsLoadShimmer = false;
                IsLoading = false;
                IsBusy = false;
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }
        /// <summary>
        /// The keyword stays on the current filter through GoCapNhat, but is lost when a tab change
        /// builds a new filter object. IsBusy is released as soon as GetDsDKSC reaches its first
        /// await, not when the fetch finishes.
        /// </summary>
        async void TimKiemHandle(string value)
        {
            try
            {
                if (IsBusy) { return; }
                IsBusy = true;
                IsLoadShimmer = true;
                search.Keyword = value;
                GetDsDKSC();
                IsBusy = false;
            }
            catch (Exception)
            {
                IsPhanTrang = false;
                IsHaveData = false;
                IsLoadShimmer = false;
                IsBusy = false;
                Debugger.Break();
            }
        }
        /// <summary>
        /// Builds absolute URLs by joining Url_Web with each UrlIMG after removing its leading
        /// slashes. For example, "/a/b.jpg" becomes Url_Web followed by "a/b.jpg". It then opens
        /// the media viewer at position pos.
        /// </summary>
        async void XemMedia(int pos, List<Camera_FilePicker> camera_FilePicker)
        {
            var param = new NavigationParameters();
            List<string> lst = new List<string>();
            foreach (var item in camera_FilePicker)
            {
                lst.Add(_connectAPI.Url_Web + item.UrlIMG.TrimStart('/'));
            }
            param.Add("ImgURL", lst);
            param.Add("Pos", pos);
            await NavigationService.NavigateAsync($"/Modal_ViewMedia", param);
        }
    }
}
