/*
 * Request over DefaultParam carrying the linked GiayPhepXayDungID, address parts, CanBoXuLy
 * fields, a record number with suffix, a file, MaLoaiViPham, a planned date and the IsViPham flag.
 */
using System;

namespace ShareXayDung.Models
{
    public class KiemTraThongTinXayDung_Param : DefaultParam
    {
        // Kiem Tra Xay dung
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
        public string CanBoXuLy { get; set; }
        public string TenCanBoXuLy { get; set; }
        public string NoiDungXuLy { get; set; }
        /// <summary>
        /// Unlike NgayCap and NgayDuKien, NgayXuLy is non-nullable, so an unset value holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime NgayXuLy { get; set; }
        /// <summary>
        /// SoBienBan is an int with Sufix as a separate string, while result models carry SoBB as
        /// one string.
        /// </summary>
        public int SoBienBan { get; set; }
        public string Sufix { get; set; }
        public string FileXuLy { get; set; }
        public string MaLoaiViPham { get; set; }
        public string ThanhPhanKiemTra { get; set; }
        public DateTime? NgayDuKien { get; set; }
        public bool IsViPham { get; set; }


        public string StrThuaDats { get; set; }
    }
}
