/*
 * List row for a GiayPhep-backed CongTrinh: a subset of GiayPhepXayDungGetLst_Result without
 * coordinates, IDDongBo, DonViCapID, Polygon or the extra area fields.
 */
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result
    {
        public long ID { get; set; }

        public string SoGiayPhep { get; set; }

        public string ChuDauTu { get; set; }

        /// <summary>
        /// Dates are nullable; the IDs, Dientich and the counts are not, and read zero when absent.
        /// </summary>
        public DateTime? NgayCap { get; set; }

        public DateTime? NgayKhoiCong { get; set; }

        public DateTime? NgayHoanThanh { get; set; }

        public string TenDonViCap { get; set; }

        public string TenLoaiCongTrinh { get; set; }

        /// <summary>
        /// Both file lists start null, so callers must check them before iterating.
        /// </summary>
        public List<string> LstFileGiayPhep { get; set; }

        public List<string> LstFileBanVe { get; set; }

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

        /// <summary>
        /// SoLuotKiemTra and SoLuotPhanAnh are int counters; ThongTinKiemTraLast is a single
        /// string.
        /// </summary>
        public int SoLuotKiemTra { get; set; }

        public int SoLuotPhanAnh { get; set; }

        public string ThongTinKiemTraLast { get; set; }
    }
}
