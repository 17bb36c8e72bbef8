/*
 * Parameter classes for handling steps, each inheriting DefaultParam's members and adding its own
 * inputs, plus a standalone ThuaDat record. Seven of the eight DefaultParam subclasses repeat the
 * same fields: CanBoXuLy, TenCanBoXuLy, NoiDungXuLy, NgayXuLy, MaLoaiViPham and TinhTrangID. A
 * change to that set has to be made in each of those classes. Non-nullable DateTime fields default
 * to DateTime.MinValue and numeric IDs to 0 when a caller omits them, so those defaults look the
 * same as real values.
 */
using System;

namespace ShareXayDung.Models
{
    /// <summary>
    /// Shares its ID, address, coordinate and handling fields, with the same names and types, with
    /// XuLy_PhanAnhVPXD_XuLyTaiCho_Param; the two stay aligned only if they are edited together.
    /// </summary>
    public class XuLy_PhanAnhVPXD_LapBienBan_Param : DefaultParam
    {
        public long ViPhamXayDungID { get; set; }

        public long GiayPhepXayDungID { get; set; }

        public string ChuDauTu { get; set; }

        public string DiaChiXayDung { get; set; }

        public string SoGiayPhep { get; set; }

        public DateTime? NgayCap { get; set; }

        public string SoNha { get; set; }

        public string ToKhom { get; set; }

        /// <summary>
        /// DuongID is long here but int in ThongTinCongTrinh_Model and
        /// ThongKeKiemTraCongTrinh_Result, so copying a value from this class into those needs a
        /// narrowing cast.
        /// </summary>
        public long DuongID { get; set; }

        public string TenDuong { get; set; }

        public string MaPhuong { get; set; }

        public string TenPhuong { get; set; }

        public string MaQuan { get; set; }

        public string TenQuan { get; set; }

        /// <summary>
        /// The coordinates are double here but float in ThongTinCongTrinh_Model. Float converts to
        /// double implicitly, while the reverse needs an explicit cast that keeps only about seven
        /// significant digits.
        /// </summary>
        public double GPS_Lat { get; set; }

        public double GPS_Lng { get; set; }


        //Thong tin Phan Anh
        public string NoiDungPhanAnh { get; set; }

        public string UrlFilePhanAnh { get; set; }

        public string ThongTinNguoiPhanAnh { get; set; }

        public DateTime NgayViPham { get; set; }


        //Thong Tin Xu ly
        public string CanBoXuLy { get; set; }

        public string TenCanBoXuLy { get; set; }

        public string NoiDungXuLy { get; set; }

        public DateTime NgayXuLy { get; set; }


        //Thong tin bien ban
        public int SoBienBan { get; set; }

        public string Sufix { get; set; }
        public string TepDinhKemBienBan { get; set; }

        public string MaLoaiViPham { get; set; }

        public string ThanhPhanKiemTra { get; set; }

        public int TinhTrangID { get; set; }

        public bool IsViPham { get; set; }

        /// <summary>
        /// StrThuaDats is a single string; any structure inside it is left to the code that reads
        /// it.
        /// </summary>
        public string StrThuaDats { get; set; }
    }

    public class XuLy_PhanAnhVPXD_LapQuyetDinh_Param : DefaultParam
    {
        public long ViPhamXayDungID { get; set; }

        public long QuyetDinhID { get; set; }


        //Thong Tin Xu ly
        public string CanBoXuLy { get; set; }

        public string TenCanBoXuLy { get; set; }

        public string NoiDungXuLy { get; set; }

        public DateTime NgayXuLy { get; set; }
        /// <summary>
        /// HanXuLy is non-nullable like NgayXuLy, so an omitted HanXuLy reads DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime HanXuLy { get; set; }

        //Thong tin quyet dinh
        public int SoQuyetDinh { get; set; }

        public string SufixSoQuyetDinh { get; set; }

        public string MaLoaiViPham { get; set; }

        public int LoaiQuyetDinhID { get; set; }

        public int TinhTrangID { get; set; }

        public string TepDinhKemQuyetDinh { get; set; }

        /// <summary>
        /// StrThongTinXuLyQD is a single string that this class does not parse.
        /// </summary>
        public string StrThongTinXuLyQD { get; set; }
    }

    /// <summary>
    /// Carries a numeric LoaiQuyetDinhID together with MaLoaiQuyetDinh and TenLoaiQuyetDinh;
    /// nothing here keeps the three consistent.
    /// </summary>
    public class ThongTinXuLyQD_Param : DefaultParam
    {
        public string TepDinhKemQuyetDinh { get; set; }
        public int SoQuyetDinh { get; set; }
        public string SufixSoQuyetDinh { get; set; }
        public string NoiDungXuLy { get; set; }
        public DateTime NgayXuLy { get; set; }
        public int LoaiQuyetDinhID { get; set; }
        public string MaLoaiQuyetDinh { get; set; }
        public string TenLoaiQuyetDinh { get; set; }
    }

    public class XuLy_PhanAnhVPXD_XuLyTaiCho_Param : DefaultParam
    {
        public long ViPhamXayDungID { get; set; }

        public long GiayPhepXayDungID { get; set; }

        public string ChuDauTu { get; set; }

        public string DiaChiXayDung { get; set; }

        public string SoGiayPhep { get; set; }

        public DateTime? NgayCap { get; set; }

        public string SoNha { get; set; }

        public string ToKhom { get; set; }

        public long DuongID { get; set; }

        public string TenDuong { get; set; }

        public string MaPhuong { get; set; }

        public string TenPhuong { get; set; }

        public string MaQuan { get; set; }

        public string TenQuan { get; set; }

        public double GPS_Lat { get; set; }

        public double GPS_Lng { get; set; }

        //Thong tin Phan Anh
        public string NoiDungPhanAnh { get; set; }

        public string UrlFilePhanAnh { get; set; }

        public string ThongTinNguoiPhanAnh { get; set; }

        public DateTime NgayViPham { get; set; }
        //Thong Tin Xu ly
        public string CanBoXuLy { get; set; }

        public string TenCanBoXuLy { get; set; }

        public string NoiDungXuLy { get; set; }

        public DateTime NgayXuLy { get; set; }

        public string MaLoaiViPham { get; set; }

        public int TinhTrangID { get; set; }

        public bool IsViPham { get; set; }

        public string TepDinhKemXuLy { get; set; }
    }

    public class XuLy_PhanAnhVPXD_TinRac_Param : DefaultParam
    {
        public long ViPhamXayDungID { get; set; }

        /// <summary>
        /// ViPhamXayDungID and QL_ViPhamXayDungID are two separate long IDs, and both read 0 when
        /// unset.
        /// </summary>
        public long QL_ViPhamXayDungID { get; set; }

        //Thong Tin Xu ly
        public string CanBoXuLy { get; set; }

        public string TenCanBoXuLy { get; set; }

        public string NoiDungXuLy { get; set; }

        public DateTime NgayXuLy { get; set; }

        public string MaLoaiViPham { get; set; }

        public int TinhTrangID { get; set; }
    }

    public class XuLy_PhanAnhVPXD_PhanHoi_Param : DefaultParam
    {
        public long ViPhamXayDungID { get; set; }

        public long QL_ViPhamXayDungID { get; set; }

        //Thong Tin Xu ly
        public string CanBoXuLy { get; set; }

        public string TenCanBoXuLy { get; set; }

        public string NoiDungXuLy { get; set; }

        public DateTime NgayXuLy { get; set; }

        public string MaLoaiViPham { get; set; }

        public int TinhTrangID { get; set; }
    }

    public class XuLy_PhanAnhVPXD_ChuyenBienBan_Param : DefaultParam
    {
        public long ViPhamXayDungID { get; set; }
        public long QL_ViPhamXayDungID { get; set; }

        public string CanBoXuLy { get; set; }

        public string TenCanBoXuLy { get; set; }

        public string NoiDungXuLy { get; set; }

        public DateTime NgayXuLy { get; set; }

        public string MaLoaiViPham { get; set; }

        public int TinhTrangID { get; set; }

        /// <summary>
        /// DonViXuLyID is the only field this class adds beyond the two IDs and the shared handling
        /// set.
        /// </summary>
        public int DonViXuLyID { get; set; }
    }

    public class XuLy_PhanAnhVPXD_ThiHanhQuyetDinh_Param : DefaultParam
    {
        public long ViPhamXayDungID { get; set; }

        public long QL_ViPhamXayDungID { get; set; }

        public long QuyetDinhID { get; set; }

        //Thong Tin Xu ly
        public string CanBoXuLy { get; set; }

        public string TenCanBoXuLy { get; set; }

        public string NoiDungXuLy { get; set; }

        public DateTime NgayXuLy { get; set; }

        public string MaLoaiViPham { get; set; }

        public int TinhTrangID { get; set; }

        public string TepDinhKemXuLy { get; set; }
    }

    /// <summary>
    /// Does not extend DefaultParam. SoTo and SoThua are long here but strings in
    /// DanhSachCacThongKe_Model and ThongTinCongTrinh_Model, so a value such as "12A" fails
    /// long.Parse.
    /// </summary>
    public class ThuaDat
    {
        public long ViPhamXayDungID { get; set; }

        public string MaLoaiViPham { get; set; }

        public long SoTo { get; set; }

        public long SoThua { get; set; }

        public float DienTich { get; set; }

        public int DonViID { get; set; }

    }
}
