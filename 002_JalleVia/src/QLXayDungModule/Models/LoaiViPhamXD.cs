/*
 * Four values numbered 0 to 3, with None as zero and so the default.
 */
namespace QLXayDungModule.Models
{
    public enum LoaiViPhamXD
    {
        None = 0,
        XayDungKhongPhep = 1,
        XayDungSaiPhep = 2,
        KhongViPham = 3
    }
}
