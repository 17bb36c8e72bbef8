/*
 * Drives the pages that record one handling step on a construction report. On a new navigation
 * that carries a report ID, the base class loads the report detail and splits its attachment
 * string into a file list; the transfer subclass loads its unit list first. SubmitCommand checks
 * the content text, and also the unit choice when a unit list exists, then calls the subclass's
 * Submit. Submit builds a step-specific parameter object from the loaded report, the entered
 * content and the signed-in user's data read from configData. On success the page goes back with
 * Refresh_Page set, so the previous page can reload.
 */
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    /// <summary>
    /// A handling step on a construction report that takes a content text (transfer, reply, spam,
    /// on-the-spot): the report is loaded from ViPhamID, the step is sent by Submit, and the list
    /// behind is told to reload (Refresh_Page).
    /// </summary>
    abstract class XuLyPhanAnhViewModel : MainViewModelBase
    {
        /// <summary>
        /// Keys the caller puts in the navigation parameters. The ViPhamID value is unboxed
        /// straight to long in OnNavigationAsync, so it must be passed as a long, not an int.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string MALOAIVIPHAM_PARAM = "MaLoaiViPham";

        protected readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        protected readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        protected readonly IConfigUserDialog configUserDialog;
        protected readonly IConfigUtils configUtils;
        protected readonly IConfigData configData;
        /// <summary>
        /// The report type code taken from navigation, copied unchanged into every step's parameter
        /// object; it is null when the passed value is null.
        /// </summary>
        protected string maLoaiViPham;

        /// <summary>
        /// Stays null until OnNavigationAsync finds the report, and SubmitCommand does nothing
        /// while it is null, so each Submit can read it without a check.
        /// </summary>
        private PhanAnhVPXD_ChiTiet_Result _chiTietViPham;
        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham { get => _chiTietViPham; set => SetProperty(ref _chiTietViPham, value); }

        private string _noiDungXuLy;
        public string NoiDungXuLy { get => _noiDungXuLy; set => SetProperty(ref _noiDungXuLy, value); }

        private List<DM_DonVi> _donVis;
        /// <summary>The units a record can be transferred to; null on the other steps.</summary>
        public List<DM_DonVi> DonVis { get => _donVis; set => SetProperty(ref _donVis, value); }

        private DM_DonVi _selectedDonVi;
        public DM_DonVi SelectedDonVi { get => _selectedDonVi; set => SetProperty(ref _selectedDonVi, value); }

        /// <summary>
        /// IsBusy stops a second tap from opening another viewer while the first navigation is
        /// still pending.
        /// </summary>
        public ICommand XemTapTinCommand => new Command<string>(async (url) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(url, false);
            IsBusy = false;
        });

        public ICommand SubmitCommand => new Command(async () =>
        {
            // The null check comes before IsBusy is set, so a tap before the report loads leaves
            // no busy state or loading dialog behind.
            if (IsBusy || ChiTietViPham == null) return;
            IsBusy = true;
            configUserDialog.ShowLoading();
            // The validation returns below still run the finally block, so on every path the
            // loading dialog is hidden and IsBusy is reset.
            try
            {
                if (string.IsNullOrWhiteSpace(NoiDungXuLy))
                {
                    configUserDialog.Toast("Chưa nhập nội dung", 2000, 3, StyleMessageToast.WARNING);
                    return;
                }
                // DonVis is non-null only on the transfer step, so a unit choice is required there
                // and nowhere else.
                if (DonVis != null && SelectedDonVi == null)
                {
                    configUserDialog.Toast("Chưa chọn đơn vị", 2000, 3, StyleMessageToast.WARNING);
                    return;
                }
                bool? result = await Submit();
                // Submit returns bool?, so false and null both count as failure and leave the user
                // on the page with the entered text intact.
                if (result == true)
                {
                    configUserDialog.Toast("Lưu thành công", 2000, 3, StyleMessageToast.SUCCESS);
                    var parameters = new NavigationParameters();
                    // Refresh_Page is the only parameter sent back; it tells the previous page
                    // that its list should reload.
                    parameters.Add("Refresh_Page", true);
                    await NavigationService.NavigateBackAsync(parameters);
                }
                else
                {
                    configUserDialog.Toast("Lưu không thành công", 2000, 3, StyleMessageToast.FAIL);
                }
            }
            catch (Exception ex)
            {
                // An exception from Submit or from navigation is logged under the concrete view
                // model's name, and no toast is shown for it.
                WriteLogApp.ExceptionLog(ex, GetType().Name, "SubmitCommand");
            }
            finally
            {
                configUserDialog.HideLoading();
                IsBusy = false;
            }
        });

        protected XuLyPhanAnhViewModel(INavigationService navigationService, ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            IConfigUserDialog configUserDialog, IConfigUtils configUtils, IConfigData configData) : base(navigationService)
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.configUserDialog = configUserDialog;
            this.configUtils = configUtils;
            this.configData = configData;
        }

        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Loading happens only on a new navigation, so coming back to this page keeps the
            // report and the typed content as they were.
            if (navigationType == NavigationType.New && parameters.ContainsKey(VIPHAMID_PARAM))
            {
                maLoaiViPham = parameters[MALOAIVIPHAM_PARAM]?.ToString();
                // The cast unboxes, so the ViPhamID value must be a boxed long; an int would throw
                // InvalidCastException here.
                var chiTiet = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh((long)parameters[VIPHAMID_PARAM]);
                // When no report is found, ChiTietViPham stays null and SubmitCommand ignores
                // taps.
                if (chiTiet != null)
                {
                    // UrlFilePhanAnh holds attachment names joined by '@'; each piece becomes one
                    // entry of the list the view shows, built with a fixed base address.
                    chiTiet.ListURLFilePhanAnh = configUtils.SplitStringToListFile(chiTiet.UrlFilePhanAnh, new string[] { "@" }, "https://qlxd.example/app/SourceWeb/");
                    ChiTietViPham = chiTiet;
                }
            }
            // The base call runs last, after the report has been set.
            await base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>Sends the step; true when the service saved it.</summary>
        protected abstract Task<bool?> Submit();
    }

    /// <summary>
    /// The transfer step is the only subclass that fills DonVis, and that makes choosing a target
    /// unit required.
    /// </summary>
    class ChuyenBienBanViewModel : XuLyPhanAnhViewModel
    {
        private readonly IDanhMucDb danhMucDb;

        public ChuyenBienBanViewModel(INavigationService navigationService, ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            IDanhMucDb danhMucDb, IConfigUserDialog configUserDialog, IConfigUtils configUtils, IConfigData configData)
            : base(navigationService, TraCuuPhanAnhVPXDDb, XuLyPhanAnhVPXDDb, configUserDialog, configUtils, configData)
        {
            this.danhMucDb = danhMucDb;
            Title = "Chuyển biên bản";
        }

        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // The unit list is requested with the signed-in user's unit code, unit ID and user ID.
            // It is set before the base call, so it is in place when the report arrives.
            if (navigationType == NavigationType.New)
            {
                DonVis = await danhMucDb.GetListDonVi(new DanhMucParam { MaDonVi = configData.GetMaDonVi(), DonViID = configData.GetDonViID(), UserID = configData.GetUserID() });
            }
            await base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// SubmitCommand has checked SelectedDonVi whenever DonVis is set. NgayXuLy is the device's
        /// local time when the request is sent.
        /// </summary>
        protected override Task<bool?> Submit() => XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_ChuyenBienBan(new XuLy_PhanAnhVPXD_ChuyenBienBan_Param
        {
            ViPhamXayDungID = ChiTietViPham.ID,
            CanBoXuLy = configData.GetUserName(),
            TenCanBoXuLy = configData.GetFullName(),
            NoiDungXuLy = NoiDungXuLy,
            NgayXuLy = DateTime.Now,
            MaLoaiViPham = maLoaiViPham,
            DonViXuLyID = SelectedDonVi.DonViID,
            MaDonVi = configData.GetMaDonVi(),
            DonViID = configData.GetDonViID(),
            UserID = configData.GetUserID(),
        });
    }

    /// <summary>
    /// The reply step sends only the report ID, the content, the report type, and the user's name
    /// and unit.
    /// </summary>
    class PhanHoiViewModel : XuLyPhanAnhViewModel
    {
        public PhanHoiViewModel(INavigationService navigationService, ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            IConfigUserDialog configUserDialog, IConfigUtils configUtils, IConfigData configData)
            : base(navigationService, TraCuuPhanAnhVPXDDb, XuLyPhanAnhVPXDDb, configUserDialog, configUtils, configData)
        {
            Title = "Phản hồi";
        }

        protected override Task<bool?> Submit() => XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_PhanHoi(new XuLy_PhanAnhVPXD_PhanHoi_Param
        {
            ViPhamXayDungID = ChiTietViPham.ID,
            CanBoXuLy = configData.GetUserName(),
            TenCanBoXuLy = configData.GetFullName(),
            NoiDungXuLy = NoiDungXuLy,
            NgayXuLy = DateTime.Now,
            MaLoaiViPham = maLoaiViPham,
            MaDonVi = configData.GetMaDonVi(),
            DonViID = configData.GetDonViID(),
            UserID = configData.GetUserID(),
        });
    }

    /// <summary>
    /// The spam step sends the same fields as the reply step, to the spam call.
    /// </summary>
    class TinRacViewModel : XuLyPhanAnhViewModel
    {
        public TinRacViewModel(INavigationService navigationService, ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            IConfigUserDialog configUserDialog, IConfigUtils configUtils, IConfigData configData)
            : base(navigationService, TraCuuPhanAnhVPXDDb, XuLyPhanAnhVPXDDb, configUserDialog, configUtils, configData)
        {
            Title = "Tin rác";
        }

        protected override Task<bool?> Submit() => XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_TinRac(new XuLy_PhanAnhVPXD_TinRac_Param
        {
            ViPhamXayDungID = ChiTietViPham.ID,
            CanBoXuLy = configData.GetUserName(),
            TenCanBoXuLy = configData.GetFullName(),
            NoiDungXuLy = NoiDungXuLy,
            NgayXuLy = DateTime.Now,
            MaLoaiViPham = maLoaiViPham,
            MaDonVi = configData.GetMaDonVi(),
            DonViID = configData.GetDonViID(),
            UserID = configData.GetUserID(),
        });
    }

    /// <summary>
    /// Besides the common fields, the on-the-spot step copies the loaded report's permit, owner,
    /// address, street, ward, district, GPS, content, attachments and reporter info into the
    /// request.
    /// </summary>
    class XuLyTaiChoViewModel : XuLyPhanAnhViewModel
    {
        public XuLyTaiChoViewModel(INavigationService navigationService, ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            IConfigUserDialog configUserDialog, IConfigUtils configUtils, IConfigData configData)
            : base(navigationService, TraCuuPhanAnhVPXDDb, XuLyPhanAnhVPXDDb, configUserDialog, configUtils, configData)
        {
            Title = "Xử lý tại chỗ";
        }

        /// <summary>
        /// Two fields are renamed on the way: DiaChi goes to DiaChiXayDung and ThoiGianPhanAnh goes
        /// to NgayViPham. The other report fields keep their names.
        /// </summary>
        protected override Task<bool?> Submit() => XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_XuLyTaiCho(new XuLy_PhanAnhVPXD_XuLyTaiCho_Param
        {
            ViPhamXayDungID = ChiTietViPham.ID,
            GiayPhepXayDungID = ChiTietViPham.GiayPhepXayDungID,
            ChuDauTu = ChiTietViPham.ChuDauTu,
            DiaChiXayDung = ChiTietViPham.DiaChi,
            SoGiayPhep = ChiTietViPham.SoGiayPhep,
            NgayCap = ChiTietViPham.NgayCap,
            SoNha = ChiTietViPham.SoNha,
            ToKhom = ChiTietViPham.ToKhom,
            DuongID = ChiTietViPham.DuongID,
            TenDuong = ChiTietViPham.TenDuong,
            MaPhuong = ChiTietViPham.MaPhuong,
            TenPhuong = ChiTietViPham.TenPhuong,
            MaQuan = ChiTietViPham.MaQuan,
            TenQuan = ChiTietViPham.TenQuan,
            GPS_Lat = ChiTietViPham.GPS_Lat,
            GPS_Lng = ChiTietViPham.GPS_Lng,
            NoiDungPhanAnh = ChiTietViPham.NoiDungPhanAnh,
            UrlFilePhanAnh = ChiTietViPham.UrlFilePhanAnh,
            ThongTinNguoiPhanAnh = ChiTietViPham.ThongTinNguoiPhanAnh,
            NgayViPham = ChiTietViPham.ThoiGianPhanAnh,
            CanBoXuLy = configData.GetUserName(),
            TenCanBoXuLy = configData.GetFullName(),
            NoiDungXuLy = NoiDungXuLy,
            NgayXuLy = DateTime.Now,
            MaLoaiViPham = maLoaiViPham,
            MaDonVi = configData.GetMaDonVi(),
            DonViID = configData.GetDonViID(),
            UserID = configData.GetUserID(),
        });
    }
}
