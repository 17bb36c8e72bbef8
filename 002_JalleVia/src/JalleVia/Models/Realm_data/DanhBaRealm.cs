using Realms;

namespace JalleVia.Models.Realm_data
{
    /// <summary>
    /// One contact of the directory in the user's Realm file; UserId is the key, so downloading
    /// the directory again overwrites the stored contacts.
    /// </summary>
    public class DanhBaRealm : RealmObject
    {
        [PrimaryKey]
        public long UserId { get; set; }
        public string UserName { get; set; }
        public string UserPortal { get; set; }
        public string FullName { get; set; }
        public string Avatar { get; set; }
        public string UrlImage { get; set; }
        public string Email { get; set; }
        public string SoDienThoai { get; set; }
        public long ChucVuID { get; set; }
        public string TenChucVu { get; set; }
        public long DonViId { get; set; }
        public string TenDonVi { get; set; }
        public string TenPhongBan { get; set; }
        public string ThuTu { get; set; }
    }
}
