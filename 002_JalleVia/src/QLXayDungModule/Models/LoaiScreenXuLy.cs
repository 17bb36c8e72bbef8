/*
 * Six screen modes numbered 0 to 5; None is zero and so the default.
 */
namespace QLXayDungModule.Models
{
    public enum LoaiScreenXuLy
    {
        None = 0,
        XuLy = 1,
        LapQuyetDinh = 2,
        ThiHanhQuyetDinh = 3,
        TraCuu = 4,
        TinRac = 5
    }
}
