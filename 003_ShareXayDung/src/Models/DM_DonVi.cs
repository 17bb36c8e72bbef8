/*
 * Property-only record with an int DonViID plus MaDonVi and TenDonVi strings.
 */
namespace ShareXayDung.Models
{
    public class DM_DonVi
    {
        public int DonViID { get; set; }

        public string MaDonVi { get; set; }

        public string TenDonVi { get; set; }
    }
}
