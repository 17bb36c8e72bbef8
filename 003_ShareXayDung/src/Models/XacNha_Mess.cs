/*
 * Data-only classes for messages, chat groups, push payloads, user records and file transfer, with
 * no methods or shared state. ClassFirebase nests one objNotifis and one objdata, so the three are
 * built together into one payload graph. Several classes carry the same fields with different
 * types: nullable against non-nullable, int against long, numbers against strings. Copying between
 * them needs explicit conversions or defaults. List-like values such as listUserId, listUserDelete
 * and ListUserID travel as single strings that nothing here splits or parses.
 */
using System;

namespace ShareXayDung.Models
{
    /// <summary>
    /// A broad request bag in which unset numeric fields read 0, strings read null and lastDate
    /// reads DateTime.MinValue, so a zero looks the same as an absent value.
    /// </summary>
    public class Entity_v2
    {
        public long messageID { get; set; }
        public long senderID { get; set; }
        /// <summary>
        /// receiverID is a string while senderID, userID and toUserID are long, so it can hold
        /// non-numeric text that the sender fields cannot.
        /// </summary>
        public string receiverID { get; set; }
        public string message { get; set; }
        public int imgFlag { get; set; }
        public long donviID { get; set; }
        public long userID { get; set; }
        public long toUserID { get; set; }
        public string userName { get; set; } 
        public long groupId { get; set; }
        public string groupName { get; set; } 
        public string groupCode { get; set; } 
        public string groupType { get; set; } 
        public long ID { get; set; } 
        public int counter { get; set; }
        public string listUserId { get; set; }
        public DateTime lastDate { get; set; }
        public string listUserDelete { get; set; }
        public string LoaiChiDao { get; set; }
        public int offset { get; set; }
        public string token { get; set; }
        public bool isQuan { get; set; }
        public string content { get; set; }
        public string toEmailAddress { get; set; }
        public string subject { get; set; }
        public string name { get; set; }
        public int flag { get; set; }
        public string keyword { get; set; }
        public int ind { get; set; }
        public int pageSize { get; set; }
        public int pageNumber { get; set; }
        public string passWord { get; set; }
        public string av_Sender { get; set; }
        public string av_Receiver { get; set; }
        /// <summary>
        /// classFirebase is a string, not a ClassFirebase instance, so a payload placed here is
        /// text rather than the typed object graph below.
        /// </summary>
        public string classFirebase { get; set; }
        public string type { get; set; }
    }

    /// <summary>
    /// A serializer with default settings writes lowercase names such as registration_ids and
    /// click_action verbatim as JSON keys, so renaming a property changes the payload.
    /// </summary>
    public class ClassFirebase
    {
        public string[] registration_ids { get; set; }
        public string to { get; set; }
        public objNotifis notification { get; set; }
        public objdata data { get; set; }
    }

    public class objNotifis
    {
        public string title { get; set; }
        public string body { get; set; }
        public string sound { get; set; }
        public string click_action { get; set; }
    }

    /// <summary>
    /// Every member is a string, so numeric values from Entity_v2 must be converted, for example
    /// groupId 42 becomes "42". ID and key start as empty strings and isReplay as "0"; the rest
    /// start null.
    /// </summary>
    public class objdata
    {
        public string title { get; set; }

        public string text { get; set; }

        public string userID { get; set; }

        public string imgFlag { get; set; }

        public string avatar { get; set; }

        public string fullName { get; set; }

        public string groupId { get; set; }

        public string groupCode { get; set; }

        public string groupName { get; set; }

        public string flagGroup { get; set; }

        public string receiver_sender { get; set; }

        public string messageId { get; set; }

        public string ID { get; set; } = "";

        public string isReplay { get; set; } = "0";

        public string logout { get; set; }

        public string key { get; set; } = "";
    }

    public class DangKyUser
    {
        public int User_PortalID { get; set; }

        public int UserID { get; set; }

        public int DonViID { get; set; }

        public string FullName { get; set; }

        public string UrlImage { get; set; }

        public string PhanQuyen { get; set; }

        public string IDGoogle { get; set; }

        public string IDFaceBook { get; set; }

        public string ThongBao { get; set; }
       
        public bool IsFacebook { get; set; }
        public string TenDonVi { get; set; }

        public string RoleName { get; set; }
    }

    /// <summary>
    /// User_PortalID, DonViID, PhongBanID and ISFIRST are nullable and stay null when unset, while
    /// UserID, PhuongXaID and QuanHuyenID are plain ints that read 0 instead.
    /// </summary>
    public class App_CheckUserNameIsFirst_Result
    {
        public int? User_PortalID { get; set; }

        public string RoleName { get; set; }

        public string RoleBlock { get; set; }

        public int UserID { get; set; }

        public int? DonViID { get; set; }

        public string FullName { get; set; }

        public string UrlImage { get; set; }

        public string UserName { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string ThongBao { get; set; }

        public string TenChucVu { get; set; }

        public string TenDonVi { get; set; }

        public string MaDonVi { get; set; }

        public bool? ISFIRST { get; set; }

        public int PhuongXaID { get; set; }

        public string MaPhuongXa { get; set; }

        public int QuanHuyenID { get; set; }

        public int? PhongBanID { get; set; }

        public string RoleNameXayDung { get; set; }

        /// <summary>The HTTP status of the check, set by the caller (ConnectServices.CheckLoginByUserName).</summary>
        public string StatusCode { get; set; }
    }

    /// <summary>
    /// Same shape as resultListToken, but UserID is long?, so copying across needs a default such
    /// as UserID ?? 0.
    /// </summary>
    public class TraoDoi_V2_GetListTokenByGroupId_Result
    {
        public long? UserID { get; set; }

        public string Token { get; set; }
    }

    /// <summary>
    /// MessageID is int here but long in ResultInsertMessage, and senderId is long? here but long
    /// there. Copying across widens MessageID implicitly but needs a default when senderId is null.
    /// </summary>
    public class TraoDoi_V2_InsertMessage_Result
    {
        public int MessageID { get; set; }

        public string message { get; set; }

        public string receiverId { get; set; }

        public long? senderId { get; set; }
    }

    public class App_Ins_UserLogin_First_Result
    {
        public string UserName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public int? EXIST { get; set; }
    }

    public class ListToken
    {
        public long groupId { get; set; }
        public string ListUserName { get; set; }

        public string Token { get; set; }
    }

    public class resultDanhSachNhom
    {
        public long groupId { get; set; }
        public string groupName { get; set; }
        public string groupCode { get; set; }
        public long ID { get; set; }
        /// <summary>
        /// counter is a string here while Entity_v2.counter is an int; isCreate is explicitly
        /// initialized to false, the same value it would have by default.
        /// </summary>
        public string counter { get; set; }
        public long CreatedUserID { get; set; }
        public string ThongBao { get; set; }
        public bool isCreate { get; set; } = false;
    }

    public class resultCountOnLine
    {
        public int Total { get; set; }

        public string UserOnLine { get; set; }
    }

    /// <summary>
    /// Uses non-nullable fields and the name SoLuong, while TraoDoi_V2_GetInfoGroup_Result and
    /// TraoDoi_V2_RefreshListUser_Result use nullable fields and Soluong; case-sensitive name
    /// matching treats the two spellings as different members.
    /// </summary>
    public class resultGroupInfo
    {
        public long ThongBao { get; set; }

        public bool IsDelete { get; set; }

        public int Exixts { get; set; }

        public int SoLuong { get; set; }

        public string ListUserID { get; set; }
    }

    public class resultListToken
    {
        public string Token { get; set; }
        public long UserID { get; set; }
    }

    public class MappingOption
    {
        public string messageID { get; set; }
        public string message { get; set; }
        public string sendID { get; set; }
        public string Name { get; set; }
    }
    public class ResultInsertMessage
    {
        public long MessageID { get; set; }
        public long senderId { get; set; }
        public string receiverId { get; set; }
        public string message { get; set; }
    }

    public class TraoDoi_V2_GetInfoGroup_Result
    {
        public long? ThongBao { get; set; }

        public bool? IsDelete { get; set; }

        public int? Exixts { get; set; }

        public int? Soluong { get; set; }

        public string ListUserID { get; set; }
    }

    public class TraoDoi_V2_RefreshListUser_Result
    {
        public long? ThongBao { get; set; }

        public bool? IsDelete { get; set; }

        public int? Exixts { get; set; }

        public int? Soluong { get; set; }

        public string ListUserID { get; set; }
    }

    public class getListUserVPXD_byID_Result
    {
        public long? Id { get; set; }

        public string UserName { get; set; }
    }

    public class Upload_DownloadFile
    {
        public string fileUrl { get; set; }

        public string fileName { get; set; }

        /// <summary>
        /// base64 carries content as Base64 text at about 4/3 of its byte size, so 3,000 bytes
        /// become 4,000 characters.
        /// </summary>
        public string base64 { get; set; }

        public int userId { get; set; }

        public int donviId { get; set; }
    }
}
