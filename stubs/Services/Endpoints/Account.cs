// Stand-in for the district services' account calls: the account check by user name, the
// first-time contact registration with its SMS code, the activation-code check and the token, the
// profile and its change, and the sign-out. Users come from data/users.json (activation code in
// "Code"); SMS sent are kept in "sms", sign-outs in "logouts".
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Account : IEndpoints
    {
        public void Register(Router r)
        {
            r.Post("ServiceAPI_new/api/LoginCheckUserName", CheckUserName);
            r.Post("ServiceAPI_new/api/LoginCheckUserName_Dashboard", CheckUserName);
            r.Post("ServiceAPI_new/api/Insert_UserLogin_First", InsertUserLoginFirst);
            r.Post("ServiceAPI_new/api/CheckCodeByUser_Login", CheckCode);
            r.Post("ServiceAPI_new/getToken", GetToken);
            r.Get("ServiceAPI_new/api/GetThongTinUser/{userid}", UserInfo);
            r.Post("ServiceAPI_new/api/GetModuleChangeUser", ChangeUser);
            r.Post("ServiceAPI_new/api/Chat_RemoveUserOnline", RemoveUserOnline);
        }

        public static JObject UserByName(Store store, string userName) =>
            string.IsNullOrWhiteSpace(userName) ? null : store.Find("users", "UserName", userName.Trim());

        /// <summary>The user as the sign-in check answers it (App_CheckUserNameIsFirst_Result), with the unit's names.</summary>
        public static JObject Profile(Store store, JObject user)
        {
            var unit = store.Find("units", "DonViID", Store.Text(user["DonViID"])) ?? new JObject();
            var profile = new JObject();
            foreach (var field in new[] { "User_PortalID", "UserID", "UserName", "FullName", "UrlImage", "Phone", "Email", "RoleName", "RoleBlock",
                                          "RoleNameXayDung", "TenChucVu", "ChucVuID", "DonViID", "PhongBanID", "ISFIRST" })
                profile[field] = user[field]?.DeepClone();
            profile["TenDonVi"] = unit["TenDonVi"]?.DeepClone();
            profile["MaDonVi"] = unit["MaDonVi"]?.DeepClone();
            profile["PhuongXaID"] = unit["PhuongXaID"]?.DeepClone() ?? 0;
            profile["MaPhuongXa"] = unit["MaPhuongXa"]?.DeepClone();
            profile["QuanHuyenID"] = unit["QuanHuyenID"]?.DeepClone() ?? 0;
            profile["ThongBao"] = "";
            return profile;
        }

        /// <summary>
        /// The account by user name. An unknown name answers without ISFIRST, which the app reports
        /// as a wrong account. A new push token replaces the old one.
        /// </summary>
        static object CheckUserName(Request r)
        {
            var user = UserByName(r.Store, r["UserName"]);
            if (user == null) return new JObject { ["ISFIRST"] = null, ["ThongBao"] = "Tài khoản không tồn tại." };
            var tokenNew = r["Token_New"];
            if (!string.IsNullOrEmpty(tokenNew))
            {
                r.Store.Remove("pushtokens", t => Store.Same(t["Token"], r["Token_Old"]) || Store.Same(t["Token"], tokenNew));
                r.Store.Insert("pushtokens", new JObject { ["UserID"] = user["UserID"], ["DonViID"] = user["DonViID"], ["Token"] = tokenNew });
            }
            return Profile(r.Store, user);
        }

        /// <summary>First sign-in: keeps the e-mail and phone and sends the activation code to the phone.</summary>
        static object InsertUserLoginFirst(Request r)
        {
            var user = UserByName(r.Store, r["UserName"]);
            string phone = r["Phone"]?.Trim(), email = r["Email"]?.Trim();
            var result = new JObject { ["UserName"] = r["UserName"], ["Email"] = email, ["Phone"] = phone, ["Success"] = false };
            if (user == null)
                result["Message"] = "Tài khoản không tồn tại.";
            else if (string.IsNullOrEmpty(phone))
                result["Message"] = "Số điện thoại không được để trống.";
            else if (r.Store.All("users").Any(u => u != user && Store.Same(u["Phone"], phone)))
                result["Message"] = "Số điện thoại đã được đăng ký cho tài khoản khác.";
            else
            {
                user["Phone"] = phone;
                user["Email"] = email;
                user["ISFIRST"] = false;
                if (string.IsNullOrEmpty(Store.Text(user["Code"])))
                    user["Code"] = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
                var text = "Ma xac thuc dang nhap cua ban la " + user["Code"];
                r.Store.Insert("sms", new JObject { ["Phone"] = phone, ["UserID"] = user["UserID"], ["Text"] = text, ["Time"] = DateTime.Now.ToString(Store.DateFormat) }, "SmsID");
                Console.Error.WriteLine("services: SMS to " + phone + ": " + text);
                result["UserID"] = Store.Text(user["UserID"]);
                result["Success"] = true;
                result["Message"] = "Mã xác thực đã được gửi tới số điện thoại " + phone + ".";
            }
            return result;
        }

        /// <summary>The activation code against the user's record (the app sends the phone, or the user name, as UserName).</summary>
        static object CheckCode(Request r)
        {
            var who = r["UserName"]?.Trim();
            var code = r["Code"]?.Trim();
            if (string.IsNullOrEmpty(who) || string.IsNullOrEmpty(code)) return false;
            var user = r.Store.All("users").FirstOrDefault(u => Store.Same(u["Phone"], who) || Store.Same(u["UserName"], who));
            if (user == null || !Store.Same(user["Code"], code)) return false;
            r.Store.Insert("logins", new JObject { ["UserID"] = user["UserID"], ["Time"] = DateTime.Now.ToString(Store.DateFormat) }, "LoginID");
            return true;
        }

        /// <summary>The profile (App_GetThongTinUser) of the user with that UserID; null for an unknown one.</summary>
        static object UserInfo(Request r)
        {
            var user = r.Store.Find("users", "UserID", r["userid"]);
            if (user == null) return null;
            var info = new JObject
            {
                ["FullName"] = user["FullName"],
                ["Email"] = user["Email"],
                ["Phone"] = user["Phone"],
                ["Address"] = user["Address"],
                ["Avatar"] = user["UrlImage"],
                ["ChucVuID"] = Store.Text(user["ChucVuID"]),
            };
            if (Store.Date(user["NgaySinh"]) is DateTime born) info["NgaySinh"] = born.ToString(Store.DateFormat);
            return info;
        }

        /// <summary>Stores the profile's new name, e-mail, address, phone and position; an empty Avatar keeps the picture.</summary>
        static object ChangeUser(Request r)
        {
            var user = r.Store.Find("users", "UserID", r["UserID"]);
            if (user == null) return false;
            user["FullName"] = r["FullName"];
            user["Email"] = r["Email"];
            user["Address"] = r["Address"];
            user["Phone"] = r["Phone"];
            if (!string.IsNullOrEmpty(r["Avatar"])) user["UrlImage"] = r["Avatar"];
            if (!string.IsNullOrEmpty(r["chucvuID"])) user["ChucVuID"] = r["chucvuID"];
            return true;
        }

        /// <summary>Sign-out: the device's push token (the app sends the UserID as userName) is dropped and the sign-out kept.</summary>
        static object RemoveUserOnline(Request r)
        {
            var removed = r.Store.Remove("pushtokens", t => Store.Same(t["UserID"], r["userName"]) && Store.Same(t["Token"], r["token"]));
            r.Store.Insert("logouts", new JObject { ["UserID"] = r.Long("userName"), ["DonViID"] = r.Long("donviID"), ["Time"] = DateTime.Now.ToString(Store.DateFormat) }, "LogoutID");
            return removed > 0;
        }

        /// <summary>
        /// Client credentials: client_id is a user's UserID and client_secret is Base64 of
        /// "client_id@secret". Issues a token; calls that carry it are known as that user.
        /// </summary>
        static object GetToken(Request r)
        {
            if (r["grant_type"] != "client_credentials")
                return Response.Json(new { error = "unsupported_grant_type" }, 400);
            var clientId = r["client_id"];
            string secret;
            try { secret = Encoding.ASCII.GetString(Convert.FromBase64String(r["client_secret"] ?? "")); }
            catch (FormatException) { secret = ""; }
            if (string.IsNullOrEmpty(clientId) || r.Store.Find("users", "UserID", clientId) == null
                || !secret.StartsWith(clientId + "@", StringComparison.Ordinal) || secret.Length == clientId.Length + 1)
                return Response.Json(new { error = "invalid_client" }, 400);
            var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            const int lifetime = 86400;
            r.Store.Insert("tokens", new JObject
            {
                ["access_token"] = token,
                ["client_id"] = clientId,
                ["expires"] = DateTime.Now.AddSeconds(lifetime).ToString(Store.DateFormat),
            });
            return new JObject { ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = lifetime };
        }
    }
}
