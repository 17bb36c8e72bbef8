/*
 * History row with two long IDs, an int STT, a non-nullable NgayKiemTra, a TinhTrang string and
 * the IsViPham flag.
 */
using System;
namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetLichSuKiemTra_Result
    {
        public long ViPhamID { get; set; }

        public long ThongTinKiemTraID { get; set; }

        public int STT { get; set; }

        public DateTime NgayKiemTra { get; set; }

        public string TinhTrang { get; set; }

        public bool IsViPham { get; set; }
    }
}
