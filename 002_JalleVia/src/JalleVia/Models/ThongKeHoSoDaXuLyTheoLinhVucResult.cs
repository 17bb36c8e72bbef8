/*
 * Plain statistics row with a text tuan field and an int linhVucId. The counts default to 0, and
 * the percentage is held as text.
 */
namespace JalleVia.Models
{
    public class ThongKeHoSoDaXuLyTheoLinhVucResult
    {
        public string tuan { get; set; }
        public string tenLinhVuc { get; set; }
        public int linhVucId { get; set; }
        public int soLuongGQ { get; set; }
        public string phantramDungHan { get; set; }
        public int soLuongGQDH { get; set; }
        public int soLuongGQQH { get; set; }
    }
}
