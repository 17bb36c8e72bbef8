/*
 * Exposes current user details as synchronous getters: names, integer ids from GetDonViID,
 * GetPhongBanID, GetUserID, GetQuanHuyenID and GetPhuongXaID, and string codes and role names.
 */
namespace QLXayDungModule.ConfigSettings
{
    public interface IConfigData
    {
        string GetUserName();
        string GetFullName();
        int GetDonViID();
        int GetPhongBanID();
        int GetUserID();
        string GetMaLienThong();
        string GetTenChucVu();
        int GetQuanHuyenID();
        string GetMaPhuongXa();
        int GetPhuongXaID();
        string GetTenPhuongXa();
        string GetRoleNameXayDung();
        string GetRoleNameScreens();
        string GetMaDonVi();
    }
}
