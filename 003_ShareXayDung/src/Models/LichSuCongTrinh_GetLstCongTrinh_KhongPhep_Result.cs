/*
 * List row for a location with no GiayPhep ID: SoNha, DuongID, PhuongXa and QuanHuyen each as ID,
 * code and name, a DiaChi string and two int counters.
 */
namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result
    {
        public string SoNha { get; set; }

        public long DuongID { get; set; }

        public string TenDuong { get; set; }

        public long PhuongXaID { get; set; }

        public string MaPhuongXa { get; set; }

        public string TenPhuongXa { get; set; }

        public long QuanHuyenID { get; set; }

        public string MaQuanHuyen { get; set; }

        public string TenQuanHuyen { get; set; }

        public string DiaChi { get; set; }

        public int SoLuotKiemTra { get; set; }

        public int SoLuotPhanAnh { get; set; }
    }
}
