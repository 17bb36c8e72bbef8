/*
 * Plain record pairing UserName and FullName with two int counts, QuaHan and Conhan.
 */
namespace JalleVia.Models.VPTT
{
    public class ThongKeViPham_TheoUser
    {
        public string UserName { get; set; }
        public string FullName { get; set; }
        public int QuaHan { get; set; }
        public int Conhan { get; set; }
    }
}
