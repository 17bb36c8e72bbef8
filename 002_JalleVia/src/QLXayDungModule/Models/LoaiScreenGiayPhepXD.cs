/*
 * Three screen modes numbered 0 to 2, with None as the zero default.
 */
namespace QLXayDungModule.Models
{
    public enum LoaiScreenGiayPhepXD
    {
        None = 0,
        CapNhatCongTrinh = 1,
        KiemTra = 2
    }
}
