/*
 * Request shape adding a long QuanHuyenID and a MaQuanHuyen string to DefaultParam.
 */
namespace ShareXayDung.Models
{
    public class DM_PhuongXaParam : DefaultParam
    {
        public long QuanHuyenID { get; set; }

        public string MaQuanHuyen { get; set; }
    }
}
