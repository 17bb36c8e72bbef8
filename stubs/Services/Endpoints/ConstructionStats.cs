// Stand-in for the district services' construction-oversight figures: reminders, sites not
// yet inspected, the dashboard's totals and per-unit tables, supervision by unit, and the lists
// behind each figure. Every figure is counted from the records Construction and Repairs keep
// (qlxd_permits, qlxd_inspections, qlxd_reports, qlxd_decisions, qlxd_repairs) at the time of the
// call, over the last year; a ward user (PX) sees its own ward, every other role the district (so do
// the construction report lists, Site.Reports).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    /// <summary>
    /// Register maps each POST path to a handler that reads the request, filters the store's
    /// records and mostly hands them to Store.Page, while the count, reminder, totals and
    /// supervision handlers return a number, a JArray, a JObject or a list instead. Scope runs
    /// through Ward and InWard: Ward gives null for a user found whose role is not PX, or when no
    /// ward can be found, and InWard then lets every record through. Period ends on the day after
    /// DenNgay, so Within can compare with a strict less-than. Figures counts one scope's permits,
    /// inspections, findings, repairs and decisions. Totals calls Figures once for the visible
    /// wards and once per unit from Units, then copies fields into per-unit tables, and Supervision
    /// reuses Figures for one row per unit.
    /// </summary>
    public class ConstructionStats : IEndpoints
    {
        const string Api = "ServiceAPI_new/api/";

        public void Register(Router r)
        {
            r.Post(Api + "Get_ListNhacViec", Reminders);
            r.Post(Api + "Get_LstPhanAnh_ThongKe", x => Store.Page(ReminderReports(x, bool.TryParse(x["IsChuaQD"], out var qd) && qd)
                .Where(p => Due(p, DateTime.Now) == (string.Equals(x["IsConHan"], "True", StringComparison.OrdinalIgnoreCase) ? "ConHan" : "QuaHan")), x));
            r.Post(Api + "Get_SoCongTrinhChuaKiemTra", x => NotInspected(x).Count);
            r.Post(Api + "Get_SoCongTrinhChuaKiemTraList", x => Store.Page(NotInspected(x).Select(p => Record(x.Store, p)), x));
            r.Post(Api + "ThongTinThongKeCongTrinh", Totals);
            r.Post(Api + "Get_ListGiamSatDonVi", Supervision);
            r.Post(Api + "Get_LichSuKiemTra", x => Store.Page(InspectionRecords(x, x.Store.Find("qlxd_permits", "SoGiayPhep", x["LoaiKiemTra"])), x));
            r.Post(Api + "QuyetDinh_Lst", x => Store.Page(DecisionList(x), x));
            r.Post(Api + "Get_LstKTCongTrinh", x => Store.Page(InspectedPermits(x, null).Select(p => Site.Permit(x.Store, p)), x));
            r.Post(Api + "Get_LstKTSaiPham", x => Store.Page(Findings(x, x["LoaiKiemTra"] == "KP" ? "XDKP" : "XDSP").Select(i => Finding(x.Store, i)), x));
            r.Post(Api + "CongTrinhDaCapPhep_LstCongTrinh_ByCapPhepAndKhoiCong", x => Store.Page(Issued(x).Select(p => Site.Permit(x.Store, p)), x));
            r.Post(Api + "CongTrinhDaCapPhep_LstKiemTraViPham", x => Store.Page(InspectedPermits(x, Flag(x["IsViPham"])).Select(p => Site.Permit(x.Store, p)), x));
            r.Post(Api + "XayDungKhongPhep_LstCongTrinh", x => Store.Page(InUnit(x, Site.Unpermitted(x)), x));
            r.Post(Api + "KiemTraViPham_LstKhongPhep", x => Store.Page(InUnit(x, Site.Unpermitted(x))
                .Where(s => Site.InspectionsAt(x.Store, Store.Text(s["SoNha"]), Store.Text(s["DuongID"]), Store.Text(s["MaPhuongXa"])).Any(i => (bool?)i["IsViPham"] == true)), x));
            r.Post(Api + "KiemTraViPham_LstSaiPhep", x => Store.Page(InspectedPermits(x, true).Select(p => Site.Permit(x.Store, p)), x));
        }

        static bool? Flag(string text) => bool.TryParse(text, out var v) ? v : (bool?)null;

        /// <summary>
        /// The ward of a ward user (role PX), from the request's PhuongXaID or MaPhuongXa, else from the
        /// unit of the user (the token's, else the UserID named) or of the unit code named (MaDonVi); null
        /// for the other roles.
        /// </summary>
        internal static string Ward(Request r)
        {
            var user = r.User ?? r.Store.Find("users", "UserID", r["UserID"] ?? "");
            var unit = user == null ? r.Store.Find("units", "MaDonVi", r["MaDonVi"] ?? "") : r.Store.Find("units", "DonViID", Store.Text(user["DonViID"]));
            if (user != null && !Store.Same(user["RoleNameXayDung"], "PX")) return null;
            var ward = r["MaPhuongXa"];
            if (string.IsNullOrEmpty(ward) && (r.Long("PhuongXaID") ?? 0) > 0) ward = r["PhuongXaID"];
            if (string.IsNullOrEmpty(ward)) ward = Store.Text(unit?["MaPhuongXa"]);
            return string.IsNullOrEmpty(ward) ? null : ward;
        }

        static bool InWard(Request r, JToken maPhuong) { var ward = Ward(r); return ward == null || Store.Same(maPhuong, ward); }

        /// <summary>A report in the ward user's ward or transferred (DonViXuLyID) to the unit of that ward; any for the other roles.</summary>
        internal static bool ForWard(Request r, JObject report) => InWard(r, report["MaPhuong"])
            || report["DonViXuLyID"] != null && Store.Same(report["DonViXuLyID"], Site.UnitOfWard(r.Store, Ward(r))?["DonViID"]);

        /// <summary>The period of the figures: the request's dates, else the last year up to today.</summary>
        static (DateTime from, DateTime to) Period(Request r) =>
            (Site.Posted(r, "TuNgay")?.Date ?? DateTime.Today.AddYears(-1), (Site.Posted(r, "DenNgay") ?? DateTime.Today).Date.AddDays(1));

        static bool Within(JToken date, (DateTime from, DateTime to) period)
        {
            var d = Store.Date(date);
            return d != null && d >= period.from && d < period.to;
        }

        /// <summary>The records of the unit the request names (MaDonViThongKe, a ward's unit code), else all.</summary>
        static IEnumerable<JObject> InUnit(Request r, IEnumerable<JObject> rows) =>
            string.IsNullOrEmpty(r["MaDonViThongKe"]) ? rows : rows.Where(x => Store.Same(x["MaDonVi"], r["MaDonViThongKe"]));

        /// <summary>"ConHan" while a report's deadline has not passed, else "QuaHan".</summary>
        static string Due(JObject report, DateTime now) =>
            Store.State(report, "HanXuLy", "NgayXuLyXong", now) == "overdue" ? "QuaHan" : "ConHan";

        /// <summary>The reports awaiting handling (states 1, 7, 10), or awaiting a decision's enforcement (3).</summary>
        static List<JObject> ReminderReports(Request r, bool decisions)
        {
            var states = decisions ? new[] { "3" } : new[] { "1", "7", "10" };
            return r.Store.All("qlxd_reports").Where(p => states.Any(s => Store.Same(p["TinhTrangID"], s)) && ForWard(r, p))
                .OrderByDescending(p => Store.Date(p["ThoiGianPhanAnh"])).Select(p => Site.Report(r.Store, p)).ToList();
        }

        static object Reminders(Request r)
        {
            var now = DateTime.Now;
            JObject Row(string code, string name, List<JObject> reports) => new JObject
            {
                ["MaDonVi"] = r["MaDonVi"],
                ["MaLoai"] = code,
                ["TenLoai"] = name,
                ["DangXL"] = reports.Count,
                ["ConHan"] = reports.Count(p => Due(p, now) == "ConHan"),
                ["QuaHan"] = reports.Count(p => Due(p, now) == "QuaHan"),
            };
            return new JArray(Row("PA", "Phản ánh chưa xử lý", ReminderReports(r, false)), Row("QD", "Quyết định chưa thi hành", ReminderReports(r, true)));
        }

        /// <summary>The permitted sites not finished and never inspected.</summary>
        static List<JObject> NotInspected(Request r) =>
            r.Store.All("qlxd_permits").Where(p => Site.Stage(p) != "HT" && InWard(r, p["MaPhuong"])
                && Site.Inspections(r.Store, Store.Number(p["ID"]) ?? 0).Count == 0).ToList();

        /// <summary>A permit as a statistics record (DanhSachCacThongKe_Model).</summary>
        static JObject Record(Store store, JObject permit)
        {
            var p = Site.Permit(store, permit);
            p["DienTich"] = p["Dientich"];
            p["TepDinhKemGiayPhep"] = string.Join("@", (p["LstFileGiayPhep"] as JArray ?? new JArray()).Select(Store.Text));
            return p;
        }

        /// <summary>A permit's inspections as statistics records, newest first.</summary>
        static List<JObject> InspectionRecords(Request r, JObject permit) =>
            permit == null ? new List<JObject>() : Site.Inspections(r.Store, Store.Number(permit["ID"]) ?? 0).OrderByDescending(i => Store.Date(i["NgayKiemTra"]))
                .Select((i, n) => new JObject
                {
                    ["STT"] = n + 1,
                    ["ID"] = i["ThongTinKiemTraID"],
                    ["ViPhamID"] = i["ViPhamID"],
                    ["SoGiayPhep"] = permit["SoGiayPhep"],
                    ["SoBienBan"] = i["SoBB"],
                    ["NgayKiemTra"] = i["NgayKiemTra"],
                    ["CanBoKiemTra"] = i["CanBoKiemTra"],
                    ["NoiDung"] = i["NoiDungXuLyBB"],
                    ["IsViPham"] = (bool?)i["IsViPham"] == true,
                    ["DiaChi"] = i["DiaChi"],
                    ["ChuDauTu"] = i["ChuDauTu"],
                }).ToList();

        /// <summary>The permits issued in the period, or started in it (IsKhoiCong), in the request's unit.</summary>
        static IEnumerable<JObject> Issued(Request r)
        {
            var period = Period(r);
            var field = string.Equals(r["IsKhoiCong"], "True", StringComparison.OrdinalIgnoreCase) ? "NgayKhoiCong" : "NgayCap";
            return InUnit(r, r.Store.All("qlxd_permits").Select(p => Site.Permit(r.Store, p)))
                .Where(p => Within(p[field], period) && InWard(r, p["MaPhuong"])).ToList();
        }

        /// <summary>The permits inspected in the period, with (true) or without (false) a violation found, or either (null).</summary>
        static IEnumerable<JObject> InspectedPermits(Request r, bool? isViPham)
        {
            var period = Period(r);
            return InUnit(r, r.Store.All("qlxd_permits").Select(p => Site.Permit(r.Store, p))).Where(p =>
            {
                var inspections = Site.Inspections(r.Store, Store.Number(p["ID"]) ?? 0).Where(i => Within(i["NgayKiemTra"], period)).ToList();
                if (inspections.Count == 0 || !InWard(r, p["MaPhuong"])) return false;
                return isViPham == null || inspections.Any(i => (bool?)i["IsViPham"] == true) == isViPham;
            }).ToList();
        }

        /// <summary>The inspections of the period that found a violation of a kind (XDSP against a permit, XDKP without one).</summary>
        static IEnumerable<JObject> Findings(Request r, string kind)
        {
            var period = Period(r);
            return r.Store.All("qlxd_inspections").Where(i => (bool?)i["IsViPham"] == true && Store.Same(i["MaLoaiViPham"], kind)
                && Within(i["NgayKiemTra"], period) && InWard(r, i["MaPhuong"])).ToList();
        }

        /// <summary>A violation found (ThongKeKiemTraViPham_Result).</summary>
        static JObject Finding(Store store, JObject i)
        {
            var permit = store.Find("qlxd_permits", "ID", Store.Text(i["GiayPhepXayDungID"])) ?? new JObject();
            return new JObject
            {
                ["ViPhamID"] = i["ViPhamID"],
                ["GiayPhepXayDungID"] = i["GiayPhepXayDungID"],
                ["ChuDauTu"] = i["ChuDauTu"],
                ["SoGiayPhep"] = permit["SoGiayPhep"],
                ["ViTri"] = i["DiaChi"],
                ["SoBienBan"] = i["SoBB"],
                ["SufixSoBienBan"] = i["SufixSoBB"],
                ["NgayBienBan"] = i["NgayKiemTra"],
                ["NoiDungBienBan"] = i["NoiDungXuLyBB"],
                ["FileBB"] = i["FileBB"],
                ["TenLoaiVP"] = Store.Same(i["MaLoaiViPham"], "XDKP") ? "Xây dựng không phép" : "Xây dựng sai phép",
                ["LstFileBanVe"] = permit["LstFileBanVe"],
                ["LstFileGiayPhep"] = permit["LstFileGiayPhep"],
                ["IsViPham"] = true,
            };
        }

        /// <summary>The decisions of the period in the request's unit: TinhTrang "2" carried out, "1" not yet, else all.</summary>
        static IEnumerable<JObject> DecisionList(Request r)
        {
            var period = Period(r);
            var state = r["TinhTrang"];
            var rows = new List<JObject>();
            foreach (var d in r.Store.All("qlxd_decisions").Where(d => Within(d["NgayLapQD"], period)))
            {
                var report = r.Store.Find("qlxd_reports", "ID", Store.Text(d["PhanAnhID"]));
                if (report == null || !InWard(r, report["MaPhuong"])) continue;
                bool done = Store.Date(d["NgayThiHanhQD"]) != null;
                if ((state == "2" && !done) || (state == "1" && done)) continue;
                var unit = Site.UnitOfWard(r.Store, Store.Text(report["MaPhuong"]));
                var row = Site.Decision(d, rows.Count + 1);
                row["ViPhamID"] = report["ID"];
                row["SoBB"] = report["SoBB"];
                row["SufixSoBB"] = report["SufixSoBB"];
                row["NoiDungXuLyBB"] = report["NoiDungXuLyBB"];
                row["NgayLapBB"] = report["NgayLapBB"];
                row["FileBB"] = report["FileBB"];
                row["CanBoKiemTra"] = report["NguoiXuLyBB"];
                row["ThongTinBienBan"] = report["DiaChi"];
                row["TenDonVi"] = unit?["TenDonVi"];
                row["MaDonVi"] = unit?["MaDonVi"];
                rows.Add(row);
            }
            return Store.Search(InUnit(r, rows), r["KeySearch"], "SoQD", "ThongTinBienBan", "NoiDungXuLyQD");
        }

        /// <summary>The figures of one set of records (a unit, or all), as ThongKeThongTinCongTrinhResult and its per-unit rows name them.</summary>
        static JObject Figures(Request r, Func<JToken, bool> inScope)
        {
            var period = Period(r);
            var permits = r.Store.All("qlxd_permits").Where(p => inScope(p["MaPhuong"])).ToList();
            var inspected = permits.Select(p => Site.Inspections(r.Store, Store.Number(p["ID"]) ?? 0).Where(i => Within(i["NgayKiemTra"], period)).ToList())
                .Where(list => list.Count > 0).ToList();
            var findings = r.Store.All("qlxd_inspections").Where(i => (bool?)i["IsViPham"] == true && Within(i["NgayKiemTra"], period) && inScope(i["MaPhuong"])).ToList();
            var unpermitted = Site.Unpermitted(r).Where(s => inScope(s["MaPhuongXa"])).ToList();
            var wards = r.Store.All("qlxd_wards").Where(w => inScope(w["MaPhuongXa"])).Select(w => Store.Text(w["PhuongXaID"])).ToList();
            var repairs = r.Store.All("qlxd_repairs").Where(x => wards.Contains(Store.Text(x["PhuongXaID"])) && Within(x["NgayTao"], period)).ToList();
            var decisions = r.Store.All("qlxd_decisions").Where(d => Within(d["NgayLapQD"], period)
                && inScope(r.Store.Find("qlxd_reports", "ID", Store.Text(d["PhanAnhID"]))?["MaPhuong"])).ToList();
            int thucHien = decisions.Count(d => Store.Date(d["NgayThiHanhQD"]) != null);
            int kiemTraViPham = inspected.Count(list => list.Any(i => (bool?)i["IsViPham"] == true));
            // Sites, as the lists behind these figures hold them: the addresses without a permit, the permits.
            int khongPhep = findings.Where(i => Store.Same(i["MaLoaiViPham"], "XDKP") && (Store.Number(i["GiayPhepXayDungID"]) ?? 0) == 0)
                .Select(i => Store.Text(i["SoNha"]) + "|" + Store.Text(i["DuongID"]) + "|" + Store.Text(i["MaPhuong"])).Distinct().Count(), saiPhep = kiemTraViPham;
            return new JObject
            {
                ["CapPhepInt"] = permits.Count(p => Within(p["NgayCap"], period)),
                ["KhoiCongInt"] = permits.Count(p => Within(p["NgayKhoiCong"], period)),
                ["KiemTraCTInt"] = inspected.Count,
                ["KiemTraCT_ViPhamInt"] = kiemTraViPham,
                ["KiemTraCT_KhongViPhamInt"] = inspected.Count - kiemTraViPham,
                ["KiemTraTotalInt"] = khongPhep + saiPhep,
                ["KiemTraTotal_KhongPhepInt"] = khongPhep,
                ["KiemTraTotal_SaiPhepInt"] = saiPhep,
                ["SuaChuaKhongDKInt"] = 0,
                ["XayDungKhongPhepInt"] = unpermitted.Count,
                ["SuaChuaInt"] = repairs.Count,
                ["SuaChua_KiemTraInt"] = repairs.Count(x => !Store.Same(x["MaTinhTrang"], "CTD")),
                ["SuaChua_DungNoiDungInt"] = repairs.Count(x => Store.Same(x["MaTinhTrang"], "LDD")),
                ["SuaChua_KhongDungNoiDungInt"] = repairs.Count(x => Store.Same(x["MaTinhTrang"], "HUY") || Store.Same(x["MaTinhTrang"], "KGQ")),
                ["PhatHanhQDInt"] = decisions.Count,
                ["ThucHienQDInt"] = thucHien,
                ["ChuaThucHienQDInt"] = decisions.Count - thucHien,
            };
        }

        /// <summary>The ward units the request may see.</summary>
        static List<JObject> Units(Request r) =>
            r.Store.All("units").Where(u => !string.IsNullOrEmpty(Store.Text(u["MaPhuongXa"])) && InWard(r, u["MaPhuongXa"])).ToList();

        static object Totals(Request r)
        {
            var period = Period(r);
            var result = Figures(r, ward => InWard(r, ward));
            result["TuNgay"] = period.from.ToString(Store.DateFormat);
            result["DenNgay"] = period.to.AddDays(-1).ToString(Store.DateFormat);
            var rows = Units(r).Select(u => (unit: u, figures: Figures(r, ward => Store.Same(ward, u["MaPhuongXa"])))).ToList();
            JArray Table(params string[] fields) => new JArray(rows.Select(x =>
            {
                var row = new JObject { ["MaDonVi"] = x.unit["MaDonVi"], ["TenDonVi"] = x.unit["TenDonVi"] };
                foreach (var f in fields)
                {
                    var parts = f.Split('=');
                    row[parts[0]] = x.figures[parts.Length > 1 ? parts[1] : parts[0]];
                }
                return row;
            }));
            result["CapPhepXayDungs"] = Table("CapPhep=CapPhepInt", "KhoiCong=KhoiCongInt", "KiemTraCTInt", "KiemTraCT_ViPhamInt", "KiemTraCT_KhongViPhamInt");
            result["DangKySuaChuas"] = Table("SuaChuaInt", "SuaChua_DungNoiDungInt", "SuaChua_KhongDungNoiDungInt");
            result["XayDungKhongPheps"] = Table("CountInt=XayDungKhongPhepInt");
            result["SuaChuaKhongDangKys"] = Table("CountInt=SuaChuaKhongDKInt");
            result["KiemTraViPhams"] = Table("KiemTraTotalInt", "KiemTraTotal_KhongPhepInt", "KiemTraTotal_SaiPhepInt");
            result["QuyetDinhs"] = Table("PhatHanhQDInt", "ThucHienQDInt", "ChuaThucHienQDInt");
            return result;
        }

        /// <summary>Every figure of each unit on one row (GiamSatDonVi).</summary>
        static object Supervision(Request r) =>
            Units(r).Select(u =>
            {
                var f = Figures(r, ward => Store.Same(ward, u["MaPhuongXa"]));
                return new JObject
                {
                    ["MaDonVi"] = u["MaDonVi"],
                    ["TenDonVi"] = u["TenDonVi"],
                    ["DaCapPhep"] = f["CapPhepInt"],
                    ["DaKhoiCong"] = f["KhoiCongInt"],
                    ["DaKiemTra"] = f["KiemTraCTInt"],
                    ["SaiPhep"] = f["KiemTraTotal_SaiPhepInt"],
                    ["KhongPhep"] = f["KiemTraTotal_KhongPhepInt"],
                    ["PhatHanhQD"] = f["PhatHanhQDInt"],
                    ["ThucHien"] = f["ThucHienQDInt"],
                };
            }).ToList();
    }
}
