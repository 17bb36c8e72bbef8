/*
 * Plain record with two int identifiers and three text fields, MaPhuongXa and MaPhuong among them.
 */
namespace JalleVia.Models.VPTT
{
    public class ListPhuong
    {
        public int ID { get; set; }
        public int PhuongID { get; set; }

        public string TenPhuong { get; set; }
        public string MaPhuongXa { get; set; }

        public string MaPhuong { get; set; }
    }
}
