/*
 * Request naming one long ViPhamID on top of the DefaultParam fields.
 */
namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetListQuyetDinh_Param : DefaultParam
    {
        public long ViPhamID { get; set; }
    }
}
