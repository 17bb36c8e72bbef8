/*
 * Data-only classes with no methods: ThongKePhanAnh_Param extends PhanAnhVPXD_TraCuu_Param with
 * two boolean flags, and seven other classes describe rows or results that other code fills and
 * reads. Optional dates are DateTime? and stay null when absent. Non-nullable dates such as
 * NgayCap on ThongTinCongTrinh_Model, NgayLapBB, NgayBienBan and NgayThongKe fall back to
 * DateTime.MinValue instead. Attached files appear both as single strings and as List<string>
 * properties that start out null. No class holds shared state, so there is no call order to
 * follow.
 */
using System;
using System.Collections.Generic;
using ShareXayDung.Enums;

namespace ShareXayDung.Models
{
    /// <summary>
    /// Inherits every member of PhanAnhVPXD_TraCuu_Param; IsConHan and IsChuaQD default to false,
    /// so a caller that leaves them out gets false for both.
    /// </summary>
    public class ThongKePhanAnh_Param : PhanAnhVPXD_TraCuu_Param
    {
        public bool IsConHan { get; set; }
        public bool IsChuaQD { get; set; }
    }

    /// <summary>
    /// Unset int fields such as ID, ViPhamID, LoaiViPhamID and TinhTrang read as 0, so a zero looks
    /// the same as a missing value; only the DateTime? fields mark absence with null.
    /// </summary>
    public class DanhSachCacThongKe_Model
    {
        public int STT { get; set; }

        public int ID { get; set; }

        public int ViPhamID { get; set; }

        public string SoGiayPhep { get; set; }

        public string SoBienBan { get; set; }

        public DateTime? NgayKiemTra { get; set; }

        public string CanBoKiemTra { get; set; }

        public string NoiDung { get; set; }

        public DateTime? NgayViPham { get; set; }

        public int LoaiViPhamID { get; set; }

        public string TenLoaiViPham { get; set; }

        public int TinhTrang { get; set; }

        public string TenTinhTrang { get; set; }

        public string TenTepDinhKem { get; set; }

        public string DiaChi { get; set; }

        public string MaDonVi { get; set; }

        public int IDDongBo { get; set; }

        public int PhanAnhID { get; set; }

        public string LoaiKT { get; set; }

        public DateTime? NgayBienBan { get; set; }

        public DateTime? NgayQuyetDinh { get; set; }

        public DateTime? NgayKhacPhuc { get; set; }

        public DateTime? NgayThiHanhQD { get; set; }

        public string SoQuyetDinh { get; set; }

        public Boolean IsViPham { get; set; }

        public DateTime? NgayCap { get; set; }
        public DateTime? NgayKhoiCong { get; set; }
        public DateTime? NgayHoanThanh { get; set; }
        public string ChuDauTu { get; set; }
        /// <summary>
        /// A float keeps about seven significant digits, so an area of 1234.5678 comes back as
        /// roughly 1234.568.
        /// </summary>
        public float DienTich { get; set; }
        public string SoTo { get; set; }
        public string SoThua { get; set; }
        public int DonViCapID { get; set; }
        public string TenDonViCap { get; set; }
        public string TepDinhKemGiayPhep { get; set; }

        /// <summary>
        /// These lists have no initializer and are null until assigned, so code that iterates them
        /// must check for null first.
        /// </summary>
        public List<string> LstFileBanVe {get;set;}
        public List<string> LstFileGiayPhep { get; set; }

        /// <summary>
        /// The BB, QD and ThiHanhQD files each have a single-string form and a list form, and
        /// nothing in this class keeps the two in step.
        /// </summary>
        public string FileBB { get; set; }
        public List<string> LstFileBB { get; set; }
        public string FileQD { get; set; }
        public List<string> LstFileQD { get; set; }

        public string FileThiHanhQD { get; set; }
        public List<string> LstFileThiHanhQD { get; set; }
        public List<string> LstTepDinhKem { get; set; }

        public string TenPhuong { get; set; }
    }

    /// <summary>
    /// Holds a single TenFile and UrlFile pair; the class itself is not a collection.
    /// </summary>
    public class LstFileString
    {
        public string TenFile { get; set; }

        public string UrlFile { get; set; }
    }
    
    /// <summary>
    /// NgayCap is a non-nullable DateTime here, so an unset value reads as DateTime.MinValue, while
    /// NgayKhoiCong and NgayHoanThanh read as null.
    /// </summary>
    public class ThongTinCongTrinh_Model
    {
        public int ID { get; set; }
        public int IDDongBo { get; set; }
        public string SoGiayPhep { get; set; }
        public string ChuDauTu { get; set; }

        public DateTime NgayCap { get; set; }

        public DateTime? NgayKhoiCong { get; set; }

        public DateTime? NgayHoanThanh { get; set; }

        public int DonViCapID { get; set; }

        public string MaDonViCap { get; set; }

        public string TenDonViCap { get; set; }

        /// <summary>
        /// These coordinates are float, and near 106 representable values are about 0.0000076
        /// apart, so only about five decimal places survive.
        /// </summary>
        public float GPS_Lat { get; set; }

        public float GPS_Lng { get; set; }

        /// <summary>
        /// VN2000_X and VN2000_Y are float as well, so a value around 1,200,000 can only be stored
        /// in steps of 0.125.
        /// </summary>
        public float VN2000_X { get; set; }

        public float VN2000_Y { get; set; }

        public string TenLoaiCongTrinh { get; set; }

        public string SoNha { get; set; }

        public int DuongID { get; set; }

        public string MaDuong { get; set; }

        public string TenDuong { get; set; }

        public int PhuongID { get; set; }

        public string MaPhuong { get; set; }

        public string TenPhuong { get; set; }

        public int QuanID { get; set; }

        public string MaQuan { get; set; }

        public string TenQuan { get; set; }
        public string DiaChi { get; set; }

        public string Polygon { get; set; }

        public float Dientich { get; set; }

        public float DienTichGPS { get; set; }

        public string SoTo { get; set; }

        public string SoThua { get; set; }
    }

    /// <summary>
    /// The IDs here are long, but DanhSachCacThongKe_Model uses int for ViPhamID, so a value above
    /// int.MaxValue (2,147,483,647) needs a checked cast or it wraps silently.
    /// </summary>
    public class ThongKeTTQuyetDinh_Result
    {
        public long ViPhamID { get; set; }

        public long QuyetDinhID { get; set; }

        public string ThongTinBienBan { get; set; }

        public string SoBB { get; set; }

        public string SufixSoBB { get; set; }

        /// <summary>
        /// NgayLapBB is non-nullable while the QD dates below are nullable, so a row with no QD
        /// data keeps null there but always has a NgayLapBB value.
        /// </summary>
        public DateTime NgayLapBB { get; set; }

        public string CanBoKiemTra { get; set; }

        public string NoiDungXuLyBB { get; set; }

        public string FileBB { get; set; }

        public string SoQD { get; set; }
        public string SufixSoQD { get; set; }
        public string NoiDungXuLyQD { get; set; }
        public DateTime? NgayLapQD { get; set; }
        public string FileQD { get; set; }
        public string LoaiQD { get; set; }
        public DateTime? NgayThiHanhQD { get; set; }
        public string FileThiHanhQD { get; set; }
        public string NoiDungThiHanhQD { get; set; }
        public string TenDonVi { get; set; }
        public string TenPhuong { get; set; }
    }

    public class ThongKeKiemTraViPham_Result
    {
        public long ViPhamID { get; set; }

        public long GiayPhepXayDungID { get; set; }

        public string ChuDauTu { get; set; }

        public string SoGiayPhep { get; set; }

        public string ViTri { get; set; }

        public string SoBienBan { get; set; }

        public string SufixSoBienBan { get; set; }

        public DateTime NgayBienBan { get; set; }

        public string NoiDungBienBan { get; set; }

        public string FileBB { get; set; }

        public string TenLoaiVP { get; set; }

        public List<string> LstFileBanVe { get; set; }

        public List<string> LstFileGiayPhep { get; set; }

        public Boolean IsViPham { get; set; }
    }

    /// <summary>
    /// Repeats the address fields of ThongTinCongTrinh_Model with the same names and types, so they
    /// copy member by member; its LoaiCongTrinh corresponds by name to nothing there, where the
    /// field is TenLoaiCongTrinh.
    /// </summary>
    public class ThongKeKiemTraCongTrinh_Result
    {
        public long GiayPhepXayDungID { get; set; }

        public string ChuDauTu { get; set; }
        
        public string SoGiayPhep { get; set; }

        public string SoNha { get; set; }

        public int DuongID { get; set; }

        public string TenDuong { get; set; }

        public int PhuongID { get; set; }

        public string MaPhuong { get; set; }

        public string TenPhuong { get; set; }

        public int QuanID { get; set; }

        public string MaQuan { get; set; }

        public string TenQuan { get; set; }
        public string DiaChi { get; set; }

        public string SoTo { get; set; }

        public string SoThua { get; set; }

        public string LoaiCongTrinh { get; set; }

        public List<string> LstFileBanVe { get; set; }

        public List<string> LstFileGiayPhep { get; set; }
    }
    
    /// <summary>
    /// lọc theo Năm hoặc Tháng
    /// </summary>
    public class ThongKeNamResult
    {
        /// <summary>
        /// NgayThongKe and Nam are set independently; nothing here keeps Nam equal to
        /// NgayThongKe.Year.
        /// </summary>
        public DateTime NgayThongKe { get; set; }
        /// <summary>
        /// Năm
        /// </summary>
        public int Nam { get; set; }
        /// <summary>
        /// Không phép
        /// </summary>
        public int KhongPhep { get; set; }
        /// <summary>
        /// Sai phép
        /// </summary>
        public int SaiPhep { get; set; }
    }
}
