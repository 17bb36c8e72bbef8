/*
 * Request for a location with no GiayPhep ID: SoNha and DuongID, with PhuongID and QuanID
 * alongside the MaPhuongXa and MaQuanHuyen codes.
 */
namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetLichSuKiemTra_KhongPhep_Param : DefaultParam
    {
        public string SoNha { get; set; }

        public long DuongID { get; set; }

        public long PhuongID { get; set; }

        public long QuanID { get; set; }

        public string MaPhuongXa { get; set; }

        public string MaQuanHuyen { get; set; }
    }
}
