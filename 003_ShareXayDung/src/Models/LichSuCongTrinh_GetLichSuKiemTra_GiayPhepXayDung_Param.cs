/*
 * Request naming one long GiayPhepXayDungID on top of the DefaultParam fields.
 */
namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung_Param : DefaultParam
    {
        public long GiayPhepXayDungID { get; set; }
    }
}
