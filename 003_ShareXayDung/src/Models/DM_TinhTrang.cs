/*
 * Property-only record pairing an int TinhTrangID with its TenTinhTrang string.
 */
namespace ShareXayDung.Models
{
    public class DM_TinhTrang
    {
        public int TinhTrangID { get; set; }

        public string TenTinhTrang { get; set; }
    }
}
