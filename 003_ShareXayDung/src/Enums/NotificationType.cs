/*
 * Members up to ThiHanhQuyetDinh_QLXD have explicit codes 0 to 5; the last four continue
 * implicitly at 6 to 9.
 */
namespace ShareXayDung.Enums
{
    public enum NotificationType
    {
        PhanAnh_QLXD = 0,
        LapBienBan_QLXD = 1,
        ChuyenBienBan_QLXD = 2,
        PhanHoi_QLXD = 3,
        LapQuyetDinh_QLXD = 4,
        ThiHanhQuyetDinh_QLXD = 5,
        CapNhatTinNhan,
        PhanPhoi,
        YeuCauNghiepVu,
        LapQD,
    }
}
