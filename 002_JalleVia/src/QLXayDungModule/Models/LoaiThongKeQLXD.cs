/*
 * Six statistic categories numbered 0 to 5; CapPhepXayDung, at zero, is the enum's default value.
 */
namespace QLXayDungModule.Models
{
    public enum LoaiThongKeQLXD
    {
        CapPhepXayDung = 0,
        DangKySuaChua = 1,
        XayDungKhongPhep = 2,
        SuaChuaKhongDangKy = 3,
        KiemTraViPham = 4,
        QuyetDinh = 5
    }
}
