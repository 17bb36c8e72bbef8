/*
 * Five reporting options; ThongKeTheoCap is the zero value and so the default.
 */
namespace JalleVia.Models
{
    public enum LoaiThongKeHoSoDaXuLy
    {
        ThongKeTheoCap,
        ThongKeTheoPhongBan,
        ThongKeTheoLinhVuc,
        ThongKeOfOnlyLinhVuc,
        ThongKeTheoLoaiHoSo
    }
}
