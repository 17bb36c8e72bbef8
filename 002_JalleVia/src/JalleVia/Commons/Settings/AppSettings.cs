/*
 * Keeps login state, user profile, organisation IDs, tokens and per-module update strings between
 * app launches, through typed properties that implement IAppSettings. Every getter has a fallback
 * for when nothing is stored: an empty string for most strings, 0 for ints, false for bools, and
 * "profile.png" for both avatar properties. Setters write straight through with no cache, so each
 * read and write reaches the store and a read after a write returns the new value. Because the
 * store key is the property name, two properties can never collide.
 */
using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;
namespace JalleVia.Commons.Settings
{
    /// <summary>
    /// Each property reads and writes the platform settings store (Password: the platform's secure
    /// store) under a key equal to the property name, so renaming a property loses the stored value.
    /// </summary>
    public class AppSettings: IAppSettings
    {
        /// <summary>
        /// Expression-bodied, so CrossSettings.Current is fetched again on every property access
        /// instead of being held in a field.
        /// </summary>
        private static ISettings _appSettings => CrossSettings.Current;

        /// <summary>
        /// MXHID reads as an empty string until it is first assigned.
        /// </summary>
        public string MXHID { get => _appSettings.GetValueOrDefault(nameof(MXHID), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(MXHID), value); }



        /// <summary>
        /// IsLogin and IsRemember read false until they are set, so a fresh install starts logged
        /// out.
        /// </summary>
        public bool IsLogin { get => _appSettings.GetValueOrDefault(nameof(IsLogin), false); set => _appSettings.AddOrUpdateValue(nameof(IsLogin), value); }
        public string UserName { get => _appSettings.GetValueOrDefault(nameof(UserName), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(UserName), value); }
        /// <summary>
        /// Both accessors block on SecureStorage with GetAwaiter().GetResult(), so each call waits
        /// for the platform store. A missing entry reads as empty and assigning null stores empty,
        /// so Password never returns null.
        /// </summary>
        public string Password { get => SecureStorage.GetAsync(nameof(Password)).GetAwaiter().GetResult() ?? string.Empty; set => SecureStorage.SetAsync(nameof(Password), value ?? string.Empty).GetAwaiter().GetResult(); }
        /// <summary>
        /// UserID, DonViID, PortalID and the area and department IDs read 0 when unset, so a stored
        /// 0 cannot be told apart from a value that was never written.
        /// </summary>
        public int UserID { get => _appSettings.GetValueOrDefault(nameof(UserID), 0); set => _appSettings.AddOrUpdateValue(nameof(UserID), value); }
        public int DonViID { get => _appSettings.GetValueOrDefault(nameof(DonViID), 0); set => _appSettings.AddOrUpdateValue(nameof(DonViID), value); }
        public string TenDonVi { get => _appSettings.GetValueOrDefault(nameof(TenDonVi), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(TenDonVi), value); }
        public string TenChucVu { get => _appSettings.GetValueOrDefault(nameof(TenChucVu), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(TenChucVu), value); }
        public string FullName { get => _appSettings.GetValueOrDefault(nameof(FullName), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(FullName), value); }
        /// <summary>
        /// The fallback is the file name profile.png, not an empty string, so a fresh install still
        /// yields a usable image name.
        /// </summary>
        public string URLAvatar { get => _appSettings.GetValueOrDefault(nameof(URLAvatar), "profile.png"); set => _appSettings.AddOrUpdateValue(nameof(URLAvatar), value); }
        /// <summary>
        /// When unset this returns the literal profile.png rather than Base64 data, so code that
        /// decodes it must allow for that fallback.
        /// </summary>
        public string Base64Avatar { get => _appSettings.GetValueOrDefault(nameof(Base64Avatar), "profile.png"); set => _appSettings.AddOrUpdateValue(nameof(Base64Avatar), value); }
        public string SoDienThoai { get => _appSettings.GetValueOrDefault(nameof(SoDienThoai), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(SoDienThoai), value); }
        public string Email { get => _appSettings.GetValueOrDefault(nameof(Email), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(Email), value); }

        /// <summary>
        /// Token_Old and Token_New are separate keys; nothing in this class copies one into the
        /// other.
        /// </summary>
        public string Token_Old { get => _appSettings.GetValueOrDefault(nameof(Token_Old), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(Token_Old), value); }
        public string Token_New { get => _appSettings.GetValueOrDefault(nameof(Token_New), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(Token_New), value); }

        public bool IsRemember { get => _appSettings.GetValueOrDefault(nameof(IsRemember), false); set => _appSettings.AddOrUpdateValue(nameof(IsRemember), value); }
        public int PortalID { get => _appSettings.GetValueOrDefault(nameof(PortalID), 0); set => _appSettings.AddOrUpdateValue(nameof(PortalID), value); }
        /// <summary>
        /// Each NgayCapNhat_ value is stored as plain text and reads as empty when unset; its
        /// format is whatever the caller wrote.
        /// </summary>
        public string NgayCapNhat_TinNong { get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_TinNong), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_TinNong), value); }
        public string NgayCapNhat_ChiDao { get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_ChiDao), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_ChiDao), value); }
        public string NgayCapNhat_Iso { get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_Iso), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_Iso), value); }
        public string NgayCapNhat_Iso_ThuTuc { get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_Iso_ThuTuc), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_Iso_ThuTuc), value); }
        public string NgayCapNhat_Iso_NguoiXL { get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_Iso_NguoiXL), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_Iso_NguoiXL), value); }
        public string NgayCapNhat_VPTT { get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_VPTT), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_VPTT), value); }
        public string NgayCapNhat_PhanAnhHS { get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_PhanAnhHS), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_PhanAnhHS), value); }
        public string NgayCapNhat_LinhVucDoThi { get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_LinhVucDoThi), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_LinhVucDoThi), value); }
        public string NgayCapNhat_KNTC { get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_KNTC), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_KNTC), value); }
        public string NgayCapNhat_DatDai { get => _appSettings.GetValueOrDefault(nameof(NgayCapNhat_DatDai), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(NgayCapNhat_DatDai), value); }
        public string RoleName { get => _appSettings.GetValueOrDefault(nameof(RoleName), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(RoleName), value); }
        public string AccessToken { get => _appSettings.GetValueOrDefault(nameof(AccessToken), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(AccessToken), value); }
        public int PhuongXaID { get => _appSettings.GetValueOrDefault(nameof(PhuongXaID), 0); set => _appSettings.AddOrUpdateValue(nameof(PhuongXaID), value); }
        public int QuanHuyenID { get => _appSettings.GetValueOrDefault(nameof(QuanHuyenID), 0); set => _appSettings.AddOrUpdateValue(nameof(QuanHuyenID), value); }
        public int PhongBanID { get => _appSettings.GetValueOrDefault(nameof(PhongBanID), 0); set => _appSettings.AddOrUpdateValue(nameof(PhongBanID), value); }
        public string MaPhuongXa { get => _appSettings.GetValueOrDefault(nameof(MaPhuongXa), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(MaPhuongXa), value); }

        public string RoleNameXayDung { get => _appSettings.GetValueOrDefault(nameof(RoleNameXayDung), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(RoleNameXayDung), value); }
        public string MaDonViQLXD { get => _appSettings.GetValueOrDefault(nameof(MaDonViQLXD), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(MaDonViQLXD), value); }

        /// <summary>
        /// VersionCurrent reads as empty until it is first written, so an empty value means no
        /// version has been recorded yet.
        /// </summary>
        public string VersionCurrent { get => _appSettings.GetValueOrDefault(nameof(VersionCurrent), string.Empty); set => _appSettings.AddOrUpdateValue(nameof(VersionCurrent), value); }


    }
}
