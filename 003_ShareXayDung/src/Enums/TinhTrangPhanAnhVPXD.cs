/*
 * Status values are set explicitly from 1 to 10, so zero matches no named member.
 */
namespace ShareXayDung.Enums
{
    public enum TinhTrangPhanAnhVPXD
    {
        TiepNhan = 1,
        LapBienBan = 2,
        LapQuyetDinh = 3,
        ThiHanhQuyetDinh = 4,
        DaKiemTra = 5,
        HoanTat = 6, 
        ChuyenLapBienBan = 7,
        ChuyenLapQuyetDinh = 8,
        TinRac = 9,
        PhanHoi = 10
    }
}
