/*
 * Plain statistics row with three percentage fields, all held as strings, so any arithmetic on
 * them needs parsing first. The counts default to 0.
 */
namespace JalleVia.Models
{
    public class ThongKeHoSoDaXuLyTheoLoaiHoSoResult
    {
        public string tenLoaiHoSo { get; set; }
        public int loaiHoSoId { get; set; }
        public int soLuongGQ { get; set; }
        public string phantram { get; set; }
        public string phantramQuaHan { get; set; }
        public string phantramDungHan { get; set; }
        public int soLuongGQDH { get; set; }
        public int soLuongGQQH { get; set; }
        /// <summary>
        /// This explicit 0 is the same as the default for int, so leaving it unset gives the same
        /// value.
        /// </summary>
        public int soLuong { get; set; } = 0;
    }
}
