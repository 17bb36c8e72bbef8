/*
 * Detail record for one KiemTra on a GiayPhep-backed CongTrinh: GiayPhep data with three file
 * lists, address parts, then the KiemTra block under the existing marker.
 */
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result
    {
        public long GiayPhepXayDungID { get; set; }

        public string SoGiayPhep { get; set; }

        public string ChuDauTu { get; set; }

        public DateTime? NgayCap { get; set; }

        public DateTime? NgayKhoiCong { get; set; }

        public List<string> LstFileGiayPhep { get; set; }

        public List<string> LstFileBanVe { get; set; }

        /// <summary>
        /// LstFileBB sits beside the single FileBB string; both are unset until assigned.
        /// </summary>
        public List<string> LstFileBB { get; set; }

        public string SoNha { get; set; }

        public string TenDuong { get; set; }

        public string TenPhuong { get; set; }

        public string TenQuan { get; set; }

        public string DiaChiXayDung { get; set; }

        // Kiem tra
        public string TenDonVi { get; set; }

        public string TinhTrang { get; set; }

        public string SoBB { get; set; }

        public string NoiDungXuLyBB { get; set; }

        /// <summary>
        /// NgayLapBB is non-nullable, so an unset value reads DateTime.MinValue, while
        /// NgayKiemTraDuKien can be null.
        /// </summary>
        public DateTime NgayLapBB { get; set; }

        public string FileBB { get; set; }

        public DateTime? NgayKiemTraDuKien { get; set; }

        public string CanBoKiemTra { get; set; }

        public bool IsViPham { get; set; }
    }
}
