/*
 * Property-only record pairing a long DuongID with the TenDuong string.
 */
namespace ShareXayDung.Models
{
    public class DM_Duong
    {
        public long DuongID { get; set; }

        public string TenDuong { get; set; }
    }
}
