/*
 * The two values are explicit, 0 and 1, so default(ELoaiKiemTra) is KiemTraKhongPhep.
 */
namespace ShareXayDung.Models
{
    public enum ELoaiKiemTra
    {
        KiemTraKhongPhep = 0,
        KiemTraSaiPhep = 1
    }
}
