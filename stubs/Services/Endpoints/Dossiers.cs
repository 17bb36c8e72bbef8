// Stand-in for the district services' late-dossier complaints, surveying units, satisfaction ratings
// and feedback. Complaints are kept in "dossiercomplaints" (states in
// data/dossierstates.json, kinds in data/dossiercomplainttypes.json); a unit handles those given
// to it (DonViID). They share the report numbering of "violations", so the calls that name either
// by ViPhamID (PhanAnhIns, TinRac, XuLyLaiViPham, registered in Violations.cs) come here for a
// complaint. PhanAnh is a complaint's thread of feedback after handling, NguoiQuanTam its followers.
// Surveying units asking to be listed are in "surveyingunits" (Tokens: their devices), the citizens'
// ratings in "ratings" (the rating server's answers in KetQua), the app's feedback in "feedback".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Dossiers : IEndpoints
    {
        const string Api = "ServiceAPI_new/api/";
        const int New = 1, Spam = 6, Transferred = 7, Handled = 15;
        static readonly int[] Waiting = { New, Transferred };

        public void Register(Router r)
        {
            r.Get(Api + "DM_LoaiViPham_GetByLoaiPADT/{loai}", x => x.Store.Where("dossiercomplainttypes", "LoaiPADT", x["loai"]));
            r.Post(Api + "DanhSachXuLyPAHS", x => List(x, Filter(x, InUnit(x).Where(c => !Is(c, Spam)), x["TinhTrang"], x["HanXuLy"])));
            r.Post(Api + "TinhHanXuLyPAHS", Deadlines);
            r.Post(Api + "PhanAnhHoSo_Detail", x => Find(x) is JObject c ? new JObject { ["hoso"] = Row(x, c), ["Phananh"] = c["PhanAnh"]?.DeepClone() } : null);
            r.Post(Api + "PhanAnhHoSoQuanTam", Follow);
            r.Post(Api + "XuLyTaiChoPAHS", Handle);
            r.Post(Api + "ChuyenPAHS", Transfer);
            r.Post(Api + "TraCuu_All_PAHS", x => x["IsPhanAnh"] == "1"
                ? List(x, Filter(x, InUnit(x).Where(c => FeedbackState(c) != null && (string.IsNullOrEmpty(x["TinhTrang"]) || FeedbackState(c) == x["TinhTrang"])), null, null))
                : List(x, Filter(x, Complaints(x.Store).Where(c => !Is(c, Spam)), x["TinhTrang"], null)));
            r.Post(Api + "TinRac_PAHS", x => List(x, Filter(x, InUnit(x).Where(c => Is(c, Spam)), null, null)).Select(row => { row["IsXuLyLai"] = true; return row; }).ToList());
            r.Post(Api + "DVC_DonViThietKe_LstChuaDuyet", x => Surveyors(x, 1));
            r.Post(Api + "DVC_DonViThietKe_LstDaDuyet", x => Surveyors(x, 2));
            r.Post(Api + "DVC_DonViThietKe_XacNhanDuyet", Approve);
            r.Post(Api + "DVC_DonViThietKe_Delete", x => x.Store.Remove("surveyingunits", s => Same(s["DonViThietKeID"], x["DonViThietKeID"]) && Same(s["UserName"], x["UserName"])) > 0);
            r.Post(Api + "App_Get_DGHL", Ratings);
            r.Get("api/ApiDashboard/DanhSachKetQuaDanhGia", x => x.Store.All("ratings").Where(g => (x["DanhGiaIDs"] ?? "").Split(',').Any(id => Same(g["ID"], id.Trim())))
                .SelectMany(g => g["KetQua"] as JArray ?? new JArray()).ToList());
            r.Post(Api + "GopY_Lst", FeedbackList);
            r.Post(Api + "GopY_Ins", AddFeedbackNote);
            r.Post(Api + "GopY_Reply", ReplyFeedbackNote);
        }

        static bool Same(JToken field, object value) => Store.Same(field, value);

        static bool Is(JObject c, params int[] states) => states.Any(s => Same(c["TinhTrangID"], s));

        static string Now => DateTime.Now.ToString(Store.DateFormat, CultureInfo.InvariantCulture);

        static IEnumerable<JObject> Complaints(Store store) => store.All("dossiercomplaints");

        static JObject Find(Request x) => x.Store.Find("dossiercomplaints", "PhanAnhHoSoID", x["ViPhamID"]);

        /// <summary>Whether a call that names a report by ViPhamID is about a late-dossier complaint.</summary>
        internal static bool IsComplaint(Request x) => Find(x) != null;

        /// <summary>Whether the call says it is about a dossier (isHoSo / IsHoSo true).</summary>
        internal static bool IsDossier(Request x) => string.Equals(x["isHoSo"], "true", StringComparison.OrdinalIgnoreCase);

        static JObject UserOf(Request x) =>
            x.User ?? Account.UserByName(x.Store, x["UserName"]) ?? x.Store.Find("users", "UserID", x["UserID"]);

        /// <summary>The complaints of the caller's unit.</summary>
        static IEnumerable<JObject> InUnit(Request x)
        {
            var user = UserOf(x);
            return Complaints(x.Store).Where(c => user != null && Same(c["DonViID"], Store.Text(user["DonViID"])));
        }

        /// <summary>
        /// The filters the lists share: kind (LoaiViPhamID) and date range; TinhTrang "CXL" keeps the
        /// complaints waiting to be handled, "DXL" the handled ones; HanXuLy "CH" keeps the waiting
        /// ones still in time, "QH" the overdue ones.
        /// </summary>
        static IEnumerable<JObject> Filter(Request x, IEnumerable<JObject> complaints, string state, string deadline)
        {
            complaints = Store.Filter(complaints, x, "LoaiViPhamID");
            var from = x.Date("TuNgay");
            var to = x.Date("DenNgay")?.Date.AddDays(1);
            complaints = complaints.Where(c => Store.Date(c["NgayPhanAnh"]) is DateTime d && (from == null || d >= from) && (to == null || d < to));
            if (state == "CXL") complaints = complaints.Where(c => Is(c, Waiting));
            if (state == "DXL") complaints = complaints.Where(c => Is(c, Handled));
            if (deadline == "CH" || deadline == "QH")
                complaints = complaints.Where(c => Is(c, Waiting) && Store.State(c, "HanXuLy", "NgayXuLy", DateTime.Now) == (deadline == "CH" ? "open" : "overdue"));
            return complaints;
        }

        /// <summary>One page of complaints, newest first, as the app's rows.</summary>
        static List<JObject> List(Request x, IEnumerable<JObject> complaints) =>
            Store.Page(complaints.OrderByDescending(c => Store.Date(c["NgayPhanAnh"])), x).Select(c => Row(x, c)).ToList();

        /// <summary>A complaint as the app reads it (ThongKePhanAnhHoSo_List, ViPhamDetail): its fields, state name and follow mark.</summary>
        static JObject Row(Request x, JObject c)
        {
            var row = (JObject)c.DeepClone();
            row.Remove("PhanAnh");
            row.Remove("NguoiQuanTam");
            row["ViPhamID"] = c["PhanAnhHoSoID"];
            row["ThoiGianPhanAnh"] = c["NgayPhanAnh"];
            row["TenTinhTrang"] = x.Store.Find("dossierstates", "TinhTrangID", Store.Text(c["TinhTrangID"]))?["TenTinhTrang"];
            row["QuanTam"] = c["NguoiQuanTam"] is JArray a && a.Any(u => Same(u, Store.Text(UserOf(x)?["UserID"])));
            return row;
        }

        /// <summary>The caller's waiting complaints still in time (ConHan) and overdue (QuaHan).</summary>
        static object Deadlines(Request x)
        {
            var states = InUnit(x).Where(c => Is(c, Waiting)).Select(c => Store.State(c, "HanXuLy", "NgayXuLy", DateTime.Now)).ToList();
            return new JObject { ["ConHan"] = states.Count(s => s == "open"), ["QuaHan"] = states.Count(s => s == "overdue") };
        }

        /// <summary>Follows the complaint, or stops following it, and answers the new state.</summary>
        static object Follow(Request x)
        {
            var c = Find(x);
            if (c == null || string.IsNullOrEmpty(x["UserID"])) return null;
            var followers = c["NguoiQuanTam"] as JArray ?? new JArray();
            var mine = followers.FirstOrDefault(u => Same(u, x["UserID"]));
            if (mine != null) mine.Remove(); else followers.Add(Store.Number(x["UserID"]));
            c["NguoiQuanTam"] = followers;
            return new[] { new JObject { ["IsQuanTam"] = mine == null } };
        }

        /// <summary>The push tokens of the unit's users: one row a user, null for a user with no device.</summary>
        static List<JObject> UnitTokens(Request x, JToken unitId) =>
            x.Store.All("users").Where(u => Same(u["DonViID"], Store.Text(unitId)))
                .Select(u => new JObject { ["Token"] = x.Store.Find("pushtokens", "UserID", Store.Text(u["UserID"]))?["Token"] }).ToList();

        /// <summary>The handling report with photos: the complaint takes the state sent (15, handled) and the report.</summary>
        static object Handle(Request x)
        {
            var c = Find(x);
            if (c == null) return null;
            var state = (int)(x.Long("TinhTrangID") ?? Handled);
            c["TinhTrangID"] = state;
            c["NgayXuLy"] = state == Handled ? Now : null;
            c["NguoiBaoCao"] = x["NguoiChuyenID"];
            c["TenNguoiBaoCao"] = x["TenNguoiChuyen"];
            c["NoiDungBaoCaoSauXL"] = x["NoiDungBaoCao"];
            c["NgayBaoCaoSauXL"] = Now;
            c["URLBaoCaoSauXL"] = x["URL"];
            var reporter = x.Store.Find("pushtokens", "UserID", Store.Text(c["UserID"]));
            return new JObject { ["Token"] = reporter?["Token"], ["ViTri"] = c["ViTri"], ["NoiDung"] = x["NoiDungBaoCao"] };
        }

        /// <summary>A transfer to another unit, which then handles the complaint; answers that unit's users.</summary>
        static object Transfer(Request x)
        {
            var c = Find(x);
            if (c == null || x.Store.Find("units", "DonViID", x["DonViNhan"]) == null) return null;
            c["TinhTrangID"] = Transferred;
            c["DonViChuyen"] = Store.Number(x["DonViChuyen"]);
            c["DonViID"] = Store.Number(x["DonViNhan"]);
            c["NguoiChuyen"] = x["FullName"];
            c["NoiDungChuyen"] = x["NoiDung"];
            c["ThoiGianChuyen"] = Now;
            return UnitTokens(x, c["DonViID"]);
        }

        /// <summary>
        /// The feedback after handling awaiting an answer ("CXL": the citizen has the last word) or
        /// answered ("DXL"); null for a complaint with no feedback.
        /// </summary>
        static string FeedbackState(JObject c)
        {
            var last = (c["PhanAnh"] as JArray)?.OfType<JObject>().LastOrDefault();
            return last == null ? null : string.IsNullOrEmpty(Store.Text(last["NguoiPhanHoi"])) ? "CXL" : "DXL";
        }

        /// <summary>Adds to the feedback thread; answers the thread and the tokens of the handling unit's users.</summary>
        internal static object AddFeedback(Request x)
        {
            var c = Find(x);
            if (c == null || string.IsNullOrEmpty(x["NoiDung"])) return null;
            var thread = c["PhanAnh"] as JArray ?? new JArray();
            thread.Add(new JObject
            {
                ["ID"] = thread.Count + 1, ["TenNguoiPhanAnh"] = x["TenNguoiPhanAnh"], ["ThongTinLienLac"] = x["ThongTinLienLac"],
                ["NguoiPhanHoi"] = x["IsTraLoiPhanAnh"] == "2" ? x["NguoiPhanHoi"] : null, ["NoiDung"] = x["NoiDung"], ["NgayPhanAnh"] = Now,
            });
            c["PhanAnh"] = thread;
            var tokens = UnitTokens(x, c["DonViID"]).Where(t => t["Token"].Type != JTokenType.Null).Select(t => { t["ViPhamID"] = c["PhanAnhHoSoID"]; return t; });
            return new JObject { ["PhanAnhList"] = thread.DeepClone(), ["PhanAnhToken"] = new JArray(tokens) };
        }

        /// <summary>The complaint goes to the spam list.</summary>
        internal static object SendToSpam(Request x)
        {
            var c = Find(x);
            if (c == null) return null;
            c["TinhTrangID"] = Spam;
            c["NoiDungTinRac"] = x["NoiDung"];
            c["NguoiChuyenTinRac"] = x["FullName"];
            c["ThoiGianTinRac"] = Now;
            return "1";
        }

        /// <summary>A spam complaint sent back to be handled again; answers the handling unit's users.</summary>
        internal static object Rework(Request x)
        {
            var c = Find(x);
            if (c == null || !Is(c, Spam)) return null;
            c["TinhTrangID"] = New;
            c["NoiDungXuLyLai"] = x["NoiDungXuLy"];
            c["NguoiXuLyLai"] = x["UserName"];
            return UnitTokens(x, c["DonViID"]).Select(t => { t["ViTri"] = c["ViTri"]; return t; }).ToList();
        }

        /// <summary>The surveying units waiting for approval (1) or approved (2), found by the key words, newest first.</summary>
        static object Surveyors(Request x, int state) =>
            Store.Page(Store.Search(x.Store.Where("surveyingunits", "TinhTrangID", state), x["KeySearch"], "TenDonViThietKe", "SoChungNhan", "SoDT", "Email", "DiaChi")
                .OrderByDescending(s => Store.Date(s["NgayDK"])), x).Select(s => { var row = (JObject)s.DeepClone(); row.Remove("Tokens"); return row; }).ToList();

        /// <summary>Approves a waiting surveying unit; answers the devices to tell, null when there is none to approve.</summary>
        static object Approve(Request x)
        {
            var s = x.Store.Where("surveyingunits", "DonViThietKeID", x["DonViThietKeID"]).FirstOrDefault(u => Same(u["TinhTrangID"], 1));
            var tokens = (s?["Tokens"] as JArray)?.Select(Store.Text).ToList();
            if (tokens == null || tokens.Count == 0) return null;
            s["TinhTrangID"] = 2;
            s["NgayDuyet"] = Now;
            s["UserIDDuyet"] = Store.Number(x["UserIDDuyet"]);
            s["DonViIDDuyet"] = Store.Number(x["DonViIDDuyet"]);
            // An approved unit counts its registrations, passes and reminders from none.
            foreach (var count in new[] { "SoLuotDK", "SoLanDat", "SoNhacNho", "TongSoLan" }) s[count] = Store.Number(s[count]) ?? 0;
            return tokens;
        }

        /// <summary>The unit's ratings of its staff (IsCanBo true) or of its dossiers, in the date range, newest first.</summary>
        static object Ratings(Request x)
        {
            var from = x.Date("TuNgay");
            var to = x.Date("DenNgay")?.Date.AddDays(1);
            var ratings = x.Store.Where("ratings", "DonViID", x["DonViId"]).Where(g => Same(g["IsCanBo"], x["IsCanBo"])
                && Store.Date(g["NgayDanhGia"]) is DateTime d && (from == null || d >= from) && (to == null || d < to));
            return Store.Page(ratings.OrderByDescending(g => Store.Date(g["NgayDanhGia"])), x).Select(g =>
            {
                var row = (JObject)g.DeepClone();
                row.Remove("KetQua");
                row["LstIDCanBo"] = Store.Text(g["ID"]);
                return row;
            }).ToList();
        }

        /// <summary>The citizens' feedback, or the caller's own (isShowByUserName), found by the key words, newest first.</summary>
        static object FeedbackList(Request x)
        {
            var notes = Same(x["isShowByUserName"], "true")
                ? x.Store.Where("feedback", "Username", x["userName"])
                : x.Store.All("feedback").Where(f => !Same(f["IsCanBo"], "true"));
            return Store.Page(Store.Search(notes, x["keySearch"], "NoiDung", "ThongTinNguoiGui").OrderByDescending(f => Store.Date(f["NgayGui"])), x).Select(f =>
            {
                var row = (JObject)f.DeepClone();
                row["IsReply"] = string.IsNullOrEmpty(Store.Text(f["NoiDungTraLoi"]));
                return row;
            }).ToList();
        }

        static object AddFeedbackNote(Request x)
        {
            x.Store.Insert("feedback", new JObject
            {
                ["Username"] = x["UserName"], ["ThongTinNguoiGui"] = x["ThongTinNguoiDung"], ["NoiDung"] = x["NoiDung"], ["NgayGui"] = Now,
                ["IsCanBo"] = Same(x["IsCanBo"], "true"), ["UngDungGui"] = x["UngDungGui"],
            }, "Id");
            return true;
        }

        /// <summary>The answer to a feedback, kept with who gave it; false when there is no such feedback.</summary>
        static object ReplyFeedbackNote(Request x)
        {
            var note = x.Store.Find("feedback", "Id", x["Id"]);
            if (note == null || string.IsNullOrEmpty(x["NoiDung"])) return false;
            note["NoiDungTraLoi"] = x["NoiDung"];
            note["NguoiTraLoi"] = x["UserName"];
            note["TenNguoiTraLoi"] = Account.UserByName(x.Store, x["UserName"])?["FullName"] ?? x["UserName"];
            note["ThoiGianTraLoi"] = Now;
            note["LienHeTraLoi"] = x["Email"];
            return true;
        }
    }
}
