/*
 * Wraps the app's remote calls in one class. Most methods fill a string-keyed dictionary with
 * request fields, send it through _httpservice to a path built on one of the base URL fields
 * (Url_DB, Url_VanBan, Url_HaiLong, Url_DGHL), and turn the JSON body into model objects with
 * Newtonsoft.Json. Most methods do not throw to callers: an empty body, the literal "null" or a
 * caught exception becomes null, false, 0 or -1, depending on the return type. Shared state lives
 * in the instance fields (base URLs, page sizes and a year-to-date window fixed when the instance
 * is created) and in App._appSetting, which supplies user, unit and portal IDs and receives the
 * token from GetTokenAuthentication. The chat sync methods also write into a per-user Realm
 * database and signal pages through MessagingCenter.
 */
using System;
using JalleVia.Models;
using JalleVia.Models.CaiDat;
using JalleVia.Models.Chats;
using JalleVia.Models.ChiTieu;
using JalleVia.Models.DatDai;
using JalleVia.Models.Main;
using JalleVia.Models.Member;
using JalleVia.Models.Realm_data;
using JalleVia.Models.VPTT;
using Newtonsoft.Json;
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using JalleVia.Models.ThongKeHSDaXuLy;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.HttpConnect
{
    /// <summary>
    /// Holds no per-call state beyond its fields, so one instance can serve many requests. Each
    /// instance creates its own HttpService and HttpMethodCall, and fixes its own tuNgay/denNgay
    /// window at construction time.
    /// </summary>
    public class ConnectServices
    {
        #region Call API

        /// <summary>
        /// Public static token slot that starts empty. GetTokenAuthentication writes its token to
        /// App._appSetting.AccessToken, not here, so nothing in this class updates this field.
        /// </summary>
        public static string AccessToken = "";
        /// <summary>
        /// Transport used by nearly every method. Its responses expose Content (the raw body string
        /// that the guards and DeserializeObject read) and Code (read by CheckLoginByUserName to
        /// fill StatusCode).
        /// </summary>
        private IHttpService _httpservice = new HttpService();

        /// <summary>
        /// Endpoint that sendFirebase posts push payloads to. The call bypasses _httpservice and
        /// uses a short-lived HttpClient with its own Authorization header.
        /// </summary>
        private string Url_Firebase = "https://fcm.googleapis.com/fcm/send";
        /// <summary>
        /// Read only by sendFirebase, which puts it after "=" as the parameter of an Authorization
        /// header with the scheme "key".
        /// </summary>
        private string keyApi = "YOUR_FCM_SERVER_KEY";
        public string senderID = "YOUR_FCM_SENDER_ID";

        /// <summary>
        /// Base for the "/api/..." paths and for "/getToken". Every caller appends a path that
        /// starts with "/", so this value must not end with a slash or requests get a doubled
        /// separator.
        /// </summary>
        public string Url_DB = "https://vptt.district.example/app.portal/ServiceAPI_new";
        /// <summary>
        /// Prefix for relative avatar paths in GetAllMessage, which strips "~" from the stored path
        /// before joining the two strings.
        /// </summary>
        public string Url_Web = "https://vptt.district.example/app.portal/SourceWeb/";
        /// <summary>
        /// Used by UploadFile when isFile is true, and always by UploadFileByte.
        /// </summary>
        private string _urlUploadFile = "https://vptt.district.example/app.portal/SourceWeb/Support/receiTypeFileFromApp";
        /// <summary>
        /// Used by UploadFile when isFile is false, which is its default, so callers that pass no
        /// flag upload here.
        /// </summary>
        private string _urlUploadImg = "https://vptt.district.example/app.portal/SourceWeb/upload.ashx";
        /// <summary>
        /// Base for the two satisfaction-rate posts in GetDataMDHL.
        /// </summary>
        public string Url_HaiLong = "https://danhgiahailong.city.example";
        public string UserName_HaiLong = "demo_unit";
        public string UserName_DatDai = "vpdk.demo_unit";
        /// <summary>
        /// Base for the iso, kntc, lich_cong_tac, quan_ly_van_ban and tepdinhkem paths. Methods on
        /// this base post lower-camel keys such as keySearch and pageSize, unlike most Url_DB
        /// calls.
        /// </summary>
        private string Url_VanBan = "https://portal.district.example/vi-dashboard-api-1.0";
        /// <summary>
        /// Start of the default reporting window: the first of January of the year in which the
        /// instance was created, as "yyyy-01-01". It is computed once in the field initializer and
        /// used by the ChiDao, Iso and processed-record statistics whenever the caller passes no
        /// start date.
        /// </summary>
        private string tuNgay = DateTime.Now.Year + "-01-01";
        /// <summary>
        /// End of the default window: the instance's creation day as "yyyy-MM-dd". Like tuNgay it
        /// is captured once, so an instance kept alive past midnight keeps sending the earlier day
        /// until a new instance is created.
        /// </summary>
        private string denNgay = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// Sent as the unitCode string in ThongKeDatDaiMain and ThongKeDatDaiDS. It is an int, so
        /// it is converted with ToString before going into the request dictionary.
        /// </summary>
        private int DonVi_DatDai = 12292;

        /// <summary> Link đến dịch vu REALTIME </summary>
        public string urlRealtime = "https://vptt.district.example/app.portal/ServiceRealtime";
        /// <summary>
        /// Base for DanhSachKetQuaDanhGia, which appends a query string to it rather than posting a
        /// body.
        /// </summary>
        public string Url_DGHL = "https://danhgiahailong.city.example";

        //Base phân trang
        private string pageSize = "10";
        /// <summary>
        /// Larger page size ("20") used by the chat message list, chat history and TimKiemVanBan.
        /// </summary>
        private string pageSize_Chat = "20";

        public string DownloadFile_NotifyKey = "DownloadFile";

        /// <summary>
        /// Alternative transport used by the five methods in the newer processed-record statistics
        /// region. Its PostMethod returns a typed result directly, so those methods have no Content
        /// checks of their own.
        /// </summary>
        private HttpMethodCall _httpMethod { get; } = new HttpMethodCall();

        /// <summary>
        /// Posts only the user name, without the PostAsync path, to the ISO reminder-count
        /// endpoint. The server answers with a list, but only its first element is returned, so an
        /// empty list yields null just as an empty body or an error does.
        /// </summary>
        public async Task<NhacViecXLCaNhanModel> getsoluong_xlcv(string userName, string tuNgay = null, string denNgay = null)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "username", userName }
                };
                var url = Url_VanBan + "/iso/getsoluong_xlcv";
                var respone = await _httpservice.PostNoneAuthenAsync(url, param);

                // Both an empty body and the JSON literal null mean there is nothing to read. This
                // guard, repeated across the class, returns null early for both cases before
                // DeserializeObject runs.
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var data = JsonConvert.DeserializeObject<List<NhacViecXLCaNhanModel>>(respone.Content);
                    return data?.FirstOrDefault();
                }
                return null;
            }
            catch (System.Exception ex)
            {
                // Every exception, from network failures to malformed JSON, collapses into null
                // here, so a caller cannot tell a failed request from an empty answer.
                return null;
            }
        }
        /// <summary>
        /// Pages through reminder items for one resource code. pageNum is sent as text and the page
        /// size always comes from the pageSize field ("10"). The server's wrapper object is opened
        /// to return only its danhSachDonThu list.
        /// </summary>
        public async Task<List<DanhSachDonThuItem>> gethongtinnhacviecbycode(string userName, string keySearch, string resourcecode, int pageNum, string tuNgay = null, string denNgay = null)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "username",userName },
                    { "keySearch",keySearch },
                    { "resourcecode",resourcecode },
                    { "pageNum",pageNum.ToString()  },
                    { "pageSize",pageSize }
                };
                var url = Url_VanBan + "/iso/gethongtinnhacviecbycode";
                var respone = await _httpservice.PostNoneAuthenAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var data = JsonConvert.DeserializeObject<ThongTinNhacViecbyCodeModel>(respone.Content);
                    // The null-conditional returns null when the body deserializes to nothing,
                    // instead of throwing and relying on the catch.
                    return data?.danhSachDonThu;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Performs a client-credentials token request and reports the result as an int: 1 when a
        /// token was stored, 0 for an empty body, a response carrying Error, or any exception. The
        /// logged-in user's ID must already be in App._appSetting, because it becomes the
        /// client_id.
        /// </summary>
        public async Task<int> GetTokenAuthentication()
        {
            try
            {
                string client_ID = App._appSetting.UserID.ToString();
                // The secret is derived from the client ID, so each user ID produces a different
                // client_secret.
                string client_Secret = GetSecretKeyByClientId(client_ID);
                var param = new Dictionary<string, object>
                {
                    { "grant_type", "client_credentials" },
                    { "client_id", client_ID },
                    { "client_secret", client_Secret }
                };
                var url = Url_DB + "/getToken";
                var respone = await _httpservice.PostNoneAuthenAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content))
                {
                    var data = JsonConvert.DeserializeObject<TokenAccessModel>(respone.Content);
                    // A non-empty Error string marks a refused request even when the body parsed.
                    // Only a parsed body with an empty Error counts as success.
                    if (data != null && string.IsNullOrEmpty(data.Error))
                    {
                        // The token goes into the app-wide settings object rather than the static
                        // AccessToken field of this class.
                        App._appSetting.AccessToken = (data.AccessToken);
                        return 1;
                    }
                    return 0;
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds the client secret by joining the ID and a fixed secret with "@" and
        /// Base64-encoding the result. For client ID "42", the string "42@" followed by the fixed
        /// secret is encoded, so the output changes whenever either part changes.
        /// </summary>
        private string GetSecretKeyByClientId(string clientId)
        {
            var clientSecret = "YOUR_CLIENT_SECRET";
            string combined = clientId + "@" + clientSecret;
            return EncodeTo64(combined);
        }

        /// <summary>
        /// Encodes through ASCII, so any character outside ASCII becomes '?' before the Base64
        /// step. For example, "ab" gives the bytes 0x61 0x62 and the output "YWI=".
        /// </summary>
        private string EncodeTo64(string toEncode)
        {
            string ret = System.Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes(toEncode));
            return ret;
        }


        /// <summary>
        /// Checks a user name and swaps the old device token for the new one. The result is never
        /// null unless an exception occurs: when the body is empty or "null", a blank result object
        /// still comes back carrying the HTTP status code.
        /// </summary>
        public async Task<App_CheckUserNameIsFirst_Result> CheckLoginByUserName(string uname, string tokenNew, string tokenOld, bool IsDashBoard = false)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "UserName", uname },
                    { "Token_Old", tokenOld },
                    { "Token_New", tokenNew }
                };
                var url = "";
                // The dashboard login uses a separate endpoint with the same three fields.
                if (IsDashBoard)
                {
                    url = Url_DB + "/api/LoginCheckUserName_Dashboard";
                }
                else
                {
                    url = Url_DB + "/api/LoginCheckUserName";
                }

                var respone = await _httpservice.PostNoneAuthenAsync(url, param);

                // Creating a default object first is what lets StatusCode be filled even when
                // there is no body to deserialize.
                var result = new App_CheckUserNameIsFirst_Result();
                var _code = respone.Code.ToString();
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    result = JsonConvert.DeserializeObject<App_CheckUserNameIsFirst_Result>(respone.Content);
                }
                // The status is copied from response.Code as a string, overwriting any StatusCode
                // value that came in the JSON body.
                result.StatusCode = _code;
                return result;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Registers a first-time login with its e-mail and phone through the same
        /// PostNoneAuthenAsync path as the token call. It returns the parsed result, or null for an
        /// empty body or an error.
        /// </summary>
        public async Task<UserLogin_Result> Insert_UserLogin_First(string uname, string email, string phone)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "UserName", uname },
                    { "Email", email },
                    { "Phone", phone }
                };

                var url = Url_DB + "/api/Insert_UserLogin_First/";

                var respone = await _httpservice.PostNoneAuthenAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    return JsonConvert.DeserializeObject<UserLogin_Result>(respone.Content);
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Verifies a login code. The phone value is sent under the key "UserName", and the body is
        /// parsed as a JSON boolean, so only a literal true yields true. Empty bodies and
        /// exceptions both give false.
        /// </summary>
        public async Task<bool> CheckCodeByUser_Login(string phone, string code)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "UserName", phone },
                    { "Code", code }
                };

                var url = Url_DB + "/api/CheckCodeByUser_Login/";

                var respone = await _httpservice.PostNoneAuthenAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<bool>(respone.Content);
                    return a;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Username and password login through PostAsync, unlike the token and first-login calls
        /// above. It returns null when the body is empty, "null" or unreadable.
        /// </summary>
        public async Task<CheckLoginObj> CheckLogin(string uname, string pword)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "username", uname },
                    { "password", pword }
                };

                var url = Url_DB + "/api/CheckLogin";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<CheckLoginObj>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The user ID is appended as a raw path segment without escaping, so an ID containing "/"
        /// or "?" would change the requested path.
        /// </summary>
        public async Task<App_GetThongTinUser> GetThongTinUser(string userid)
        {
            try
            {
                var url = Url_DB + "/api/GetThongTinUser/" + userid;

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<App_GetThongTinUser>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves profile edits. SDT goes out under the key "Phone" and ChucVuID under "chucvuID".
        /// The endpoint name GetModuleChangeUser is used as it stands, and the body is parsed as a
        /// JSON boolean.
        /// </summary>
        public async Task<bool> ChangeThongTinUser(string UserID, string FullName, string Email, string Address, string SDT, string Avatar, string ChucVuID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "UserID", UserID },
                    { "FullName", FullName },
                    { "Email", Email },
                    { "Address", Address },
                    { "Phone", SDT },
                    { "Avatar", Avatar },
                    { "chucvuID", ChucVuID }
                };

                var url = Url_DB + "/api/GetModuleChangeUser";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    return JsonConvert.DeserializeObject<bool>(respone.Content);
                }
                return false;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }



        /// <summary>
        /// Fetches the dashboard totals. The request carries userID, phuong and UserName, and the
        /// body is returned as a list of DashBoardModel.
        /// </summary>
        public async Task<List<DashBoardModel>> ThongKeTong_DashBoard(string userID, string donviId, string phuong, string userName)
        {
            try
            {
                var url = Url_DB + "/api/ThongKeTong_Dashboard";

                var param = new Dictionary<string, object>
                {
                    { "userID", userID },
                    { "phuong", phuong },
                    { "UserName", userName }
                };

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<DashBoardModel>>(respone.Content);
                    return a;
                }
                return null;
            }

            catch (System.Exception ex)
            {
                return null;
            }
        }



        /// <summary>
        /// Requests the fixed path segment "null" rather than a user-specific one. The list of
        /// DanhBaRealm objects is only returned here; writing it to Realm is left to the caller.
        /// </summary>
        public async Task<List<DanhBaRealm>> DownLoadDanhBa(string userid)
        {
            try
            {
                var url = Url_DB + "/api/DanhSachUserMaster/null";

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<DanhBaRealm>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads a user's weekly schedule in one request: page "1" with pageSize "999" sidesteps
        /// paging. canBo is sent as nguoiDungId, and only the listSchedule member of the response
        /// is returned.
        /// </summary>
        public async Task<List<LichCongTac_Service>> InitLichCongTac(string tuNgay, string denNgay, string canBo)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "tuNgay", tuNgay },
                    { "denNgay", denNgay },
                    { "nguoiDungId", canBo },
                    { "page", "1" },
                    { "pageSize", "999" }
                };

                var url = Url_VanBan + "/lich_cong_tac/lichTrongTuanTheoNguoiDung";
                var response = await _httpservice.PostAsync(url, param);


                if (!string.IsNullOrEmpty(response.Content) &&
                    response.Content != "null") {
                    var a = JsonConvert.DeserializeObject<LichCT>(response.Content);
                    if (a != null) {
                        return a.listSchedule;
                    }
                }
                return null;
            }
            catch (System.Exception ex) {
                // Signals a breakpoint to an attached debugger before the null return, so failures
                // here stop a debugging session.
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        #region FlowHSMC
        /// <summary>
        /// Searches one-stop records by keyword. Page and page size come from the caller as
        /// strings, not from the pageSize field.
        /// </summary>
        public async Task<List<DanhSachHoSo>> TimKiemHoSo(string searchKey, string page, string pageSize)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "keySearch", searchKey },
                    { "page", page },
                    { "pageSize", pageSize },
                };

                var url = Url_VanBan + "/iso/get_danhsachhoso_keysearch";
                var response = await _httpservice.PostAsync(url, param);


                if (!string.IsNullOrEmpty(response.Content) &&
                    response.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<TimKiemHoSo>(response.Content);
                    // No null-conditional here: if the body deserializes to null, this member
                    // access throws and the catch turns it into a null result.
                    return a.danhSachHoSoMotCua;

                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns per-field ISO record counts filtered by field code and ward code, as sent by the
        /// caller.
        /// </summary>
        public async Task<List<ThongKeIso_Tong>> ThongKeDSLinhVuc_ISO(string maLinhVuc, string maPhuong)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"maLinhVuc", maLinhVuc },
                    {"maPhuong", maPhuong }
                };

                var url = Url_VanBan + "/iso/rpt_soluonghoso_linhvuc";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKeIso_Tong>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Only the field code is meaningful here. maLoaiHoSo and maPhuong are sent as empty
        /// strings, so the server receives those filters blank.
        /// </summary>
        public async Task<List<ThongKeIso_ThuTuc>> ThongKeDSThuTuc_ISO(string linhvucID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"maLinhVuc",linhvucID },
                    {"maLoaiHoSo","" },
                    {"maPhuong","" }
                };

                var url = Url_VanBan + "/iso/rpt_soluonghoso_loaihoso";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKeIso_ThuTuc>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists records for one procedure type. ThuTucHanhChinhID is sent as loaiHoSo and type as
        /// loaiTK, while phanLoai is fixed at "1". A null wrapper throws on the member access and
        /// ends in the catch.
        /// </summary>
        public async Task<List<DanhSachHoSo>> ThongKeHoSoISO_DanhSach(string ThuTucHanhChinhID, string type, string keySearch, string PageIndex, string pageSize)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "loaiHoSo", ThuTucHanhChinhID },
                    { "loaiTK", type },
                    { "phanLoai", "1" },
                    { "keySearch", keySearch },
                    { "page", PageIndex },
                    { "pageSize", pageSize },
                };

                var url = Url_VanBan + "/iso/get_danhsachhoso_loaiTK";
                var response = await _httpservice.PostAsync(url, param);


                if (!string.IsNullOrEmpty(response.Content) &&
                    response.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<TimKiemHoSo>(response.Content);
                    return a.danhSachHoSoMotCua;

                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Same endpoint and key as ThongKeIsoChiTiet, but this version also treats the literal
        /// "null" body as no data.
        /// </summary>
        public async Task<DanhSachHoSo> GetChiTietHoSo(string hosoId)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "hoSoMotCuaId", hosoId }
                };

                var url = Url_VanBan + "/iso/get_thongtin_hoso";
                var response = await _httpservice.PostAsync(url, param);


                if (!string.IsNullOrEmpty(response.Content) &&
                    response.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<DanhSachHoSo>(response.Content);
                    return a;

                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Returns processed records grouped by field for one user, as a list of ThongKeNVIso_Tong.
        /// </summary>
        public async Task<List<ThongKeNVIso_Tong>> DS_HoSoDXL_TheoLinhvuc(string userName)
        {
            try
            {
                var url = Url_DB + "/api/DS_HoSoDXL_TheoLinhvuc";

                var param = new Dictionary<string, object>
                {
                    {"UserName",userName }
                };

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKeNVIso_Tong>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages processed records for one user and field. loai is sent as LoaiTreHan, and both
        /// page number and page size come from the caller.
        /// </summary>
        public async Task<List<ThongKeIso_List>> DS_HoSoDXL(string userName, string keySearch, string loai, string pageNum, string pageSize,string linhVucID)
        {
            try
            {
                var url = Url_DB + "/api/DS_HoSoDXL";

                var param = new Dictionary<string, object>
                {
                    {"UserName",userName },
                    {"KeySearch",keySearch },
                    {"LoaiTreHan",loai },
                    {"PageNum",pageNum },
                    { "PageSize",pageSize },
                    {"LinhVucID",linhVucID}
                };

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKeIso_List>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts only UserID and phuong to the _V2 summary endpoint and returns a single summary
        /// object.
        /// </summary>
        public async Task<ThongKeVPTT_TongHop> ThongKeViPhamTratTu_TongHop(string maPhuong, string userID, string donViID, bool? isPhanAnh = false)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "UserID", userID },
                    { "phuong", maPhuong },
                };

                var url = Url_DB + "/api/ThongKeVPTT_TongHop_V2";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ThongKeVPTT_TongHop>(respone.Content);
                    return a;
                }
                return null;
            }

            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Sends donviID and userID to the report-summary endpoint and returns one
        /// PhanAnhViPhamTong object.
        /// </summary>
        public async Task<PhanAnhViPhamTong> ThongKePhanAnhVP_TongHop(string donViID, string userID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "donviID", donViID },
                    { "userID", userID }
                };

                var url = Url_DB + "/api/PhanAnhVPTT_PVLD";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<PhanAnhViPhamTong>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages violation records with nine filters. keyWord becomes KeySearch and loaiVPID
        /// becomes LoaiViPhamID, and the page size always comes from the pageSize field.
        /// </summary>
        public async Task<List<ListTraCuuViPham>> ThongKeViPhamTratTu_DS(string LoaiPAID, string userName, string trangThai, string tinhTrangID, string loaiVPID, string donViID, string PageIndex, string keyWord)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "LoaiPAID", LoaiPAID},
                    { "UserName", userName },
                    { "TrangThai", trangThai },
                    { "TinhTrangID", tinhTrangID},
                    { "LoaiViPhamID", loaiVPID },
                    { "DonViID", donViID },
                    { "KeySearch", keyWord },
                    { "PageNum", PageIndex },
                    { "PageSize", pageSize}
                };

                var url = Url_DB + "/api/ListThongKe";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ListTraCuuViPham>>(respone.Content);
                    return a;
                }
                return null;
            }

            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The detail endpoint returns a list, and only its first element is kept. An empty array
        /// gives null, the same as a failed request.
        /// </summary>
        public async Task<ViPhamDetail> ThongKeViPhamTratTu_ChiTiet(string viPhamID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "ViPhamID", viPhamID }
                };

                var url = Url_DB + "/api/ViPhamDetail";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ViPhamDetail>>(respone.Content);
                    // If the body parses to null, FirstOrDefault is called on null and throws; the
                    // catch then returns null.
                    return a.FirstOrDefault();
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }



        /// <summary>
        /// Returns counts per violation type for one ward through a GET with the ward in the path.
        /// </summary>
        public async Task<List<ThongKePhanAnhHoSo_LoaiVP>> ThongKePhanAnhHoSoTheoLoaiVP(string maPhuong)
        {
            try
            {
                // An empty or null ward code falls back to "QH", so the request always has a
                // non-empty path segment.
                maPhuong = !string.IsNullOrEmpty(maPhuong) ? maPhuong : "QH";
                var url = Url_DB + "/api/ThongKeHoSoTheoLoaiVP/" + maPhuong;

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKePhanAnhHoSo_LoaiVP>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Pages record-type reports with seven filters. The page size comes from the field, and
        /// keySearch is sent as KeySearch.
        /// </summary>
        public async Task<List<ThongKePhanAnhHoSo_List>> ThongKePhanAnhHoSo_DS(string userName, string trangThai, string tinhTrangID, string loaiVPID, string donViID, string PageIndex, string keySearch)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "UserName", userName },
                    { "TrangThai", trangThai },
                    { "TinhTrangID", tinhTrangID},
                    { "LoaiViPhamID", loaiVPID },
                    { "DonViID", donViID },
                    { "PageNum", PageIndex },
                    { "PageSize", pageSize},
                    { "KeySearch", keySearch }

                };

                var url = Url_DB + "/api/ListThongKeHoSo";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKePhanAnhHoSo_List>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Same endpoint and key as PhanAnhHoSo_Detail, and the result is returned as one
        /// PhanAnhClass.
        /// </summary>
        public async Task<PhanAnhClass> ThongKePhanAnhHoSo_ChiTiet(string viPhamID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "ViPhamID", viPhamID }
                };

                var url = Url_DB + "/api/PhanAnhHoSo_Detail";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<PhanAnhClass>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists discarded record-type reports in a date range. Paging uses the key "PageIndex"
        /// with the field page size.
        /// </summary>
        public async Task<List<ThongKePhanAnhHoSo_List>> DanhSachTinRacPAHS(string LoaiViPhamID, string TuNgay, string DenNgay, string UserName, string PageIndex)
        {
            try
            {
                var url = Url_DB + "/api/TinRac_PAHS";

                var param = new Dictionary<string, object>
                {
                    { "LoaiViPhamID", LoaiViPhamID },
                    { "TuNgay", TuNgay },
                    { "DenNgay", DenNgay },
                    { "UserName", UserName },
                    { "PageIndex", PageIndex },
                    { "PageSize", pageSize }
                };

                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKePhanAnhHoSo_List>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the report-type list for the fixed path segment "3" with a GET. The dictionary
        /// built first is not attached to the request.
        /// </summary>
        public async Task<List<LoaiPhanAnhDoThi>> LoaiPhanAnhDoThi_HoSo()
        {
            try
            {
                var param = new Dictionary<string, object>();
                var url = Url_DB + "/api/DM_LoaiViPham_GetByLoaiPADT/3";
                var respone = await _httpservice.GetAsync(url);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<LoaiPhanAnhDoThi>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Thống kê tổng Khiếu nại tố cáo
        /// </summary>
        /// <returns></returns>
        public async Task<TK_KNTC_Tong> ThongKeKhieuNaiToCaoTong()
        {
            // Posts with a null dictionary, so the request carries no fields, and returns the
            // overall complaint totals as one object.
            try
            {
                var url = Url_VanBan + "/kntc/thongke_KNTC";

                var respone = await _httpservice.PostAsync(url, null);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<TK_KNTC_Tong>(respone.Content);
                    return a;
                }

                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        ///  Thống kê Khiếu nại tố cáo Teo đơn vịID
        /// </summary>
        /// <returns></returns>
        public async Task<List<TK_KNTC_Tong>> ThongKeKhieuNaiToCao_DonVi()
        {
            // Same empty-body post as the totals call, but the answer is a per-unit list.
            try
            {
                var url = Url_VanBan + "/kntc/thongkebyDept_KNTC";
                var respone = await _httpservice.PostAsync(url, null);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<TK_KNTC_Tong>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Thống kê Danh sách Khiếu nại tố cáo
        /// </summary>
        /// <returns></returns>
        public async Task<List<ThongKeKNTC>> ThongKeKhieuNaiToCao_DS(string key, string orgId, string pageIndex, string keySearch)
        {
            // Pages complaint records for one organisation and category key, with the page size
            // taken from the pageSize field. The listStatisticDept member is returned through a
            // null-conditional, so a null wrapper yields null instead of throwing.
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "page", pageIndex },
                    { "pageSize", pageSize },
                    { "orgId", orgId  },
                    { "key", key },
                    { "keySearch", keySearch },
                };

                var url = Url_VanBan + "/kntc/danhsachhoso_KNTC";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<MapKNTC>(respone.Content);
                    return a?.listStatisticDept;
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Thống kê Khiếu nại tố cáo Chi tiiết
        /// </summary>
        /// <returns></returns>
        public async Task<ThongKeKNTC_Detail> ThongKeKhieuNaiToCao_ChiTiet(string donThuId)
        {
            // Sends the single key "donthuId" and returns the full complaint record.
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "donthuId",donThuId }
                };
                var url = Url_VanBan + "/kntc/get_thongtindonthuKNTC";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ThongKeKNTC_Detail>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Thống kê Khiếu nại tố cáo
        /// </summary>
        /// <returns></returns>
        public async Task<List<NhacViec_KNTC_Tong>> ThongKeLoaiDon_TheoUserLogin(string userName)
        {
            // Unlike the other complaint calls, this one goes to Url_DB and is filtered by the
            // logged-in user name.
            try
            {
                var url = Url_DB + "/api/ThongKeLoaiDon_TheoUserLogin";
                var param = new Dictionary<string, object>
                {
                    { "UserName", userName }
                };
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<NhacViec_KNTC_Tong>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        #region Tố giác tin đã bin
        /// <summary>
        /// Thống kê tin nóng Tổng kết
        /// </summary>
        public async Task<List<TinNongTong>> ThongKeTinNongTong(string maphuong)
        {
            // Returns counts per violation type for one ward through a GET with the ward in the
            // path.
            try
            {
                // A missing ward becomes "0" here, whereas ThongKePhanAnhHoSoTheoLoaiVP falls back
                // to "QH".
                maphuong = string.IsNullOrEmpty(maphuong) ? "0" : maphuong;
                var url = Url_DB + "/api/ThongKeViPhamTheoLoaiVP_HanhviKhac/" + maphuong;

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<TinNongTong>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages violation records. PageSize comes from the caller, keyWork is sent as "keySearch",
        /// and both the filtered UserName and the UserNameLogin of the caller are passed.
        /// </summary>
        public async Task<List<ListTraCuuViPham>> ThongKeTinNongDS(string UserName, string TrangThai, string TinhTrangID, string UserNameLogin,
            string DonViID, string LoaiViPhamID, string PageNum, string PageSize, string keyWork)
        {
            try
            {
                var url = Url_DB + "/api/ListThongKeViPham";

                var param = new Dictionary<string, object>
                {
                    {"UserName",UserName },
                    {"TrangThai",TrangThai },
                    {"TinhTrangID",TinhTrangID },
                    {"DonViID",DonViID},
                    {"LoaiViPhamID",LoaiViPhamID },
                    {"PageNum",PageNum },
                    {"PageSize",PageSize },
                    {"UserNameLogin",UserNameLogin },
                    {"keySearch",keyWork }
                };

                var response = await _httpservice.PostAsync(url, param);


                if (!string.IsNullOrEmpty(response.Content) &&
                    response.Content != "null") {
                    var a = JsonConvert.DeserializeObject<List<ListTraCuuViPham>>(response.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex) {
                return null;
            }
        }
        #endregion


        #region dungip
        /// <summary>
        /// Parameterless GET for the field list, returned as List&lt;VP_DM_LinhVuc&gt;.
        /// </summary>
        public async Task<List<VP_DM_LinhVuc>> GetDMLinhVuc()
        {
            try
            {
                var url = Url_DB + "/api/GetDMLinhVuc";

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<VP_DM_LinhVuc>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        #endregion dungip


        #region Quanlydonvi
        /// <summary>
        /// Parameterless GET for the statistic-group list.
        /// </summary>
        public async Task<List<ListGroupLoai>> ListLoaiThongKe()
        {
            try
            {
                var url = Url_DB + "/api/ListLoaiThongKe";

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ListGroupLoai>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Reverse lookup for a coordinate pair. Commas are turned into dots so values formatted
        /// with a comma decimal separator still reach the server with a dot. For example, "10,7769"
        /// becomes "10.7769".
        /// </summary>
        public async Task<GeoLocationReciveClass> GetLocation(string x, string y)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"X",   x.Replace(",",".") },
                    {"Y",  y.Replace(",", ".") }
                };

                var url = Url_DB + "/api/SearchGeoAPI";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<GeoLocationReciveClass>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The flag is a path segment that defaults to "0", so a call with no argument requests
        /// ".../GetDMPhuong_DonVi/0".
        /// </summary>
        public async Task<ObservableCollection<ListDonVi>> GetDMPhuong_DonVi(string IsHoSo = "0")
        {
            try
            {
                var url = Url_DB + "/api/GetDMPhuong_DonVi/" + IsHoSo;

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListDonVi>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Parameterless GET for the ward list, returned as an ObservableCollection ready for
        /// binding.
        /// </summary>
        public async Task<ObservableCollection<ListPhuong>> GetPhuong()
        {
            try
            {
                var url = Url_DB + "/api/GetDMPhuong";

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListPhuong>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The ward code goes straight into the path. A null or empty code leaves the URL ending in
        /// "/".
        /// </summary>
        public async Task<ObservableCollection<ListDuong>> GetDuong(string maphuong)
        {
            try
            {
                var url = Url_DB + "/api/GetDMDuong/" + maphuong;

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListDuong>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a two-segment path. With donviid left null the URL ends in a trailing "/", for
        /// example loaivp "1" gives ".../DM_LoaiViPham_GetByLoaiPADT_DonVi/1/".
        /// </summary>
        public async Task<ObservableCollection<ListLoaiViPham>> GetLoaiViPham(string loaivp, string donviid = null)
        {
            try
            {
                var url = Url_DB + "/api/DM_LoaiViPham_GetByLoaiPADT_DonVi/" + loaivp + "/" + donviid;

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListLoaiViPham>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Flattens a BaoCaoViPhamModel into the request fields. IDs and GPS values are converted
        /// with ToString, up to three attachment URLs go as URL1 to URL3, and LoaiPADT is sent
        /// under the key "LoaiPhanAnh".
        /// </summary>
        public async Task<ObservableCollection<SauKhiGuiBaoCao>> PostViPham(BaoCaoViPhamModel param)
        {
            try
            {
                var keydata = new Dictionary<string, object>
                {
                    {"SoNha",param.SoNha},
                    {"PhuongID",param.PhuongID.ToString() },
                    {"TenPhuong",param.TenPhuong},
                    {"DuongID",param.DuongID.ToString()},
                    {"TenDuong",param.TenDuong },
                    {"GPS_lat",param.GPS_lat.ToString() },
                    {"GPS_lng",param.GPS_lng.ToString() },
                    {"NoiDungPhanAnh",param.NoiDungPhanAnh },
                    {"LoaiViPhamID",param.LoaiViPhamID },
                    {"TenLoaiViPham",param.TenLoaiViPham },
                    {"NguoiPhanAnh",param.NguoiPhanAnh },
                    {"EmailNguoiPhanAnh",param.EmailNguoiPhanAnh },
                    {"DienThoaiNguoiPhanAnh",param.DienThoaiNguoiPhanAnh },
                    {"URL1",param.URL1 },
                    {"URL2",param.URL2 },
                    {"URL3",param.URL3 },
                    {"Imei",param.Imei },
                    {"ViTriLocation",param.ViTriLocation },
                    {"LoaiPhanAnh",param.LoaiPADT }
                };
                var url = Url_DB + "/api/PhanAnhTrucTuyenIns";

                var respone = await _httpservice.PostAsync(url, keydata);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<SauKhiGuiBaoCao>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists reports previously sent from one device, identified by Imei, with the page size
        /// from the field.
        /// </summary>
        public async Task<ObservableCollection<ListTraCuuViPham>> DanhSachDaGui(string LoaiPADT, string LoaiViPhamID, string Imei, string PhuongID, string DuongID, string TinhTrang, string PageIndex)
        {
            try
            {
                var value = new Dictionary<string, object>
                {
                    { "LoaiViPhamID",LoaiViPhamID},
                    {"Imei",Imei },
                    {"PhuongID",PhuongID },
                    {"LoaiPADT",LoaiPADT },
                    {"DuongID",DuongID },
                    {"TinhTrang",TinhTrang },
                    {"PageIndex",PageIndex },
                    {"PageSize",pageSize }
                };
                var url = Url_DB + "/api/TraCuuViPham";

                var respone = await _httpservice.PostAsync(url, value);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListTraCuuViPham>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages the records waiting for a minutes document through the ListLapBienBan endpoint,
        /// with deadline, ward, street and status filters.
        /// </summary>
        public async Task<ObservableCollection<ListTraCuuViPham>> DanhSachXuLy(string loaiPADT, string LoaiViPhamID, string HanXuLy, string UserName, string PhuongID, string DuongID, string TinhTrang, string PageIndex)
        {
            try
            {
                var keyvalue = new Dictionary<string, object>
                {
                    {"LoaiPADT", loaiPADT},
                    { "LoaiViPhamID",LoaiViPhamID},
                    {"UserName",UserName },
                    {"HanXuLy",HanXuLy },
                    {"PhuongID",PhuongID },
                    {"DuongID",DuongID },
                    {"TinhTrang",TinhTrang },
                    {"PageIndex",PageIndex },
                    {"PageSize",pageSize }
                };

                var url = Url_DB + "/api/ListLapBienBan";
                var respone = await _httpservice.PostAsync(url, keyvalue);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListTraCuuViPham>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the deadline summary computed for one user as one HanXuLyObject.
        /// </summary>
        public async Task<HanXuLyObject> GetHanXuLy(string UserName)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"UserName",UserName }
                };
                var url = Url_DB + "/api/TinhHanXuLy";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<HanXuLyObject>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Marks a violation as discarded. The result is true for any non-empty body other than
        /// "null"; the body is never parsed, so the server's answer does not affect the result.
        /// </summary>
        public async Task<bool> SendTinRac(string ViPhamID, string DonViChuyen, string UserName, string FullName, string noiDung, bool isHoSo = false)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"ViPhamID",ViPhamID },
                    {"UserName",UserName },
                    {"DonViChuyen",DonViChuyen },
                    {"FullName",FullName },
                    {"NoiDung" ,noiDung },
                    { "isHoSo", isHoSo.ToString() }
                };

                var url = Url_DB + "/api/TinRac";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    return true;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Hits the same detail endpoint as ThongKeViPhamTratTu_ChiTiet but also passes UserName
        /// (null by default) and returns the whole collection instead of its first element.
        /// </summary>
        public async Task<ObservableCollection<ViPhamDetail>> ChiTietViPham(string ViPhamID, string UserName = null)
        {
            try
            {
                var field = new Dictionary<string, object>
                {
                    {"ViPhamID",ViPhamID },
                    {"UserName",UserName }
                };

                var url = Url_DB + "/api/ViPhamDetail";
                var respone = await _httpservice.PostAsync(url, field);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ViPhamDetail>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the next minutes numbers for a unit and book type as a plain string array.
        /// </summary>
        public async Task<string[]> GetSoBienBan(string DonViID, string LoaiSoID)
        {
            try
            {
                var url = Url_DB + "/api/getSoBienBan";

                var keyfield = new Dictionary<string, object>
                {
                    {"DonViID",DonViID },
                    {"LoaiSoID",LoaiSoID }
                };

                var respone = await _httpservice.PostAsync(url, keyfield);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<string[]>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Cancels a minutes number and returns the server's integer. Both an empty body and an
        /// exception give 0, so 0 cannot tell a refusal from a failure.
        /// </summary>
        public async Task<int> HuySoBienBan(string ViPhamID, string UserName, string LoaiSoID, string SoBienBan, string DonViID, string LyDoHuy)
        {
            try
            {
                var click = new Dictionary<string, object>
                {
                    {"ViPhamID",ViPhamID },
                    {"UserName",UserName },
                    {"LoaiSoID",LoaiSoID },
                    {"SoBienBan",SoBienBan },
                    {"DonViID",DonViID },
                    {"LyDoHuy",LyDoHuy }
                };
                var url = Url_DB + "/api/HuySoBienBan";
                var respone = await _httpservice.PostAsync(url, click);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<int>(respone.Content);
                    return a;
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Records the handling of a violation, including the minutes number SoBB and its file
        /// FileBB, through the ViPhamUpd endpoint.
        /// </summary>
        public async Task<XuLyBaoCao> GuiXuLy(string ViPhamID, string UserName, string NoiDungXuLy, string SoBB, string DonViXuLyID, string TenChuViPham, string FileBB)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "ViPhamID", ViPhamID },
                    { "UserName", UserName },
                    { "NoiDungXuLy", NoiDungXuLy },
                    { "SoBB", SoBB  },
                    { "DonViXuLyID", DonViXuLyID },
                    { "TenChuViPham", TenChuViPham },
                    { "FileBB", FileBB }
                };

                var url = Url_DB + "/api/ViPhamUpd";
                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<XuLyBaoCao>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #region  Chuyển vi phạm đối tượng khác
        /// <summary>
        /// Transfers a violation to another unit. isChuyenQuyetDinh is passed through as given
        /// text, and tenLinhVuc goes out capitalised as "TenLinhVuc". The server's reply is a list
        /// of transfer results.
        /// </summary>
        public async Task<List<App_PAHS_Chuyen_Result>> ChuyenViPham(string ViPhamID, string UserName, string FullName, string DonViChuyen, string isChuyenQuyetDinh, string DonViNhan, string NoiDung, string tenLinhVuc, string LinhVucID)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "ViPhamID", ViPhamID },
                    { "UserName", UserName },
                    { "FullName", FullName },
                    { "DonViChuyen", DonViChuyen },
                    { "isChuyenQuyetDinh", isChuyenQuyetDinh },
                    { "DonViNhan", DonViNhan },
                    { "NoiDung", NoiDung},
                    { "TenLinhVuc", tenLinhVuc },
                    { "LinhVucID", LinhVucID }
                };

                var url = Url_DB + "/api/Update_Chuyen_HanhViKhac";
                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<App_PAHS_Chuyen_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #endregion


        #region Yêu cầu phản hồi
        /// <summary>
        /// Sends a feedback request and decodes the body as a JSON string, so quoted text comes
        /// back without its quotes.
        /// </summary>
        public async Task<string> LapBBPhanHon(string ViPhamID, string NoiDung, string UserName, string FullName)
        {
            try
            {
                var yeuCauParam = new Dictionary<string, object>
                {
                    { "ViPhamID", ViPhamID },
                    { "UserName", UserName },
                    { "FullName", FullName },
                    { "NoiDung", NoiDung }
                };
                var url = Url_DB + "/api/PhanHoi";

                var respone = await _httpservice.PostAsync(url, yeuCauParam);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<string>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Same filter set as DanhSachXuLy, but pages the records waiting for a decision through
        /// ListLapQuyetDinh.
        /// </summary>
        public async Task<ObservableCollection<ListTraCuuViPham>> DanhSachQuyetDinh(string loaiPADT, string LoaiViPhamID, string HanXuLy, string UserName, string PhuongID, string DuongID, string TinhTrang, string PageIndex)
        {
            try
            {
                var keyvalue = new Dictionary<string, object>
                {
                    { "LoaiViPhamID",LoaiViPhamID},
                    {"UserName",UserName },
                    {"LoaiPADT",loaiPADT },
                    {"HanXuLy",HanXuLy },
                    {"PhuongID",PhuongID },
                    {"DuongID",DuongID },
                    {"TinhTrang",TinhTrang },
                    {"PageIndex",PageIndex },
                    {"PageSize",pageSize }
                };

                var url = Url_DB + "/api/ListLapQuyetDinh";
                var respone = await _httpservice.PostAsync(url, keyvalue);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListTraCuuViPham>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Open search across all records in a date range. loaiPA is sent as "LoaiPADT", and the
        /// page size comes from the field.
        /// </summary>
        public async Task<ObservableCollection<ListTraCuuViPham>> DanhSachTraCuu(string TuNgay, string DenNgay, string loaiPA, string LoaiViPhamID, string TinhTrang, string PhuongID, string DuongID,  string PageIndex)
        {
            try
            {
                var value = new Dictionary<string, object>
                {
                    {"TuNgay",TuNgay },
                    {"DenNgay",DenNgay },
                    {"LoaiViPhamID",LoaiViPhamID},
                    {"LoaiPADT",loaiPA },
                    {"PhuongID",PhuongID },
                    {"DuongID",DuongID },
                    {"TinhTrang",TinhTrang },
                    {"PageIndex",PageIndex },
                    {"PageSize",pageSize }
                };

                var url = Url_DB + "/api/TraCuuAll";

                var respone = await _httpservice.PostAsync(url, value);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListTraCuuViPham>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Parameterless GET for the decision types, returned as an ObservableCollection.
        /// </summary>
        public async Task<ObservableCollection<LoaiQuyetDinh>> GetDMQuyetDinh()
        {
            try
            {
                var url = Url_DB + "/api/GetDMQuyetDinh";

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<LoaiQuyetDinh>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves a decision. NgayLapQD is passed through as the caller formatted it, with no date
        /// conversion here.
        /// </summary>
        public async Task<XuLyBaoCao> GuiQuyetDinh(string ViPhamID, string UserName, string NoiDungQuyetDinh, string SoQD, string DonViXuLyID, string LoaiQuyetDinhID, string FileQD, string NgayLapQD)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "ViPhamID", ViPhamID },
                    { "UserName", UserName },
                    { "NoiDungQuyetDinh", NoiDungQuyetDinh  },
                    { "SoQD", SoQD },
                    { "DonViXuLyID", DonViXuLyID },
                    { "LoaiQuyetDinhID", LoaiQuyetDinhID },
                    { "FileQD", FileQD },
                    { "NgayLapQD", NgayLapQD }
                };

                var url = Url_DB + "/api/UpdateLapQuyetDinh";
                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<XuLyBaoCao>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages the records awaiting a post-handling report in a date range, with the page size
        /// from the field.
        /// </summary>
        public async Task<ObservableCollection<ListTraCuuViPham>> DanhSachSauXuLy(string LoaiPADT, string TuNgay, string DenNgay, string LoaiViPhamID, string PhuongID, string DuongID, string PageIndex)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "TuNgay",TuNgay },
                    { "DenNgay",DenNgay },
                    { "LoaiPADT",LoaiPADT },
                    { "LoaiViPhamID",LoaiViPhamID },
                    { "PhuongID" ,PhuongID },
                    { "DuongID",DuongID },
                    { "PageIndex",PageIndex },
                    { "PageSize",pageSize }
                };
                var url = Url_DB + "/api/ListBaoCaoSauXL";

                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListTraCuuViPham>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Submits a post-handling report. It uses the same six keys as XuLyTaiChoPAHS but a
        /// different endpoint.
        /// </summary>
        public async Task<XuLyBaoCao> NoiDungBaoCao(string ViPhamID, string NguoiChuyenID, string TenNguoiChuyen, string NoiDungBaoCao, string TinhTrangID, string URL)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "ViPhamID", ViPhamID },
                    { "NguoiChuyenID", NguoiChuyenID },
                    { "TenNguoiChuyen", TenNguoiChuyen },
                    { "NoiDungBaoCao", NoiDungBaoCao },
                    { "TinhTrangID", TinhTrangID },
                    { "URL", URL }
                };

                var url = Url_DB + "/api/UpdateBaoCaoSauXL";
                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<XuLyBaoCao>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns handling statistics for a date range and ward as a collection.
        /// </summary>
        public async Task<ObservableCollection<ThongKeXuLy>> GetThongKeViPham(string TuNgay, string DenNgay, string MaPhuong)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    {"TuNgay",TuNgay },
                    {"DenNgay",DenNgay },
                    {"MaPhuong",MaPhuong }
                };

                var url = Url_DB + "/api/ThongKeTinhHinhXL";
                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ThongKeXuLy>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Parameterless GET that returns a single cumulative ThongKeXuLy object rather than a
        /// list.
        /// </summary>
        public async Task<ThongKeXuLy> GetThongKeLuyKe()
        {
            try
            {
                var url = Url_DB + "/api/ThongKe_LuyKe";

                var respone = await _httpservice.GetAsync(url);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ThongKeXuLy>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Parameterless GET returning the ward list in the same ListPhuong shape as GetPhuong,
        /// from a different endpoint.
        /// </summary>
        public async Task<ObservableCollection<ListPhuong>> GetDMPhuong_To()
        {
            try
            {
                var url = Url_DB + "/api/GetDMPhuong_To";

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListPhuong>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Breaks handling statistics down by violation type for a date range, ward and status.
        /// </summary>
        public async Task<ObservableCollection<ThongKeTheoLoaiVP>> ThongKeTheoLoaiViPham(string TuNgay, string DenNgay, string MaPhuong, string TinhTrang)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    {"TuNgay",TuNgay },
                    {"DenNgay",DenNgay },
                    {"MaPhuong",MaPhuong},
                    {"TinhTrang",TinhTrang}
                };

                var url = Url_DB + "/api/ThongKeTinhHinhXLTheoLoaiVP";
                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ThongKeTheoLoaiVP>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages the records behind one cell of the handling statistics, with the key "PageNum" and
        /// the field page size.
        /// </summary>
        public async Task<ObservableCollection<ListTraCuuViPham>> ThongKeTinhHinhXLList(string TuNgay, string DenNgay, string MaPhuong, string TinhTrang, string LoaiViPhamID, string PageNum)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "TuNgay",TuNgay },
                    { "DenNgay",DenNgay },
                    {"MaPhuong",MaPhuong },
                    { "TinhTrang",TinhTrang },
                    { "LoaiViPhamID",LoaiViPhamID },
                    { "PageNum",PageNum },
                    { "PageSize",pageSize }
                };

                var url = Url_DB + "/api/ThongKeTinhHinhXLList";

                var respone = await _httpservice.PostAsync(url, page);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListTraCuuViPham>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages the discarded records with location, type and user filters, using "PageIndex" and
        /// the field page size.
        /// </summary>
        public async Task<ObservableCollection<ListTraCuuViPham>> DanhSachTinRac(string loaiPADT, string TuNgay, string DenNgay, string PhuongID, string DuongID,
                                                                                   string LoaiViPhamID, string UserName, string PageIndex)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "TuNgay",TuNgay },
                    { "DenNgay",DenNgay },
                    {"PhuongID",PhuongID },
                    { "DuongID",DuongID },
                    { "LoaiViPhamID",LoaiViPhamID },
                    { "LoaiPADT" ,loaiPADT },
                    {"UserName",UserName },
                    {"PageIndex",PageIndex },
                    {"PageSize",pageSize }
                };
                var url = Url_DB + "/api/ListTinRac";

                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListTraCuuViPham>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages reports filtered by date, place, deadline, status and type through the
        /// ListPhanAnh_New endpoint.
        /// </summary>
        public async Task<ObservableCollection<ListTraCuuViPham>> DanhSachPhanAnh(string LoaiPADT, string TuNgay, string DenNgay, string PhuongID, string DuongID, string HanXuLy, string TinhTrang, string LoaiViPhamID, string PageIndex)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "TuNgay" ,TuNgay },
                    { "DenNgay",DenNgay },
                    { "LoaiPADT", LoaiPADT  },
                    {"PhuongID",PhuongID },
                    { "DuongID",DuongID },
                    { "LoaiViPhamID", LoaiViPhamID  },
                    {"TinhTrang",TinhTrang },
                    {"HanXuLy",HanXuLy },
                    {"PageIndex",PageIndex },
                    {"PageSize",pageSize }
                };

                var url = Url_DB + "/api/ListPhanAnh_New";

                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListTraCuuViPham>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a single PhanAnhClass object from the PhanAnhLst endpoint, despite the
        /// list-style endpoint name.
        /// </summary>
        public async Task<PhanAnhClass> ChiTietPhanAnh(string ViPhamID)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    {"ViPhamID",ViPhamID }
                };
                var url = Url_DB + "/api/PhanAnhLst";
                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<PhanAnhClass>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Adds a reply to a report. IsTraLoiPhanAnh is passed through as given text, and the
        /// result is one PhanAnhSXL object.
        /// </summary>
        public async Task<PhanAnhSXL> PhanAnhIns(string ViPhamID, string TenNguoiPhanAnh, string ThongTinLienLac, string NguoiPhanHoi, string NoiDung, string IsTraLoiPhanAnh)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "ViPhamID",ViPhamID },
                    { "NguoiPhanHoi", NguoiPhanHoi },
                    { "NoiDung", NoiDung  },
                    { "TenNguoiPhanAnh", TenNguoiPhanAnh  },
                    { "ThongTinLienLac",ThongTinLienLac  },
                    { "IsTraLoiPhanAnh", IsTraLoiPhanAnh }
                };

                var url = Url_DB + "/api/PhanAnhIns";

                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<PhanAnhSXL>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages the violations a user follows. This endpoint uses "PageNum" and "LoaiVP" where the
        /// neighbouring lists use "PageIndex" and "LoaiViPhamID".
        /// </summary>
        public async Task<ObservableCollection<ListTraCuuViPham>> DanhSachQuanTam(string loaiPADT, string UserID, string PhuongID, string DuongID, string LoaiVP, string HanXuLy, string PageNum)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "PhuongID",PhuongID },
                    { "DuongID",DuongID },
                    { "LoaiPADT",loaiPADT},
                    { "LoaiVP",LoaiVP  },
                    { "HanXuLy",HanXuLy },
                    { "UserID",UserID },
                    { "PageNum",PageNum },
                    { "PageSize",pageSize }
                };

                var url = Url_DB + "/api/ViPhamQuanTamTraCuu";

                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListTraCuuViPham>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Toggles or records a follow on a violation; ViPhamID, UserID and DonViID are sent as
        /// given.
        /// </summary>
        public async Task<ObservableCollection<QuanTamTraVe>> ViPhamQuanTam(string ViPhamID, string UserID, string DonViID)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "ViPhamID",ViPhamID },
                    { "UserID" ,UserID },
                    { "DonViID" ,DonViID }
                };
                var url = Url_DB + "/api/ViPhamQuanTam";
                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<QuanTamTraVe>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Same three keys as ViPhamQuanTam, sent to the record-type follow endpoint.
        /// </summary>
        public async Task<ObservableCollection<QuanTamTraVe>> HoSoQuanTam(string ViPhamID, string UserID, string DonViID)
        {
            try
            {
                var page = new Dictionary<string, object>
                {
                    { "ViPhamID",ViPhamID },
                    { "UserID" ,UserID },
                    { "DonViID" ,DonViID }
                };

                var url = Url_DB + "/api/PhanAnhHoSoQuanTam";
                var respone = await _httpservice.PostAsync(url, page);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<QuanTamTraVe>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages the report totals list for one unit and status through ThongKePhanAnhTongLst_New,
        /// with the page size read from the pageSize field.
        /// </summary>
        public async Task<ObservableCollection<ListTraCuuViPham>> ThongKePhanAnhTongLst(string donviID, string TrangThai, string PageNum, string PageSize)
        {
            try
            {
                var locnation = new Dictionary<string, object>
                {
                    { "DonViID",donviID },
                    { "TrangThai",TrangThai  },
                    { "PageNum",PageNum },
                    { "PageSize",pageSize }
                };

                var url = Url_DB + "/api/ThongKePhanAnhTongLst_New";

                var respone = await _httpservice.PostAsync(url, locnation);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<ListTraCuuViPham>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends a violation back for reprocessing. IsHoSo is placed in the dictionary as a bool
        /// object rather than text, unlike SendTinRac, so how it is written on the wire depends on
        /// _httpservice.
        /// </summary>
        public async Task<ObservableCollection<XuLyBaoCao>> XuLyLaiViPham(string ViPhamID, string UserName, string DonViId, string NoiDungXuLy, bool _isHoSo)
        {
            try
            {
                var hutDIM = new Dictionary<string, object>
                {
                    { "ViPhamID", ViPhamID},
                    {"UserName",UserName },
                    { "DonViId",DonViId},
                    {"NoiDungXuLy",NoiDungXuLy },
                    { "IsHoSo", _isHoSo }
                };

                var url = Url_DB + "/api/XuLyLaiViPham";

                var respone = await _httpservice.PostAsync(url, hutDIM);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ObservableCollection<XuLyBaoCao>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes by ID with a GET. It returns the server's integer, 0 when the body is empty, and
        /// -1 when an exception occurs, so callers can tell a failed request from a refusal.
        /// </summary>
        public async Task<int> XoaViPham(string viphamid)
        {
            try
            {
                var url = Url_DB + "/api/XoaViPham/" + viphamid;

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<int>(respone.Content);
                    return a;
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                return -1;
            }
        }

        /// <summary>
        /// The type code goes straight into the path, and the reply is a list of DMLoaiPA.
        /// </summary>
        public async Task<List<DMLoaiPA>> GetDMLoaiPA(string maloai)
        {
            try
            {
                var url = Url_DB + "/api/GetDMLoaiPA/" + maloai;

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<DMLoaiPA>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Changes a violation's type and name. Like XoaViPham it reports -1 on exception and 0 on
        /// an empty body, and otherwise returns the server's integer.
        /// </summary>
        public async Task<int> updateLoaiViPham(string viphamID, string loaiViPhamID, string tenLoaiViPham)
        {
            try
            {
                var url = Url_DB + "/api/ViPham_LoaiViPham_Update";

                var s3desc = new Dictionary<string, object>
                {
                   {"ViPhamID",viphamID },
                   {"LoaiViPhamID", loaiViPhamID },
                   {"TenLoaiViPham",tenLoaiViPham }
                };

                var respone = await _httpservice.PostAsync(url, s3desc);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<int>(respone.Content);
                    return a;
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                return -1;
            }
        }
        #endregion


        #region HoSoPhanAnh
        /// <summary>
        /// Searches all record-type reports in a date range. With isPhanAnhLai true the current
        /// user's name from App._appSetting is attached and IsPhanAnh is "1"; with false, UserName
        /// is null and IsPhanAnh is "0".
        /// </summary>
        public async Task<List<ThongKePhanAnhHoSo_List>> TraCuu_All_PAHS(bool isPhanAnhLai, string LoaiViPhamID, string TinhTrang, string TuNgay, string DenNgay, string PageIndex)
        {
            try
            {
                var url = Url_DB + "/api/TraCuu_All_PAHS";

                var param = new Dictionary<string, object>
                {
                    { "LoaiViPhamID", LoaiViPhamID },
                    { "TinhTrang", TinhTrang },
                    { "TuNgay", TuNgay },
                    { "DenNgay", DenNgay },
                    { "PageIndex", PageIndex },
                    { "PageSize", pageSize },
                    { "UserName", isPhanAnhLai? App._appSetting.UserName : null},
                    { "IsPhanAnh",isPhanAnhLai? "1": "0"}
                };
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKePhanAnhHoSo_List>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Posts the single key ViPhamID and returns the full record-type report.
        /// </summary>
        public async Task<PhanAnhClass> PhanAnhHoSo_Detail(string ViPhamID)
        {
            try
            {
                var url = Url_DB + "/api/PhanAnhHoSo_Detail";

                var param = new Dictionary<string, object>
                {
                    { "ViPhamID", ViPhamID },
                };
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<PhanAnhClass>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages the record-type reports waiting for one user, with the page size from the field.
        /// </summary>
        public async Task<List<ThongKePhanAnhHoSo_List>> DanhSachXuLyPAHS(string LoaiViPhamID, string TinhTrang, string UserName, string HanXuLy, string PageIndex)
        {
            try
            {
                var url = Url_DB + "/api/DanhSachXuLyPAHS";

                var param = new Dictionary<string, object>
                {
                    { "LoaiViPhamID", LoaiViPhamID },
                    { "UserName", UserName },
                    { "HanXuLy", HanXuLy },
                    { "TinhTrang", TinhTrang },
                    { "PageIndex", PageIndex },
                    { "PageSize", pageSize }
                };
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKePhanAnhHoSo_List>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Record-type counterpart of GetHanXuLy, with the same request shape and result type.
        /// </summary>
        public async Task<HanXuLyObject> TinhHanXuLyPAHS(string UserName)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "UserName",UserName }
                };
                var url = Url_DB + "/api/TinhHanXuLyPAHS";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<HanXuLyObject>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves on-site handling of a record-type report with the same keys NoiDungBaoCao uses.
        /// </summary>
        public async Task<XuLyBaoCao> XuLyTaiChoPAHS(string ViPhamID, string NguoiChuyenID, string TenNguoiChuyen, string NoiDungBaoCao, string TinhTrangID, string URL)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "ViPhamID", ViPhamID },
                    { "NguoiChuyenID", NguoiChuyenID },
                    { "TenNguoiChuyen", TenNguoiChuyen },
                    { "NoiDungBaoCao", NoiDungBaoCao },
                    { "TinhTrangID", TinhTrangID },
                    { "URL", URL }
                };
                var url = Url_DB + "/api/XuLyTaiChoPAHS";

                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<XuLyBaoCao>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Transfers a record-type report between units and returns the list of transfer results.
        /// </summary>
        public async Task<List<App_PAHS_Chuyen_Result>> ChuyenPAHS(string ViPhamID, string UserName, string FullName, string DonViChuyen, string DonViNhan, string NoiDung)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "ViPhamID", ViPhamID },
                    { "UserName", UserName },
                    { "FullName", FullName },
                    { "DonViChuyen", DonViChuyen },
                    { "DonViNhan", DonViNhan },
                    { "NoiDung", NoiDung }
                };
                var url = Url_DB + "/api/ChuyenPAHS";

                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<App_PAHS_Chuyen_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                // Signals a breakpoint to an attached debugger before the null return.
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Uploads a local file under a generated name and returns whatever string the upload call
        /// yields, or null on exception. isFile picks the document endpoint; the default false
        /// sends the file to the image handler.
        /// </summary>
        public async Task<string> UploadFile(string path, string tenFile = null, bool isFile = false)
        {
            try
            {
                // The extension is whatever follows the last dot in the whole path. A path with no
                // dot yields the entire path as its "extension".
                var arrayExtension = path.Split(new char[] { '.' });
                var ext = arrayExtension.Last();
                var _url = isFile == true ? _urlUploadFile : _urlUploadImg;
                // The name is the optional prefix, then a millisecond timestamp, then the
                // extension. For example, prefix "bb_" and "/x/anh.jpg" give
                // "bb_<yyyyMMddHHmmssfff>.jpg". A null prefix concatenates as empty.
                var _tenFile = tenFile + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + ext;

                // Argument order here is URL, local path, target name, which differs from the byte
                // upload below.
                return await _httpservice.PostUploadFileAsync(_url, path, _tenFile);
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Uploads in-memory bytes to the document endpoint under a timestamped name built from the
        /// given file name.
        /// </summary>
        public async Task<string> UploadFileByte(string tenFile, byte[] oo)
        {
            try
            {
                var arrayExtension = tenFile.Split(new char[] { '.' });
                var ext = arrayExtension.Last();

                // The base is the text before the first dot and the extension the text after the
                // last. For example, "bao.cao.pdf" becomes "bao_<timestamp>.pdf", dropping the
                // middle part.
                var _tenFile = tenFile.Split(new char[] { '.' })[0] + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + ext;
                // The generated name then passes through App._common.RemoveUnicode before it is
                // sent.
                _tenFile = App._common.RemoveUnicode(_tenFile);
                // Argument order here is name, URL, bytes, which differs from PostUploadFileAsync
                // in UploadFile.
                return await _httpservice.PostUploadFileByteAsync(_tenFile, _urlUploadFile, oo);
            }
            catch (System.Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Expects a path relative to Url_DB and returns the response body as raw text, with no
        /// JSON decoding. A non-success status yields null.
        /// </summary>
        public async Task<string> DownloadFileBase64(string _url)
        {
            try
            {
                _url = Url_DB + _url;
                // A fresh HttpClient is created and disposed for this call, so nothing set on
                // _httpservice applies to it.
                using (var httpClient = new HttpClient())
                {

                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var httpResponseMessage = await httpClient.GetAsync(_url);

                    if (httpResponseMessage.IsSuccessStatusCode)
                    {
                        return await httpResponseMessage.Content.ReadAsStringAsync();
                    }
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Asks the server to fetch a file by name and URL and returns the body decoded as a JSON
        /// string, unlike DownloadFileBase64, which returns the raw text.
        /// </summary>
        public async Task<string> DownloadFileBase64_ChiDao(string fileName, string url)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"tenTepTin",fileName},
                    {"url",url }
                };
                var _url = Url_DB + "/api/DownLoadFileVBCD";

                var respone = await _httpservice.PostAsync(_url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<string>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Downloads by file ID from the document API with its own HttpClient. No Accept header is
        /// set, and the raw body is returned on success.
        /// </summary>
        public async Task<string> DownloadFileBase64_VanBan(string fileId)

        {
            try
            {
                var _url = Url_VanBan + "/tepdinhkem/get_taixuongbase64/" + fileId;


                using (var httpClient = new HttpClient())
                {

                    var httpResponseMessage = await httpClient.GetAsync(_url);
                    if (httpResponseMessage.IsSuccessStatusCode)
                    {

                        return await httpResponseMessage.Content.ReadAsStringAsync();
                    }
                    return null;

                }
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }



        /// <summary>
        /// Asks the Url_DB DownloadFile endpoint for a file by name and URL and returns the decoded
        /// string content.
        /// </summary>
        public async Task<string> DownloadFileBase64_Alfresco(string fileName, string fileUrl)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"fileName",fileName},
                    {"fileUrl",fileUrl }
                };
                var _url = Url_DB + "/api/DownloadFile";

                var respone = await _httpservice.PostAsync(_url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var _result = JsonConvert.DeserializeObject<string>(respone.Content);
                    return _result;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }




        #region Chat
        /// <summary>
        /// Chat methods additionally treat the literal "[]" as no data, so an empty group list
        /// comes back as null rather than as an empty list.
        /// </summary>
        public async Task<List<resultDanhSachNhom>> GetListGroup(long IDCrrrent, long donviID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                };
                var url = Url_DB + "/api/Chat_GetListGroup";

                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<List<resultDanhSachNhom>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }


        /// <summary>
        /// Parameterless GET for the position list; "[]" yields null like the other chat calls.
        /// </summary>
        public async Task<List<ListChucVu>> GetListChucVu()
        {
            try
            {
                var url = Url_DB + "/api/getchucvu";

                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<List<ListChucVu>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }


        /// <summary>
        /// Fetches the unit list from the _V2 endpoint, with a trailing slash in the path.
        /// </summary>
        public async Task<List<ListDonVi>> GetListdonVi()
        {
            try
            {
                var url = Url_DB + "/api/GetListDonVi_V2/";

                var respone = await _httpservice.GetAsync(url);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<List<ListDonVi>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Besides empty, "null" and "[]", this guard also rejects the literal body "data".
        /// </summary>
        public async Task<List<DanhBaObject>> GetListUserByGroupId_ListUser(long IDCrrrent, long donviID, long groupId)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "groupId", groupId.ToString() },
                };
                var url = Url_DB + "/api/Chat_GetListUserByGroupId";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]" && respone.Content != "data")
                {
                    var a = JsonConvert.DeserializeObject<List<DanhBaObject>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Opens or creates a private chat with one user and returns the ListToken object from the
        /// server.
        /// </summary>
        public async Task<ListToken> Insert_GroupPrivate(long IDCrrrent, long donviID, string userID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "toUserID", userID },
                };
                var url = Url_DB + "/api/Chat_Insert_GroupPrivate";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]" && respone.Content != "data")
                {
                    var a = JsonConvert.DeserializeObject<ListToken>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages one conversation. senderid goes out as toUserID, and the page size is
        /// pageSize_Chat ("20").
        /// </summary>
        public async Task<List<ListMessageDetail>> GetListMessageByUserID(long IDCrrrent, long donviID, long senderid, long groupId, string groupCode, int _pageIndex)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "toUserID", senderid.ToString() },
                    { "groupId", groupId.ToString() },
                    { "groupCode", groupCode },
                    { "PageNumber", _pageIndex.ToString() },
                    { "PageSize", pageSize_Chat },
                };
                var url = Url_DB + "/api/Chat_GetListMessageByUserID";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<List<ListMessageDetail>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends a direct message. The push payload object is serialised to a JSON string and
        /// nested as the single field "classFirebase" inside the request.
        /// </summary>
        public async Task<ResultInsertMessage> InsertMessages(long IDCrrrent, long donviID, long senderid, string tbody, string imgFlag, long groupID, ClassFirebase classFirebase)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "message", tbody },
                    { "toUserID", senderid.ToString() },
                    { "imgFlag", imgFlag },
                    { "groupId", groupID.ToString() },
                    { "classFirebase", JsonConvert.SerializeObject(classFirebase) },
                };
                var url = Url_DB + "/api/Chat_InsertMessages";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<ResultInsertMessage>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Marks a group's messages as read and returns the decoded string the server sends back.
        /// </summary>
        public async Task<string> UpdateMessageUnRead(long IDCrrrent, long donviID, long groupid)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "groupId", groupid.ToString() },
                };
                var url = Url_DB + "/api/Chat_UpdateMessageUnRead";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]" && respone.Content != "data")
                {
                    var a = JsonConvert.DeserializeObject<string>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages the chat history with pageSize_Chat as the page size. GetAllMessage calls it with
        /// page 0.
        /// </summary>
        public async Task<List<TinNhanGroup>> GetHistory(long IDCrrrent, long donviID, int _pageIndex, int PageSize)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "PageNumber", _pageIndex.ToString() },
                    { "PageSize", pageSize_Chat }
                };

                var url = Url_DB + "/api/Chat_GetHistory";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<List<TinNhanGroup>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Same request shape as GetHistory without paging, against the unread-tab endpoint.
        /// </summary>
        public async Task<List<TinNhanGroup>> GetHistory_UnRead(long IDCrrrent, long donviID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                };

                var url = Url_DB + "/api/Chat_GetUnRead_Tabchat";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<List<TinNhanGroup>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true for any body other than empty, "null", "[]" or "data"; the body is not
        /// parsed.
        /// </summary>
        public async Task<bool> MoveGroup(long IDCrrrent, long donviID, long groupid)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "groupId", groupid.ToString() },
                };

                var url = Url_DB + "/api/Chat_MoveGroup";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]" && respone.Content != "data")
                {
                    return true;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the details of one group for the given user and unit.
        /// </summary>
        public async Task<resultGroupInfo> GetInfoGroup(long IDCrrrent, long donviID, long groupId)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID",  IDCrrrent.ToString()},
                    { "donviID", donviID.ToString() },
                    { "groupId", groupId.ToString() }
                };

                var url = Url_DB + "/api/Chat_GetInfoGroup";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<resultGroupInfo>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike GetInfoGroup, the unit is the caller's string donviID_CTNV, and the group code,
        /// ID and member list are also sent.
        /// </summary>
        public async Task<resultGroupInfo> GetAllInfoGroup(long IDCrrrent, long groupId, string groupCode, string ID, string donviID_CTNV, string listUserId)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID",  IDCrrrent.ToString()},
                    { "donviID", donviID_CTNV  },
                    { "groupId", groupId.ToString() },
                    { "groupCode", groupCode },
                    { "ID", ID },
                    { "listUserId", listUserId }
                };

                var url = Url_DB + "/api/Chat_GetAllInfoGroup";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<resultGroupInfo>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends a group message. listIdString goes out as receiverID, and the push payload is
        /// nested as JSON text just as in InsertMessages.
        /// </summary>
        public async Task<ResultInsertMessage> InsertMessageInGroup(long IDCrrrent, long donviID, long senderid, string listIdString, string tbody, string imgFlag, long groupId, string groupCode, ClassFirebase classFirebase)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "senderID", senderid.ToString() },
                    { "receiverID", listIdString },
                    { "message", tbody },
                    { "imgFlag", imgFlag },
                    { "groupId", groupId.ToString() },
                    { "groupCode", groupCode },
                    { "classFirebase", JsonConvert.SerializeObject(classFirebase) },
                };
                var url = Url_DB + "/api/Chat_InsertMessageInGroup";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<ResultInsertMessage>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a personal group. The "ID" field is always the literal "0", and _len is sent as
        /// "counter".
        /// </summary>
        public async Task<resultDanhSachNhom> InsertGroupCaNhan(long IDCrrrent, long donviID, long _groupId, string _groupName, string _groupType, string _groupCode, int _ID, int _len, string _listUserID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "groupId", _groupId.ToString() },
                    { "groupName", _groupName },
                    { "groupType", _groupType },
                    { "groupCode", _groupCode },
                    { "ID", "0" },
                    { "counter", _len.ToString() },
                    { "receiverID", _listUserID }
                };
                var url = Url_DB + "/api/Chat_InsertGroupCaNhan";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<resultDanhSachNhom>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Updates a work group's members, with _len sent as "counter" and the member list as
        /// "listUserId".
        /// </summary>
        public async Task<resultDanhSachNhom> EditGroupCongViec(long IDCrrrent, long donviID, long _groupId, int _len, string _listUserID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "groupId", _groupId.ToString() },
                    { "counter", _len.ToString() },
                    { "listUserId", _listUserID }
                };
                var url = Url_DB + "/api/Chat_EditGroupCongViec";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<resultDanhSachNhom>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a unit group with isQuan fixed at "0". Its guard does not reject "[]", unlike
        /// most chat calls.
        /// </summary>
        public async Task<resultDanhSachNhom> CreateGroupDonVi(string groupName, int count, string ID, long IDCrrrent, long donviID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "groupName",groupName },
                    { "ID",ID },
                    { "isQuan","0" },
                    { "counter",count.ToString() }
                };
                var url = Url_DB + "/api/Chat_InsertGroupDonVi";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<resultDanhSachNhom>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns void, so callers cannot await it or observe its result. The numeric user ID is
        /// sent under the key "userName", and every exception is swallowed.
        /// </summary>
        public async void RemoveUserOnline(long IDCrrrent, long donviID, string token)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userName", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "token", token },
                };

                var url = Url_DB + "/api/Chat_RemoveUserOnline";

                await _httpservice.PostAsync(url, param);
            }
            catch (System.Exception ex)
            {

            }
        }
        #endregion

        #region FireBase
        /// <summary>
        /// Posts any payload object as UTF-8 JSON to the push endpoint and returns the response
        /// body on success, null otherwise.
        /// </summary>
        public async Task<string> sendFirebase(object item)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // A 10-second timeout. A slower response raises a cancellation exception,
                    // which the catch turns into null.
                    httpClient.Timeout = TimeSpan.FromSeconds(10);
                    // Builds the Authorization header from the scheme "key" and "=" followed by
                    // keyApi as the parameter.
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("key", "=" + keyApi);
                    var content = new StringContent(JsonConvert.SerializeObject(item), System.Text.Encoding.UTF8, "application/json");

                    var httpResponseMessage = await httpClient.PostAsync(Url_Firebase, content);

                    if (httpResponseMessage.IsSuccessStatusCode)
                    {
                        return await httpResponseMessage.Content.ReadAsStringAsync();
                    }
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Registers a device token for chat push and returns the decoded string reply.
        /// </summary>
        public async Task<string> InsertToken(long IDCrrrent, long donviID, string token)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", IDCrrrent.ToString() },
                    { "donviID", donviID.ToString() },
                    { "token", token },
                };

                var url = Url_DB + "/api/Chat_InsertToken";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]" && respone.Content != "data")
                {
                    var a = JsonConvert.DeserializeObject<string>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up a work group by name, code and ID and returns the matching group, or null.
        /// </summary>
        public async Task<resultDanhSachNhom> CheckGroupCongViec(string groupName, string groupCode, long ID, long userid, long donviid)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", userid.ToString() },
                    { "donviID", donviid.ToString() },
                    { "groupName", groupName },
                    { "groupCode", groupCode },
                    { "ID", ID.ToString() }
                };

                var url = Url_DB + "/api/Chat_CheckGroupCongViec";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<resultDanhSachNhom>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks membership through the Chat_InsertUserInGroup endpoint and returns the decoded
        /// string reply.
        /// </summary>
        public async Task<string> CheckUserInGroup(long groupId, long userID, long donviID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", userID.ToString() },
                    { "donviID", donviID.ToString() },
                    { "groupId", groupId.ToString() },
                };

                var url = Url_DB + "/api/Chat_InsertUserInGroup";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]" && respone.Content != "data")
                {
                    var a = JsonConvert.DeserializeObject<string>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes one message in a group and returns the decoded string reply.
        /// </summary>
        public async Task<string> DeleteMessage(long groupId, long messageID, long donviID, long userID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userID", userID.ToString() },
                    { "donviID", donviID.ToString() },
                    { "groupId", groupId.ToString() },
                    { "messageID", messageID.ToString() },
                };

                var url = Url_DB + "/api/Chat_DeleteMessage";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null" && respone.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<string>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Both IDs go into the path in the order user then unit. Failure and empty replies both
        /// give 0.
        /// </summary>
        public async Task<int> GetUserOnline_int(long donviID, long userID)
        {
            try
            {
                var url = Url_DB + "/api/Chat_GetUserOnline_int/" + userID.ToString() + "/" + donviID.ToString();
                var response = await _httpservice.GetAsync(url);


                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null" && response.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<int>(response.Content);
                    return a;
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Posts user and unit to the trailing-slash online-users endpoint and returns the list of
        /// users.
        /// </summary>
        public async Task<List<ListUser>> GetListUserOnline(long donviID, long userID)
        {
            try
            {
                var url = Url_DB + "/api/Chat_GetListUserOnline/";

                var param = new Dictionary<string, object>
                {
                    {"userID", userID.ToString() },
                    {"donviID", donviID.ToString() }
                };

                var response = await _httpservice.PostAsync(url, param);


                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null" && response.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<List<ListUser>>(response.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Syncs chat history into the per-user Realm file and then notifies the UI. Nothing is
        /// written when the device has no internet access or the history is empty.
        /// </summary>
        public async Task GetAllMessage(int UserID, int DonViID)
        {

            // The Realm file name is the current user name plus ".db", so each account has its own
            // store. This call sits outside the try, so a failure to open the file reaches the
            // caller.
            var _realm = Realms.Realm.GetInstance(App._appSetting.UserName+".db");

            // Connectivity is sampled once before the request. A connection lost afterwards
            // surfaces as a failed request.
            var current = Xamarin.Essentials.Connectivity.NetworkAccess;

            try
            {
                if (current == NetworkAccess.Internet)
                {
                    // Connection to internet is available

                    var _listData = await GetHistory(UserID, DonViID,0,0);

                    // The null-conditional makes a null history skip the write just like an empty
                    // one.
                    if (_listData?.Count > 0)
                    {

                        // All items are written inside one Realm transaction, so the whole batch
                        // is stored together.
                        _realm.Write(() =>
                        {
                            foreach (var item in _listData)
                            {
                                // For groupCode "6", an entry without FullName is skipped and
                                // never stored.
                                if (item.groupCode=="6"&&string.IsNullOrEmpty(item.FullName))
                                {
                                    continue;
                                }

                                if (item.groupCode == "6")
                                {
                                    if (!string.IsNullOrEmpty(item.Avatar))
                                    {
                                        // A relative avatar path is made absolute by removing "~"
                                        // and prefixing Url_Web. For example, "~/img/a.png"
                                        // becomes Url_Web followed by "/img/a.png".
                                        item.Avatar = Url_Web + item.Avatar.Replace("~", "");
                                    }
                                    else
                                    {
                                        // An entry without an avatar gets the local image name
                                        // "profile.png".
                                        item.Avatar = "profile.png";
                                    }

                                    if (!string.IsNullOrEmpty(item.FullName))
                                    {
                                        // Metatitles is filled from FullName through
                                        // App._common.RemoveUnicode.
                                        item.Metatitles = App._common.RemoveUnicode(item.FullName);
                                    }

                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(item.groupName))
                                    {
                                        item.Metatitles = App._common.RemoveUnicode(item.groupName);
                                    }

                                    // Other group codes show the group name in place of a person's
                                    // name and get their icon from App._common.GetIconGroup, based
                                    // on code and ID.
                                    item.FullName = item.groupName;
                                    item.Avatar = App._common.GetIconGroup(item.groupCode, item.groupId);
                                }

                                // update: true makes Add replace an existing object with the same
                                // primary key, so repeated syncs do not duplicate rows.
                                _realm.Add(item, update: true);
                            }
                        });
                        // Reads the type name of the page currently shown, for example
                        // "App.Views.ChatLichSu".
                        var currentPage = NugetNavigation.PageUtilities.GetCurrentPage(Xamarin.Forms.Application.Current.MainPage).ToString();
                        // Keeps only the part after the last dot, so the example above becomes
                        // "ChatLichSu".
                        var _currentPage = currentPage.Substring(currentPage.LastIndexOf(".") + 1);

                        if (_currentPage == "ChatLichSu")
                        {
                            // MessagingCenter delivers only to subscribers registered with a
                            // string sender and the message "reloadData_History".
                            MessagingCenter.Send($"reloadData_History", "reloadData_History");
                        }

                        // The unread counter is asked to refresh after every non-empty sync,
                        // whatever page is showing.
                        MessagingCenter.Send($"countReadMessage", "countReadMessage");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions in the request or the Realm write stop an attached debugger and are
                // otherwise swallowed.
                Debugger.Break();
            }

        }

        /// <summary>
        /// Fetches messages newer than lastDate. pageSize defaults to "1000" and type to an empty
        /// string, and "[]" counts as no data.
        /// </summary>
        public async Task<List<Messageobj_v2>> GetListMessageByGroupId(long donviID, long userID, long groupId, string lastDate, string pageIndex, string pageSize = "1000", string type = "")
        {
            try
            {
                var url = Url_DB + "/api/Chat_GetListMessageByGroupId/";

                var param = new Dictionary<string, object>
                {
                    {"userID", userID.ToString() },
                    {"donviID", donviID.ToString() },
                    {"groupId",groupId.ToString() },
                    {"lastDate",lastDate },
                    {"type",type },
                    {"pageSize",pageSize },
                    {"pageNumber",pageIndex }
                };

                var response = await _httpservice.PostAsync(url, param);


                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null" && response.Content != "[]")
                {
                    var a = JsonConvert.DeserializeObject<List<Messageobj_v2>>(response.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a task that completes when the main-thread work finishes. The task carries true
        /// on the normal path, and false only if queuing the work throws.
        /// </summary>
        public Task GetAllMessage_details(string dateTime_ToDay, string type = "")
        {
            // The completion source bridges the main-thread lambda, which this method cannot
            // await, to the task handed back to the caller.
            var tcs = new TaskCompletionSource<bool>();
            try
            {
                // The fetch and the Realm write both run inside this main-thread lambda.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var _realm = Realms.Realm.GetInstance(App._appSetting.UserName+".db");
                    // Group ID 0 with an empty page index fetches up to 1000 messages since
                    // dateTime_ToDay across groups for the current user and unit from
                    // App._appSetting.
                    var _listData = await GetListMessageByGroupId(App._appSetting.DonViID, App._appSetting.UserID, 0, dateTime_ToDay,"","1000",type);

                    var lstMessages = _listData;
                    if (lstMessages?.Count > 0)
                    {
                        // WriteAsync hands the lambda its own Realm reference, so items are added
                        // through _real rather than _realm.
                        await _realm.WriteAsync((_real) =>
                        {
                            foreach (var item in lstMessages)
                            {
                                // CreateDate is parsed with the current culture and reformatted as
                                // 24-hour time followed by day/month for display.
                                item.StrDate = DateTime.Parse(item.CreateDate).ToString("HH:mm dd/MM");
                                _real.Add(item, update: true);
                            }
                        });

                    }

                    // Reached after the write completes, or right away when there were no
                    // messages.
                    tcs.SetResult(true);
                });
            }
            catch (System.Exception ex)
            {
                // Bắt lỗi
                Debugger.Break();
                // The try wraps only the call that queues the lambda; this line runs when queuing
                // itself throws.
                tcs.SetResult(false);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Fetches all unread messages for a user and stores them through insertMessageUnread.
        /// </summary>
        public async Task GetAllMessageUnreadByUserId(long donviID, long userID)
        {
            try
            {

                var url = Url_DB + "/api/Chat_GetAllMessageUnreadByUserId/";

                var param = new Dictionary<string, object>
                {
                    {"userID", userID.ToString() },
                    {"donviID", donviID.ToString() }
                };

                var response = await _httpservice.PostAsync(url, param);


                // "null" is not screened here, but it deserializes to a null list, which the
                // following null-conditional check skips.
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "[]")
                {
                    var _listData = JsonConvert.DeserializeObject<List<Messageobj_v2>>(response.Content);
                    if (_listData?.Count > 0)
                    {
                        await insertMessageUnread(_listData);
                    }

                }


            }
            catch (System.Exception ex)
            {
                Debugger.Break();
            }
        }


        /// <summary>
        /// Stores each message in its own Realm write transaction, upserting by primary key. A
        /// failure partway leaves the earlier rows written.
        /// </summary>
        public async Task insertMessageUnread(List<Messageobj_v2> item)
        {
            try
            {
                var _realm = Realms.Realm.GetInstance(App._appSetting.UserName+".db");

                foreach (var row in item)
                {
                    await _realm.WriteAsync((_real) =>
                    {
                        _real.Add(row, update: true);
                    });
                }
            }
            catch (System.Exception ex)
            {
                // Bắt lỗi
                Debugger.Break();
            }

        }

        /// <summary>
        /// The IDs are appended to the query string without encoding and sent as a GET to the
        /// Url_DGHL base.
        /// </summary>
        public async Task<List<KetQuaDanhGia>> DanhSachKetQuaDanhGia(string id)
        {
            try
            {
                var url = Url_DGHL + "/api/ApiDashboard/DanhSachKetQuaDanhGia?DanhGiaIDs=" + id;

                var response = await _httpservice.GetAsync(url);


                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    var _data = JsonConvert.DeserializeObject<List<KetQuaDanhGia>>(response.Content);
                    return _data;
                }
                return null;

            }
            catch (System.Exception ex)
            {
                // Bắt lỗi
                Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Pages staff ratings with a fixed page size of "10" written inline rather than taken from
        /// the field.
        /// </summary>
        public async Task<List<App_Get_DGHL_Result>> GetListDGCanBo(string DonViId, string TuNgay, string DenNgay, string PageNum, string IsCanBo)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "DonViId", DonViId },
                    { "TuNgay", TuNgay },
                    { "DenNgay",DenNgay },
                    { "IsCanBo",IsCanBo },
                    { "PageNum",PageNum },
                    { "PageSize","10" },

                };

                var url = Url_DB + "/api/App_Get_DGHL";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<App_Get_DGHL_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                // Signals a breakpoint to an attached debugger before the null return.
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        #region CaiDat
        /// <summary>
        /// Sends feedback with UngDungGui fixed at "1" and IsCanBo as the bool true. The nullable
        /// result lets null mean no answer or an error.
        /// </summary>
        public async Task<bool?> GuiGopY(string userName, string thongTinNguoiDung, string noiDung)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "UserName",  userName},
                    { "ThongTinNguoiDung", thongTinNguoiDung  },
                    { "NoiDung",noiDung },
                    { "UngDungGui", "1" },
                    { "IsCanBo",true }
                };

                var url = Url_DB + "/api/GopY_Ins";



                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var _result = JsonConvert.DeserializeObject<bool?>(respone.Content);
                    return _result;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages feedback. isShowByUserName is placed in the dictionary as a bool object, and the
        /// page size is a fixed "10".
        /// </summary>
        public async Task<List<GopY_Lst_Result>> ListGopY(string userName, string keySearch, bool isShowByUserName, int pageIndex)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "userName", userName },
                    { "keySearch", keySearch },
                    { "isShowByUserName", isShowByUserName },
                    { "pageIndex",pageIndex.ToString() },
                    { "pageSize", "10" }

                };

                var url = Url_DB + "/api/GopY_Lst";



                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var _result = JsonConvert.DeserializeObject<List<GopY_Lst_Result>>(respone.Content);
                    return _result;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Replies to one feedback entry. Id goes into the dictionary as a long, not text, and the
        /// body is parsed as a JSON boolean.
        /// </summary>
        public async Task<bool> GopY_Reply(long id, string userName, string thongTinNguoiDung, string noiDung, string email)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "Id", id },
                    {"UserName" , userName },
                    {"ThongTinNguoiDung" , thongTinNguoiDung },
                    {"NoiDung" , noiDung },
                    {"Email" , email }
                };

                var url = Url_DB + "/api/GopY_Reply";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var _result = JsonConvert.DeserializeObject<bool>(respone.Content);
                    return _result;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }
        #endregion



        #region DatDai
        /// <summary>
        /// Requests the land-record summary for the fixed unit code and returns the data member of
        /// the wrapper, or null when the wrapper or its data is missing.
        /// </summary>
        public async Task<List<Chilrden_Main>> ThongKeDatDaiMain()
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"unitCode",DonVi_DatDai.ToString() }
                };

                var url = Url_DB + "/api/thongkehosodatdaiMain";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<MapDatDai_Main>(respone.Content);
                    if (a != null && a.data != null)
                    {
                        return a.data;
                    }
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages land records for a field, type and statistic code. rowPage defaults to 20 and is
        /// sent as rowPerPage, and staticCode goes out as statisticCode.
        /// </summary>
        public async Task<List<Chilrden_List>> ThongKeDatDaiDS(string fieldCode, string recordTypeCode, string staticCode, int numPage, int rowPage = 20)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"unitCode",DonVi_DatDai.ToString() },
                    {"recordTypeCode",recordTypeCode },
                    {"fieldCode",fieldCode },
                    {"rowPerPage",rowPage.ToString() },
                    {"numPage",numPage.ToString() },
                    {"statisticCode",staticCode }
                };
                var url = Url_DB + "/api/thongkehosodatdaiDS";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<MapDatDai_List>(respone.Content);
                    if (a != null && a.data != null)
                    {
                        return a.data;
                    }
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches one land record by its numeric file ID, unwrapping the data member as the other
        /// land calls do.
        /// </summary>
        public async Task<Chilrden_Detail> ThongKeDatDaiDetail(long fileId)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"fileId", fileId.ToString() }
                };

                var url = Url_DB + "/api/thongkehosodatdaiDetail";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<MapDatDai_Detail>(respone.Content);
                    if (a != null && a.data != null)
                    {
                        return a.data;
                    }
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        #region Dịch vụ công
        /// <summary>
        /// Pages design units not yet approved. The page size sent is the pageSize field ("10").
        /// </summary>
        public async Task<List<DVC_DonViThietKe_LstChuaDuyet_Result>> DVC_DonViThietKe_LstChuaDuyet(
            long userID,
            long donViID,
            string keySearch,
            int pageIndex,
            int pageSize_)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"UserID",userID.ToString() },
                    {"DonViID",donViID.ToString() },
                    {"KeySearch",keySearch },
                    {"PageIndex",pageIndex.ToString() },
                    {"PageSize",pageSize }
                };

                var url = Url_DB + "/api/DVC_DonViThietKe_LstChuaDuyet";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<DVC_DonViThietKe_LstChuaDuyet_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Same request as the pending list, sent to the approved-list endpoint.
        /// </summary>
        public async Task<List<DVC_DonViThietKe_LstDaDuyet_Result>> DVC_DonViThietKe_LstDaDuyet(
            long userID,
            long donViID,
            string keySearch,
            int pageIndex,
            int pageSize_)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"UserID",userID.ToString() },
                    {"DonViID",donViID.ToString() },
                    {"KeySearch",keySearch },
                    {"PageIndex",pageIndex.ToString() },
                    {"PageSize",pageSize }
                };

                var url = Url_DB + "/api/DVC_DonViThietKe_LstDaDuyet";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<DVC_DonViThietKe_LstDaDuyet_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Same request shape again, for units whose service has not yet been rated.
        /// </summary>
        public async Task<List<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result>> DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV
            (
            long userID,
            long donViID,
            string keySearch,
            int pageIndex,
            int pageSize_)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"UserID",userID.ToString() },
                    {"DonViID",donViID.ToString() },
                    {"KeySearch",keySearch },
                    {"PageIndex",pageIndex.ToString() },
                    {"PageSize",pageSize }
                };

                var url = Url_DB + "/api/DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Approves a design unit and returns the server's list of strings. Calling ToString on a
        /// null userName throws, and the catch then returns null.
        /// </summary>
        public async Task<List<string>> DVC_DonViThietKe_XacNhanDuyet(long donViThietKeID, string userName,
            string SoDT, string tenDonViThietKe, long UserIDDuyet, long DonViIDDuyet)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"DonViThietKeID",donViThietKeID.ToString() },
                    {"UserName",userName.ToString() },
                    {"SoDT",SoDT},
                    {"TenDonViThietKe",tenDonViThietKe},
                    {"UserIDDuyet",UserIDDuyet.ToString() },
                    {"DonViIDDuyet",DonViIDDuyet.ToString() }
                };

                var url = Url_DB + "/api/DVC_DonViThietKe_XacNhanDuyet";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<string>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes a design unit. The nullable bool separates a false reply from no reply or an
        /// error.
        /// </summary>
        public async Task<bool?> DVC_DonViThietKe_Delete(string userName, long donViThietKeID, long UserIDDuyet, long DonViIDDuyet)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"UserName",userName},
                    {"DonViThietKeID",donViThietKeID.ToString() },
                    {"UserIDDuyet",UserIDDuyet.ToString() },
                    {"DonViIDDuyet",DonViIDDuyet.ToString() }
                };



                var url = Url_DB + "/api/DVC_DonViThietKe_Delete";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<bool?>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #endregion

        #endregion

        #region  CHIDAO

        /// <summary>
        /// Uses the instance's year-to-date window and nguoiChiDaoId "0" to fetch direction
        /// statistics per department.
        /// </summary>
        public async Task<List<TKCD_Main>> ChiDaoMain()
        {
            try
            {
                var parram = new Dictionary<string, object>
                {
                    { "tuNgay", tuNgay},
                    { "denNgay",denNgay },
                    { "nguoiChiDaoId","0" }
                };

                var url = Url_DB + "/api/thongKeChiDaoTheoPhongBan";

                var respone = await _httpservice.PostAsync(url, parram);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var _data = JsonConvert.DeserializeObject<List<TKCD_Main>>(respone.Content);

                    return _data;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The caller supplies the endpoint path, which is appended to Url_DB. For example,
        /// "/api/x" becomes Url_DB + "/api/x", so the path must start with "/". The date window
        /// comes from the instance fields.
        /// </summary>
        public async Task<List<ThongKeChiDao_List>> ChiDaoList(string page, string loaiXL, string donViId, string keyWord, string userName, string url)
        {
            try
            {
                var param = new Dictionary<string, object>()
                {
                    { "tuNgay", tuNgay},
                    { "denNgay",denNgay },
                    { "donViId", donViId},
                    { "loaiXL", loaiXL },
                    { "keyWord", keyWord },
                    { "userName", userName },
                    { "page", page },
                    { "pageSize",pageSize }
                };

                var _url = Url_DB + url;

                var respone = await _httpservice.PostAsync(_url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKeChiDao_List>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The direction ID goes straight into the GET path, and the reply is one
        /// ThongKeChiDao_List object.
        /// </summary>
        public async Task<ThongKeChiDao_List> ChiDao_Detail(string chiDaoID)
        {
            try
            {
                var url = Url_DB + "/api/chiTietNhiemVuChiDao/" + chiDaoID;

                var respone = await _httpservice.GetAsync(url);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<ThongKeChiDao_List>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        #region Chỉ đạo - Nhắc việc
        /// <summary>
        /// Reminder counts for directions assigned to one user, with nguoiChiDaoId fixed at "0".
        /// </summary>
        public async Task<List<NhacViecCD_Main>> ChiDaoNhacViecMain(string userName)
        {
            try
            {
                var parram = new Dictionary<string, object>
                {
                    { "nguoiChiDaoId","0" },
                    { "userName",userName }
                };

                var url = Url_DB + "/api/thongKeChiDaoNhacViec";

                var respone = await _httpservice.PostAsync(url, parram);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<NhacViecCD_Main>>(respone.Content);
                    return a;
                }

                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #endregion


        #endregion


        #region TIMKIEM VB

        /// <summary>
        /// Tìm kiếm văn bản
        /// </summary>
        public async Task<List<listDocument>> TimKiemVanBan(string key, string loaiVB, string type, string page)

        {
            // Advanced document search. It pages with pageSize_Chat ("20") and returns only the
            // listDocument member of the response.
            try
            {
                var parram = new Dictionary<string, object>
                {
                    { "keySearch",key },
                    { "loaivanbanid",loaiVB},
                    {"type",type },
                    {"page",page },
                    {"pageSize",pageSize_Chat }
                };

                var url = Url_VanBan + "/quan_ly_van_ban/timkiemvanbannangcao";


                var respone = await _httpservice.PostAsync(url, parram);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var _data = JsonConvert.DeserializeObject<TraCuuVanBan>(respone.Content);

                    return _data?.listDocument;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }

        }

        #endregion

        #region DashBoard Mucs độ hài lòng
        /// <summary>
        /// Makes two sequential posts, the rate at submission and then the rate at return, and
        /// collects the first row of each. The list therefore holds 0 to 2 items; if only the
        /// second call returns data, its row lands at index 0.
        /// </summary>
        public async Task<List<MucDoHaiLong>> GetDataMDHL(string userName)
        {
            try
            {
                List<MucDoHaiLong> lst_Data = new List<MucDoHaiLong>();
                var url = Url_HaiLong + "/api/ThongKeDashboardLanviRo/TyLeHaiLongKhiNopHoSo";
                var _url_traketqua = Url_HaiLong + "/api/ThongKeDashboardLanviRo/TyLeHaiLongKhiTraHoSo";

                var dict = new Dictionary<string, object>
                {
                    { "UserName",userName}
                };

                var httpResponseMessage = await _httpservice.PostAsync(url, dict);
                if (!string.IsNullOrEmpty(httpResponseMessage.Content) && httpResponseMessage.Content != "null")
                {
                    var _data = JsonConvert.DeserializeObject<List<MucDoHaiLong>>(httpResponseMessage.Content);

                    if (_data != null)
                    {
                        // An empty array still adds an entry, because FirstOrDefault returns null,
                        // so the list can contain null items.
                        lst_Data.Add(_data?.FirstOrDefault());
                    }
                }

                var _httpResponseMessage_TraKetQua = await _httpservice.PostAsync(_url_traketqua, dict);
                if (!string.IsNullOrEmpty(_httpResponseMessage_TraKetQua.Content) && _httpResponseMessage_TraKetQua.Content != "null")
                {
                    var _data_TraKetQua = JsonConvert.DeserializeObject<List<MucDoHaiLong>>(_httpResponseMessage_TraKetQua.Content);
                    if (_data_TraKetQua != null)
                    {
                        lst_Data.Add(_data_TraKetQua?.FirstOrDefault());
                    }
                }

                // Returns the collected list even when both calls gave nothing, so an empty list,
                // not null, signals no data; null appears only on exception.
                return lst_Data;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #endregion


        #region HS.CP BÁO CÁO
        /// <summary>
        /// Only an empty body is screened here; "null" deserializes to a null list, which is
        /// returned as is.
        /// </summary>
        public async Task<List<DM_ThoiGianHSXL>> DM_ThoiGianGetAll()
        {
            try
            {
                var url = Url_DB + "/api/App_DMThoiGianHSXL_GetAll";

                var httpResponseMessage = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(httpResponseMessage.Content))
                {
                    return JsonConvert.DeserializeObject<List<DM_ThoiGianHSXL>>(httpResponseMessage.Content);
                }


                return null;

            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Builds one summary from two sequential posts that share the same window. Each null
        /// argument falls back to the instance's tuNgay or denNgay.
        /// </summary>
        public async Task<ThongKeHoSo_Tong> ThongKeHoSoDaXuLy_tong(string tuNgayParam=null, string denNgayParam = null)
        {
            try
            {
                var url = Url_VanBan + "/iso/get_thongkedunghan";
                var _url_th = Url_VanBan + "/iso/get_thongketrehannhatbylinhvuc";
                var dict = new Dictionary<string, object>
                {
                    {"tuNgay",tuNgayParam!=null? tuNgayParam:tuNgay },
                    {"denNgay",denNgayParam!=null? denNgayParam:denNgay }
                };

                var json = await _httpservice.PostAsync(url, dict);
                var _th = await _httpservice.PostAsync(_url_th, dict);
                // The result object is created before any parsing, so an empty body leaves that
                // half unset instead of making the whole result null.
                var res = new ThongKeHoSo_Tong();
                if (!string.IsNullOrEmpty(json.Content))
                {
                    res.DungHan = JsonConvert.DeserializeObject<ThongKeHoSo_DungHan>(json.Content);

                }
                if (!string.IsNullOrEmpty(_th.Content))
                {
                    res.TreHan = JsonConvert.DeserializeObject<ThongKeHoSo_TreHan>(_th.Content);
                }

                return res;

            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches per-field counts and maps them into display rows, with the date window
        /// defaulting to the instance fields.
        /// </summary>
        public async Task<List<ThongKeHoSo_List>> ThongKeHoSoDaXuLy_DanhSach(string loaithongke, string tuNgayParam = null, string denNgayParam = null)
        {
            try
            {
                var url = Url_VanBan + "/iso/get_thongkedunghanbylinhvuc";
                var param = new Dictionary<string, object>
                {
                    {"tuNgay",tuNgayParam!=null? tuNgayParam:tuNgay },
                    { "denNgay",denNgayParam!=null? denNgayParam:denNgay},
                    {"LoaiTK", loaithongke},
                };
                var json = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(json.Content) && json.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKeHoSo_TreHan>>(json.Content);
                    var item = new List<ThongKeHoSo_List>();
                    foreach (var row in a)
                    {
                        // Trims ".00" from the percentage text. For example, "12.00" becomes "12"
                        // while "12.50" stays as is. A null percentage throws here, and the catch
                        // then returns null for the whole list.
                        row.phantramQuaHan = row.phantramQuaHan.Replace(".00", "");
                        // soLuongDaGQQH becomes SoLuongHoSo and the trimmed percentage becomes
                        // TiLe; the name, field, unit and level IDs are copied unchanged.
                        item.Add(new ThongKeHoSo_List() { tenLinhVuc = row.tenLinhVuc, TiLe = row.phantramQuaHan, SoLuongHoSo= row.soLuongDaGQQH,linhVucId=row.linhVucId,donViId=row.donViId,cap=row.cap });
                    }
                    return item;
                }
                return null;

            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region Iso 
        /// <summary>
        /// Counts by unit and level over the instance window. cap defaults to an empty string, and
        /// only an empty body is screened.
        /// </summary>
        public async Task<List<ThongKeIsoTong>> ThongKeIsoTong(string cap = "")
        {
            try
            {
                var url = Url_VanBan + "/iso/rpt_soluonghoso_donvi_theocap";
                var dict = new Dictionary<string, object>
                {
                    { "tuNgay",tuNgay},
                    { "denNgay",denNgay},
                    {"cap",cap }
                };

                var json = await _httpservice.PostAsync(url, dict);
                if (!string.IsNullOrEmpty(json.Content))
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKeIsoTong>>(json.Content);
                    return a;
                }
                return null;

            }
            catch (System.Exception ex)
            {
                return null;
            }


        }

        /// <summary>
        /// Same request as ThongKeIsoTong, grouped by receiving level instead.
        /// </summary>
        public async Task<List<ThongKeIsoTong>> ThongKeIsotheocaptiepnhan(string cap = "")
        {
            try
            {
                var url = Url_VanBan + "/iso/rpt_soluonghoso_donvi_theocaptiepnhan";
                var dict = new Dictionary<string, object>
                {
                    { "tuNgay",tuNgay},
                    { "denNgay",denNgay},
                    {"cap",cap }
                };

                var json = await _httpservice.PostAsync(url, dict);
                if (!string.IsNullOrEmpty(json.Content))
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKeIsoTong>>(json.Content);
                    return a;
                }
                return null;

            }
            catch (System.Exception ex)
            {
                return null;
            }


        }

        /// <summary>
        /// Narrows the counts to one receiving department, sent as phongtiepnhanid.
        /// </summary>
        public async Task<List<ThongKeIsoTong>> ThongKeIsotheocap_linhvuc(string phongBanId, string cap="")
        {
            try
            {
                var url = Url_VanBan + "/iso/rpt_soluonghoso_linhvuc_theocap";
                var dict = new Dictionary<string, object>
                {
                    { "tuNgay",tuNgay},
                    { "denNgay",denNgay},
                    {"cap",cap},
                    {"phongtiepnhanid",phongBanId}
                };

                var json = await _httpservice.PostAsync(url, dict);
                if (!string.IsNullOrEmpty(json.Content))
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKeIsoTong>>(json.Content);
                    return a;
                }
                return null;

            }
            catch (System.Exception ex)
            {
                return null;
            }


        }
        
        /// <summary>
        /// Narrows further to one field within the department, sent as linhvucid.
        /// </summary>
        public async Task<List<ThongKeIsoTong>> ThongKeIsotheocap_loaihoso(string phongBanId, string linhVucID, string cap="")
        {
            try
            {
                var url = Url_VanBan + "/iso/rpt_soluonghoso_loaihoso_theocap";
                var dict = new Dictionary<string, object>
                {
                    { "tuNgay",tuNgay},
                    { "denNgay",denNgay},
                    {"cap",cap},
                    {"phongtiepnhanid",phongBanId},
                    {"linhvucid",linhVucID}
                };

                var json = await _httpservice.PostAsync(url, dict);
                if (!string.IsNullOrEmpty(json.Content))
                {
                    var a = JsonConvert.DeserializeObject<List<ThongKeIsoTong>>(json.Content);
                    return a;
                }
                return null;

            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages records for a department, field and record type. The date window comes from the
        /// arguments when given and from the instance otherwise.
        /// </summary>
        public async Task<List<ThongKeIsoList>> ThongKeIsotheocap_DanhSach(string phongBanId, string linhVucID,string loaihosoid,
                                                string LoaiTK, string keySearch,string page, string pageSize, string cap = "",string _tuNgay=null,string _denNgay = null)
        {
            try
            {
                var url = Url_VanBan + "/iso/get_danhsachhoso_loaiTK_theocap";
                var dict = new Dictionary<string, object>
                {
                    { "tuNgay",_tuNgay==null? tuNgay: _tuNgay},
                    { "denNgay",_denNgay == null ? denNgay: _denNgay},
                    {"cap",cap},
                    {"phongtiepnhanid",phongBanId},
                    {"linhvucid",linhVucID},
                    {"loaihosoid",loaihosoid},
                    {"LoaiTK",LoaiTK},
                    {"keySearh",keySearch },
                    {"pageNum",page},
                    {"pageSize",pageSize}
                };

                var json = await _httpservice.PostAsync(url, dict);

                if (!string.IsNullOrEmpty(json.Content))
                {
                    var a = JsonConvert.DeserializeObject<MapHoSo>(json.Content);
                    return a?.danhSachHoSoMotCua;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

      
        /// <summary>
        /// Same endpoint and key as GetChiTietHoSo. Only an empty body is screened, so "null" comes
        /// back as a null result.
        /// </summary>
        public async Task<DanhSachHoSo> ThongKeIsoChiTiet(string motCuaID)
        {
            try
            {
                var url = Url_VanBan + "/iso/get_thongtin_hoso";

                    var dict = new Dictionary<string, object>
                    {
                        {"hoSoMotCuaId",motCuaID}
                    };

                var json = await _httpservice.PostAsync(url, dict);
                if (!string.IsNullOrEmpty(json.Content))
                {
                    return JsonConvert.DeserializeObject<DanhSachHoSo>(json.Content);
                }
                return null;

            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        #endregion
        #region ChiTieu 
        /// <summary>
        /// Returns the task list for one unit, sent as DonViID.
        /// </summary>
        public async Task<List<ListNhiemVu_Main>> ThongKeNhiemViTheoDonVi(string donviID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {

                    { "DonViID",donviID }
                };

                var url = Url_DB + "/api/GetDSNhiemVu";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ListNhiemVu_Main>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the task details of one statistic type for a unit.
        /// </summary>
        public async Task<List<ListNhiemVu>> GetChiTietNhiemVu(string LoaiThongKe, string donviID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    { "LoaiThongKe",LoaiThongKe  },
                    { "DonViID",donviID }
                };

                var url = Url_DB + "/api/GetChiTietNhiemVu";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ListNhiemVu>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns target statistics for one unit level, sent as CapDonVi.
        /// </summary>
        public async Task<List<ListChiTieu_Main>> ThongKeChiTieuTheoDonVi(string CapDonVi)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"CapDonVi",CapDonVi }
                };

                var url = Url_DB + "/api/GetDSChiTieu";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ListChiTieu_Main>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns target details. isCapDonVi is passed through as given text under the key
        /// IsCapDonVi.
        /// </summary>
        public async Task<List<ListChiTieu>> GetChiTietChiTieu(string LoaiThongKe, string isCapDonVi, string donviID)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"LoaiThongKe",LoaiThongKe },
                    {"IsCapDonVi",isCapDonVi },
                    {"DonViID",donviID }
                };

                var url = Url_DB + "/api/GetChiTietChiTieu";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ListChiTieu>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region Thống kê công tác giao việc
        /// <summary>
        /// The assignment ID goes into the GET path, and the reply is one assignment record.
        /// </summary>
        public async Task<App_ThongKe_GiaoViecByUserID_Result> ThongKe_GiaoViecChiTiet(string giaoViecID)
        {
            try
            {
                var url = Url_DB + "/api/ThongKe_GiaoViecChiTiet/" + giaoViecID;
                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<App_ThongKe_GiaoViecByUserID_Result>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns an assignment's progress history as a list.
        /// </summary>
        public async Task<List<App_ThongKe_GiaoViec_QuaTrinhByID_Result>> ThongKe_GiaoViecQuaTrinh(string giaoViecID)
        {
            try
            {
                var url = Url_DB + "/api/ThongKe_GiaoViecQuaTrinhByID/" + giaoViecID;
                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<App_ThongKe_GiaoViec_QuaTrinhByID_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        public async Task<App_ThongKe_CTNV_Tong_Result> ThongKe_GiaoViec_Tong(string userID, string donviID, string roleName)
        {
            try
            {
                // Three path segments in the order user, unit, role. A null segment leaves an
                // empty slot between slashes.
                var url = Url_DB + "/api/ThongKe_GiaoViec_Tong/" + userID + "/" + donviID + "/" + roleName;
                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<App_ThongKe_CTNV_Tong_Result>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages assignments for a user. hanxuly is sent as "tinhTrang", and page size comes from
        /// the caller.
        /// </summary>
        public async Task<List<App_ThongKe_GiaoViecByUserID_Result>> ThongKe_GiaoViecByUserID(string userID, string donviID, string loaiTK, string hanxuly, string keySearch,
                                                                                                            string pageNum, string pageSize)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"userID",userID },
                    {"donviID",donviID},
                    { "loaiTK",loaiTK },
                    {"tinhTrang",hanxuly },
                    {"keySearch",keySearch },
                    {"pageNum",pageNum },
                    {"pageSize",pageSize }
                };

                var url = Url_DB + "/api/ThongKe_GiaoViecByUserID";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<App_ThongKe_GiaoViecByUserID_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Pages assignments filtered by giver. isDV is sent as "IsDonVi", and both paging values
        /// come from the caller.
        /// </summary>
        public async Task<List<App_ThongKe_GiaoViecByUserID_Result>> ThongKe_GiaoViecList(string userID, string donviID, string loaiTK, string isDV,
                                                                                            string nguoiGiaoID, string keySearch,
                                                                                                            string pageNum, string pageSize)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"userID",userID },
                    {"donviID",donviID},
                    { "loaiTK",loaiTK },
                    {"keySearch",keySearch },
                    {"IsDonVi", isDV},
                    {"NguoiGiaoID",nguoiGiaoID },
                    {"pageNum",pageNum },
                    {"pageSize",pageSize }
                };

                var url = Url_DB + "/api/ThongKe_GiaoViecList";
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<App_ThongKe_GiaoViecByUserID_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// User and unit go into the path, and the reply lists distribution by leader.
        /// </summary>
        public async Task<List<App_ThongKe_CTNV_Tong_Result>> ThongKe_PCGiaoViec_TheoLD(string userID, string donviID)
        {
            try
            {
                var url = Url_DB + "/api/ThongKe_PCGiaoViec_TheoLD/" + userID + "/" + donviID;
                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<App_ThongKe_CTNV_Tong_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }


        /// <summary>
        /// Posts user, unit and status to the per-user distribution endpoint.
        /// </summary>
        public async Task<List<App_ThongKe_CTNV_Tong_Result>> ThongKe_PCGiaoViec_TheoUser(string userID, string donviID, string tinhTrang)
        {
            try
            {
                var url = Url_DB + "/api/App_ThongKe_PCGiaoViec_TheoUser";
                var param = new Dictionary<string, object>
                 {
                    { "userID",userID },
                    { "donviID",donviID },
                    {"tinhTrang",tinhTrang }
                };
                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var _data = JsonConvert.DeserializeObject<List<App_ThongKe_CTNV_Tong_Result>>(respone.Content);
                    return _data;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates an assignment through the _V2 endpoint. The deadline is formatted as "yyyy-MM-dd
        /// HH:mm:ss", so 5:30 PM appears as "17:30:00". The assignee list ListCB is sent under
        /// "ListCB_DV".
        /// </summary>
        public async Task<GiaoViec_Token_Result> App_GiaoViec_Ins(GiaoViec_Params gv)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                     {"NguoiGiaoViecID",gv.NguoiGiaoViecID.ToString() },
                     {"TenNguoiGiaoViec",gv.TenNguoiGiaoViec },
                     {"NoiDungGiaoViec",gv.NoiDungGiaoViec },
                     {"HanXuLyGV",gv.HanXuLyGV.ToString("yyyy-MM-dd HH:mm:ss")},
                     {"TepTin",gv.TepTin },
                    {"ListCB_DV",gv.ListCB},
                    {"NguoiTheoDoiID",gv.NguoiTheoDoiID},
                    {"TenNguoiTheoDoi",gv.TenNguoiTheoDoi}

                };

                var url = Url_DB + "/api/App_GiaoViec_Ins_V2/";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var _data = JsonConvert.DeserializeObject<GiaoViec_Token_Result>(respone.Content);
                    return _data;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a sub-assignment under GiaoViec_ParentID with the same deadline format and
        /// assignee key as App_GiaoViec_Ins.
        /// </summary>
        public async Task<GiaoViec_Token_Result> App_PhanCong_Ins(GiaoViec_Params gv)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                     {"GiaoViec_ParentID",gv.GiaoViec_ParentID.ToString() },
                     {"NguoiGiaoViecID",gv.NguoiGiaoViecID.ToString() },
                     {"TenNguoiGiaoViec",gv.TenNguoiGiaoViec },
                     {"NguoiThucHienID", gv.NguoiThucHienID.ToString()},
                     {"TenNguoiThucHien",gv.TenNguoiThucHien },
                     {"DonViThucHienID",gv.DonViThucHienID.ToString() },
                     {"NoiDungGiaoViec",gv.NoiDungGiaoViec },
                     {"HanXuLyGV",gv.HanXuLyGV.ToString("yyyy-MM-dd HH:mm:ss")},
                     {"TepTin",gv.TepTin },
                    {"ListCB_DV",gv.ListCB}
                };

                var url = Url_DB + "/api/App_PhanCong_Ins/";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var _data = JsonConvert.DeserializeObject<GiaoViec_Token_Result>(respone.Content);
                    return _data;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Searches users. userID comes from App._appSetting.PortalID and donviID from
        /// App._appSetting.DonViID, so both must be set before calling.
        /// </summary>
        public async Task<List<ListUser_DonVi_Result>> App_GetListUser_DonVi(string KeySearch, string PageIndex, string isDonVi, string pageSize)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                     {"KeySearch",KeySearch },
                     { "userID",App._appSetting.PortalID.ToString()},
                     { "IsDonVi",isDonVi},
                     { "donviID",App._appSetting.DonViID.ToString()},
                    { "pageNum",PageIndex},
                     { "pageSize",pageSize}
                };

                var url = Url_DB + "/api/App_GetListUser_DonVi/";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ListUser_DonVi_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Same search filtered by role name instead of the unit flag, again reading PortalID and
        /// DonViID from App._appSetting.
        /// </summary>
        public async Task<List<ListUser_DonVi_Result>> App_GetListUser_ByRoleName(string KeySearch, string PageIndex, string roleName, string pageSize)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                     {"KeySearch",KeySearch },
                     { "userID",App._appSetting.PortalID.ToString()},
                     { "RoleName",roleName},
                     { "donviID",App._appSetting.DonViID.ToString()},
                    { "pageNum",PageIndex},
                     { "pageSize",pageSize}
                };

                var url = Url_DB + "/api/App_GetListUser_ByRoleName/";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<List<ListUser_DonVi_Result>>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes an assignment by ID with a GET. An empty body and an exception both give 0.
        /// </summary>
        public async Task<int> ThongKe_GiaoViec_Delete(string giaoViecID)
        {
            try
            {
                var url = Url_DB + "/api/ThongKe_GiaoViec_Delete/" + giaoViecID;
                var respone = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<int>(respone.Content);
                    return a;
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Edits an assignment, resending assignee, follower, unit, content, deadline and
        /// attachment.
        /// </summary>
        public async Task<GiaoViec_Token_Result> App_GiaoViec_Edit(GiaoViec_Params gv)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                     {"GiaoViecID",gv.GiaoViecID.ToString() },
                     { "NguoiThucHienID", gv.NguoiThucHienID.ToString()},
                     {"TenNguoiThucHien",gv.TenNguoiThucHien },
                     {"NguoiTheoDoiID",gv.NguoiTheoDoiID.ToString()},
                     {"TenNguoiTheoDoi",gv.TenNguoiTheoDoi },
                      {"DonViThucHienID",gv.DonViThucHienID.ToString() },
                     {"NoiDungGiaoViec",gv.NoiDungGiaoViec },
                     {"HanXuLyGV",gv.HanXuLyGV.ToString("yyyy-MM-dd HH:mm:ss")},
                     {"TepTin",gv.TepTin }
                };

                var url = Url_DB + "/api/App_GiaoViec_Edit";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<GiaoViec_Token_Result>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Reports progress on an assignment, reusing NoiDungGiaoViec for the report text.
        /// </summary>
        public async Task<GiaoViec_Token_Result> App_BaoCaoGiaoViec(GiaoViec_Params gv)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"GiaoViecID",gv.GiaoViecID.ToString() },
                    {"NoiDungGiaoViec",gv.NoiDungGiaoViec },
                    {"TepTin",gv.TepTin }
                };

                var url = Url_DB + "/api/App_BaoCaoGiaoViec";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<GiaoViec_Token_Result>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Approves or returns an assignment. IsDuyet is sent in its ToString form.
        /// </summary>
        public async Task<GiaoViec_Token_Result> App_Duyet_TraLai_GiaoViec(GiaoViec_Params gv)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"GiaoViecID",gv.GiaoViecID.ToString() },
                    {"NguoiGiaoViecID",gv.NguoiGiaoViecID.ToString() },
                    {"TenNguoiGiaoViec",gv.TenNguoiGiaoViec },
                     {"IsDuyet",gv.IsDuyet.ToString() },
                     {"NoiDungGiaoViec",gv.NoiDungGiaoViec }
                };

                var url = Url_DB + "/api/App_Duyet_TraLai_GiaoViec";
                var respone = await _httpservice.PostAsync(url, param);
                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<GiaoViec_Token_Result>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends the whole file as a base64 string inside the request body and returns a nullable
        /// bool.
        /// </summary>
        public async Task<bool?> Upload_File(Upload_DownloadFile file)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"base64",file.base64 },
                    {"fileName", file.fileName},
                    { "userId",file.userId.ToString()},
                    { "donviId",file.donviId.ToString()}
                };

                var url = Url_DB + "/api/Upload_File";

                var respone = await _httpservice.PostAsync(url, param);

                if (!string.IsNullOrEmpty(respone.Content) && respone.Content != "null")
                {
                    var a = JsonConvert.DeserializeObject<bool?>(respone.Content);
                    return a;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region Báo cáo hs đã xử lý NEW

        /// <summary>
        /// Processed-record counts by level. The date window falls back to the instance fields, and
        /// _httpMethod returns the typed list directly.
        /// </summary>
        public async Task<List<ThongKeHoSoDaXuLyTheoCapResult>> ThongKeHoSoDaXuLyTheoCap(string capCode,string tuNgayParam=null,string denNgayParam=null)
        {
            try
            {
                var dict = new Dictionary<string, object>
                {
                    { "tuNgay",tuNgayParam!=null? tuNgayParam:tuNgay  },
                    { "denNgay",denNgayParam!=null? denNgayParam:denNgay },
                    { "cap",capCode }
                };
                var url = $"{Url_VanBan}/iso/get_thongkedunghan_theocap";
                var result = await _httpMethod.PostMethod<List<ThongKeHoSoDaXuLyTheoCapResult>>(url, dict);
                return result;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Same request as ThongKeHoSoDaXuLyTheoCap, against the receiving-level endpoint.
        /// </summary>
        public async Task<List<ThongKeHoSoDaXuLyTheoPhongBanResult>> ThongKeHoSoDaXuLy_DanhSachPhongBan(string capCode, string tuNgayParam=null, string denNgayParam = null)
        {
            try
            {
                var dict = new Dictionary<string, object>
                {
                  { "tuNgay",tuNgayParam!=null? tuNgayParam:tuNgay },
                  { "denNgay", denNgayParam!=null? denNgayParam:denNgay},
                  { "cap", capCode}
                };
                var url = $"{Url_VanBan}/iso/get_thongkedunghan_theocaptiepnhan";
                var result = await _httpMethod.PostMethod<List<ThongKeHoSoDaXuLyTheoPhongBanResult>>(url, dict);
                return result;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Per-field counts for a level and statistic type. The department filter is added only
        /// when phongBanID is above 0, so 0 or a negative value leaves it out of the request.
        /// </summary>
        public async Task<List<ThongKeHoSoDaXuLyTheoLinhVucResult>> ThongKeHoSoDaXuLy_DanhSachLinhVuc(
            string LoaiTK, string capCode, int phongBanID, string tuNgayParam=null, string denNgayParam = null)
        {
            try
            {
                var dict = new Dictionary<string, object>
                {
                    {"tuNgay",tuNgayParam!=null? tuNgayParam:tuNgay },
                    {"denNgay",denNgayParam!=null ? denNgayParam:denNgay},
                    {"cap",capCode },
                     { "LoaiTK", LoaiTK}
                };

                if (phongBanID > 0)
                    dict.Add("phongtiepnhanid", phongBanID.ToString());

                var url = $"{Url_VanBan}/iso/get_thongkedunghan_linhvuc_theocap";
                var result = await _httpMethod.PostMethod<List<ThongKeHoSoDaXuLyTheoLinhVucResult>>(url, dict);
                return result;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns weekly counts for one field. Each row's week label is copied into tenLinhVuc so
        /// views built for field rows can show it. A null result makes the loop throw, and the
        /// catch then returns null.
        /// </summary>
        public async Task<List<ThongKeHoSoDaXuLyTheoLinhVucResult>> ThongKeHoSoDaXuLy_GetDungHanbyLinhvuctheotuan(
           string LoaiTK, string linhVucID, string tuNgayParam=null,string denNgayParam=null)
        {
            try
            {
                var dict = new Dictionary<string, object>
                {
                    {"tuNgay",tuNgayParam!=null? tuNgayParam:tuNgay },
                    {"denNgay", denNgayParam!=null? denNgayParam:denNgay},
                    {"linhvucid",linhVucID },
                    {"LoaiTK",LoaiTK}
                };
                var url = $"{Url_VanBan}/iso/getDungHanbyLinhvuctheotuan";
                var result = await _httpMethod.PostMethod<List<ThongKeHoSoDaXuLyTheoLinhVucResult>>(url, dict);
                foreach (var item in result)
                {
                    item.tenLinhVuc = item.tuan;
                }
                return result;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Per-record-type counts. cap is added only when capCode is not null, while
        /// phongtiepnhanid and linhvucid are always sent, even as "0".
        /// </summary>
        public async Task<List<ThongKeHoSoDaXuLyTheoLoaiHoSoResult>> ThongKeHoSoDaXuLy_DanhSachLoaiHoSo(
            string LoaiTK,string capCode,int phongBanID,int linhVucID, string tuNgayParam = null, string denNgayParam = null)
        {
            try
            {
                var dict = new Dictionary<string, object>
                {
                    {"tuNgay",tuNgayParam!=null? tuNgayParam:tuNgay  },
                    { "denNgay",denNgayParam!=null? denNgayParam:denNgay},
                    {"LoaiTK",LoaiTK }
                };

                if (capCode != null)
                {
                    dict.Add("cap", capCode);
                }

                dict.Add("phongtiepnhanid", phongBanID.ToString());

                dict.Add("linhvucid", linhVucID.ToString());

                var url = $"{Url_VanBan}/iso/get_thongkedunghan_loaihoso_theocap";

                var result = await _httpMethod.PostMethod<List<ThongKeHoSoDaXuLyTheoLoaiHoSoResult>>(url, dict);
                foreach (var item in result)
                {
                    // "GQQH" selects the overdue count and percentage. Any other LoaiTK fills
                    // soLuong and phantram from the on-time fields, so views can read one pair of
                    // fields either way.
                    if (LoaiTK == "GQQH")
                    {
                        item.soLuong = item.soLuongGQQH;
                        item.phantram = item.phantramQuaHan;
                    }
                    else
                    {
                        item.phantram = item.phantramDungHan;
                        item.soLuong = item.soLuongGQDH;
                    }
                }
                return result;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }


        #endregion
        #region PushNotifi
        /// <summary>
        /// Sends one push to all given tokens by building a payload with a notification part
        /// (title, body, "default" sound) and a data part (text, key, ID).
        /// </summary>
        public async Task PushNotifiAsync(List<string> lstTokens, string title, string noidung, string id = "", string key = "")
        {
            // A null or empty token list sends nothing.
            if (lstTokens != null && lstTokens.Count > 0)
            {
                ClassFirebase noti = new ClassFirebase
                {
                    registration_ids = lstTokens.ToArray(),
                    notification = new objNotifis()
                    {
                        body = noidung,
                        title = title,
                        sound = "default"
                    },
                    data = new objdata
                    {
                        text = noidung,
                        key = key,
                        ID = id
                    }
                };

                // The reply from sendFirebase is awaited but discarded, so this method does not
                // report delivery failures.
                await sendFirebase(noti);
            }

        }
        #endregion

        #endregion

    }
}
