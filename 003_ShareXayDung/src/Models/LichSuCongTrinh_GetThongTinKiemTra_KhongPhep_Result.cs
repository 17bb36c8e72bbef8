/*
 * Detail record for a KiemTra at a location without GiayPhep: the GiayPhep variant's fields minus
 * GiayPhepXayDungID, SoGiayPhep, NgayCap, NgayKhoiCong, its two GiayPhep file lists, DiaChiXayDung
 * and IsViPham.
 */
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetThongTinKiemTra_KhongPhep_Result
    {
        public string ChuDauTu { get; set; }

        public List<string> LstFileBB { get; set; }

        public string SoNha { get; set; }

        public string TenDuong { get; set; }

        public string TenPhuong { get; set; }

        public string TenQuan { get; set; }

        // Kiem tra
        public string TenDonVi { get; set; }

        public string TinhTrang { get; set; }

        public string SoBB { get; set; }

        public string NoiDungXuLyBB { get; set; }

        /// <summary>
        /// Non-nullable, so an unset NgayLapBB reads DateTime.MinValue.
        /// </summary>
        public DateTime NgayLapBB { get; set; }

        public string FileBB { get; set; }

        public DateTime? NgayKiemTraDuKien { get; set; }

        public string CanBoKiemTra { get; set; }
    }
}
