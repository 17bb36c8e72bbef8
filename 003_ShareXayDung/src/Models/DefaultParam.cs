/*
 * Abstract base that gives the request types deriving from it the shared MaDonVi, DonViID and
 * UserID fields.
 */
namespace ShareXayDung.Models
{
    public abstract class DefaultParam
    {
        public string MaDonVi { get; set; }

        public int DonViID { get; set; }

        public int UserID { get; set; }
    }
}
