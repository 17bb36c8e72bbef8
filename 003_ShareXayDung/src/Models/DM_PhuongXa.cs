/*
 * Property-only record with a long PhuongXaID plus TenPhuongXa and MaPhuongXa strings.
 */
namespace ShareXayDung.Models
{
    public class DM_PhuongXa
    {
        public long PhuongXaID { get; set; }

        public string TenPhuongXa { get; set; }

        public string MaPhuongXa { get; set; }
    }
}
