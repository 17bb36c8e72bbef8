/*
 * Plain record with Id, TenDonVi and three long counts. Tong is not computed from the other two.
 */
namespace JalleVia.Models.VPTT
{
    public class ThongKeViPham_DonVi
    {
        public long Id { get; set; }
        public long QuaHan { get; set; }
        public long ConHan { get; set; }
        public long Tong { get; set; }
        public string TenDonVi { get; set; }
    }
}
