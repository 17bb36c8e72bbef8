/*
 * Shows a paged, searchable list of SuaChuaResult records fetched five at a time from the
 * dashboard list call, and opens the popups and the navigation target that act on one record.
 * OnNavigationAsync clears the lists, starts loading the reason catalogue without awaiting it, and
 * loads the first page. Later pages load through ItemThresholdReachedCommand, and searches or
 * popup callbacks start again from page one. ItemThreshold is both the next page number and the
 * paging switch: GetData raises it after a non-empty page and sets it to -1 once a page comes back
 * empty or fails. Most commands share the IsBusy flag so that a second tap while one runs is
 * ignored.
 */
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ShareXayDung.Interfaces;
using Xamarin.Forms;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using NugetNavigation;
using JalleVia.Modules.QLXayDung.ContentPages.PopupPages;
using QLXayDungModule;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.PopupPages.Media.OpenFiles;
using SuaChuaResult = ShareXayDung.Models.SuaChuaResult;

namespace QLXayDungModule.ContentPages.SuaChua
{
    /// <summary>
    /// Binds one list of records to the view and gathers the per-record actions: viewing either
    /// attachment list, opening the record in ThamDinhViewModel, rejecting it, scheduling an
    /// inspection and expanding its item list.
    /// </summary>
    class DanhSachThamDinhViewModel : MainViewModelBase
    {
        /// <summary>
        /// One query object is reused for every page request, and GetData overwrites each of its
        /// fields before each call.
        /// </summary>
        DashboardGetList_Param kiemtrakphep_param = new DashboardGetList_Param();

        public const string isReloadParam = "isReload";
        private readonly IDanhMucDb danhmucserviceAPI;
        private readonly IXacNhanCongTrinhServiceAPI confirmServiceAPI;
        private readonly IDangKySuaChuaDb dangKySuaChuaDb;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigUserDialog configUserDialog;

        private string keySearch;
        public int search = 0;
        /// <summary>
        /// Holds the page number to request next: 1 for a fresh list, raised after each non-empty
        /// page, and -1 once no more pages should be fetched.
        /// </summary>
        int _itemThreshold = 1; // start loading item
        ObservableCollection<SuaChuaResult> _SuaChuaTrucTuyen_Results;

        ObservableCollection<CameraQLXDModel> _danhSachMedia;
        ObservableCollection<DanhMucSelectedModel> _DanhMucLyDo_Results;
        /// <summary>
        /// Query for the reason catalogue. Its category is set before each use.
        /// </summary>
        DanhMucLyDoParam dmparam = new DanhMucLyDoParam();

        string _NDKDY;

        #region Properties
        public ObservableCollection<SuaChuaResult> SuaChuaTrucTuyen_Results
        {
            get => _SuaChuaTrucTuyen_Results;
            set
            {
                SetProperty(ref _SuaChuaTrucTuyen_Results, value);
            }
        }

        public int ItemThreshold
        {
            get => _itemThreshold;
            set
            {
                SetProperty(ref _itemThreshold, value);
            }
        }

        public ObservableCollection<CameraQLXDModel> DanhSachMedia
        {
            get => _danhSachMedia;
            set
            {
                SetProperty(ref _danhSachMedia, value);
            }
        }

        public ObservableCollection<DanhMucSelectedModel> DanhMucLyDo_Results
        {
            get => _DanhMucLyDo_Results;
            set
            {
                SetProperty(ref _DanhMucLyDo_Results, value);
            }
        }

        public string NDKDY
        {
            get => _NDKDY;
            set
            {
                SetProperty(ref _NDKDY, value);
            }
        }

        #endregion
        #region Commands

        /// <summary>
        /// Opens one attachment by URL. The popups built by XemTapTin and XemTapTin2 receive this
        /// command to do that.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand => new Command<string>(async (url) =>
        {
            if (IsBusy)
                return;

            // BeginInvokeOnMainThread only queues the navigation and returns, so IsBusy is cleared
            // at once. The flag guards only the scheduling, not the file viewer itself.
            IsBusy = true;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await this.OnNavigationFileViewerAlfresco(url, false);
            });
            IsBusy = false;
        });

        public Command XemTapTin => new Command<object>(async (object item) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // A null item or an empty attachment list makes the command a no-op apart from the
            // busy flag.
            SuaChuaResult suaChuaResult = item as SuaChuaResult;
            if (suaChuaResult != null && suaChuaResult.lstTepDinhKem != null && suaChuaResult.lstTepDinhKem.Any())
            {
                // The file type for the whole popup comes from the first attachment only, parsed
                // from its string form.
                int LoaiTep = int.Parse(suaChuaResult.lstTepDinhKem[0].LoaiTep.ToString());

                await PopupNavigation.Instance.PushAsync(
                    new PopupShowFileView(
                        this.XemTapTinAlfrescoCommand,
                        suaChuaResult.lstTepDinhKem,
                        LoaiTep)
                    );
            }
            IsBusy = false;
        });

        public Command XemTapTin2 => new Command<object>(async (object item) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // Same as XemTapTin, but over the record's second attachment list.
            SuaChuaResult suaChuaResult = item as SuaChuaResult;
            if (suaChuaResult != null && suaChuaResult.lstTepDinhKem2 != null && suaChuaResult.lstTepDinhKem2.Any())
            {
                int LoaiTep = int.Parse(suaChuaResult.lstTepDinhKem2[0].LoaiTep.ToString());

                await PopupNavigation.Instance.PushAsync(
                    new PopupShowFileView(
                        this.XemTapTinAlfrescoCommand,
                        suaChuaResult.lstTepDinhKem2,
                        LoaiTep)
                    );
            }
            IsBusy = false;
        });


        /// <summary>
        /// Runs when the list nears its end. It uses IsLoading instead of IsBusy, so paging is not
        /// blocked by other commands and cannot start twice at once.
        /// </summary>
        public Command ItemThresholdReachedCommand => new Command(async () =>
        {
            if (IsLoading)
                return;

            IsLoading = true; // will be called once reach threshold till function return value
            await GetData();
            IsLoading = false;
        });
        /// <summary>
        /// Passed to the popups so that closing one reloads the list from page one with the current
        /// search key. GetData's finally hides any loading indicator still shown.
        /// </summary>
        public Command ThamDinhCallBackCommand => new Command(async () =>
        {
            SuaChuaTrucTuyen_Results = new ObservableCollection<SuaChuaResult>();
            ItemThreshold = 1;
            await GetData();
        });

        /// <summary>
        /// Sends the chosen record and its fields to ThamDinhViewModel. A null item still
        /// navigates, with empty parameters.
        /// </summary>
        public Command ThamDinhCommand => new Command<SuaChuaResult>(async (SuaChuaResult item) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;

            NavigationParameters parameters = new NavigationParameters();
            if (item != null)
            {
                parameters.Add("IsData", true);
                parameters.Add("dataModelParam", item);
                parameters.Add("ID", item.ID.ToString());
                parameters.Add("ChuDauTu", item.ChuDauTu);
                parameters.Add("DiaChi", item.DiaChi);
                parameters.Add("SoTo", item.SoTo);
                parameters.Add("SoThua", item.SoThua);
                parameters.Add("NoiDungDangKy", item.NoiDungDangKy);
                parameters.Add("TepDinhKem", item.TepDinhKem);
                parameters.Add("TepDinhKem", item.TepDinhKem?.ToString());
                parameters.Add("ListTep", item.lstTepDinhKem);
                parameters.Add("ListTep2", item.lstTepDinhKem2);
                parameters.Add("IsTepDinhKemPL", item.IsTepDinhKemPL.ToString());
                parameters.Add("IsTepDinhKemHT", item.IsTepDinhKemHT.ToString());
                parameters.Add("FirtTittle", item.TitleTepDinhKem1?.ToString());
                parameters.Add("SecondTittle", item.TitleTepDinhKem2?.ToString());
                parameters.Add("IsWeb", item.IsWeb);
            }
            await NavigationService.NavigateToAsync(typeof(ThamDinhViewModel), parameters);

            IsBusy = false;
        });
        /// <summary>
        /// Opens the rejection popup. It passes the non-agreeing reasons and any captured media,
        /// plus ThamDinhCallBackCommand so the list can reload afterwards.
        /// </summary>
        public Command UnAcceptCommand => new Command<object>(async (object item) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;

            dmparam.PhanLoai = ShareXayDung.Models.PhanLoaiLyDo.ThamDinhCongTrinh;
            // Only reasons with IsDongY false are offered. Each is copied with IsSelected reset,
            // so choices made in the popup never touch the shared catalogue. DanhMucLyDo_Results
            // is never null after navigation, because GetDMThamDinh assigns it before its first
            // await.
            var DanhMucLyDo_Results_SelectList = new ObservableCollection<DanhMucSelectedModel>();
            foreach (DanhMucSelectedModel item1 in DanhMucLyDo_Results)
            {
                if (item1.IsDongY == false)
                {
                    DanhMucLyDo_Results_SelectList.Add(new DanhMucSelectedModel()
                    {
                        ID = item1.ID,
                        IsDongY = item1.IsDongY,
                        IsSelected = false,
                        PhanLoai = item1.PhanLoai,
                        TenLyDo = item1.TenLyDo
                    });
                }
            }

            // Only media items that have an upload URL become attachments. FileType is the
            // lowercased extension with its dot, so "anh.JPG" gives ".jpg".
            List<TepDinhKemResult> DanhSachTep = new List<TepDinhKemResult>();
            foreach (CameraQLXDModel item2 in DanhSachMedia)
            {
                if (!string.IsNullOrEmpty(item2.UrlIMG))
                {
                    DanhSachTep.Add(new TepDinhKemResult()
                    {
                        TableID = 0,
                        TableName = "KiemTra",
                        FileName = item2.TenFile,
                        FileType = item2.TenFile.Substring(item2.TenFile.LastIndexOf("."))?.ToLower(),
                        FileURL = item2.UrlIMG,
                        Size = (int)item2.SizeFile,
                        NguoiTao = configData.GetUserID()
                    });
                }
            }
            // Passed as false, so the popup is opened in its default, non-"no processing" mode.
            var IsKhongXuLy = false;
            await PopupNavigation.Instance.PushAsync(new PopupPages.PopupUnAcceptView(
                NavigationService,
                item,
                DanhMucLyDo_Results_SelectList,
                NDKDY,
                DanhSachTep,
                confirmServiceAPI,
                configData,
                IsKhongXuLy,
                ThamDinhCallBackCommand)
            );

            IsBusy = false;
        });

        public Command GuiLichHenKTCommand => new Command<object>(async (object item) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // A non-SuaChuaResult argument reaches the popup as null, because the cast uses "as".
            SuaChuaResult suaChuaResult = item as SuaChuaResult;
            await PopupNavigation.Instance.PushAsync(new PopupHenKiemTraView(
                NavigationService,
                configUserDialog,
                confirmServiceAPI,
                configData,
                suaChuaResult,
                ThamDinhCallBackCommand)
            );

            IsBusy = false;
        });

        /// <summary>
        /// Toggles whether the record's item list is expanded. GetData creates every record
        /// collapsed.
        /// </summary>
        public Command HangMucCommand => new Command<object>((object value) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;

            SuaChuaResult suaChuaResult = value as SuaChuaResult;
            if (suaChuaResult != null)
            {
                suaChuaResult.isShowHangMuc = !suaChuaResult.isShowHangMuc;
            }

            IsBusy = false;
        });

        /// <summary>
        /// The parameter shadows the field of the same name, so the field is set through "this".
        /// </summary>
        public Command TimKiemCommand => new Command<string>(async (string keySearch) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // search is 1 only while this reload runs and returns to 0 afterwards.
            search = 1;

            // An empty search box is stored as null, so the query then runs without a filter.
            this.keySearch = (string.IsNullOrEmpty(keySearch)) ? null : keySearch;

            // The loading indicator shown here is hidden in GetData's finally block.
            configUserDialog.ShowLoading();

            // The list and page are reset before loading, so search results replace the old rows
            // instead of being appended.
            SuaChuaTrucTuyen_Results = new ObservableCollection<SuaChuaResult>();
            ItemThreshold = 1;
            await GetData();

            search = 0;

            IsBusy = false;
        });
        #endregion

        public DanhSachThamDinhViewModel(
            INavigationService navigationService,
            IDangKySuaChuaDb dangKySuaChuaDb,
            IConfigUtils configUtils,
            IConfigData configData,
            IConfigUserDialog configUserDialog,
            IDanhMucDb danhmucserviceAPI,
            IXacNhanCongTrinhServiceAPI confirmServiceAPI
        ) : base(navigationService)
        {
            this.dangKySuaChuaDb = dangKySuaChuaDb;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configUserDialog = configUserDialog;
            this.danhmucserviceAPI = danhmucserviceAPI;
            this.confirmServiceAPI = confirmServiceAPI;

            // Starts as true so the empty-state is not shown before the first load decides it.
            IsHaveData = true;
        }

        public async override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // A new collection on every navigation means returning to the page always starts from
            // an empty list.
            SuaChuaTrucTuyen_Results = new ObservableCollection<SuaChuaResult>();
            DanhSachMedia = new ObservableCollection<CameraQLXDModel>();

            configUserDialog.ShowLoading();

            ItemThreshold = 1;
            // Not awaited: the reason catalogue loads alongside the first page. Its collection is
            // already assigned by the time GetData starts.
            GetDMThamDinh();
            await GetData();
            // The base handler runs only after the first page has loaded or failed.
            base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Replaces the reason catalogue with the reasons for the review category. A failed request
        /// is logged and leaves the catalogue empty, not null.
        /// </summary>
        public async void GetDMThamDinh()
        {
            dmparam.PhanLoai = ShareXayDung.Models.PhanLoaiLyDo.ThamDinhCongTrinh;
            DanhMucLyDo_Results = new ObservableCollection<DanhMucSelectedModel>();
            List<DanhMucLyDoResult> lstResults = null;

            // Lấy danh mục lý do
            try
            {
                lstResults = await danhmucserviceAPI.GET_DM_LYDO(dmparam);
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachThamDinhViewModel", "GetDMThamDinh");
            }

            // Ghi dữ liệu danh mục lý do vào List
            if (lstResults?.Count > 0)
            {
                foreach (DanhMucLyDoResult item in lstResults)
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
        /// Fetches the page numbered ItemThreshold and appends copies of its records to the list.
        /// It returns true after a non-empty page and false otherwise. For example, pages 1 and 2
        /// with five rows each leave ItemThreshold at 3; if page 3 is empty, ItemThreshold becomes
        /// -1.
        /// </summary>
        private async Task<bool> GetData()
        {
            try
            {
                kiemtrakphep_param.KeySearch = this.keySearch;
                kiemtrakphep_param.PageNum = ItemThreshold;
                // Five rows per page, so the page number alone decides which rows come back.
                kiemtrakphep_param.PageSize = 5;

                // User, unit and ward come from configData on every call, so the query follows the
                // currently signed-in user.
                kiemtrakphep_param.UserID = configData.GetUserID();
                kiemtrakphep_param.DonViID = configData.GetDonViID();
                kiemtrakphep_param.PhuongXaID_CurrentUser = configData.GetPhuongXaID();

                List<ShareXayDung.Models.SuaChuaResult> lstResult = null;
                lstResult = await dangKySuaChuaDb.SuaChuaTrucTuyen_DashboardList(kiemtrakphep_param);
                if (lstResult?.Count > 0)
                {
                    foreach (ShareXayDung.Models.SuaChuaResult item in lstResult)
                    {
                        if (!string.IsNullOrEmpty(item.NguoiHenKiemTra))
                        {
                            // Prefixes the appointment note with the appointer's name and the
                            // appointment time in "HH:mm dd/MM/yyyy" form in parentheses, then a
                            // dash, so the view shows one combined line.
                            item.NoiDungHenKiemTra = item.NguoiHenKiemTra + " (" + item.NgayHenKiemTra.Value.ToString("HH:mm dd/MM/yyyy") + ") - " + item.NoiDungHenKiemTra;
                        }
                        // Each record is copied field by field into a new object with
                        // isShowHangMuc false, so every row starts collapsed.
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
                            UserNguoiNop = item.UserNguoiNop,

                            NoiDungHenKiemTra = item.NoiDungHenKiemTra,
                            NgayHenKiemTra = item.NgayHenKiemTra,
                            NguoiHenKiemTra = item.NguoiHenKiemTra,
                            NoiDungDangKy = item.NoiDungDangKy,
                            PhuongXaID = item.PhuongXaID

                        });
                    }

                    ItemThreshold++; // increase item for call GetData again
                    return true;
                }
                else
                {
                    // An empty page after earlier pages keeps IsHaveData true. Only an empty first
                    // page, with nothing in the list, turns on the empty-state.
                    if (SuaChuaTrucTuyen_Results.Count <= 0)
                        IsHaveData = false;
                    else
                        IsHaveData = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown while formatting a record, turns on the
                // empty-state and stops paging below.
                IsHaveData = false;
                WriteLogApp.ExceptionLog(ex, "DanhSachThamDinhViewModel", "GetData");
            }
            finally
            {
                // Runs on every exit, including the early return after a good page. This is why
                // callers can show loading and leave the hiding to GetData.
                configUserDialog.HideLoading();
            }

            // Reached only after an empty page or an exception. Setting -1 ends paging until a
            // reset sets ItemThreshold back to 1.
            ItemThreshold = -1;
            return false; // not call GetData();
        }
    }
}
