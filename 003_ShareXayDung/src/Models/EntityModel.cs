/*
 * Wide property-only record mixing location, PhanAnh, status, BB, reply and handling fields. Every
 * value-type field except XuLyCuoi is nullable, so an absent value stays null rather than zero.
 */
using System;

namespace ShareXayDung.Models
{
    public class EntityModel
    {
        public int? ViPhamID { get; set; }

        public string ToKhom { get; set; }

        public string SoNha { get; set; }

        public long? DuongID { get; set; }

        public string TenDuong { get; set; }

        public string MaPhuong { get; set; }

        public string TenPhuong { get; set; }

        public string MaQuan { get; set; }

        public string TenQuan { get; set; }

        /// <summary>
        /// Coordinates are strings here, while other models hold GPS_Lat and GPS_Lng as double, so
        /// copying between them needs parsing and formatting.
        /// </summary>
        public string GPS_Lat { get; set; }

        public string GPS_Lng { get; set; }

        public string NoiDungPhanAnh { get; set; }

        public DateTime? ThoiGianPhanAnh { get; set; }

        public string ThongTinNguoiPhanAnh { get; set; }

        public string MaLoaiViPham { get; set; }

        public string TenLoaiViPham { get; set; }

        public int? TinhTrangID { get; set; }

        public string TenTinhTrang { get; set; }

        public string SoBB { get; set; }

        public DateTime? NgayLapBB { get; set; }

        public string FileBB { get; set; }

        public string platform { get; set; }

        public string NoiDungPhanHoi { get; set; }

        public string NguoiPhanHoi { get; set; }

        public DateTime? NgayPhanHoi { get; set; }

        public int? DonViXuLyID { get; set; }

        /// <summary>
        /// Nullable, so it has three states: unset, true and false.
        /// </summary>
        public bool? IsDelete { get; set; }

        /// <summary>
        /// Lower-case name, distinct from the MaDonVi of DefaultParam; code that maps by name must
        /// use this exact spelling.
        /// </summary>
        public string maDonVi { get; set; }

        // Thanh tra

        public string Url1 { get; set; }

        public string Url2 { get; set; }

        public string Url3 { get; set; }

        public string CanBoXuLy { get; set; }

        public string TenCanBoXuLy { get; set; }

        public string NoiDungXuLy { get; set; }

        public DateTime? NgayXuLy { get; set; }

        public DateTime? HanXuLy { get; set; }

        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// A string here, whereas DefaultParam and DonViXuLyID hold unit IDs as integers.
        /// </summary>
        public string DonViID { get; set; }

        /// <summary>
        /// The only non-nullable value-type field here, so it reads false when never set.
        /// </summary>
        public bool XuLyCuoi { get; set; }

        public string DoMain { get; set; }
    }
}
