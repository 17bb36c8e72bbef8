/*
 * Enumerates notification keys; None is explicitly 0 and the seven members after it count upward
 * from 1.
 */
namespace ShareXayDung.Enums
{
    public enum KeyNotification
    {
        None = 0,
        NguoiDan_DKSC,
        CanBoThamDinh_DKSC,
        LanhDaoDuyet_DKSC,
        CanBoBaoCao_MoiNgayChoLanhDao,
        NhacViecKiemTra_HangNgayChoPhongBan,
        ThamDinh,
        DuyetVPXD
    }
}
