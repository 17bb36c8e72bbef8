/*
 * Full PhanAnh record: the insert request's fields plus ID, TenLoaiViPham, TenTinhTrang, BB fields
 * and IsDelete; every value-type field is non-nullable.
 */
using System;

namespace ShareXayDung.Models
{
    public class PhanAnh_ViPhamXayDung
    {
        public long ID { get; set; }

        /// <summary>
        /// A non-nullable long, so a record with no linked GiayPhep holds zero.
        /// </summary>
        public long GiayPhepXayDungID { get; set; }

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

        public string NoiDungPhanAnh { get; set; }

        public string ThongTinNguoiPhanAnh { get; set; }

        public DateTime ThoiGianPhanAnh { get; set; }

        public string MaLoaiViPham { get; set; }

        public string TenLoaiViPham { get; set; }

        public string UrlFilePhanAnh { get; set; }

        public string DeviceID { get; set; }

        public string Platform { get; set; }

        public int TinhTrangID { get; set; }

        public string TenTinhTrang { get; set; }

        public string SoBB { get; set; }

        public string NoiDungXuLyBB { get; set; }

        /// <summary>
        /// NgayLapBB reads DateTime.MinValue when no BB date is set, since it cannot be null.
        /// </summary>
        public DateTime NgayLapBB { get; set; }

        public string FileBB { get; set; }

        /// <summary>
        /// A plain bool, unlike the bool? in EntityModel, so false and unset look the same.
        /// </summary>
        public bool IsDelete { get; set; }
    }
}
