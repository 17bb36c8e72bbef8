/*
 * Plain record pairing an ID and a DuongID with a display name.
 */
namespace JalleVia.Models.VPTT
{
    public class ListDuong
    {
        public int ID { get; set; }
        public int DuongID { get; set; }

        public string TenDuong { get; set; }
    }
}
