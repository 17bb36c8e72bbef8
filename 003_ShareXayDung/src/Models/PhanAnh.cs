/*
 * Plain property bags that the app fills from or sends to a service: classes ending in Param carry
 * filters and paging, and the others carry what comes back. The only behaviour is in
 * SuaChuaResult, which raises PropertyChanged when isShowHangMuc is set so a bound screen can
 * redraw. The statistics types come in two shapes: overall totals, and per-unit rows keyed by
 * MaDonVi and TenDonVi. Parameter classes share user and paging fields through the base classes
 * ParamModelBase, ThongKeXayDungParamCommon and Param_ThongTinChung. No constructor creates the
 * lists, so each List property stays null until a caller or deserializer assigns it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    /// <summary>
    /// A repair record whose properties are plain auto-properties, so setting any of them raises no
    /// change event; only isShowHangMuc notifies listeners.
    /// </summary>
    public class SuaChuaResult : System.ComponentModel.INotifyPropertyChanged
    {
        public long ID { get; set; }
        public long KiemTraID { get; set; }
        public string ChuDauTu { get; set; }
        public string DiaChi { get; set; }
        public string NoiDungDangKy { get; set; }
        public string SoTo { get; set; }
        public string SoThua { get; set; }
        public int ApID { get; set; }
        public int DuongID { get; set; }
        public int PhuongXaID { get; set; }
        /// <summary>
        /// Both coordinates are float here, while the other models in this namespace hold
        /// coordinates as double or string.
        /// </summary>
        public float GPS_lat { get; set; }
        public float GPS_lng { get; set; }

        public string TepDinhKem { get; set; }
        public string TepDinhKemThamDinh { get; set; }
        public bool IsTepDinhKemPL { get; set; }
        public bool IsTepDinhKemHT { get; set; }
        public string TitleTepDinhKem1 { get; set; }
        public string TitleTepDinhKem2 { get; set; }
        /// <summary>
        /// lstTepDinhKem, lstTepDinhKem2 and lstTepDinhKemThamDinh hold TepDinhKemResult entries,
        /// and TepDinhKem and TepDinhKemThamDinh are separate string properties; nothing in this
        /// class keeps the strings and the lists in step.
        /// </summary>
        public List<TepDinhKemResult> lstTepDinhKem { get; set; }
        public List<TepDinhKemResult> lstTepDinhKem2 { get; set; }
        public List<TepDinhKemResult> lstTepDinhKemThamDinh { get; set; }
        public int SoLanKiemTra { get; set; }
        public DateTime? NgayDuKienKTKeTiep { get; set; }
        public DateTime? NgayKiemTraCuoi { get; set; }
        public bool IsDongY { get; set; }
        public string YKienDeXuat { get; set; }
        public bool IsWeb { get; set; }
        public string MaTinhTrang { get; set; }
        public string TenTinhTrang { get; set; }
        public DateTime? NgayKhoiCong { get; set; }
        public DateTime? NgayHoanThanh { get; set; }
        public DateTime? NgayTao { get; set; }
        public string UserNguoiNop { get; set; }
        public string TepDinhKem_PhapLy { get; set; }
        public string TepDinhKem_HienTrang { get; set; }
        /// <summary>
        /// Null until assigned; a screen that shows these items when isShowHangMuc is true must
        /// handle a null list.
        /// </summary>
        public List<HangMucModel> DSHangMuc { get; set; }
        public string YKienLanhDao { get; set; }
        public DateTime? NgayLanhDaoYKien { get; set; }
        public string NguoiHenKiemTra { get; set; }
        public string NoiDungHenKiemTra { get; set; }
        public DateTime? NgayHenKiemTra { get; set; }

        /// <summary>
        /// Backing field for isShowHangMuc; the setter writes through it so it can raise the event,
        /// which an auto-property cannot do.
        /// </summary>
        bool _isShowHangMuc;
        /// <summary>Whether the list shows the work items (toggled on the screen, not sent by the service).</summary>
        public bool isShowHangMuc
        {
            get => _isShowHangMuc;
            // The field is stored before the event fires, so a handler that reads isShowHangMuc
            // sees the new value. There is no equality check: setting true twice in a row raises
            // the event twice. nameof keeps the event's property name matching the property if it
            // is renamed.
            set { _isShowHangMuc = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(isShowHangMuc))); }
        }
        /// <summary>
        /// Null until a listener subscribes; the ?. in the setter skips the call when nobody is
        /// listening.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

    public class HangMucModel
    {
        public int HangMucSuaChuaID { get; set; }
        public int HangMucID { get; set; }
        public string TenHangMuc { get; set; }
        public string GhiChu { get; set; }
        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// Nullable, so it has three states: null when no value is set, and true or false once set.
        /// </summary>
        public bool? ThamDinh { get; set; }
        public string NoiDungThamDinh { get; set; }
    }

    /// <summary>
    /// Holds the caller's user and unit context; DashboardGetList_Param inherits it so each
    /// dashboard request carries these fields next to its own filters.
    /// </summary>
    public class ParamModelBase
    {
        public int UserID { get; set; }
        /// <summary>
        /// DonViID is an int here, but a string in ThongKeXayDungParamCommon and
        /// Param_ThongTinChung, so the value cannot be copied between those bases without
        /// conversion.
        /// </summary>
        public int DonViID { get; set; }
        public int PhongBanID { get; set; }
        /// <summary>
        /// ID Phường/Xã của User đăng nhập vào hệ thống
        /// </summary>
        public long PhuongXaID_CurrentUser { get; set; }
        /// <summary>
        /// Danh sách Role Name được ban hành trong Screens
        /// </summary>
        public string RoleNameScreens { get; set; }
        /// <summary>
        /// Mã đơn vị liên thông
        /// </summary>
        public string MaLienThong { get; set; }
    }

    public class DashboardGetList_Param : ParamModelBase
    {
        public string KeySearch { get; set; }
        public string TrangThai { get; set; }
        public string Loai { get; set; }
        /// <summary>
        /// The only nullable ID filter in this class; the other IDs default to 0 when not set.
        /// </summary>
        public int? ChuDauTuID { get; set; }
        public int PhuongXaID { get; set; }
        public int ApID { get; set; }
        public int DuongID { get; set; }
        public string SoTo { get; set; }
        public string SoThua { get; set; }
        /// <summary>
        /// Non-nullable, so an unset date is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime TuNgay { get; set; }
        public DateTime DenNgay { get; set; }
        public int PageNum { get; set; }
        /// <summary>
        /// Has no default, unlike the statistics parameter bases that start at 10, so an unset
        /// PageSize here is 0.
        /// </summary>
        public int PageSize { get; set; }
    }
    public class TepDinhKemResult
    {
        public int? TableID { get; set; }
        public string TableName { get; set; }
        public string FileName { get; set; }
        public string FileURL { get; set; }
        public string FileType { get; set; }
        public int? LoaiTep { get; set; }
        public int? Size { get; set; }
        public int? NguoiTao { get; set; }
        /// <summary>
        /// Non-nullable: if a source omits it, the value stays DateTime.MinValue.
        /// </summary>
        public DateTime NgayTao { get; set; }
        /// <summary>
        /// Coordinates here are strings, so any number parsing happens wherever they are read, not
        /// in this class.
        /// </summary>
        public string LongitudeGPS { get; set; }
        public string LatitudeGPS { get; set; }

    }
    public class CongTrinhModel
    {
        public long CongTrinhID { get; set; }
        public string SoBienNhan { get; set; }
        public string SoGiayPhep { get; set; }
        public string HoTen { get; set; }
        public string DiaChi { get; set; }
        public string SoTo { get; set; }
        public string SoThua { get; set; }
        /// <summary>
        /// Nullable dates allow a work record with no start or expected finish date yet.
        /// </summary>
        public DateTime? NgayDuKienHoanThanh { get; set; }
        public DateTime? NgayKhoiCong { get; set; }
        public string LinhVuc { get; set; }
        public string ThuTuc { get; set; }
    }
    public class CapNhatCongTrinhParam
    {
        public int IDCongTrinh { get; set; }
        /// <summary>
        /// Start and finish dates travel as strings, so this class does not check their format; the
        /// reader must parse them.
        /// </summary>
        public string NgayBatDau { get; set; }
        public string NgayHoanThanh { get; set; }
        public int loai { get; set; }
        public string LoaiCongTrinh { get; set; }
    }
    public class TimKiemCongTrinhParam
    {
        /// <summary>
        /// One search key plus LoaiCongTrinh, paged by PageNum and PageSize, which both default to
        /// 0.
        /// </summary>
        public string KeyMaSo { get; set; }
        public string LoaiCongTrinh { get; set; }
        public int PageNum { get; set; }
        public int PageSize { get; set; }
    }
    #region Thống kê Lực lượng Xây dựng
    /// <summary>
    /// Overall counts for a date range, followed by per-unit breakdowns. The Int-suffixed totals
    /// share names with fields of the row types, such as KiemTraTotalInt, but nothing here sums the
    /// rows to get the totals.
    /// </summary>
    public class ThongKeThongTinCongTrinhResult
    {
        public DateTime TuNgay { get; set; }
        public DateTime DenNgay { get; set; }
        public int CapPhepInt { get; set; }
        public int KhoiCongInt { get; set; }
        public int KiemTraCTInt { get; set; }
        public int KiemTraCT_ViPhamInt { get; set; }
        public int KiemTraCT_KhongViPhamInt { get; set; }
        public int KiemTraTotalInt { get; set; }
        public int KiemTraTotal_KhongPhepInt { get; set; }
        public int KiemTraTotal_SaiPhepInt { get; set; }
        public int SuaChuaKhongDKInt { get; set; }
        public int XayDungKhongPhepInt { get; set; }
        public int SuaChuaInt { get; set; }
        public int SuaChua_KiemTraInt { get; set; }
        public int SuaChua_DungNoiDungInt { get; set; }
        public int SuaChua_KhongDungNoiDungInt { get; set; }
        public int PhatHanhQDInt { get; set; }
        public int ThucHienQDInt { get; set; }
        public int ChuaThucHienQDInt { get; set; }

        public List<CongTrinhDaCapPhepByDonVi> CapPhepXayDungs { get; set; }
        public List<DangKySuaChuaByDonVi> DangKySuaChuas { get; set; }
        /// <summary>
        /// XayDungKhongPheps and SuaChuaKhongDangKys share the row type KhongDangKyByDonVi, which
        /// holds a single CountInt, so the two lists differ only by the property they sit in.
        /// </summary>
        public List<KhongDangKyByDonVi> XayDungKhongPheps { get; set; }
        public List<KhongDangKyByDonVi> SuaChuaKhongDangKys { get; set; }
        public List<KiemTraTotalByDonVi> KiemTraViPhams { get; set; }
        public List<ThucHienQuyetDinhByDonVi> QuyetDinhs { get; set; }
    }

    /// <summary>
    /// Per-unit row whose counts carry the same names as the matching overall fields in
    /// ThongKeThongTinCongTrinhResult.
    /// </summary>
    public class CongTrinhDaCapPhepByDonVi
    {
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public string LoaiStr { get; set; }
        public int CapPhep { get; set; }
        public int KhoiCong { get; set; }
        public int KiemTraCTInt { get; set; }
        public int KiemTraCT_ViPhamInt { get; set; }
        public int KiemTraCT_KhongViPhamInt { get; set; }
    }
    /// <summary>
    /// The generic single-count row; LoaiStr is the only field that can tell the rows apart within
    /// a list.
    /// </summary>
    public class KhongDangKyByDonVi
    {
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public string LoaiStr { get; set; }
        public int CountInt { get; set; }
    }
    public class DangKySuaChuaByDonVi
    {
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public string LoaiStr { get; set; }
        public int SuaChuaInt { get; set; }
        public int SuaChua_DungNoiDungInt { get; set; }
        public int SuaChua_KhongDungNoiDungInt { get; set; }
    }
    public class ThucHienQuyetDinhByDonVi
    {
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public string LoaiStr { get; set; }
        public int PhatHanhQDInt { get; set; }
        public int ThucHienQDInt { get; set; }
        public int ChuaThucHienQDInt { get; set; }
    }
    public class KiemTraTotalByDonVi
    {
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public string LoaiStr { get; set; }
        public int KiemTraTotalInt { get; set; }
        public int KiemTraTotal_KhongPhepInt { get; set; }
        public int KiemTraTotal_SaiPhepInt { get; set; }
    }
    #endregion
    #region Thống kê Lực lượng Thanh tra Xây dựng
    /// <summary>
    /// Abstract, so it is only used through its three derived parameter classes. Each of them adds
    /// MaDonViThongKe next to the inherited MaDonVi, keeping two unit codes in one request.
    /// </summary>
    public abstract class ThongKeXayDungParamCommon
    {
        public string KeySearch { get; set; }
        public int UserID { get; set; }
        public string MaDonVi { get; set; }
        public int PhuongXaID { get; set; }
        /// <summary>
        /// DonViID is a string here, not the int used by ParamModelBase.
        /// </summary>
        public string DonViID { get; set; }
        public string RoleName { get; set; }
        /// <summary>
        /// Nullable dates, unlike DashboardGetList_Param, so an unset range stays null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? TuNgay { get; set; }
        public DateTime? DenNgay { get; set; }
        public int PageNum { get; set; }
        /// <summary>
        /// Starts at 10 for each new derived parameter object unless the caller sets it.
        /// </summary>
        public int PageSize { get; set; } = 10;
    }
    public class CongTrinhDaCapPhep_Param : ThongKeXayDungParamCommon
    {
        /// <summary>
        /// IsKhoiCong defaults to false, while IsViPham is nullable and stays null until set,
        /// giving it a third state.
        /// </summary>
        public bool IsKhoiCong { get; set; }
        public bool? IsViPham { get; set; }
        public string MaDonViThongKe { get; set; }
    }
    public class KiemTraViPham_Param : ThongKeXayDungParamCommon
    {
        /// <summary>
        /// Uses the ELoaiKiemTra enum; an unset value is that enum's zero value. Param_CongTrinh
        /// takes LoaiKiemTra as a string instead.
        /// </summary>
        public ELoaiKiemTra LoaiKiemTra { get; set; }
        public string MaDonViThongKe { get; set; }
    }
    public class ThongKeByMaDonVi_Param : ThongKeXayDungParamCommon
    {
        public string MaDonViThongKe { get; set; }
        /// <summary>
        /// TinhTrang is a string filter, while the result rows carry TinhTrang as an int.
        /// </summary>
        public string TinhTrang { get; set; }
    }


    /// <summary>
    /// A permitted-work row; file links arrive as plain string lists, not as TepDinhKemResult
    /// objects.
    /// </summary>
    public class CongTrinhDaCapPhep_Result
    {
        public long GiayPhepXayDungID { get; set; }
        public long ViPhamID { get; set; }
        public string SoGiayPhep { get; set; }
        public string ChuDauTu { get; set; }
        public string DiaChi { get; set; }
        public DateTime? NgayCap { get; set; }
        public DateTime? NgayKhoiCong { get; set; }
        public DateTime? NgayHoanThanh { get; set; }
        public double Dientich { get; set; }
        public string SoTo { get; set; }
        public string SoThua { get; set; }

        public long DonViCapID { get; set; }
        public string MaDonViCap { get; set; }
        public string TenDonViCap { get; set; }
        public List<string> LstFileGiayPhep { get; set; }
        public List<string> LstFileBanVe { get; set; }

        /// <summary>
        /// SoLuotKiemTra is a count, and ThongTinKiemTraLast holds the last check as a single
        /// string rather than a structured record.
        /// </summary>
        public int SoLuotKiemTra { get; set; }
        public string ThongTinKiemTraLast { get; set; }
    }
    public class XayDungKhongPhep_LstCongTrinh_Result
    {
        public long ViPhamID { get; set; }
        public string SoNha { get; set; }
        public long DuongID { get; set; }
        public string TenDuong { get; set; }
        public long PhuongXaID { get; set; }
        public string MaPhuongXa { get; set; }
        public string TenPhuongXa { get; set; }
        public long QuanHuyenID { get; set; }
        public string MaQuanHuyen { get; set; }
        public string TenQuanHuyen { get; set; }
        public string DiaChi { get; set; }
        public int SoLuotKiemTra { get; set; }
        public int SoLuotPhanAnh { get; set; }
        public string ThongTinKiemTraLast { get; set; }
        public int TinhTrang { get; set; }
        public string TenTinhTrang { get; set; }
    }
    /// <summary>
    /// Has the same fields as XayDungKhongPhep_LstCongTrinh_Result plus CreatedDate, so the two row
    /// types are not interchangeable.
    /// </summary>
    public class KiemTraViPham_LstKhongPhep_Result
    {
        public long ViPhamID { get; set; }
        public string SoNha { get; set; }
        public long DuongID { get; set; }
        public string TenDuong { get; set; }
        public long PhuongXaID { get; set; }
        public string MaPhuongXa { get; set; }
        public string TenPhuongXa { get; set; }
        public long QuanHuyenID { get; set; }
        public string MaQuanHuyen { get; set; }
        public string TenQuanHuyen { get; set; }
        public string DiaChi { get; set; }
        /// <summary>
        /// Non-nullable, so a missing value becomes DateTime.MinValue.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public int SoLuotKiemTra { get; set; }
        public int SoLuotPhanAnh { get; set; }
        public string ThongTinKiemTraLast { get; set; }
        public int TinhTrang { get; set; }
        public string TenTinhTrang { get; set; }
    }
    /// <summary>
    /// Combines permit data with a split address (street, ward and district IDs, codes and names)
    /// as well as the joined DiaChi.
    /// </summary>
    public class KiemTraViPham_LstSaiPhep_Result
    {
        public long GiayPhepXayDungID { get; set; }
        public long ViPhamID { get; set; }
        public string SoGiayPhep { get; set; }
        public string ChuDauTu { get; set; }
        public DateTime? NgayCap { get; set; }
        public DateTime? NgayKhoiCong { get; set; }
        public DateTime? NgayHoanThanh { get; set; }
        public int DonViCapID { get; set; }
        public string TenDonViCap { get; set; }
        public string TenLoaiCongTrinh { get; set; }
        public string SoNha { get; set; }
        public long DuongID { get; set; }
        public string MaDuong { get; set; }
        public string TenDuong { get; set; }
        public long PhuongID { get; set; }
        public string MaPhuong { get; set; }
        public string TenPhuong { get; set; }
        public long QuanID { get; set; }
        public string MaQuan { get; set; }
        public string TenQuan { get; set; }
        public string DiaChi { get; set; }
        public double Dientich { get; set; }
        public string SoTo { get; set; }
        public string SoThua { get; set; }
        public int SoLuotKiemTra { get; set; }
        public int SoLuotPhanAnh { get; set; }
        public string ThongTinKiemTraLast { get; set; }

        public List<string> LstFileGiayPhep { get; set; }
        public List<string> LstFileBanVe { get; set; }
    }
    /// <summary>
    /// One row per decision with its record fields; the ViPhamID here is an int, while the other
    /// row types use long.
    /// </summary>
    public class QuyetDinh_Lst_Result
    {
        public int ViPhamID { get; set; }
        public long QuyetDinhID { get; set; }
        public string SoBB { get; set; }
        public string SufixSoBB { get; set; }
        public string NoiDungXuLyBB { get; set; }
        /// <summary>
        /// NgayLapBB and NgayLapQD are non-nullable, but NgayThiHanhQD is nullable.
        /// </summary>
        public DateTime NgayLapBB { get; set; }
        public string FileBB { get; set; }
        public string CanBoKiemTra { get; set; }

        public string SoQD { get; set; }
        public string SufixSoQD { get; set; }
        public string NoiDungXuLyQD { get; set; }
        public DateTime NgayLapQD { get; set; }
        public string FileQD { get; set; }
        public string LoaiQD { get; set; }
        public string ThongTinBienBan { get; set; }

        public DateTime? NgayThiHanhQD { get; set; }
        public string FileThiHanhQD { get; set; }
        public string TenDonVi { get; set; }
        /// <summary>
        /// Plain string lists, unlike the TapTinModel lists in
        /// PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result, which carry a name and a URL per file.
        /// </summary>
        public List<string> ListFileThiHanhQDs { get; set; }
        public List<string> ListFileQDs { get; set; }
    }
    #endregion
    #region Lst thông tin (mới)
    /// <summary>
    /// Abstract base of Param_NhacViec and Param_CongTrinh; it carries DonViID as a string, like
    /// ThongKeXayDungParamCommon.
    /// </summary>
    public abstract class Param_ThongTinChung
    {
        public int UserID { get; set; }
        public string MaDonVi { get; set; }
        public string DonViID { get; set; }
        public string KeySearch { get; set; }
    }
    /// <summary>
    /// A per-unit, per-type row with three counts: DangXL, ConHan and QuaHan.
    /// </summary>
    public class ThongKe_lstNhacViec
    {
        public string MaDonVi { get; set; }
        public string MaLoai { get; set; }
        public string TenLoai { get; set; }
        public int DangXL { get; set; }
        public int ConHan { get; set; }
        public int QuaHan { get; set; }
    }
    public class Param_NhacViec : Param_ThongTinChung
    {
        public string MaPhuongXa { get; set; }
    }
    // Param_CongTrinh
    public class Param_CongTrinh : Param_ThongTinChung
    {
        /// <summary>
        /// Adds role, ward, paging and type filters to the shared base; PageSize starts at 10 like
        /// the other statistics parameters.
        /// </summary>
        public string RoleName { get; set; }
        public int PhuongXaID { get; set; }
        public int PageNum { get; set; }
        public int PageSize { get; set; } = 10;
        /// <summary>
        /// IsQuyetDinh and IsCapPhep default to false and ViPhamID defaults to 0 unless set.
        /// </summary>
        public bool IsQuyetDinh { get; set; }
        public string LoaiKiemTra { get; set; }
        public bool IsCapPhep { get; set; }
        public string LoaiCT { get; set; }
        public int ViPhamID { get; set; }

    }
    /// <summary>
    /// A flat row with all counts on one level; the comments in the body group them into three
    /// blocks.
    /// </summary>
    public class ThongKe_ThongTinFromServer
    {
        public string MaDonVi { get; set; }
        public string TenLoai { get; set; }
        // Cấp phép
        public int DaCapPhep { get; set; }
        public int DaKhoiCong { get; set; }
        // Kiểm tra
        public int DaKiemTra { get; set; }
        public int KhongPhep { get; set; }
        public int SaiPhep { get; set; }
        // Quyết định
        public int DaPhatHanh { get; set; }
        public int DaThucHien { get; set; }
    }
    /// <summary>
    /// Groups the same count names as ThongKe_ThongTinFromServer into three nested objects, each
    /// with its own per-unit list. All three start null.
    /// </summary>
    public class ThongKe_ThongTinThongKeCongTrinh
    {
        public CapPhep_KhoiCong CapPhep { get; set; }
        public KiemTra_SaiPham SaiPham { get; set; }
        public ThucHienQuyetDinh QuyetDinh { get; set; }
    }
    public class CapPhep_KhoiCong
    {
        public int DaCapPhep { get; set; }
        public int DaKhoiCong { get; set; }
        public List<List_CapPhep_ThongKe> LstCapPhep { get; set; }
    }
    public class KiemTra_SaiPham
    {
        public int DaKiemTra { get; set; }
        public int KhongPhep { get; set; }
        public int SaiPhep { get; set; }
        public List<List_KiemTra_ThongKe> LstKiemTra { get; set; }
    }
    public class ThucHienQuyetDinh
    {
        public int DaPhatHanh { get; set; }
        public int DaThucHien { get; set; }
        public List<List_QuyetDinh_ThongKe> LstQuyetDinh { get; set; }
    }
    /// <summary>
    /// Three counts with no fixed meaning; the code that fills them decides what each slot holds.
    /// </summary>
    public class List_ThongTin_DonVi
    {
        public string TenDonVi { get; set; }
        public int IntSoLuong1 { get; set; }
        public int IntSoLuong2 { get; set; }
        public int IntSoLuong3 { get; set; }
    }
    public class List_CapPhep_ThongKe
    {
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public int CapPhep { get; set; }
        public int KhoiCong { get; set; }
    }
    public class List_KiemTra_ThongKe
    {
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public int KiemTra { get; set; }
        public int SaiPhep { get; set; }
        public int KhongPhep { get; set; }
    }
    public class List_QuyetDinh_ThongKe
    {
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public int PhatHanh { get; set; }
        public int ThucHien { get; set; }
    }
    /// <summary>
    /// One unit with every count from the three groups on a single row.
    /// </summary>
    public class GiamSatDonVi
    {
        public string MaDonVi { get; set; }
        public string TenDonVi { get; set; }
        public int DaCapPhep { get; set; }
        public int DaKhoiCong { get; set; }
        public int DaKiemTra { get; set; }
        public int SaiPhep { get; set; }
        public int KhongPhep { get; set; }
        public int PhatHanhQD { get; set; }
        public int ThucHien { get; set; }
    }
    /// <summary>
    /// A permit row whose dates are all non-nullable, so a missing date shows as DateTime.MinValue.
    /// </summary>
    public class ChuaKiemTraLst
    {
        public int ID { get; set; }
        public string SoGiayPhep { get; set; }
        public string ChuDauTu { get; set; }
        public DateTime NgayCap { get; set; }
        public DateTime NgayKhoiCong { get; set; }
        public DateTime NgayHoanThanh { get; set; }
        public string DiaChi { get; set; }
        public string SoTo { get; set; }
        public string SoThua { get; set; }
        public int PhuongID { get; set; }
        public string TenPhuong { get; set; }
        /// <summary>
        /// TepDinhKemGiayPhep is a single string, while FileGiayPhep and FileBanVe are lists;
        /// nothing here keeps them in step.
        /// </summary>
        public string TepDinhKemGiayPhep { get; set; }
        public List<string> FileGiayPhep { get; set; }
        public List<string> FileBanVe { get; set; }
    }
    #endregion
}
