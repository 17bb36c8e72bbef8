/*
 * Plain record keyed by LoaiViPhamID, holding four int counts and a long DonViID, with no logic.
 */
namespace JalleVia.Models.VPTT
{
    public class ThongKeViPham_TheoLoai
    {
        public int LoaiViPhamID { get; set; }
        public string TenLoaiViPham { get; set; }
        public int QuaHanBB { get; set; }
        public int ConhanBB { get; set; }
        public int QuaHanQD { get; set; }
        public int ConhanQD { get; set; }
        public long DonViID { get; set; }
    }
}
