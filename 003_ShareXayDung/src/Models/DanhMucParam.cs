/*
 * Has the same three fields as DefaultParam but stands alone and does not derive from it.
 */
namespace ShareXayDung.Models
{
    public class DanhMucParam
    {
        public string MaDonVi { get; set; }

        public int DonViID { get; set; }

        public int UserID { get; set; }
    }
}
