/*
 * Request naming a QL_ViPhamXayDungID and a ThongTinKiemTraID, both long.
 */
namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetThongTinKiemTra_Param : DefaultParam
    {
        public long QL_ViPhamXayDungID { get; set; }

        public long ThongTinKiemTraID { get; set; }
    }
}
