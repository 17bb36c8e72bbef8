// Stand-in for the district services' urban-order violation calls: the wards, streets,
// categories, violation types, units, fields and decision types a report is filed under; reports sent
// from the phone; the lists each handling step works from; each step's write, which moves the report
// to its next state (data/violationstates.json); following, spam, rework, citizen feedback and the
// statistics. Reports are kept in "violations" (data/violations.json): DiaChi, NoiDung and NgayPhanAnh
// are answered as ViTri, NoiDungPhanAnh and ThoiGianPhanAnh; NguoiQuanTam lists the following users,
// PhanAnh the feedback thread. Record numbers given out are kept in "recordnumbers".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Violations : IEndpoints
    {
        const string Api = "ServiceAPI_new/api/";

        // The states the handling steps move a report to.
        const int New = 1, Recorded = 2, Decided = 3, ReportedAfter = 4, OnTheSpot = 5, Spam = 6, Transferred = 7, ToDecide = 9;
        static readonly int[] Waiting = { New, Transferred };
        static readonly int[] Handled = { Decided, ReportedAfter, OnTheSpot };

        public void Register(Router r)
        {
            r.Post(Api + "SearchGeoAPI", Locate);
            r.Get(Api + "GetDMPhuong", x => x.Store.All("wards"));
            r.Get(Api + "GetDMPhuong_To", x => x.Store.All("wards"));
            r.Get(Api + "GetDMDuong/{maphuong}", x => x.Store.Where("streets", "PhuongID", x["maphuong"]));
            r.Get(Api + "DM_LoaiViPham_GetByLoaiPADT_DonVi/{loai}/{*donvi}", x => x.Store.All("violationtypes").Where(t => In(t["LoaiPA"], x["loai"])).ToList());
            r.Get(Api + "GetDMLoaiPA/{maloai}", x => x.Store.All("reportkinds").Where(k => In(k["ID"], x["maloai"]) || In(k["MaLoai"], x["maloai"])).ToList());
            r.Get(Api + "GetDMPhuong_DonVi/{isHoSo}", Units);
            r.Get(Api + "GetDMLinhVuc", x => x.Store.All("violationfields"));
            r.Get(Api + "GetDMQuyetDinh", x => x.Store.All("decisiontypes"));
            r.Get(Api + "ListLoaiThongKe", x => x.Store.All("statsreports"));
            r.Post(Api + "PhanAnhTrucTuyenIns", Report);
            r.Post(Api + "TraCuuViPham", x => List(x, Filter(x, Reports(x.Store).Where(v => Same(v["Imei"], x["Imei"])), x["TinhTrang"], null)));
            r.Post(Api + "ListLapBienBan", x => List(x, Filter(x, InScope(x), string.IsNullOrEmpty(x["TinhTrang"]) ? "CXL" : x["TinhTrang"], x["HanXuLy"])));
            r.Post(Api + "TinhHanXuLy", Deadlines);
            r.Post(Api + "ViPhamDetail", x => Find(x) is JObject v ? new[] { Row(x, v) } : new JObject[0]);
            r.Post(Api + "ViPhamQuanTam", Follow);
            r.Post(Api + "ViPhamQuanTamTraCuu", x => List(x, Filter(x, Reports(x.Store).Where(v => Has(v["NguoiQuanTam"], x["UserID"])), null, null)
                .Where(v => string.IsNullOrEmpty(x["LoaiVP"]) || In(v["LoaiViPhamID"], x["LoaiVP"]))));
            r.Post(Api + "TinRac", x => Dossiers.IsDossier(x) ? Dossiers.SendToSpam(x) : SendToSpam(x));
            r.Get(Api + "XoaViPham/{id}", x => x.Store.Remove("violations", v => Same(v["ViPhamID"], x["id"])));
            r.Post(Api + "getSoBienBan", NewRecordNumber);
            r.Post(Api + "HuySoBienBan", CancelRecordNumber);
            r.Post(Api + "ViPhamUpd", Record);
            r.Post(Api + "UpdateBaoCaoSauXL", ReportHandling);
            r.Post(Api + "PhanHoi", Reply);
            r.Post(Api + "Update_Chuyen_HanhViKhac", Transfer);
            r.Post(Api + "ViPham_LoaiViPham_Update", ChangeType);
            r.Post(Api + "ListLapQuyetDinh", x => List(x, Filter(x, InScope(x).Where(v => Is(v, Recorded, ToDecide)), null, x["HanXuLy"])));
            r.Post(Api + "UpdateLapQuyetDinh", Decide);
            r.Post(Api + "ListBaoCaoSauXL", x => List(x, Filter(x, Reports(x.Store).Where(v => Is(v, Decided)), null, null)));
            r.Post(Api + "TraCuuAll", x => List(x, Filter(x, Reports(x.Store).Where(v => !Is(v, Spam)), x["TinhTrang"], null)));
            r.Post(Api + "ThongKeTinhHinhXL", x => new[] { Totals(Counted(x)) });
            r.Get(Api + "ThongKe_LuyKe", Cumulative);
            r.Post(Api + "ThongKeTinhHinhXLTheoLoaiVP", TotalsByType);
            r.Post(Api + "ThongKeTinhHinhXLList", x => List(x, Counted(x).Where(v => Counts(v, x["TinhTrang"]) && Same(v["LoaiViPhamID"], x["LoaiViPhamID"]))));
            r.Post(Api + "ListTinRac", SpamList);
            r.Post(Api + "XuLyLaiViPham", x => Dossiers.IsDossier(x) ? Dossiers.Rework(x) : Rework(x));
            r.Post(Api + "ListPhanAnh_New", x => List(x, Filter(x, Reports(x.Store).Where(v => v["PhanAnh"] is JArray a && a.Count > 0), null, null)
                .Where(v => string.IsNullOrEmpty(x["TinhTrang"]) || FeedbackState(v) == x["TinhTrang"])));
            r.Post(Api + "PhanAnhLst", Thread);
            r.Post(Api + "PhanAnhIns", x => Dossiers.IsComplaint(x) ? Dossiers.AddFeedback(x) : AddFeedback(x));
        }

        static bool Same(JToken field, object value) => Store.Same(field, value);

        /// <summary>Whether the value is one of a comma-separated list.</summary>
        static bool In(JToken field, string list) =>
            !string.IsNullOrEmpty(list) && list.Split(',').Any(p => p.Trim().Length > 0 && Same(field, p.Trim()));

        static bool Has(JToken array, string value) => array is JArray a && a.Any(x => Same(x, value));

        static bool Is(JObject v, params int[] states) => states.Any(s => Same(v["TinhTrangID"], s));

        static string Now => DateTime.Now.ToString(Store.DateFormat, CultureInfo.InvariantCulture);

        static IEnumerable<JObject> Reports(Store store) => store.All("violations");

        static JObject Find(Request x) => x.Store.Find("violations", "ViPhamID", x["ViPhamID"]);

        /// <summary>The user a call is made for: the bearer token's, else the one named.</summary>
        static JObject UserOf(Request x) =>
            x.User ?? Account.UserByName(x.Store, x["UserName"]) ?? x.Store.Find("users", "UserID", x["UserID"]);

        /// <summary>The reports (or the spam) a user handles.</summary>
        static IEnumerable<JObject> InScope(Request x, bool spam = false) => OfUsersUnit(x, Reports(x.Store).Where(v => Is(v, Spam) == spam));

        /// <summary>Of the reports given, those a user handles: all of them for a district unit, else those of the user's unit.</summary>
        internal static IEnumerable<JObject> OfUsersUnit(Request x, IEnumerable<JObject> reports)
        {
            var user = UserOf(x);
            var unit = user == null ? null : x.Store.Find("units", "DonViID", Store.Text(user["DonViID"]));
            return unit == null || Same(unit["Cap"], "Huyen") ? reports : reports.Where(v => Same(v["DonViID"], unit["DonViID"]));
        }

        /// <summary>
        /// The filters the list calls share: category, violation types (a comma list), ward, street and
        /// date range; TinhTrang "CXL" keeps the reports waiting to be handled, "DXL" the handled ones;
        /// HanXuLy "CH" keeps open reports still in time, "QH" the overdue ones.
        /// </summary>
        static IEnumerable<JObject> Filter(Request x, IEnumerable<JObject> reports, string state, string deadline)
        {
            reports = Store.Filter(reports, x, "LoaiPADT=LoaiPAID", "PhuongID=MaPhuong", "DuongID");
            if (!string.IsNullOrEmpty(x["LoaiViPhamID"])) reports = reports.Where(v => In(v["LoaiViPhamID"], x["LoaiViPhamID"]));
            var from = x.Date("TuNgay");
            var to = x.Date("DenNgay")?.Date.AddDays(1);
            reports = reports.Where(v => Store.Date(v["NgayPhanAnh"]) is DateTime d && (from == null || d >= from) && (to == null || d < to));
            if (state == "CXL") reports = reports.Where(v => Is(v, Waiting));
            if (state == "DXL") reports = reports.Where(v => !Is(v, Waiting) && !Is(v, Spam));
            if (deadline == "CH" || deadline == "QH")
                reports = reports.Where(v => Store.State(v, "HanXuLy", "NgayXuLy", DateTime.Now) == (deadline == "CH" ? "open" : "overdue"));
            return reports;
        }

        /// <summary>One page of reports, newest first, as the app's list rows.</summary>
        static List<JObject> List(Request x, IEnumerable<JObject> reports) =>
            Store.Page(reports.OrderByDescending(v => Store.Date(v["NgayPhanAnh"])), x).Select(v => Row(x, v)).ToList();

        /// <summary>A report as the app reads it (ListTraCuuViPham, ViPhamDetail): its fields, place, state name and follow mark.</summary>
        internal static JObject Row(Request x, JObject v)
        {
            var row = (JObject)v.DeepClone();
            row.Remove("PhanAnh");
            row.Remove("NguoiQuanTam");
            row["ViTri"] = v["DiaChi"];
            row["NoiDungPhanAnh"] = v["NoiDung"];
            row["ThoiGianPhanAnh"] = v["NgayPhanAnh"];
            row["PhuongID"] = Store.Number(v["MaPhuong"]);
            row["TenTinhTrang"] = x.Store.Find("violationstates", "TinhTrangID", Store.Text(v["TinhTrangID"]))?["TenTinhTrang"];
            row["MaLoaiViPham"] = x.Store.Find("violationtypes", "LoaiViPhamID", Store.Text(v["LoaiViPhamID"]))?["MaLoaiViPham"];
            row["QuanTam"] = Has(v["NguoiQuanTam"], Store.Text(UserOf(x)?["UserID"]));
            return row;
        }

        /// <summary>The ward and street nearest to the position (X latitude, Y longitude).</summary>
        static object Locate(Request x)
        {
            if (!double.TryParse(x["X"], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) ||
                !double.TryParse(x["Y"], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng)) return null;
            var street = x.Store.All("streets").OrderBy(s => Math.Pow((double)s["Lat"] - lat, 2) + Math.Pow((double)s["Lng"] - lng, 2)).FirstOrDefault();
            if (street == null) return null;
            return new JObject
            {
                ["ListDuongPhuong"] = new JArray(new JObject
                {
                    ["MaPhuong"] = street["PhuongID"], ["ChonDuongID"] = street["DuongID"], ["DuongID"] = street["DuongID"], ["TenDuong"] = street["TenDuong"]
                })
            };
        }

        /// <summary>The units a report can be transferred to (ListDonVi).</summary>
        static object Units(Request x) =>
            x.Store.All("units").Select(u => new JObject { ["ID"] = u["DonViID"], ["DonViID"] = u["DonViID"], ["MaDonVi"] = u["MaDonVi"], ["TenDonVi"] = u["TenDonVi"] }).ToList();

        /// <summary>
        /// A report sent from the phone: filed under its violation type's category, given to the ward's
        /// unit with a three-day deadline, and waiting to be handled.
        /// </summary>
        static object Report(Request x)
        {
            var type = x.Store.Find("violationtypes", "LoaiViPhamID", x["LoaiViPhamID"]);
            var kind = x.Store.Find("reportkinds", "ID", Store.Text(type?["LoaiPA"]) ?? x["LoaiPhanAnh"]);
            var ward = x.Store.Find("wards", "PhuongID", x["PhuongID"]);
            var report = new JObject
            {
                ["Nhom"] = kind?["MaLoai"], ["LoaiPAID"] = kind?["ID"], ["LoaiViPhamID"] = Store.Number(type?["LoaiViPhamID"]),
                ["TenLoaiViPham"] = x["TenLoaiViPham"], ["NoiDung"] = x["NoiDungPhanAnh"], ["DiaChi"] = x["ViTriLocation"],
                ["SoNha"] = x["SoNha"], ["MaPhuong"] = x["PhuongID"], ["DuongID"] = Store.Number(x["DuongID"]), ["DonViID"] = ward?["DonViID"],
                ["NgayPhanAnh"] = Now, ["HanXuLy"] = DateTime.Today.AddDays(3).ToString(Store.DateFormat, CultureInfo.InvariantCulture), ["NgayXuLy"] = null,
                ["TinhTrangID"] = New, ["GPS_lat"] = x["GPS_lat"], ["GPS_lng"] = x["GPS_lng"], ["Imei"] = x["Imei"],
                ["NguoiPhanAnh"] = x["NguoiPhanAnh"], ["EmailNguoiPhanAnh"] = x["EmailNguoiPhanAnh"], ["DienThoaiNguoiPhanAnh"] = x["DienThoaiNguoiPhanAnh"],
                ["URL1"] = x["URL1"], ["URL2"] = x["URL2"], ["URL3"] = x["URL3"], ["UserID"] = x.User?["UserID"],
            };
            x.Store.Insert("violations", report, "ViPhamID");
            return new[] { new JObject { ["ViPhamID"] = report["ViPhamID"], ["ThongBao"] = "Đã gửi phản ánh số " + report["ViPhamID"] + ", cảm ơn bạn." } };
        }

        /// <summary>The user's open reports still in time (ConHan) and overdue (QuaHan).</summary>
        static object Deadlines(Request x)
        {
            var states = InScope(x).Where(v => Is(v, Waiting)).Select(v => Store.State(v, "HanXuLy", "NgayXuLy", DateTime.Now)).ToList();
            return new JObject { ["ConHan"] = states.Count(s => s == "open"), ["QuaHan"] = states.Count(s => s == "overdue") };
        }

        /// <summary>Follows the report, or stops following it, and answers the new state.</summary>
        static object Follow(Request x)
        {
            var v = Find(x);
            if (v == null || string.IsNullOrEmpty(x["UserID"])) return null;
            var followers = v["NguoiQuanTam"] as JArray ?? new JArray();
            var following = !Has(followers, x["UserID"]);
            if (following) followers.Add(Store.Number(x["UserID"]));
            else foreach (var f in followers.Where(f => Same(f, x["UserID"])).ToList()) f.Remove();
            v["NguoiQuanTam"] = followers;
            return new[] { new JObject { ["ViPhamID"] = v["ViPhamID"], ["IsQuanTam"] = following } };
        }

        /// <summary>A handling step's write: the report takes the fields and the state (kept when none); null when there is no such report.</summary>
        static JObject Step(Request x, int? state, JObject fields)
        {
            var v = Find(x);
            if (v == null) return null;
            foreach (var p in fields.Properties()) v[p.Name] = p.Value;
            if (state == null) return v;
            v["TinhTrangID"] = state;
            v["NgayXuLy"] = Handled.Contains(state.Value) ? Now : null;
            return v;
        }

        /// <summary>The push token of the user who sent the report (the one to tell of its handling).</summary>
        static string ReporterToken(Request x, JObject v) =>
            Store.Text(x.Store.Find("pushtokens", "UserID", Store.Text(v["UserID"]))?["Token"]);

        /// <summary>The push tokens of the users who handle the unit's reports: its own and the district units'.</summary>
        static List<string> HandlerTokens(Request x, JToken unitId)
        {
            var units = x.Store.All("units").Where(u => Same(u["DonViID"], unitId) || Same(u["Cap"], "Huyen")).Select(u => Store.Text(u["DonViID"])).ToList();
            return x.Store.All("pushtokens").Where(t => units.Contains(Store.Text(t["DonViID"]))).Select(t => Store.Text(t["Token"])).ToList();
        }

        /// <summary>The handling result the app reads: who to notify and where the report is.</summary>
        static JObject Result(Request x, JObject v, string content) =>
            v == null ? null : new JObject { ["ViPhamID"] = v["ViPhamID"], ["Token"] = ReporterToken(x, v), ["ViTri"] = v["DiaChi"], ["NoiDung"] = content };

        static object SendToSpam(Request x) =>
            Step(x, Spam, new JObject { ["NoiDungTinRac"] = x["NoiDung"], ["NguoiChuyen"] = x["FullName"], ["ThoiGianChuyen"] = Now }) == null ? null : "1";

        /// <summary>The next record number of the unit ("n/BB-code") after those given out and those on its reports, kept as given out.</summary>
        static object NewRecordNumber(Request x)
        {
            var unit = x.Store.Find("units", "DonViID", x["DonViID"]);
            var code = "/BB-" + (Store.Text(unit?["MaDonVi"]) ?? x["DonViID"]);
            var n = x.Store.Where("recordnumbers", "DonViID", x["DonViID"]).Where(b => Same(b["LoaiSoID"], x["LoaiSoID"])).Select(b => b["SoBienBan"])
                .Concat(Reports(x.Store).Select(v => v["SoBB"])).Select(Store.Text).Where(s => s != null && s.EndsWith(code))
                .Select(s => int.TryParse(s.Split('/')[0], out var k) ? k : 0).DefaultIfEmpty(0).Max() + 1;
            var number = n + code;
            x.Store.Insert("recordnumbers", new JObject { ["DonViID"] = Store.Number(x["DonViID"]), ["LoaiSoID"] = x["LoaiSoID"], ["SoBienBan"] = number, ["TrangThai"] = "cap", ["Ngay"] = Now });
            return new[] { number };
        }

        /// <summary>Gives a record number back with the reason; 0 when the number was not given out or is already used.</summary>
        static object CancelRecordNumber(Request x)
        {
            var number = x.Store.Where("recordnumbers", "SoBienBan", x["SoBienBan"]).FirstOrDefault(b => Same(b["DonViID"], x["DonViID"]) && Same(b["TrangThai"], "cap"));
            if (number == null) return 0;
            number["TrangThai"] = "huy";
            number["LyDoHuy"] = x["LyDoHuy"];
            number["NguoiHuy"] = x["UserName"];
            return 1;
        }

        /// <summary>The record drawn up: its number is used and the report waits for a decision.</summary>
        static object Record(Request x)
        {
            var v = Step(x, Recorded, new JObject
            {
                ["SoBB"] = x["SoBB"], ["NgayLapBB"] = Now, ["NoiDungXuLy"] = x["NoiDungXuLy"], ["TenChuViPham"] = x["TenChuViPham"],
                ["FileBB"] = x["FileBB"], ["DonViXuLyID"] = Store.Number(x["DonViXuLyID"]), ["NguoiXuLy"] = x["UserName"],
            });
            foreach (var number in x.Store.Where("recordnumbers", "SoBienBan", x["SoBB"])) number["TrangThai"] = "dung";
            return Result(x, v, x["NoiDungXuLy"]);
        }

        /// <summary>A handling report with photos: on the spot or after enforcement; the state comes with it.</summary>
        static object ReportHandling(Request x)
        {
            var v = Step(x, (int)(x.Long("TinhTrangID") ?? OnTheSpot), new JObject
            {
                ["NoiDungBaoCaoSauXL"] = x["NoiDungBaoCao"], ["NgayBaoCaoSauXL"] = Now, ["TenNguoiBaoCao"] = x["TenNguoiChuyen"],
                ["NguoiBaoCao"] = x["NguoiChuyenID"], ["URLBaoCaoSauXL"] = x["URL"],
            });
            return Result(x, v, x["NoiDungBaoCao"]);
        }

        /// <summary>The answer to the reporter while the report waits to be handled.</summary>
        static object Reply(Request x) =>
            Step(x, null, new JObject { ["NguoiPhanHoi"] = x["FullName"], ["NoiDungPhanHoi"] = x["NoiDung"], ["ThoiGianPhanHoi"] = Now }) == null ? null : "1";

        /// <summary>
        /// A transfer: to another unit, which then handles the report, or for a decision
        /// (isChuyenQuyetDinh). Answers the push tokens of the receiving unit's users.
        /// </summary>
        static object Transfer(Request x)
        {
            var toDecide = Same(x["isChuyenQuyetDinh"], "true");
            var fields = new JObject
            {
                ["NguoiChuyen"] = x["FullName"], ["NoiDungChuyen"] = x["NoiDung"], ["ThoiGianChuyen"] = Now,
                ["DonViChuyen"] = Store.Number(x["DonViChuyen"]), ["DonViID"] = Store.Number(x["DonViNhan"]),
            };
            if (toDecide) fields["NoiDungChuyenQuyetDinh"] = x["NoiDung"];
            if (!string.IsNullOrEmpty(x["TenLinhVuc"]) && x["LinhVucID"] != "0") { fields["TenLinhVuc"] = x["TenLinhVuc"]; fields["LinhVucID"] = Store.Number(x["LinhVucID"]); }
            var v = Step(x, toDecide ? ToDecide : Transferred, fields);
            return v == null ? null : HandlerTokens(x, v["DonViID"]).Select(t => new JObject { ["Token"] = t }).ToList();
        }

        static object ChangeType(Request x)
        {
            var v = Find(x);
            var type = x.Store.Find("violationtypes", "LoaiViPhamID", x["LoaiViPhamID"]);
            if (v == null || type == null) return 0;
            v["LoaiViPhamID"] = type["LoaiViPhamID"];
            v["TenLoaiViPham"] = x["TenLoaiViPham"] ?? type["TenLoaiViPham"];
            return 1;
        }

        /// <summary>The penalty decision: the report is decided and waits for its post-enforcement report.</summary>
        static object Decide(Request x)
        {
            var v = Step(x, Decided, new JObject
            {
                ["SoQD"] = x["SoQD"], ["NgayLapQD"] = x.Date("NgayLapQD")?.ToString(Store.DateFormat, CultureInfo.InvariantCulture) ?? Now,
                ["NoiDungQuyetDinh"] = x["NoiDungQuyetDinh"], ["LoaiQuyetDinhID"] = Store.Number(x["LoaiQuyetDinhID"]), ["FileQD"] = x["FileQD"],
                ["DonViXuLyID"] = Store.Number(x["DonViXuLyID"]),
            });
            return Result(x, v, x["NoiDungQuyetDinh"]);
        }

        /// <summary>The reports counted by the statistics: received in the date range, in the ward when one is given, spam left out.</summary>
        internal static List<JObject> Counted(Request x)
        {
            var from = x.Date("TuNgay");
            var to = x.Date("DenNgay")?.Date.AddDays(1);
            return Reports(x.Store).Where(v => !Is(v, Spam) && (string.IsNullOrEmpty(x["MaPhuong"]) || Same(v["MaPhuong"], x["MaPhuong"]))
                && Store.Date(v["NgayPhanAnh"]) is DateTime d && (from == null || d >= from) && (to == null || d < to)).ToList();
        }

        /// <summary>Whether a report counts under a statistics heading.</summary>
        internal static bool Counts(JObject v, string heading)
        {
            bool has(string field) => !string.IsNullOrEmpty(Store.Text(v[field]));
            switch (heading)
            {
                case "Nhan": return true;
                case "Ton": return Is(v, Waiting);
                case "BienBan": return has("SoBB");
                case "BaoCao": return has("NoiDungBaoCaoSauXL");
                case "DangXL": return !Is(v, Handled);
                case "ChuaQD": return has("SoBB") && !has("SoQD");
                case "DaQD": return has("SoQD");
                default: return false;
            }
        }

        internal static readonly string[] Headings = { "Nhan", "Ton", "BienBan", "BaoCao", "DangXL", "ChuaQD", "DaQD" };

        static JObject Totals(List<JObject> reports)
        {
            var totals = new JObject();
            foreach (var h in Headings) totals[h] = reports.Count(v => Counts(v, h));
            return totals;
        }

        /// <summary>Since the start: the reports received, handled and open.</summary>
        static object Cumulative(Request x)
        {
            var reports = Reports(x.Store).Where(v => !Is(v, Spam)).ToList();
            return new JObject
            {
                ["SoLuotTruyCap"] = reports.Count,
                ["SoDaXuLy"] = reports.Count(v => Is(v, Handled)),
                ["SoDangXuLy"] = reports.Count(v => !Is(v, Handled)),
            };
        }

        static object TotalsByType(Request x) =>
            Counted(x).Where(v => Counts(v, x["TinhTrang"])).GroupBy(v => Store.Text(v["LoaiViPhamID"]))
                .Select(g => new JObject { ["LoaiViPhamID"] = Store.Number(g.First()["LoaiViPhamID"]), ["TenLoaiViPham"] = g.First()["TenLoaiViPham"], ["SoLoaiViPham"] = g.Count() })
                .OrderBy(t => (long?)t["LoaiViPhamID"]).ToList();

        /// <summary>The spam reports; each can be sent back for rework.</summary>
        static object SpamList(Request x)
        {
            var rows = List(x, Filter(x, InScope(x, true), null, null));
            foreach (var row in rows) row["IsXuLyLai"] = true;
            return rows;
        }

        /// <summary>Sends a spam report back to be handled again; answers the handling unit's push tokens.</summary>
        static object Rework(Request x)
        {
            var v = Step(x, New, new JObject { ["IsXuLyLai"] = true, ["NoiDungXuLyLai"] = x["NoiDungXuLy"], ["NguoiXuLyLai"] = x["UserName"] });
            return v == null ? null : HandlerTokens(x, v["DonViID"]).Select(t => new JObject { ["Token"] = t, ["ViTri"] = v["DiaChi"] }).ToList();
        }

        /// <summary>
        /// The feedback awaiting an answer: "CH" while its three days to answer run, "QH" after; null
        /// when the last word is an answer.
        /// </summary>
        static string FeedbackState(JObject v)
        {
            var last = (v["PhanAnh"] as JArray)?.OfType<JObject>().LastOrDefault();
            if (last == null || !string.IsNullOrEmpty(Store.Text(last["NguoiPhanHoi"]))) return null;
            return Store.Date(last["NgayPhanAnh"]) is DateTime d && d.AddDays(3) >= DateTime.Now ? "CH" : "QH";
        }

        /// <summary>The report with its feedback thread (PhanAnhClass).</summary>
        static object Thread(Request x)
        {
            var v = Find(x);
            return v == null ? null : new JObject { ["Vipham"] = Row(x, v), ["Phananh"] = v["PhanAnh"]?.DeepClone() ?? new JArray() };
        }

        /// <summary>Adds to the feedback thread; answers the whole thread and the tokens of the handling unit's users.</summary>
        static object AddFeedback(Request x)
        {
            var v = Find(x);
            if (v == null || string.IsNullOrEmpty(x["NoiDung"])) return null;
            var thread = v["PhanAnh"] as JArray ?? new JArray();
            var answer = x["IsTraLoiPhanAnh"] == "2";
            thread.Add(new JObject
            {
                ["ID"] = thread.Count + 1, ["TenNguoiPhanAnh"] = x["TenNguoiPhanAnh"], ["ThongTinLienLac"] = x["ThongTinLienLac"],
                ["NguoiPhanHoi"] = answer ? x["NguoiPhanHoi"] : null, ["NoiDung"] = x["NoiDung"], ["NgayPhanAnh"] = Now,
            });
            v["PhanAnh"] = thread;
            var tokens = HandlerTokens(x, v["DonViID"]).Select(t => new JObject { ["Token"] = t, ["ViPhamID"] = v["ViPhamID"] });
            return new JObject { ["PhanAnhList"] = thread.DeepClone(), ["PhanAnhToken"] = new JArray(tokens) };
        }
    }
}
