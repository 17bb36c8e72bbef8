/*
 * Shows a paged, searchable list of repair registrations and opens their attachments in popups.
 * InitData clears the list, resets the page counter and loads page one; ItemsTresholdReached
 * appends the next page; both go through GetData, which requests five records per page and
 * advances ItemThreshold. The search command stores a keyword that every later GetData call sends.
 * IsBusy keeps the UI commands from running at the same time, and IsLoading keeps page loads from
 * overlapping.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using ShareXayDung.Models;
using QLXayDungModule.ConfigSettings;
using ShareXayDung.Interfaces;
using Rg.Plugins.Popup.Services;
using NugetNavigation;
using Acr.UserDialogs;
using SuaChuaResult = ShareXayDung.Models.SuaChuaResult;

namespace QLXayDungModule.ContentPages.SuaChua
{
    class DanhSachDangKySuaChuaViewModel : MainViewModelBase
    {
        /// <summary>
        /// Used by InitData to show and hide the loading overlay around the first page load.
        /// </summary>
        private readonly IConfigUserDialog configUserDialog;
        /// <summary>
        /// Source of the dashboard list. It is queried page by page with the current keyword.
        /// </summary>
        private readonly IDangKySuaChuaDb dangKySuaChuaApiService;
        private readonly IConfigData configData;
        public DanhSachDangKySuaChuaViewModel(INavigationService navigationService,
            IConfigUserDialog configUserDialog,
            IDangKySuaChuaDb dangKySuaChuaApiService,
            IConfigData configData)
            : base(navigationService)
        {
            // Both flags start true, so the view is in its loading state and does not report an
            // empty list before the first load finishes.
            this.configUserDialog = configUserDialog;
            this.dangKySuaChuaApiService = dangKySuaChuaApiService;
            this.configData = configData;
            IsHaveData = true;
            IsLoadingInit = true;
            // Bound to the list's end-of-items event. Each trigger appends the next page through
            // ItemsTresholdReached.
            ItemThresholdReachedCommand = new Command(async () =>
            {
                await ItemsTresholdReached();
            });
        }

        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a fresh navigation loads data. Any other navigation type keeps the list and
            // page position already loaded.
            if (navigationType == NavigationType.New)
            {
                await InitData();
            }

            base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Search keyword set by TimKiemCommand and sent with every page request. It stays null
        /// until a search runs.
        /// </summary>
        string keySearch;
        ObservableCollection<SuaChuaResult> _SuaChuaTrucTuyen_Results;
        public ObservableCollection<SuaChuaResult> SuaChuaTrucTuyen_Results
        {
            get { return _SuaChuaTrucTuyen_Results; }
            set { SetProperty(ref _SuaChuaTrucTuyen_Results, value); }
        }

        /// <summary>
        /// Page number for the next request, starting at 1. GetData sets it to -1 once a page
        /// returns fewer than five records.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }
        public Command TimKiemCommand
        {
            get
            {
                // Each read of this property builds a new command. Running it replaces the keyword
                // and reloads from page one, so results from an earlier search are dropped.
                return new Command<string>(async (keySearch) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // The keyword must be stored before InitData runs, because GetData reads the
                    // field rather than a parameter.
                    this.keySearch = keySearch;
                    await InitData();
                    IsBusy = false;
                });
            }
        }
        async Task ItemsTresholdReached()
        {
            // Skips the trigger while a page is already loading, so the same page is not fetched
            // and appended twice.
            if (IsLoading) return;
            IsLoading = true;
            // The result of GetData is not used here, so an empty later page leaves IsHaveData
            // unchanged.
            await GetData();
            IsLoading = false;
        }
        async Task InitData()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading();
            try
            {
                // A new collection and a page reset must come before GetData, which appends to
                // this collection and requests page ItemThreshold.
                SuaChuaTrucTuyen_Results = new ObservableCollection<SuaChuaResult>();
                ItemThreshold = 1;
                // IsHaveData becomes false when the first page has no records or the request
                // throws. The view can then show its empty state.
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }
        /// <summary>
        /// Fetches page ItemThreshold with five records per page, appends the records to the list
        /// and moves the page counter. It returns true only when at least one record arrived. A
        /// null or empty result, or an exception, returns false and leaves the list as it was.
        /// </summary>
        async Task<bool> GetData()
        {
            try
            {
                var datas = await dangKySuaChuaApiService.DangKySuaChua_DashboardList(new DashboardGetList_Param()
                {
                    KeySearch = keySearch,
                    PageNum = ItemThreshold,
                    PageSize = 5
                });
                // The null-conditional makes a null result compare as false, so it is handled the
                // same way as an empty page.
                if (datas?.Count > 0)
                {
                    foreach (var item in datas)
                    {
                        // When an inspection appointment exists, its text is rewritten on the
                        // source item before copying, in the form person (HH:mm dd/MM/yyyy) -
                        // original content. The copy below therefore gets the combined text.
                        if (!string.IsNullOrEmpty(item.NguoiHenKiemTra))
                        {
                            item.NoiDungHenKiemTra =
                            item.NguoiHenKiemTra
                            + " (" + item.NgayHenKiemTra.Value.ToString("HH:mm dd/MM/yyyy") + ") - "
                            + item.NoiDungHenKiemTra;
                        }
                        // Each record is copied into a new SuaChuaResult with isShowHangMuc set to
                        // false, so every row starts with its item list collapsed.
                        SuaChuaTrucTuyen_Results.Add(new SuaChuaResult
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
                            MaTinhTrang = item.MaTinhTrang,
                            YKienLanhDao = item.YKienLanhDao,
                            NgayLanhDaoYKien = item.NgayLanhDaoYKien,
                            NoiDungDangKy = item.NoiDungDangKy,
                            PhuongXaID = item.PhuongXaID,
                            NguoiHenKiemTra = item.NguoiHenKiemTra,
                            NgayHenKiemTra = item.NgayHenKiemTra,
                            NoiDungHenKiemTra = item.NoiDungHenKiemTra
                        });
                    }
                    // A full page means more may follow. For example, page 1 with 5 records sets
                    // ItemThreshold to 2, and page 2 with 3 records sets it to -1.
                    if (datas.Count >= 5)
                    {
                        ItemThreshold++;
                    }
                    else
                    {

                        ItemThreshold = -1;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // This runs on every outcome, so a later page load also clears IsLoadingInit, not
                // only the first load from InitData.
                IsLoadingInit = false;
            }
            return false;
        }

        public ICommand ItemThresholdReachedCommand { get; set; }
        /// <summary>Mở tệp tin</summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                // Receives a file URL and opens the file viewer for it on the main thread. The
                // popups below pass this command to each file they list.
                return new Command<string>(async (url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await OnNavigationFileViewerAlfresco(url, false);
                    });
                    IsBusy = false;
                });
            }
        }
        public Command XemTapTin
        {
            get
            {
                // Opens the first attachment list of a SuaChuaResult row. Arguments of any other
                // type are ignored.
                return new Command<object>(async (item) =>
                 {
                     if (IsBusy) return;
                     IsBusy = true;
                     var data = item as SuaChuaResult;
                     if (data != null && data.lstTepDinhKem != null && data.lstTepDinhKem.Any())
                     {
                         // The popup takes the file type of the first attachment only; an empty
                         // list opens no popup.
                         var loai = int.Parse(data.lstTepDinhKem[0].LoaiTep.ToString());
                         await PopupNavigation.Instance.PushAsync(new QLXayDungModule.ContentPages.PopupPages.Media.OpenFiles.PopupShowFileView(XemTapTinAlfrescoCommand, data.lstTepDinhKem, loai), true);
                     }
                     IsBusy = false;
                 });
            }
        }

        public Command XemTapTin2
        {
            get
            {
                return new Command<object>(async (item) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var data = item as SuaChuaResult;
                    // Works the same way as XemTapTin but opens the second attachment list,
                    // lstTepDinhKem2, and takes its type from that list's first file.
                    if (data != null && data.lstTepDinhKem2 != null && data.lstTepDinhKem2.Any())
                    {
                        var loai = int.Parse(data.lstTepDinhKem2[0].LoaiTep.ToString());
                        await PopupNavigation.Instance.PushAsync(new QLXayDungModule.ContentPages.PopupPages.Media.OpenFiles.PopupShowFileView(XemTapTinAlfrescoCommand, data.lstTepDinhKem2, loai), true);
                    }
                    IsBusy = false;
                });
            }
        }
        public Command HangMucCommand
        {
            get
            {
                // Expands or collapses the item list of one row by flipping isShowHangMuc on that
                // row. The same IsBusy guard as the other commands applies.
                return new Command<object>((value) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var data = value as SuaChuaResult;
                    if (data != null)
                    {
                        data.isShowHangMuc = !data.isShowHangMuc;
                    }
                    IsBusy = false;
                });
            }
        }
        public Command XemTapTinThamDinh
        {
            get
            {
                return new Command<object>(async (item) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var data = item as SuaChuaResult;
                    // Works the same way as XemTapTin but opens the appraisal attachments in
                    // lstTepDinhKemThamDinh.
                    if (data != null && data.lstTepDinhKemThamDinh != null && data.lstTepDinhKemThamDinh.Any())
                    {
                        var loai = int.Parse(data.lstTepDinhKemThamDinh[0].LoaiTep.ToString());
                        await PopupNavigation.Instance.PushAsync(new QLXayDungModule.ContentPages.PopupPages.Media.OpenFiles.PopupShowFileView(XemTapTinAlfrescoCommand, data.lstTepDinhKemThamDinh, loai), true);
                    }
                    IsBusy = false;
                });
            }
        }
    }
}
