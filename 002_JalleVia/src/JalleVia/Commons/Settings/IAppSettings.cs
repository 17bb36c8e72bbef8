/*
 * Contract for the session, profile, organisation and per-module update values that the app keeps
 * between launches. AppSettings implements it on the settings store, with Password in secure
 * storage. Consumers depend on this interface rather than on the concrete class.
 */
namespace JalleVia.Commons.Settings
{
    public interface IAppSettings
    {
        /// <summary>
        /// In AppSettings, every int member reads 0 when nothing is stored.
        /// </summary>
        int PortalID { get; set; }
        string MXHID { get; set; }
        bool IsLogin { get; set; }
        bool IsRemember { get; set; }
        string UserName { get; set; }
        /// <summary>
        /// AppSettings returns an empty string, never null, for this member.
        /// </summary>
        string Password { get; set; }
        int UserID { get; set; }
        int DonViID { get; set; }
        string TenDonVi { get; set; }
        string TenChucVu { get; set; }
        string FullName { get; set; }
        string URLAvatar { get; set; }
        string Base64Avatar { get; set; }
        string SoDienThoai { get; set; }
        string Email { get; set; }

        string Token_New { get; set; }
        string Token_Old { get; set; }
        string NgayCapNhat_TinNong { get; set; }
        string NgayCapNhat_ChiDao { get; set; }
        string NgayCapNhat_Iso { get; set; }
        string NgayCapNhat_Iso_ThuTuc { get; set; }
        string NgayCapNhat_Iso_NguoiXL { get; set; }
        string NgayCapNhat_VPTT { get; set; }
        string NgayCapNhat_PhanAnhHS { get; set; }
        string NgayCapNhat_LinhVucDoThi { get; set; }
        string NgayCapNhat_KNTC { get; set; }
        string NgayCapNhat_DatDai { get; set; }
        string RoleName { get; set; }
        string AccessToken { get; set; }
       

        int PhongBanID { get; set; }

        string MaPhuongXa { get; set; }

        string RoleNameXayDung { get; set; }
        int PhuongXaID { get; set; }
        int QuanHuyenID { get; set; }
        string MaDonViQLXD { get; set; }
        string VersionCurrent { get; set; }
      
    }
}
