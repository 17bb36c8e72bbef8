/*
 * Plain statistics row keyed by donViId. The counts default to 0, and the percentage is held as
 * text.
 */
namespace JalleVia.Models
{
    public class ThongKeHoSoDaXuLyTheoPhongBanResult
    {
        public string tenDonVi { get; set; }
        public int donViId { get; set; }
        public int soLuongGQ { get; set; }
        public string phantramDungHan { get; set; }
        public int soLuongGQDH { get; set; }
        public int soLuongGQQH { get; set; }
    }
}
