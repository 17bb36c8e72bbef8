/*
 * Loads and shows a list of PhanAnhVPXD_TraCuu_Result records, choosing one of two lookups on
 * traCuuPhanAnhVPXDDb when the page is reached by forward navigation. If the parameters hold
 * GiayPhepXayDungID, the list is fetched by that ID. Otherwise, if they hold SoNha, seven location
 * values are kept in fields and the list is fetched by them. InitControl must run before either
 * loader, because it creates the parameter objects they fill in. A non-empty result goes to
 * PassDataToView, which maps the first record into DetailPhanAnhFirstItem and exposes the whole
 * list, while a null or empty result clears both properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using NugetNavigation;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Forms;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    internal class LichSuPhanAnhViewModel : MainViewModelBase
    {
        //Param define
        public const string GIAYPHEPXAYDUNGIDPARAM = "GiayPhepXayDungID";
        /// <summary>
        /// When this key is present without GIAYPHEPXAYDUNGIDPARAM, the other six keys below are
        /// read with direct casts, so the caller must supply DUONGIDPARAM as a long and the other
        /// five as strings.
        /// </summary>
        public const string SONHAPARAM = "SoNha";
        public const string DUONGIDPARAM = "DuongID";
        public const string TENDUONGPARAM = "TenDuong";
        public const string MAPHUONGPARAM = "MaPhuong";
        public const string TENPHUONGPARAM = "TenPhuong";
        public const string MAQUANPARAM = "MaQuan";
        public const string TENQUANPARAM = "TenQuan";

        // Service
        public readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        /// <summary>
        /// The only service the two loaders call to fetch the list.
        /// </summary>
        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;
        public readonly IConfigUserDialog configUserDialog;
        public readonly IConfigUtils configUtils;
        public readonly IConfigData configData;

        //ViewModel
        public PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID_Param ParamService_DanhSachPhanAnh;
        /// <summary>
        /// Both parameter objects are rebuilt by InitControl on each forward navigation with unit
        /// and user IDs from configData, and each loader writes its lookup-specific fields just
        /// before its call.
        /// </summary>
        public PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG_Param ParamService_QLKP_DanhSachPhanAnh;

        /// <summary>
        /// Stays 0 unless GiayPhepXayDungID was passed in, and RefreshCommand treats any value
        /// above 0 as choosing the ID lookup.
        /// </summary>
        private long giayphepid;
        /// <summary>
        /// Copied from navigation parameters and written into ParamService_QLKP_DanhSachPhanAnh
        /// again on every location lookup, so a refresh repeats the same query.
        /// </summary>
        private string soNha;
        private long duongID;
        private string tenDuong;
        private string maPhuong;
        private string tenPhuong;
        private string maQuan;
        private string tenQuan;

        private List<PhanAnhVPXD_TraCuu_Result> _detailPhanAnhSelected;
        /// <summary>
        /// Holds the full result list, and is set to null when a lookup returns nothing.
        /// </summary>
        public List<PhanAnhVPXD_TraCuu_Result> DetailPhanAnhSelected
        {
            get { return _detailPhanAnhSelected; }
            set { SetProperty(ref _detailPhanAnhSelected, value); }
        }

        private PhanAnhVPXD_ChiTiet_Result _detailPhanAnhFirstItem;
        /// <summary>
        /// A PhanAnhVPXD_ChiTiet_Result built from the first record of the latest non-empty result.
        /// </summary>
        public PhanAnhVPXD_ChiTiet_Result DetailPhanAnhFirstItem
        {
            get { return _detailPhanAnhFirstItem; }
            set { SetProperty(ref _detailPhanAnhFirstItem, value); }
        }

        public ICommand XemChiTietCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        /// <summary>
        /// Each get returns a new Command, and IsBusy makes a tap ignored while an earlier file
        /// opening is still awaited.
        /// </summary>
        public ICommand XemTapTinCommand
        {
            get
            {
                return new Command<string>(async url =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Behaves the same as XemTapTinCommand, passing the same false argument to
        /// OnNavigationFileViewerAlfresco.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async url =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }

        public LichSuPhanAnhViewModel(INavigationService navigationService,
            IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb,
            IConfigUserDialog configUserDialog,
            IConfigUtils configUtils,
            IConfigData configData)
               : base(navigationService)
        {
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;
            this.configUserDialog = configUserDialog;
            this.configUtils = configUtils;
            this.configData = configData;

            // Reruns the lookup the page was opened with. If neither key was passed, giayphepid is
            // 0, so the location lookup runs with whatever values the fields hold.
            RefreshCommand = new Command(() =>
            {
                if (giayphepid > 0)
                    OnPhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID();
                else
                    OnQLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh();
            });

            // Passes the tapped record's ID under the key "ViPhamID" to
            // ChiTietPhanAnhVPXDViewModel.
            XemChiTietCommand = new Command<PhanAnhVPXD_TraCuu_Result>(async item =>
            {
                var navigationParams = new NavigationParameters {{"ViPhamID", item.ID}};
                await NavigationService.NavigateToAsync(typeof(ChiTietPhanAnhVPXDViewModel), navigationParams);
            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only forward navigation loads data, so coming back to this page keeps the lists
            // already shown.
            if (navigationType == NavigationType.Forward)
            {
                // Must come before either loader, since both write into the objects created here
                // and would fail on null otherwise.
                InitControl();
                // If both keys are present, the ID lookup wins and the location values are
                // ignored.
                if (parameters.ContainsKey(GIAYPHEPXAYDUNGIDPARAM))
                {
                    // The boxed value must be a long, because an int would make this unboxing cast
                    // throw InvalidCastException.
                    giayphepid = (long)parameters[GIAYPHEPXAYDUNGIDPARAM];
                    OnPhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID();
                }
                else if (parameters.ContainsKey(SONHAPARAM))
                {
                    soNha = (string)parameters[SONHAPARAM];
                    duongID = (long)parameters[DUONGIDPARAM];
                    tenDuong = (string)parameters[TENDUONGPARAM];
                    maPhuong = (string)parameters[MAPHUONGPARAM];
                    tenPhuong = (string)parameters[TENPHUONGPARAM];
                    maQuan = (string)parameters[MAQUANPARAM];
                    tenQuan = (string)parameters[TENQUANPARAM];
                    OnQLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private void InitControl()
        {
            ParamService_DanhSachPhanAnh = new PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID_Param();
            ParamService_DanhSachPhanAnh.MaDonVi = configData.GetMaDonVi();
            ParamService_DanhSachPhanAnh.UserID = configData.GetUserID();
            ParamService_DanhSachPhanAnh.DonViID = configData.GetDonViID();

            ParamService_QLKP_DanhSachPhanAnh = new PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG_Param();
            ParamService_QLKP_DanhSachPhanAnh.MaDonVi = configData.GetMaDonVi();
            ParamService_QLKP_DanhSachPhanAnh.UserID = configData.GetUserID();
            ParamService_QLKP_DanhSachPhanAnh.DonViID = configData.GetDonViID();
        }
        /// <summary>
        /// Is async void, so callers do not wait for it. Exceptions from the fetch are caught and
        /// logged rather than reaching the caller, and the finally block always hides the loading
        /// dialog.
        /// </summary>
        public async void OnPhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(maskType: MaskType.None);
            try
            {
                ParamService_DanhSachPhanAnh.GiayPhepXayDungID = giayphepid;
                var lstData = await traCuuPhanAnhVPXDDb.PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID(ParamService_DanhSachPhanAnh);
                // A null list makes lstData?.Count null, and a comparison with null is false, so
                // both null and empty results take the else branch.
                if (lstData?.Count > 0)
                {
                    PassDataToView(lstData);
                    IsHaveData = true;
                }
                else
                {
                    // Clears stale data from an earlier load, so a refresh that finds nothing
                    // leaves no old records on screen.
                    DetailPhanAnhFirstItem = null;
                    DetailPhanAnhSelected = null;
                    IsHaveData = false;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuPhanAnhViewModel", "OnPhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID");
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }
        /// <summary>
        /// Follows the same steps as the ID lookup, but filters by the stored location fields
        /// instead of giayphepid.
        /// </summary>
        public async void OnQLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(maskType: MaskType.None);
            try
            {
                ParamService_QLKP_DanhSachPhanAnh.SoNha = soNha;
                ParamService_QLKP_DanhSachPhanAnh.DuongID = duongID;
                ParamService_QLKP_DanhSachPhanAnh.TenDuong = tenDuong;
                ParamService_QLKP_DanhSachPhanAnh.MaPhuong = maPhuong;
                ParamService_QLKP_DanhSachPhanAnh.TenPhuong = tenPhuong;
                ParamService_QLKP_DanhSachPhanAnh.MaQuan = maQuan;
                ParamService_QLKP_DanhSachPhanAnh.TenQuan = tenQuan;
                
                // Reuses the parameter object filled in just above, so the unit and user IDs from
                // InitControl are sent along with the location.
                var lstData = await traCuuPhanAnhVPXDDb.PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG(ParamService_QLKP_DanhSachPhanAnh);
                if (lstData?.Count > 0)
                {
                    PassDataToView(lstData);
                    IsHaveData = true;
                }
                else
                {
                    DetailPhanAnhFirstItem = null;
                    DetailPhanAnhSelected = null;
                    IsHaveData = false;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuPhanAnhViewModel", "OnQLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh");
            }
            finally
            {
                IsLoadingInit = false;
                configUserDialog.HideLoading();
            }
        }
        /// <summary>
        /// Callers pass only non-empty lists. The null check still guards a list whose first
        /// element is null, in which case DetailPhanAnhFirstItem keeps its earlier value while the
        /// list is still shown.
        /// </summary>
        private void PassDataToView(List<PhanAnhVPXD_TraCuu_Result> data)
        {
            try
            {
                var detailItem = data.FirstOrDefault();
                if (detailItem != null)
                {
                    // Field-by-field copy of the first record. The only derived field is
                    // ListURLFilePhanAnh, which configUtils builds from UrlFilePhanAnh with "@" as
                    // the separator argument and a base URL string.
                    var objDetail = new PhanAnhVPXD_ChiTiet_Result
                    {
                        MaLoaiViPham = detailItem.MaLoaiViPham,
                        ListURLFilePhanAnh = configUtils.SplitStringToListFile(detailItem.UrlFilePhanAnh, new string[] { "@" }, "https://portal.example/app/SourceWeb/"),
                        ViTri = detailItem.ViTri,
                        ThoiGianPhanAnh = detailItem.ThoiGianPhanAnh,
                        TenLoaiViPham = detailItem.TenLoaiViPham,
                        TinhTrangID = detailItem.TinhTrangID,
                        TenTinhTrang = detailItem.TenTinhTrang,
                        ThongTinNguoiPhanAnh = detailItem.ThongTinNguoiPhanAnh,
                        NoiDungPhanAnh = detailItem.NoiDungPhanAnh,
                        SoBB = detailItem.SoBB,
                        SufixSoBB = detailItem.SufixSoBB,
                        NoiDungXuLyBB = detailItem.NoiDungXuLyBB,
                        NguoiXuLyBB = detailItem.NguoiXuLyBB,
                        NgayLapBB = detailItem.NgayLapBB,
                        FileBB = detailItem.FileBB,
                        NoiDungXLTaiCho = detailItem.NoiDungXLTaiCho,
                        NguoiXLTaiCho = detailItem.NguoiXLTaiCho,
                        NgayXLTaiCho = detailItem.NgayXLTaiCho,
                        FileXLTaiCho = detailItem.FileXLTaiCho,
                        NguoiChuyenBB = detailItem.NguoiChuyenBB,
                        NgayChuyenBB = detailItem.NgayChuyenBB,
                        NoiDungChuyenBB = detailItem.NoiDungChuyenBB,
                        NguoiPhanHoi = detailItem.NguoiPhanHoi,
                        NgayPhanHoi = detailItem.NgayPhanHoi,
                        NoiDungPhanHoi = detailItem.NoiDungPhanHoi,
                        NguoiXLTinRac = detailItem.NguoiXLTinRac,
                        NgayXLTinRac = detailItem.NgayXLTinRac,
                        NoiDungXLTinRac = detailItem.NoiDungXLTinRac,
                    };
                    DetailPhanAnhFirstItem = objDetail;
                }
                // Stores the list reference itself, so the view binds to the same list object the
                // service returned.
                DetailPhanAnhSelected = data;
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuCongTrinhViewModel", "OnPhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID");
            }
        }

        /// <summary>
        /// Hides the loading dialog first, so a page torn down in the middle of a load does not
        /// leave the dialog showing.
        /// </summary>
        public override void Destroy()
        {
            configUserDialog.HideLoading();
            base.Destroy();
        }

    }

}
