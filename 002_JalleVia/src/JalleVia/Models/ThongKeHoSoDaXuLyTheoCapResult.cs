/*
 * Plain statistics row. The counts are non-null ints that default to 0, while the percentage comes
 * as text, not as a number.
 */
namespace JalleVia.Models
{
    public class ThongKeHoSoDaXuLyTheoCapResult
    {
        public string cap { get; set; }
        public int soLuongGQ { get; set; }
        public string phantramDungHan { get; set; }
        public int soLuongGQDH { get; set; }
        public int soLuongGQQH { get; set; }
    }
}
