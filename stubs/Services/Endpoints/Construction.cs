// Stand-in for the district services' construction-violation handling: the catalogues
// (districts, wards, streets, units, statuses, decision types), building permits and their
// inspections, the unpermitted sites, citizens' construction reports and their handling (record,
// on the spot, spam, reply, transfer, decision, enforcement), the history of a site, and the map's
// place search and route. One set of records, shared with ConstructionStats: data/qlxd_permits,
// qlxd_inspections, qlxd_reports (TinhTrangID, named in qlxd_statuses) and qlxd_decisions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Construction : IEndpoints
    {
        const string Qlxd = "Service_QLXD/api/", Api = "ServiceAPI_new/api/";

        public void Register(Router r)
        {
            r.Post(Qlxd + "GetListQuanHuyen", x => x.Store.All("qlxd_districts"));
            r.Post(Qlxd + "GetListPhuongXa", Wards);
            r.Post(Qlxd + "GetListDuong", x => string.IsNullOrEmpty(x["MaPhuongXa"]) ? new List<JObject>() : x.Store.Where("qlxd_streets", "MaPhuongXa", x["MaPhuongXa"]));
            r.Post(Qlxd + "GetListDonVi", x => x.Store.All("units"));
            r.Post(Qlxd + "GetListLoaiQuyetDinh", x => x.Store.All("qlxd_decisiontypes"));
            r.Post(Qlxd + "GetListTinhTrang", x => x.Store.All("qlxd_statuses"));
            r.Post(Qlxd + "LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung", x => History(Site.Inspections(x.Store, x.Long("GiayPhepXayDungID") ?? -1)));
            r.Post(Qlxd + "LichSuCongTrinh_GetLichSuKiemTra_KhongPhep", x => History(Site.InspectionsAt(x.Store, x["SoNha"], x["DuongID"], x["MaPhuongXa"])));
            r.Post(Qlxd + "LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung", Inspection);
            r.Post(Qlxd + "LichSuCongTrinh_GetThongTinKiemTra_KhongPhep", Inspection);
            r.Post(Qlxd + "LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung", x => Store.Page(Site.Permits(x), x));
            r.Post(Qlxd + "LichSuCongTrinh_GetLstCongTrinh_KhongPhep", x => Store.Page(Site.Unpermitted(x), x));

            r.Post(Api + "GiayPhepXayDungGetLst", x => Store.Page(PermitsByStage(x), x));
            r.Post(Api + "GiayPhepXayDung_GetLst_GetSoLuotKiemTra", x => Store.Page(PermitsByStage(x), x));
            r.Post(Api + "GiayPhepXayDung_UpdNgayHoanThanh_NgayKhoiCong", UpdateDates);
            r.Post(Api + "KiemTraThongTinXayDung", Inspect);
            r.Post(Api + "TraCuuPhanAnh", x => Store.Page(Site.Reports(x), x));
            r.Post(Api + "PhanAnhVPXD_TraCuuTinhTrangQuyetDinh", x => Store.Page(Site.Reports(x, "3"), x));
            r.Post(Api + "ChiTietPhanAnh", Detail);
            r.Post(Api + "PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID", x =>
                Site.Numbered(x.Store, x.Store.Where("qlxd_reports", "GiayPhepXayDungID", x["GiayPhepXayDungID"])));
            r.Post(Api + "PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG", x =>
                Site.Numbered(x.Store, Site.ReportsAt(x.Store, x["SoNha"], x["DuongID"], x["MaPhuong"])));
            r.Post(Api + "XuLy_PhanAnhVPXD_LapBienBan", Record);
            r.Post(Api + "XuLy_PhanAnhVPXD_XuLyTaiCho", x => Step(x, 5, "NoiDungXLTaiCho", "NguoiXLTaiCho", "NgayXLTaiCho", "FileXLTaiCho", "TepDinhKemXuLy"));
            r.Post(Api + "XuLy_PhanAnhVPXD_TinRac", x => Step(x, 9, "NoiDungXLTinRac", "NguoiXLTinRac", "NgayXLTinRac"));
            r.Post(Api + "XuLy_PhanAnhVPXD_PhanHoi", x => Step(x, 6, "NoiDungPhanHoi", "NguoiPhanHoi", "NgayPhanHoi"));
            r.Post(Api + "XuLy_PhanAnhVPXD_ChuyenBienBan", Transfer);
            r.Post(Api + "XuLy_PhanAnhVPXD_LapQuyetDinh", Decide);
            r.Post(Api + "XuLy_PhanAnhVPXD_ThiHanhQuyetDinh", Enforce);
            r.Post(Api + "SearchMapAPI", Places);
            r.Post(Api + "TimDuongDiMapApi", Route);
        }

        /// <summary>The wards of a district, by its id or, when the id is 0, its code; none for a cleared district (-2).</summary>
        static object Wards(Request r)
        {
            var id = r.Long("QuanHuyenID") ?? 0;
            if (id < 0) return new JArray();
            return id > 0 ? r.Store.Where("qlxd_wards", "QuanHuyenID", id)
                : Store.Filter(r.Store.All("qlxd_wards"), r, "MaQuanHuyen").ToList();
        }

        /// <summary>A site's inspections, oldest first and numbered (LichSuCongTrinh_GetLichSuKiemTra_Result).</summary>
        static object History(IEnumerable<JObject> inspections) =>
            new JArray(inspections.OrderBy(i => Store.Date(i["NgayKiemTra"])).Select((i, n) => new JObject
            {
                ["ViPhamID"] = i["ViPhamID"],
                ["ThongTinKiemTraID"] = i["ThongTinKiemTraID"],
                ["STT"] = n + 1,
                ["NgayKiemTra"] = i["NgayKiemTra"],
                ["TinhTrang"] = (bool?)i["IsViPham"] == true ? "Vi phạm" : "Không vi phạm",
                ["IsViPham"] = (bool?)i["IsViPham"] == true,
            }));

        /// <summary>One inspection in full, with its site's permit when it has one; JSON null when there is none.</summary>
        static object Inspection(Request r)
        {
            var i = r.Store.Find("qlxd_inspections", "ThongTinKiemTraID", r["ThongTinKiemTraID"]);
            if (i == null) return null;
            var permit = r.Store.Find("qlxd_permits", "ID", Store.Text(i["GiayPhepXayDungID"])) ?? new JObject();
            return new JObject
            {
                ["GiayPhepXayDungID"] = i["GiayPhepXayDungID"],
                ["SoGiayPhep"] = permit["SoGiayPhep"],
                ["NgayCap"] = permit["NgayCap"],
                ["NgayKhoiCong"] = permit["NgayKhoiCong"],
                ["LstFileGiayPhep"] = permit["LstFileGiayPhep"],
                ["LstFileBanVe"] = permit["LstFileBanVe"],
                ["ChuDauTu"] = i["ChuDauTu"],
                ["SoNha"] = i["SoNha"],
                ["TenDuong"] = i["TenDuong"],
                ["TenPhuong"] = i["TenPhuong"],
                ["TenQuan"] = i["TenQuan"],
                ["DiaChiXayDung"] = i["DiaChi"],
                ["TenDonVi"] = Site.UnitOfWard(r.Store, Store.Text(i["MaPhuong"]))?["TenDonVi"],
                ["TinhTrang"] = (bool?)i["IsViPham"] == true ? "Vi phạm" : "Không vi phạm",
                ["SoBB"] = Store.Text(i["SoBB"]) + (string.IsNullOrEmpty(Store.Text(i["SufixSoBB"])) ? "" : "/" + i["SufixSoBB"]),
                ["NoiDungXuLyBB"] = i["NoiDungXuLyBB"],
                ["NgayLapBB"] = i["NgayKiemTra"],
                ["FileBB"] = i["FileBB"],
                ["NgayKiemTraDuKien"] = i["NgayKiemTraDuKien"],
                ["CanBoKiemTra"] = i["CanBoKiemTra"],
                ["IsViPham"] = (bool?)i["IsViPham"] == true,
            };
        }

        /// <summary>
        /// Permits of a stage (LoaiKiemTra: CXD not started, DXD under way, HT finished), as the inspection
        /// list reads them; the update list (IsUpdateCongTrinh) has every site not yet finished.
        /// </summary>
        static IEnumerable<JObject> PermitsByStage(Request r)
        {
            var rows = Site.Permits(r);
            if (string.Equals(r["IsUpdateCongTrinh"], "True", StringComparison.OrdinalIgnoreCase)) return rows.Where(p => Site.Stage(p) != "HT");
            var stage = r["LoaiKiemTra"];
            return string.IsNullOrEmpty(stage) ? rows : rows.Where(p => Site.Stage(p) == stage);
        }

        static object UpdateDates(Request r)
        {
            var permit = r.Store.Find("qlxd_permits", "ID", r["GiayPhepXayDungID"]);
            if (permit == null) return false;
            var start = Site.Posted(r, "NgayKhoiCong");
            var end = Site.Posted(r, "NgayHoanThanh");
            if (start != null) permit["NgayKhoiCong"] = start.Value.ToString(Store.DateFormat);
            if (end != null) permit["NgayHoanThanh"] = end.Value.ToString(Store.DateFormat);
            return true;
        }

        /// <summary>
        /// An inspection of a site against its permit (XDSP) or of a site without one (XDKP), with
        /// its record, members, photos (FileXuLy) and plots (StrThuaDats).
        /// </summary>
        static object Inspect(Request r)
        {
            if (string.IsNullOrWhiteSpace(r["NoiDungXuLy"])) return false;
            var inspection = Site.InspectionOf(r, Store.Text(r["GiayPhepXayDungID"]));
            inspection["NgayKiemTra"] = (Site.Posted(r, "NgayXuLy") ?? DateTime.Now).ToString(Store.DateFormat);
            inspection["NgayKiemTraDuKien"] = Site.Posted(r, "NgayDuKien")?.ToString(Store.DateFormat);
            inspection["SoBB"] = r["SoBienBan"];
            inspection["SufixSoBB"] = r["Sufix"];
            inspection["FileBB"] = r["FileXuLy"];
            inspection["CanBoKiemTra"] = r["ThanhPhanKiemTra"];
            r.Store.Insert("qlxd_inspections", inspection, "ThongTinKiemTraID");
            inspection["ViPhamID"] = inspection["ThongTinKiemTraID"];
            return true;
        }

        /// <summary>A report in full (PhanAnhVPXD_ChiTiet_Result) with its decisions; JSON null when there is none.</summary>
        static object Detail(Request r)
        {
            var report = r.Store.Find("qlxd_reports", "ID", r["viPhamID"]);
            if (report == null) return null;
            var result = Site.Report(r.Store, report);
            result["ListThongTinQuyetDinh"] = new JArray(Site.Decisions(r.Store, report).Select((d, n) => Site.Decision(d, n + 1, true)));
            return result;
        }

        /// <summary>
        /// A record of the inspection a report led to: the report takes the record (state 2, or 5
        /// when it found no violation) and the site gets the inspection.
        /// </summary>
        static object Record(Request r)
        {
            var report = r.Store.Find("qlxd_reports", "ID", r["ViPhamXayDungID"]);
            if (report == null || string.IsNullOrWhiteSpace(r["NoiDungXuLy"])) return false;
            bool isViPham = string.Equals(r["IsViPham"], "True", StringComparison.OrdinalIgnoreCase);
            var date = (Site.Posted(r, "NgayXuLy") ?? DateTime.Now).ToString(Store.DateFormat);
            report["SoBB"] = r["SoBienBan"];
            report["SufixSoBB"] = r["Sufix"];
            report["NoiDungXuLyBB"] = r["NoiDungXuLy"];
            report["NguoiXuLyBB"] = r["TenCanBoXuLy"];
            report["NgayLapBB"] = date;
            report["FileBB"] = r["TepDinhKemBienBan"];
            report["TinhTrangID"] = isViPham ? 2 : 5;
            var inspection = Site.InspectionOf(r, Store.Text(report["GiayPhepXayDungID"]));
            foreach (var field in new[] { "SoNha", "DuongID", "TenDuong", "MaPhuong", "TenPhuong", "MaQuan", "TenQuan", "ChuDauTu" })
                if (inspection[field] == null || string.IsNullOrEmpty(Store.Text(inspection[field]))) inspection[field] = report[field];
            inspection["DiaChi"] = report["DiaChi"];
            inspection["ViPhamID"] = report["ID"];
            inspection["NgayKiemTra"] = date;
            inspection["SoBB"] = r["SoBienBan"];
            inspection["SufixSoBB"] = r["Sufix"];
            inspection["FileBB"] = r["TepDinhKemBienBan"];
            inspection["CanBoKiemTra"] = r["ThanhPhanKiemTra"];
            r.Store.Insert("qlxd_inspections", inspection, "ThongTinKiemTraID");
            return true;
        }

        /// <summary>A handling step that closes or moves a report: its content, handler and date, and the new state.</summary>
        static object Step(Request r, int state, string content, string who, string when, string file = null, string fileParam = null)
        {
            var report = r.Store.Find("qlxd_reports", "ID", r["ViPhamXayDungID"]);
            if (report == null || string.IsNullOrWhiteSpace(r["NoiDungXuLy"])) return false;
            report[content] = r["NoiDungXuLy"];
            report[who] = r["TenCanBoXuLy"];
            report[when] = (Site.Posted(r, "NgayXuLy") ?? DateTime.Now).ToString(Store.DateFormat);
            if (file != null) report[file] = r[fileParam];
            report["TinhTrangID"] = state;
            return true;
        }

        static object Transfer(Request r)
        {
            var unit = r.Store.Find("units", "DonViID", r["DonViXuLyID"]);
            if (unit == null) return false;
            var done = Step(r, 7, "NoiDungChuyenBB", "NguoiChuyenBB", "NgayChuyenBB");
            if (done is bool ok && ok) r.Store.Find("qlxd_reports", "ID", r["ViPhamXayDungID"])["DonViXuLyID"] = unit["DonViID"];
            return done;
        }

        /// <summary>The penalty decisions drawn up on a report (StrThongTinXuLyQD, a JSON list): the report waits for their enforcement (state 3).</summary>
        static object Decide(Request r)
        {
            var report = r.Store.Find("qlxd_reports", "ID", r["ViPhamXayDungID"]);
            JArray decisions;
            try { decisions = JArray.Parse(r["StrThongTinXuLyQD"] ?? ""); }
            catch (JsonException) { decisions = new JArray(); }
            if (report == null || decisions.Count == 0) return false;
            foreach (var d in decisions.OfType<JObject>())
            {
                r.Store.Insert("qlxd_decisions", new JObject
                {
                    ["PhanAnhID"] = report["ID"],
                    ["LoaiQuyetDinhID"] = d["LoaiQuyetDinhID"],
                    ["LoaiQD"] = d["TenLoaiQuyetDinh"],
                    ["SoQD"] = Store.Text(d["SoQuyetDinh"]),
                    ["SufixSoQD"] = d["SufixSoQuyetDinh"],
                    ["NoiDungXuLyQD"] = d["NoiDungXuLy"],
                    ["NgayLapQD"] = ((DateTime?)d["NgayXuLy"] ?? DateTime.Now).ToString(Store.DateFormat),
                    ["FileQD"] = d["TepDinhKemQuyetDinh"],
                    ["NguoiLapQD"] = r["TenCanBoXuLy"],
                }, "QuyetDinhID");
            }
            report["TinhTrangID"] = 3;
            return true;
        }

        /// <summary>The enforcement of a report's decision (QuyetDinhID, else its first one not yet enforced); the report is closed (state 4) once none is left.</summary>
        static object Enforce(Request r)
        {
            var report = r.Store.Find("qlxd_reports", "ID", r["ViPhamXayDungID"]);
            if (report == null || string.IsNullOrWhiteSpace(r["NoiDungXuLy"])) return false;
            var open = Site.Decisions(r.Store, report).Where(d => Store.Date(d["NgayThiHanhQD"]) == null).ToList();
            var decision = open.FirstOrDefault(d => Store.Same(d["QuyetDinhID"], r["QuyetDinhID"])) ?? open.FirstOrDefault();
            if (decision == null) return false;
            decision["NgayThiHanhQD"] = (Site.Posted(r, "NgayXuLy") ?? DateTime.Now).ToString(Store.DateFormat);
            decision["NoiDungThiHanhQD"] = r["NoiDungXuLy"];
            decision["FileThiHanhQD"] = r["TepDinhKemXuLy"];
            if (open.Count == 1) report["TinhTrangID"] = 4;
            return true;
        }

        /// <summary>The permitted and reported sites whose address holds the keyword (VietBandoPOI).</summary>
        static object Places(Request r)
        {
            var sites = r.Store.All("qlxd_permits").Concat(r.Store.All("qlxd_reports"));
            return Store.Search(sites, r["Keyword"], "DiaChi", "ViTri").Select(s => new JObject
            {
                ["latitude"] = s["GPS_Lat"],
                ["longitude"] = s["GPS_Lng"],
                ["name"] = s["DiaChi"],
                ["street"] = s["TenDuong"],
            }).ToList();
        }

        /// <summary>A route from (TuX, TuY) to (DenX, Deny): ten equal legs along the straight line.</summary>
        static object Route(Request r)
        {
            double Coordinate(string name) =>
                double.TryParse((r[name] ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
            double fromX = Coordinate("TuX"), fromY = Coordinate("TuY"), toX = Coordinate("DenX"), toY = Coordinate("Deny");
            return Enumerable.Range(0, 11).Select(i => new JObject
            {
                ["Id"] = 0,
                ["Latitude"] = fromX + (toX - fromX) * i / 10,
                ["Longitude"] = fromY + (toY - fromY) * i / 10,
            }).ToList();
        }
    }

    /// <summary>The construction records as the lists and figures read them, shared by Construction and ConstructionStats.</summary>
    static class Site
    {
        /// <summary>A date the app posted: its form content writes every DateTime as MM/dd/yyyy HH:mm.</summary>
        public static DateTime? Posted(Request r, string name) =>
            DateTime.TryParseExact(r[name]?.Trim(), "MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : r.Date(name);

        /// <summary>The unit (units.json) that looks after a ward.</summary>
        public static JObject UnitOfWard(Store store, string maPhuong) =>
            string.IsNullOrEmpty(maPhuong) ? null : store.Find("units", "MaPhuongXa", maPhuong);

        public static string Stage(JObject permit) =>
            Store.Date(permit["NgayHoanThanh"]) != null ? "HT" : Store.Date(permit["NgayKhoiCong"]) != null ? "DXD" : "CXD";

        public static List<JObject> Inspections(Store store, long permitId) =>
            store.All("qlxd_inspections").Where(i => Store.Number(i["GiayPhepXayDungID"]) == permitId && permitId > 0).ToList();

        static bool At(JObject record, string soNha, string duongId, string maPhuong) =>
            Store.Same(record["SoNha"], soNha) && Store.Same(record["DuongID"], duongId) && Store.Same(record["MaPhuong"], maPhuong);

        /// <summary>The inspections of a site without a permit, by its address.</summary>
        public static List<JObject> InspectionsAt(Store store, string soNha, string duongId, string maPhuong) =>
            store.All("qlxd_inspections").Where(i => (Store.Number(i["GiayPhepXayDungID"]) ?? 0) == 0 && At(i, soNha, duongId, maPhuong)).ToList();

        public static List<JObject> ReportsAt(Store store, string soNha, string duongId, string maPhuong) =>
            store.All("qlxd_reports").Where(p => (Store.Number(p["GiayPhepXayDungID"]) ?? 0) == 0 && At(p, soNha, duongId, maPhuong)).ToList();

        /// <summary>"dd/MM/yyyy - who" of the latest inspection, or null.</summary>
        public static string LastInspection(IEnumerable<JObject> inspections)
        {
            var last = inspections.OrderByDescending(i => Store.Date(i["NgayKiemTra"])).FirstOrDefault();
            return last == null ? null : Store.Date(last["NgayKiemTra"])?.ToString("dd/MM/yyyy") + " - " + last["CanBoKiemTra"];
        }

        /// <summary>A permit with its stage, unit and counts of inspections and reports.</summary>
        public static JObject Permit(Store store, JObject permit)
        {
            var result = (JObject)permit.DeepClone();
            var id = Store.Number(permit["ID"]) ?? 0;
            var inspections = Inspections(store, id);
            result["GiayPhepXayDungID"] = id; // the statistics' permit lists name the permit so
            result["LoaiKiemTra"] = Stage(permit);
            result["SoLuotKiemTra"] = inspections.Count;
            result["SoLuotPhanAnh"] = store.Where("qlxd_reports", "GiayPhepXayDungID", id).Count;
            result["ThongTinKiemTraLast"] = LastInspection(inspections);
            result["MaDonVi"] = UnitOfWard(store, Store.Text(permit["MaPhuong"]))?["MaDonVi"];
            return result;
        }

        /// <summary>The permits in the request's ward or district when it names one (an id above 0; a ward user's own ward), holding its keyword; newest first.</summary>
        public static IEnumerable<JObject> Permits(Request r)
        {
            IEnumerable<JObject> rows = r.Store.All("qlxd_permits");
            var phuong = r.Long("PhuongXaID") ?? 0;
            var quan = r.Long("QuanHuyenID") ?? 0;
            var ward = ConstructionStats.Ward(r);
            if (ward != null) rows = rows.Where(p => Store.Same(p["MaPhuong"], ward));
            if (phuong > 0) rows = rows.Where(p => Store.Same(p["PhuongID"], phuong));
            if (quan > 0) rows = rows.Where(p => Store.Same(p["QuanID"], quan));
            rows = Store.Search(rows, r["KeySearch"], "SoGiayPhep", "ChuDauTu", "DiaChi");
            return rows.OrderByDescending(p => Store.Date(p["NgayCap"])).Select(p => Permit(r.Store, p)).ToList();
        }

        /// <summary>
        /// The sites found or reported building without a permit, one row per address, with the
        /// counts and state of their latest report (KiemTraViPham_LstKhongPhep_Result and its kin).
        /// </summary>
        public static List<JObject> Unpermitted(Request r)
        {
            var records = r.Store.All("qlxd_inspections").Concat(r.Store.All("qlxd_reports"))
                .Where(x => (Store.Number(x["GiayPhepXayDungID"]) ?? 0) == 0 && Store.Same(x["MaLoaiViPham"], "XDKP") && !Store.Same(x["TinhTrangID"], 9));
            var phuong = r.Long("PhuongXaID") ?? 0;
            var sites = new List<JObject>();
            foreach (var g in records.GroupBy(x => Store.Text(x["SoNha"]) + "|" + Store.Text(x["DuongID"]) + "|" + Store.Text(x["MaPhuong"])))
            {
                var first = g.First();
                var ward = r.Store.Find("qlxd_wards", "MaPhuongXa", Store.Text(first["MaPhuong"])) ?? new JObject();
                if (phuong > 0 && !Store.Same(ward["PhuongXaID"], phuong)) continue;
                var inspections = InspectionsAt(r.Store, Store.Text(first["SoNha"]), Store.Text(first["DuongID"]), Store.Text(first["MaPhuong"]));
                var reports = g.Where(x => x["TinhTrangID"] != null).OrderByDescending(x => Store.Date(x["ThoiGianPhanAnh"])).ToList();
                var created = g.Select(x => Store.Date(x["ThoiGianPhanAnh"]) ?? Store.Date(x["NgayKiemTra"])).Min();
                sites.Add(new JObject
                {
                    ["ViPhamID"] = reports.FirstOrDefault()?["ID"] ?? inspections.First()["ViPhamID"],
                    ["SoNha"] = first["SoNha"],
                    ["DuongID"] = first["DuongID"],
                    ["TenDuong"] = first["TenDuong"],
                    ["PhuongXaID"] = ward["PhuongXaID"],
                    ["MaPhuongXa"] = first["MaPhuong"],
                    ["TenPhuongXa"] = first["TenPhuong"],
                    ["QuanHuyenID"] = ward["QuanHuyenID"],
                    ["MaQuanHuyen"] = first["MaQuan"],
                    ["TenQuanHuyen"] = first["TenQuan"],
                    ["DiaChi"] = first["DiaChi"],
                    ["DiaChiVP"] = first["DiaChi"],
                    ["ChuDauTu"] = first["ChuDauTu"],
                    ["CreatedDate"] = created?.ToString(Store.DateFormat),
                    ["SoLuotKiemTra"] = inspections.Count,
                    ["SoLuotPhanAnh"] = reports.Count,
                    ["ThongTinKiemTraLast"] = LastInspection(inspections),
                    ["TinhTrang"] = reports.FirstOrDefault()?["TinhTrangID"] ?? 0,
                    ["TenTinhTrang"] = reports.Count > 0 ? StatusName(r.Store, reports[0]["TinhTrangID"]) : "Đã kiểm tra",
                    ["MaDonVi"] = UnitOfWard(r.Store, Store.Text(first["MaPhuong"]))?["MaDonVi"],
                });
            }
            return Store.Search(sites, r["KeySearch"], "DiaChi", "ChuDauTu").OrderByDescending(s => Store.Date(s["CreatedDate"])).ToList();
        }

        public static string StatusName(Store store, JToken tinhTrangId) =>
            Store.Text(store.Find("qlxd_statuses", "TinhTrangID", Store.Text(tinhTrangId))?["TenTinhTrang"]);

        public static List<JObject> Decisions(Store store, JObject report) =>
            store.Where("qlxd_decisions", "PhanAnhID", Store.Text(report["ID"])).OrderBy(d => Store.Date(d["NgayLapQD"])).ToList();

        static List<string> Files(JToken joined) =>
            (Store.Text(joined) ?? "").Split('@').Where(f => f.Length > 0).ToList();

        /// <summary>
        /// A decision as a report's detail lists it (PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result: files
        /// with their names, TapTinModel) or as the decision list does (files as URLs).
        /// </summary>
        public static JObject Decision(JObject d, int index, bool named = false)
        {
            var result = (JObject)d.DeepClone();
            Func<JToken, JArray> files = joined => named
                ? new JArray(Files(joined).Select(f => new JObject { ["NameFile"] = f.Split('/').Last(), ["UrlFile"] = f }))
                : new JArray(Files(joined));
            result["IndexItem"] = index;
            result["ListFileQDs"] = files(d["FileQD"]);
            result["ListFileThiHanhQDs"] = files(d["FileThiHanhQD"]);
            return result;
        }

        /// <summary>A site's reports, oldest first, each with its place in the series (STT: the n-th report).</summary>
        public static List<JObject> Numbered(Store store, IEnumerable<JObject> reports) =>
            reports.OrderBy(p => Store.Date(p["ThoiGianPhanAnh"])).Select((p, n) => { var o = Report(store, p); o["STT"] = n + 1; return o; }).ToList();

        /// <summary>A report with its state's name, its unit and its latest decision (PhanAnhVPXD_TraCuu_Result).</summary>
        public static JObject Report(Store store, JObject report)
        {
            var result = (JObject)report.DeepClone();
            result["TenTinhTrang"] = StatusName(store, report["TinhTrangID"]);
            result["MaDonVi"] = UnitOfWard(store, Store.Text(report["MaPhuong"]))?["MaDonVi"];
            var decision = Decisions(store, report).LastOrDefault();
            if (decision != null)
            {
                foreach (var field in new[] { "QuyetDinhID", "SoQD", "SufixSoQD", "NoiDungXuLyQD", "NgayLapQD", "LoaiQD", "FileQD", "NgayThiHanhQD", "FileThiHanhQD", "NoiDungThiHanhQD" })
                    result[field] = decision[field];
                result["NgayLapQuyetDinh"] = decision["NgayLapQD"];
            }
            return result;
        }

        /// <summary>
        /// The reports the request asks for: in its states (TinhTrangID "1,7,10", or the given
        /// one), kind, ward or district (a ward user's own ward, or transferred to its unit), and period, holding its keyword; newest first.
        /// </summary>
        public static List<JObject> Reports(Request r, string tinhTrang = null)
        {
            IEnumerable<JObject> rows = r.Store.All("qlxd_reports");
            var states = (tinhTrang ?? r["TinhTrangID"] ?? "").Split(',').Where(s => s.Length > 0).ToList();
            if (states.Count > 0) rows = rows.Where(p => states.Any(s => Store.Same(p["TinhTrangID"], s)));
            rows = Store.Filter(rows, r, "MaLoaiViPham", "MaPhuong", "MaQuan");
            rows = rows.Where(p => ConstructionStats.ForWard(r, p)).ToList();
            var phuong = r.Long("PhuongXaID") ?? 0;
            if (phuong > 0) rows = rows.Where(p => Store.Same(p["MaPhuong"], phuong));
            var quan = r.Long("QuanHuyenID") ?? 0;
            if (quan > 0) rows = rows.Where(p => Store.Same(r.Store.Find("qlxd_wards", "MaPhuongXa", Store.Text(p["MaPhuong"]))?["QuanHuyenID"], quan));
            DateTime? from = Site.Posted(r, "TuNgay"), to = Site.Posted(r, "DenNgay");
            if (from != null) rows = rows.Where(p => Store.Date(p["ThoiGianPhanAnh"]) >= from.Value.Date);
            if (to != null) rows = rows.Where(p => Store.Date(p["ThoiGianPhanAnh"]) < to.Value.Date.AddDays(1));
            rows = Store.Search(rows, r["KeySearch"], "DiaChi", "ViTri", "NoiDungPhanAnh", "ChuDauTu");
            return rows.OrderByDescending(p => Store.Date(p["ThoiGianPhanAnh"])).Select((p, n) =>
            {
                var report = Report(r.Store, p);
                report["STT"] = n + 1;
                return report;
            }).ToList();
        }

        /// <summary>A new inspection record from the posted site fields (KiemTraThongTinXayDung_Param and its kin).</summary>
        public static JObject InspectionOf(Request r, string permitId)
        {
            JArray plots;
            try { plots = JArray.Parse(r["StrThuaDats"] ?? "[]"); }
            catch (JsonException) { plots = new JArray(); }
            return new JObject
            {
                ["GiayPhepXayDungID"] = Store.Number(permitId) ?? 0,
                ["MaLoaiViPham"] = r["MaLoaiViPham"],
                ["ChuDauTu"] = r["ChuDauTu"],
                ["SoNha"] = r["SoNha"],
                ["DuongID"] = Store.Number(r["DuongID"]) ?? 0,
                ["TenDuong"] = r["TenDuong"],
                ["MaPhuong"] = r["MaPhuong"],
                ["TenPhuong"] = r["TenPhuong"],
                ["MaQuan"] = r["MaQuan"],
                ["TenQuan"] = r["TenQuan"],
                ["DiaChi"] = !string.IsNullOrEmpty(r["DiaChiXayDung"]) ? r["DiaChiXayDung"] : string.Join(", ", new[] { r["SoNha"] + " " + r["TenDuong"], r["TenPhuong"], r["TenQuan"] }.Where(s => !string.IsNullOrWhiteSpace(s))),
                ["NoiDungXuLyBB"] = r["NoiDungXuLy"],
                ["IsViPham"] = string.Equals(r["IsViPham"], "True", StringComparison.OrdinalIgnoreCase),
                ["ThuaDats"] = plots,
                ["DonViID"] = r["DonViID"],
                ["MaDonVi"] = r["MaDonVi"],
            };
        }
    }
}
