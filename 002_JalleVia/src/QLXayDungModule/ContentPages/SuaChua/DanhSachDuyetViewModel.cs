/*
 * Drives a paged list of repair registrations awaiting a leader's approval, with search,
 * attachment viewing, and approve or reject actions. On a push navigation the list is cleared, the
 * reason catalogue is requested, and GetData loads page one. Later pages come from
 * ItemThresholdReachedCommand; each call appends up to five items and advances ItemThreshold,
 * until an empty page or an error sets it to -1. Search and the popup callback both reset the list
 * and ItemThreshold to 1 before reloading. Approve and reject send a confirmation first and open
 * PopupAcceptView only on a positive result, passing the reload callback so the list refreshes
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.PopupPages;
using QLXayDungModule.ContentPages.PopupPages.Media.OpenFiles;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Forms;
using SuaChuaResult = ShareXayDung.Models.SuaChuaResult;



namespace QLXayDungModule.ContentPages.SuaChua
{
    /// <summary>
    /// Each command property builds a new Command on every read, so the view gets a fresh instance
    /// whenever it reads the binding. Most commands share the IsBusy flag, so only one such action
    /// runs at a time.
    /// </summary>
    class DanhSachDuyetViewModel : MainViewModelBase
    {
        public const string isReloadParam = "isReload";
        private readonly IDanhMucDb danhmucserviceAPI;
        private readonly IXacNhanCongTrinhServiceAPI confirmServiceAPI;
        private readonly IDangKySuaChuaDb dangKySuaChuaDb;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigUserDialog configUserDialog;


        /// <summary>
        /// Reused for every page request; GetData overwrites its search key, page number, page size
        /// and user fields before each call, so none of those values carry over from an earlier
        /// request.
        /// </summary>
        private ShareXayDung.Models.DashboardGetList_Param kiemtrakphep_param = new ShareXayDung.Models.DashboardGetList_Param();

        /// <summary>
        /// Search text for GetData, set only by TimKiemCommand and kept afterwards, so later page
        /// loads and reloads from the popup callback stay filtered by the last search.
        /// </summary>
        private string keySearch = null;
        /// <summary>
        /// Set to 1 while TimKiemCommand's load runs and back to 0 when it ends.
        /// </summary>
        public int search = 0;
        /// <summary>
        /// Page number for the next GetData call, starting at 1. GetData raises it by one after a
        /// non-empty page and sets it to -1 once a page comes back empty or the load throws.
        /// </summary>
        int _itemThreshold = 1;

        private ObservableCollection<SuaChuaResult> _SuaChuaTrucTuyen_Results;
        public ObservableCollection<SuaChuaResult> SuaChuaTrucTuyen_Results
        {
            get
            {
                return _SuaChuaTrucTuyen_Results;
            }
            set
            {
                SetProperty(ref _SuaChuaTrucTuyen_Results, value);
            }
        }

        /// <summary>
        /// Example: after pages 1 and 2 load with five items each, it is 3; if page 3 is empty it
        /// becomes -1 and stays there until a search or the callback resets it to 1.
        /// </summary>
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set
            {
                SetProperty(ref _itemThreshold, value);
            }
        }

        private ObservableCollection<CameraQLXDModel> _danhSachMedia;
        public ObservableCollection<CameraQLXDModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { SetProperty(ref _danhSachMedia, value); }
        }

        private DanhMucLyDoParam dmparam = new DanhMucLyDoParam();
        private ObservableCollection<DanhMucSelectedModel> _DanhMucLyDo_Results;
        public ObservableCollection<DanhMucSelectedModel> DanhMucLyDo_Results
        {
            get
            {
                return _DanhMucLyDo_Results;
            }
            set
            {
                SetProperty(ref _DanhMucLyDo_Results, value);
            }
        }
        private string _NDKDY;
        public string NDKDY
        {
            get
            {
                return _NDKDY;
            }
            set
            {
                SetProperty(ref _NDKDY, value);
            }
        }


        public Command HangMucCommand
        {
            get
            {
                // Toggles whether the tapped item's category list is shown; GetData creates every
                // item with it hidden.
                return new Command(value =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    var item = value as SuaChuaResult;
                    if (item != null)
                    {
                        item.isShowHangMuc = !item.isShowHangMuc;
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Opens the tapped item's appraisal attachments in PopupShowFileView, which receives
        /// XemTapTinAlfrescoCommand to open a single file by its URL.
        /// </summary>
        public Command XemTapTinThamDinh
        {
            get
            {
                return new Command(async item =>
                {

                    if (IsBusy)
                        return;

                    IsBusy = true;
                    var tepdinhkem = item as ShareXayDung.Models.SuaChuaResult;
                    if (tepdinhkem != null && tepdinhkem.lstTepDinhKemThamDinh != null && tepdinhkem.lstTepDinhKemThamDinh.Count > 0)
                    {
                        // Only the first attachment's LoaiTep is passed to the popup, as the file
                        // type for the whole list. An empty list opens no popup.
                        int loaitepphaply = int.Parse(tepdinhkem.lstTepDinhKemThamDinh[0].LoaiTep.ToString());
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupShowFileView(XemTapTinAlfrescoCommand, tepdinhkem.lstTepDinhKemThamDinh, loaitepphaply));
                    }
                    IsBusy = false;
                });
            }
        }

        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async url =>
                {

                    if (IsBusy)
                        return;

                    IsBusy = true;

                    // The viewer navigation is queued on the UI thread and not awaited, so IsBusy
                    // is cleared as soon as it is queued rather than when the viewer opens.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await OnNavigationFileViewerAlfresco(url);
                    });

                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Same flow as XemTapTinThamDinh, but for the item's lstTepDinhKem list.
        /// </summary>
        public Command XemTapTin
        {
            get
            {
                return new Command(async item =>
                {

                    if (IsBusy)
                        return;

                    IsBusy = true;
                    var tepdinhkem = item as ShareXayDung.Models.SuaChuaResult;
                    if (tepdinhkem != null && tepdinhkem.lstTepDinhKem != null && tepdinhkem.lstTepDinhKem.Count > 0)
                    {
                        // As with the appraisal files, the first file's LoaiTep sets the type for
                        // the whole list; LoaiTep must render as integer text, since int.Parse
                        // throws otherwise.
                        int loaitepphaply = int.Parse(tepdinhkem.lstTepDinhKem[0].LoaiTep.ToString());
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupShowFileView(XemTapTinAlfrescoCommand, tepdinhkem.lstTepDinhKem, loaitepphaply));
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Same flow again, for the second attachment list lstTepDinhKem2.
        /// </summary>
        public Command XemTapTin2
        {
            get
            {
                return new Command(async item =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    var tepdinhkem = item as ShareXayDung.Models.SuaChuaResult;
                    if (tepdinhkem != null && tepdinhkem.lstTepDinhKem2 != null && tepdinhkem.lstTepDinhKem2.Count > 0)
                    {
                        int loaitephiontrang = int.Parse(tepdinhkem.lstTepDinhKem2[0].LoaiTep.ToString());
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupShowFileView(XemTapTinAlfrescoCommand, tepdinhkem.lstTepDinhKem2, loaitephiontrang));
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Loads the next page when the list nears its end. It checks IsLoading instead of IsBusy,
        /// so it does not wait on the other commands and only blocks a second overlapping page
        /// load.
        /// </summary>
        public Command ItemThresholdReachedCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsLoading)
                        return;

                    IsLoading = true;
                    await GetData();
                    IsLoading = false;
                });
            }
        }

        public ICommand TimKiemCommand
        {
            get
            {
                return new Command<string>(async keySearch =>
                {

                    if (IsBusy)
                        return;
                    IsBusy = true;
                    search = 1;
                    // The lambda parameter shadows the field, hence this.keySearch; the stored
                    // text also applies to every later page load.
                    this.keySearch = keySearch;
                    // Clearing the list and restarting at page 1 makes GetData fill it with the
                    // first page of matches instead of appending to the old results.
                    SuaChuaTrucTuyen_Results = new ObservableCollection<SuaChuaResult>();
                    ItemThreshold = 1;
                    await GetData();
                    search = 0;
                    IsBusy = false;
                });
            }
        }

        public Command AcceptCommand
        {
            get
            {
                return new Command(async item =>
                {

                    if (IsBusy)
                        return;

                    IsBusy = true;

                    var sc = item as ShareXayDung.Models.SuaChuaResult;

                    if (sc != null)
                    {
                        // ID is parsed from its text form, so it must be integer text. Status LDD
                        // and function TLD mark this as a leader approval, with unit, department
                        // and user details taken from configData.
                        XacNhanParam _xn_param = new XacNhanParam();
                        _xn_param.DonViID = configData.GetDonViID();
                        _xn_param.ID = int.Parse(sc.ID.ToString());
                        _xn_param.YkienLanhDao = "Duyệt";
                        _xn_param.MaTinhTrang = "LDD";
                        _xn_param.UserID = configData.GetUserID();
                        _xn_param.LanhDaoDuyet = true;
                        _xn_param.MaChucNang = "TLD";
                        _xn_param.PhongBanID = configData.GetPhongBanID();
                        _xn_param.UserNames = configData.GetUserName();
                        _xn_param.TenCanBo = configData.GetFullName();

                        dmparam.PhanLoai = ShareXayDung.Models.PhanLoaiLyDo.LanhDaoDuyet;

                        ObservableCollection<DanhMucSelectedModel> dmNew = new ObservableCollection<DanhMucSelectedModel>();
                        // Only reasons flagged IsDongY are passed to the popup, copied with
                        // IsSelected cleared so no choice starts ticked. The list is non-null
                        // after a push navigation because GetDMThamDinh assigns it before its
                        // first await.
                        foreach (DanhMucSelectedModel item1 in DanhMucLyDo_Results)
                        {
                            if (item1.IsDongY == true)
                            {
                                dmNew.Add(new DanhMucSelectedModel()
                                {
                                    ID = item1.ID,
                                    IsDongY = item1.IsDongY,
                                    IsSelected = false,
                                    PhanLoai = item1.PhanLoai,
                                    TenLyDo = item1.TenLyDo
                                });
                            }
                        }
                        // A result above zero counts as success; zero or a negative value shows
                        // the warning toast and opens no popup.
                        var result = await confirmServiceAPI.XacNhanCongTrinh(_xn_param);
                        if (result > 0)
                        {
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupAcceptView(NavigationService, sc, dmNew, null, null, confirmServiceAPI, configData, true, CallbackThamDinhCommand));
                        }
                        else
                        {
                            configUserDialog.Toast("Gửi không thành công.", ConfigSettings.StyleMessageToast.WARNING);
                        }
                    }

                    IsBusy = false;
                });
            }
        }

        public Command UnAcceptCommand
        {
            get
            {
                return new Command(async item =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    var sc = item as ShareXayDung.Models.SuaChuaResult;

                    if (sc != null)
                    {
                        // Differs from the approval request in status KGQ, function HUY and the
                        // rejection opinion text; ID is parsed from text the same way.
                        XacNhanParam ThamDinhCongTrinhParam = new XacNhanParam();
                        ThamDinhCongTrinhParam.DonViID = configData.GetDonViID();
                        ThamDinhCongTrinhParam.ID = int.Parse(sc.ID.ToString());
                        ThamDinhCongTrinhParam.YkienLanhDao = "Không duyệt";
                        ThamDinhCongTrinhParam.MaTinhTrang = "KGQ";
                        ThamDinhCongTrinhParam.UserID = configData.GetUserID();
                        ThamDinhCongTrinhParam.LanhDaoDuyet = true;
                        ThamDinhCongTrinhParam.UserNames = configData.GetUserName();
                        ThamDinhCongTrinhParam.MaChucNang = "HUY";
                        ThamDinhCongTrinhParam.TenCanBo = configData.GetFullName();

                        // The reject is sent first; its popup, with no reason list, shows only when
                        // the service returns a positive value.
                        var result = await confirmServiceAPI.XacNhanCongTrinh(ThamDinhCongTrinhParam);
                        if (result > 0)
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupAcceptView(NavigationService, sc, null, null, null, confirmServiceAPI, configData, true, CallbackThamDinhCommand));
                        else
                            configUserDialog.Toast("Gửi không thành công.", ConfigSettings.StyleMessageToast.WARNING);
                    }

                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Passed to both popups. It clears the list and restarts at page 1, keeping the current
        /// search text, then reloads; it has no IsBusy or IsLoading guard.
        /// </summary>
        public Command CallbackThamDinhCommand
        {
            get
            {
                return new Command(async item =>
                {
                    ItemThreshold = 1;
                    SuaChuaTrucTuyen_Results = new ObservableCollection<SuaChuaResult>();
                    await GetData();
                });
            }
        }
        /// <summary>
        /// IsHaveData starts true, so the empty state is not shown before the first load finishes.
        /// </summary>
        public DanhSachDuyetViewModel(INavigationService navigationService,IDangKySuaChuaDb dangKySuaChuaDb,
            IConfigUtils configUtils, IConfigData configData, IConfigUserDialog configUserDialog, IDanhMucDb danhmucserviceAPI
            , IXacNhanCongTrinhServiceAPI confirmServiceAPI
            ) : base(navigationService)
        {
            this.dangKySuaChuaDb = dangKySuaChuaDb;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configUserDialog = configUserDialog;
            this.danhmucserviceAPI = danhmucserviceAPI;
            this.confirmServiceAPI = confirmServiceAPI;
            IsHaveData = true;

        }

        /// <summary>
        /// Only a push starts fresh; any other navigation type leaves the list and paging position
        /// as they were. The loading indicator shown here is hidden by GetData's finally block, on
        /// success or failure.
        /// </summary>
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Push)
            {
                SuaChuaTrucTuyen_Results = new ObservableCollection<SuaChuaResult>();
                DanhSachMedia = new ObservableCollection<CameraQLXDModel>();
                configUserDialog.ShowLoading();
                // Not awaited. It assigns an empty reason list synchronously before its service
                // call, then fills that list when the call completes.
                GetDMThamDinh();
                await GetData();
            }
        }

        /// <summary>
        /// async void: the caller cannot await it, so the reason list may arrive after GetData. A
        /// failed load is logged here and leaves the list empty.
        /// </summary>
        public async void GetDMThamDinh()
        {
            // Selects the leader-approval category of reasons for the catalogue request.
            dmparam.PhanLoai = ShareXayDung.Models.PhanLoaiLyDo.LanhDaoDuyet;

            DanhMucLyDo_Results = new ObservableCollection<DanhMucSelectedModel>();
            List<DanhMucLyDoResult> result = null;
            try
            {
                result = await danhmucserviceAPI.GET_DM_LYDO(dmparam);
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachDuyetViewModel", "GetDMThamDinh");
            }

            // A null result from a failed call and an empty list both leave DanhMucLyDo_Results
            // empty.
            if (result?.Count > 0)
            {
                foreach (DanhMucLyDoResult item in result)
                {

                    DanhMucLyDo_Results.Add(new DanhMucSelectedModel()
                    {
                        ID = item.ID,
                        IsDongY = item.IsDongY,
                        IsSelected = false,
                        PhanLoai = item.PhanLoai,
                        TenLyDo = item.TenLyDo
                    });
                }
            }
        }

        /// <summary>
        /// Returns true only when a page had items. It sends page ItemThreshold, sized five, with
        /// the search text and user scope, appends copies of the results and advances the page; an
        /// empty page or a failure falls through to set ItemThreshold to -1.
        /// </summary>
        private async Task<bool> GetData()
        {
            try
            {

                kiemtrakphep_param.KeySearch = keySearch;
                kiemtrakphep_param.PageNum = ItemThreshold;
                // Page size is fixed at five, so ItemThreshold counts pages, not items.
                kiemtrakphep_param.PageSize = 5;
                kiemtrakphep_param.UserID = configData.GetUserID();
                kiemtrakphep_param.DonViID = configData.GetDonViID();
                kiemtrakphep_param.PhuongXaID_CurrentUser = configData.GetPhuongXaID();

                List<ShareXayDung.Models.SuaChuaResult> sc = null;

                sc = await dangKySuaChuaDb.DuyetDangKySuaChua_DashboardList(kiemtrakphep_param);

                if (sc?.Count > 0)
                {
                    foreach (ShareXayDung.Models.SuaChuaResult item in sc)
                    {
                        // Each item is copied into a new SuaChuaResult with isShowHangMuc forced
                        // to false, so every row starts collapsed; fields not listed here are not
                        // copied.
                        SuaChuaTrucTuyen_Results.Add(new SuaChuaResult()
                        {
                            ApID = item.ApID,
                            ChuDauTu = item.ChuDauTu,
                            DiaChi = item.DiaChi,
                            DSHangMuc = item.DSHangMuc,
                            DuongID = item.DuongID,
                            GPS_lat = item.GPS_lat,
                            GPS_lng = item.GPS_lng,
                            ID = item.ID,
                            IsDongY = item.IsDongY,
                            isShowHangMuc = false,
                            IsTepDinhKemHT = item.IsTepDinhKemHT,
                            IsTepDinhKemPL = item.IsTepDinhKemPL,
                            IsWeb = item.IsWeb,
                            YKienDeXuat = item.YKienDeXuat,
                            SoThua = item.SoThua,
                            SoLanKiemTra = item.SoLanKiemTra,
                            SoTo = item.SoTo,
                            TenTinhTrang = item.TenTinhTrang,
                            KiemTraID = item.KiemTraID,
                            TepDinhKem = item.TepDinhKem,
                            lstTepDinhKem = item.lstTepDinhKem,
                            lstTepDinhKem2 = item.lstTepDinhKem2,
                            TitleTepDinhKem1 = item.TitleTepDinhKem1,
                            TitleTepDinhKem2 = item.TitleTepDinhKem2,
                            lstTepDinhKemThamDinh = item.lstTepDinhKemThamDinh,
                            NgayDuKienKTKeTiep = item.NgayDuKienKTKeTiep,
                            NgayHoanThanh = item.NgayHoanThanh,
                            NgayKhoiCong = item.NgayKhoiCong,
                            NgayKiemTraCuoi = item.NgayKiemTraCuoi,
                            NgayTao = item.NgayTao,
                            TepDinhKemThamDinh = item.TepDinhKemThamDinh,
                            TepDinhKem_HienTrang = item.TepDinhKem_HienTrang,
                            TepDinhKem_PhapLy = item.TepDinhKem_PhapLy,
                            UserNguoiNop = item.UserNguoiNop,
                            NoiDungDangKy = item.NoiDungDangKy,
                            PhuongXaID = item.PhuongXaID

                        });
                    }

                    // Example: page 2 returns five items, so ItemThreshold goes from 2 to 3 and
                    // the method returns before the -1 reset below.
                    ItemThreshold = ItemThreshold + 1;
                    IsHaveData = true;
                    return true;
                }
                else
                {

                    // An empty page after earlier pages keeps IsHaveData true; only a list that is
                    // still empty shows the no-data state.
                    if (SuaChuaTrucTuyen_Results.Count <= 0)
                    {
                        IsHaveData = false;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception marks no data, even when earlier pages are already in the list.
                IsHaveData = false;
                WriteLogApp.ExceptionLog(ex, "DanhSachThamDinhViewModel", "GetData");

            }
            finally
            {
                // Runs on every path, matching the ShowLoading in OnNavigationAsync; it is also
                // called for page loads and searches that never showed the indicator.
                configUserDialog.HideLoading();
            }
            // Reached after an empty page or an exception. The -1 marks that no further page
            // should be requested until a search or the callback resets it to 1.
            ItemThreshold = -1;
            return false;
        }
    }
}
