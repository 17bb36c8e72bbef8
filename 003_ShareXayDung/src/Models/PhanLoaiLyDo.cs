/*
 * The values are explicit, 0 to 3, so default(PhanLoaiLyDo) is ThamDinhCongTrinh.
 */
namespace ShareXayDung.Models
{
    public enum PhanLoaiLyDo
    {
        ThamDinhCongTrinh = 0,
        XacNhanKhoiCong = 1,
        LanhDaoDuyet = 2,
        THAMDINH = 3
    }
}
