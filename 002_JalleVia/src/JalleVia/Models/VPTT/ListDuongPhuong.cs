/*
 * Plain record with two int ids and two name strings, and no logic.
 */
namespace JalleVia.Models.VPTT
{
   public class ListDuongPhuong
    {
        public int duongID { get; set; }
        public string tenDuong { get; set; }
        public string chonTenDuong { get; set; }
        public int chonDuongID { get; set; }
    }
}
