/*
 * Eight values numbered 0 to 7 in declared order, with None as zero and so the default value.
 */
namespace QLXayDungModule.Models
{
    public enum LoaiXuLy
    {
        None = 0,
        LapBienBan = 1,
        XuLyTaiCho = 2,
        TinRac = 3,
        ChuyenBienBan = 4,
        PhanHoi = 5,
        LapQuyetDinh = 6,
        ThiHanhQuyetDinh = 7
    }
}
