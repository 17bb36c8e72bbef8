/*
 * Insert request for one PhanAnh: address parts, double coordinates, NoiDungPhanAnh and
 * ThongTinNguoiPhanAnh text, time, MaLoaiViPham, a file URL, DeviceID, Platform and TinhTrangID;
 * it has no DefaultParam base.
 */
using System;

namespace ShareXayDung.Models
{
    public class PhanAnhVPXD_Insert_Param
    {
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

        /// <summary>
        /// ThoiGianPhanAnh is non-nullable, so leaving it unset holds DateTime.MinValue.
        /// </summary>
        public DateTime ThoiGianPhanAnh { get; set; }

        public string MaLoaiViPham { get; set; }

        /// <summary>
        /// A single string, while the TraCuu result also offers a ListURLFilePhanAnh list.
        /// </summary>
        public string UrlFilePhanAnh { get; set; }

        public string DeviceID { get; set; }

        public string Platform { get; set; }

        public int TinhTrangID { get; set; }
    }
}
