/*
 * Property-only record with a long QuanHuyenID plus TenQuanHuyen and MaQuanHuyen strings.
 */
namespace ShareXayDung.Models
{
    public class DM_QuanHuyen
    {
        public long QuanHuyenID { get; set; }

        public string TenQuanHuyen { get; set; }

        public string MaQuanHuyen { get; set; }
    }
}
