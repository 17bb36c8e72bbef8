/*
 * Request shape adding one long, TinhThanhID, to the inherited DefaultParam fields.
 */
namespace ShareXayDung.Models
{
    public class DM_QuanHuyenParam : DefaultParam
    {
        public long TinhThanhID { get; set; }
    }
}
