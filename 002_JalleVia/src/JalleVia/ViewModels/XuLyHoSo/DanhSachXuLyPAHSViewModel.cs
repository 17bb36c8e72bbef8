/*
 * Shows a pageable list of ThongKePhanAnhHoSo_List rows from App._connectAPI.DanhSachXuLyPAHS,
 * filtered by the selected LoaiPhanAnhDoThi, the _tinhtrang/_hxl pair set by ChonHXLCommnand, and
 * the current user name. Each reload builds a fresh InfiniteScrollCollection whose OnLoadMore
 * closure keeps its own page counter, so a filter change or a navigation replaces the list instead
 * of appending to it. XuLyCommand opens the modal and stores the tapped row's ids. XuLyPAHSCommand
 * later reads those ids to navigate or to call SendTinRac. Rows are removed locally when
 * SendTinRac succeeds or when a "_itemBienBan" message carries their id, and Destroy drops that
 * subscription.
 */
using JalleVia.Commons;
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Modal;
using Newtonsoft.Json;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalleVia.ViewModels.XuLyHoSo
{
    public class DanhSachXuLyPAHSViewModel : ViewModelBase
    {
        public DanhSachXuLyPAHSViewModel(INavigationService navigationService) : base(navigationService)
        {
            // GetLoaiViPham is async void, so the constructor does not wait for it;
            // DMLoaiPhanAnhDT is filled in whenever the call completes.
            GetLoaiViPham();

            // The id arrives as a string and is compared with PhanAnhHoSoID.ToString(), so the
            // message "42" removes the row whose id is 42.
            MessagingCenter.Subscribe<string>(this, "_itemBienBan", (id) =>
            {
                DSXuLy.Remove(DSXuLy.Where(x => x.PhanAnhHoSoID.ToString() == id).FirstOrDefault());
            });
        }

        /// <summary>
        /// Filter values passed to DanhSachXuLyPAHS; only ChonHXLCommnand assigns them, so both
        /// stay null until a choice is made.
        /// </summary>
        string _hxl;
        string _tinhtrang;

        private string _loaiXuLy;

        public string LoaiXuLy
        {
            get { return _loaiXuLy; }
            set { SetProperty(ref _loaiXuLy, value); }
        }

        private bool _isModalXuLy;

        public bool IsModalXuLy
        {
            get { return _isModalXuLy; }
            set { SetProperty(ref _isModalXuLy, value); }
        }

        /// <summary>
        /// Hold the row last chosen through XuLyCommand, because opening the modal and picking an
        /// action are separate commands; XuLyPAHSCommand reads whatever was stored last.
        /// </summary>
        private long? _pahsId;
        private int? _tinhTrangID;

        public Command XuLyCommand
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>((obj) =>
                {
                    IsModalXuLy = true;
                    _pahsId = obj.PhanAnhHoSoID;
                    _tinhTrangID = obj.TinhTrangID;
                });
            }
        }

        public Command ClickCloseModalXuLy
        {
            get
            {
                return new Command(() =>
                {
                    IsModalXuLy = false;
                });
            }
        }

        public Command XuLyPAHSCommand
        {
            get
            {
                return new Command<string>(async (item) =>
                {
                    var parSend = new NavigationParameters();
                    parSend.Add("PhanAnhHoSoID", _pahsId);
                    parSend.Add("TinhTrangID", _tinhTrangID);
                    // The modal is closed before any branch runs, so it is already gone when
                    // navigation starts or the confirmation alert appears.
                    IsModalXuLy = false;

                    // "1" leads to XuLyPAHSViewModel and "2" to ChuyenPAHSViewModel, both with the
                    // stored ids. Any other value asks for confirmation and then calls SendTinRac.
                    if (item == "1")
                        await NavigationService.NavigateToAsync<XuLyPAHSViewModel>(parSend);
                    else if (item == "2")
                        await NavigationService.NavigateToAsync<ChuyenPAHSViewModel>(parSend);
                    else
                    {
                        var _is = await Application.Current.MainPage.DisplayAlert("Thông Báo", "Bạn có muốn đưa tin này vào mục Tin Rác ?", "Có", "Không");
                        if (_is)
                        {
                            App._common.ShowLoading("Đang xử lý");

                            // A false result keeps the row in the list.
                            var _result = await App._connectAPI.SendTinRac(_pahsId.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.UserName, App._appSetting.FullName, "", true);
                            App._common.HideLoading();
                            if (_result)
                            {
                                // Matches on the numeric _pahsId rather than on a string, unlike
                                // the message handler in the constructor.
                                DSXuLy?.Remove(DSXuLy.Where(x => x.PhanAnhHoSoID == _pahsId).FirstOrDefault());
                                App._common.Toast("Đã chuyển vào tin rác", 3000);
                            }
                            else
                                App._common.Toast("Không thể chuyển vào tin rác", 3000);
                        }
                    }

                });
            }
        }

        public ICommand ItemTappedCommand
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async (itemvp) =>
                {
                    var par = new NavigationParameters();
                    // The detail page gets the row id under the key "ViPhamID", together with
                    // IsXuLy = true.
                    par.Add("ViPhamID", itemvp.PhanAnhHoSoID);
                    par.Add("IsXuLy", true);

                    await NavigationService.NavigateToAsync<ChiTietPAHSViewModel>(par);
                });
            }
        }

        public Command ChonHXLCommnand
        {
            get
            {
                // Choosing a new value other than "DXL" sets _tinhtrang "CXL" and _hxl to that
                // value, and "DXL" sets _tinhtrang "DXL" with no _hxl. Choosing the current value
                // again clears _hxl and LoaiXuLy but keeps _tinhtrang. For example, "X" gives
                // CXL/X, and tapping "X" again gives CXL/null.
                return new Command<string>((loai) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (LoaiXuLy != loai)
                    {
                        if (loai != "DXL")
                        {
                            _tinhtrang = "CXL";
                            _hxl = loai;
                        }
                        else
                        {
                            _hxl = null;
                            _tinhtrang = "DXL";
                        }

                        LoaiXuLy = loai;
                    }
                    else
                    {
                        _hxl = null;
                        LoaiXuLy = null;
                    }

                    GetDsTraCuuViPham();
                    // GetDsTraCuuViPham returns at its first await, so IsBusy only guards the
                    // synchronous part; the fetch itself is still running here.
                    IsBusy = false;
                });
            }
        }

        private List<LoaiPhanAnhDoThi> _dmLoaiPhanAnhDT;

        public List<LoaiPhanAnhDoThi> DMLoaiPhanAnhDT
        {
            get { return _dmLoaiPhanAnhDT; }
            set { SetProperty(ref _dmLoaiPhanAnhDT, value); }
        }

        private LoaiPhanAnhDoThi _itemLoaiViPham;

        public LoaiPhanAnhDoThi ItemLoaiViPham
        {
            get { return _itemLoaiViPham; }
            set
            {
                SetProperty(ref _itemLoaiViPham, value);
                // The list is reloaded on every assignment, whether or not SetProperty saw a
                // change.
                GetDsTraCuuViPham();
            }
        }

        private async void GetLoaiViPham()
        {
            try
            {
                // Errors go to the console, and a null result leaves DMLoaiPhanAnhDT as it was.
                var _data = await App._connectAPI.LoaiPhanAnhDoThi_HoSo();

                if (_data != null)
                    DMLoaiPhanAnhDT = new List<LoaiPhanAnhDoThi>(_data);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private InfiniteScrollCollection<ThongKePhanAnhHoSo_List> _dsXuLy;

        public InfiniteScrollCollection<ThongKePhanAnhHoSo_List> DSXuLy
        {
            get { return _dsXuLy; }
            set { SetProperty(ref _dsXuLy, value); }
        }

        private async void GetDsTraCuuViPham()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                // The OnLoadMore closure captures this counter, so after page 1 is loaded below,
                // the first scroll load asks for page 2, the next for page 3, and so on.
                int _pageIndex = 1;

                var _collection = new InfiniteScrollCollection<ThongKePhanAnhHoSo_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        _pageIndex++;
                        var _data = await App._connectAPI.DanhSachXuLyPAHS(ItemLoaiViPham?.LoaiViPhamID.ToString(), _tinhtrang, App._appSetting.UserName, _hxl, _pageIndex.ToString());
                        if (_data != null)
                        {
                            foreach (var item in _data)
                            {
                                // Relative paths get the Url_Web prefix; null URLs stay null. The
                                // same prefixing is applied to the first page below.
                                if(item.URL1 != null)
                                    item.URL1 = App._connectAPI.Url_Web + item.URL1;
                                if (item.URL2 != null)
                                    item.URL2 = App._connectAPI.Url_Web + item.URL2;
                                if (item.URL3 != null)
                                    item.URL3 = App._connectAPI.Url_Web + item.URL3;
                            }
                        }

                        // A page of 10 or more rows allows another load through OnCanLoadMore.
                        // With 7 rows, or a null result (null >= 10 is false), paging stops.
                        IsPhanTrang = _data?.Count >= 10;
                        IsLoading = false;

                        return _data;
                    },
                    OnCanLoadMore = () => IsPhanTrang
                };

                // The collection is published before its first page arrives, which makes it the
                // marker for the staleness check below.
                DSXuLy = _collection;
                var _dulieu = await App._connectAPI.DanhSachXuLyPAHS(ItemLoaiViPham?.LoaiViPhamID.ToString(), _tinhtrang, App._appSetting.UserName, _hxl, _pageIndex.ToString());
                // If another reload replaced DSXuLy during the await, this older result is
                // dropped, so it neither adds rows to the newer list nor overwrites its flags.
                if (DSXuLy != _collection)
                    return;
                if (_dulieu != null)
                {
                    foreach (var item in _dulieu)
                    {
                        if (item.URL1 != null)
                            item.URL1 = App._connectAPI.Url_Web + item.URL1;
                        if (item.URL2 != null)
                            item.URL2 = App._connectAPI.Url_Web + item.URL2;
                        if (item.URL3 != null)
                            item.URL3 = App._connectAPI.Url_Web + item.URL3;
                    }
                    _collection.AddRange(_dulieu);
                }

                IsPhanTrang = _dulieu?.Count >= 10;
                // IsHaveData, set true before the fetch, ends up false for a null or empty first
                // page.
                IsHaveData = _dulieu?.Count > 0;
                IsLoadingInit = false;
            }
            catch (Exception exx)
            {
                // On failure only the initial-loading flag is cleared; IsHaveData and the
                // published empty collection stay as they are.
                IsLoadingInit = false;
                Console.WriteLine(exx);
            }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Coming back reloads only when the returning page passes "loadPage"; every other
            // navigation type always reloads the list and the deadline data.
            if (navigationType == NavigationType.Back)
            {
                if (parameters.ContainsKey("loadPage"))
                {
                    GetDsTraCuuViPham();
                    Task.Run(() => GetHanXuLy());
                }
            }
            else
            {
                GetDsTraCuuViPham();
                Task.Run(() => GetHanXuLy());
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private HanXuLyObject _hanXuLy;

        public HanXuLyObject Hanxuly
        {
            get { return _hanXuLy; }
            set { SetProperty(ref _hanXuLy, value); }
        }

        private async void GetHanXuLy()
        {
            try
            {
                // Failures are swallowed, and a null result keeps the previous Hanxuly.
                var _data = await App._connectAPI.TinhHanXuLyPAHS(App._appSetting.UserName);
                if(_data != null)
                {
                    Hanxuly = _data;
                }
            }
            catch (Exception)
            {

            }
        }

        public Command XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    var par = new NavigationParameters();
                    var _imglist = new List<string>();
                    // tep holds '@'-separated relative paths. For example, "a.jpg@@b.jpg" yields
                    // Url_Web+"a.jpg" and Url_Web+"b.jpg", because empty pieces are skipped. A
                    // null or empty tep still opens the viewer, with an empty list.
                    if (!string.IsNullOrEmpty(tep))
                    {
                        foreach (string itemTep in tep.Split('@'))
                        {
                            if (!string.IsNullOrEmpty(itemTep))
                            {
                                _imglist.Add(App._connectAPI.Url_Web + itemTep);
                            }
                        }
                    }
                    par.Add("ImgURL", _imglist);
                    par.Add("Loai", "Link");
                    par.Add("Pos", 0);
                    await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(par);

                    IsBusy = false;
                });
            }
        }

        public ICommand GoChat
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async (obj) =>
                {
                    // Loading is shown and hidden through this local Common instance, while the
                    // group name still comes from App._common.
                    var _common = new Common();
                    try
                    {
                        // The loading indicator is shown only once IsBusy is taken.
                        // IsBusy is reset in the catch, so after an exception the chat can
                        // be opened again.
                        if (IsBusy)
                            return;

                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");
                        var _data = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "12", obj.PhanAnhHoSoID, App._appSetting.UserID, App._appSetting.DonViID);
                        // A null result only hides the indicator; no navigation happens, and
                        // IsBusy is released below.
                        if (_data != null)
                        {
                            var parameter = new NavigationParameters();
                            var infoGroup = new LichSuModel
                            {
                                groupCode = _data.groupCode,
                                groupId = _data.groupId,
                                FullName = App._common.GetNameGroupCongViec(_data.groupCode),
                                groupName = _data.groupName,
                                FlagIDGroup = obj.PhanAnhHoSoID
                            };
                            parameter.Add("infoGroup", infoGroup);
                            // The indicator is hidden before awaiting navigation so it does not
                            // stay over the chat page.
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync<ChatCongViecViewModel>(parameter);
                        }
                        else
                            _common.HideLoading();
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

        public override void Destroy()
        {
            base.Destroy();
            // Drops the "_itemBienBan" handler registered in the constructor, so removed-row
            // messages stop reaching this instance.
            MessagingCenter.Unsubscribe<string>(this, "_itemBienBan");
        }
    }
}
