// Stand-in for the district services' statistics behind the home tiles: totals, lists and
// details counted from the records at the time of the call. Directives ("directives"), one-stop
// dossiers ("dossiers", land dossiers are those of field 2), complaints ("complaints"), complaints
// about late dossiers ("dossiercomplaints"), violation reports ("violations": DDN is the hotline),
// tasks by unit ("missions") and targets ("targets"). An open record is in time (CH) until its
// deadline passes, then overdue (QH); finished dossiers count on time (GQDH) or late (GQQH).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Stats : IEndpoints
    {
        const string Api = "ServiceAPI_new/api/", Iso = "vi-dashboard-api-1.0/iso/", Kntc = "vi-dashboard-api-1.0/kntc/";

        public void Register(Router r)
        {
            r.Post(Api + "thongKeChiDaoTheoPhongBan", x => Counts(OpenOnes(x, "directives"), d => d["DonViID"], (g, row) =>
            {
                row["donViId"] = g.Key; row["tenDonVi"] = UnitName(x, g.Key);
                row["conHanCode"] = "CH"; row["quaHanCode"] = "QH";
            }, "conHan", "quaHan"));
            r.Post(Api + "danhSachNhiemVuChiDaoTheoDonVi", Directives);
            r.Post(Api + "danhSachChiDaoNhacViec", Directives);
            r.Get(Api + "chiTietNhiemVuChiDao/{id}", x => x.Store.Find("directives", "nhiemVuId", x["id"]) is JObject d ? Directive(x, d) : null);

            r.Post(Iso + "rpt_soluonghoso_linhvuc", x => Counts(InHand(x, "maLinhVuc=linhVucId"), d => d["linhVucId"], (g, row) =>
            {
                row["maLinhVuc"] = g.Key; row["tenLinhVuc"] = g.First()["tenLinhVuc"]; row["phongBanID"] = 0;
            }, "conHan", "quaHan", DossierState));
            r.Post(Iso + "rpt_soluonghoso_loaihoso", x => Counts(InHand(x, "maLinhVuc=linhVucId", "maLoaiHoSo=loaiHoSoId"), d => d["loaiHoSoId"], (g, row) =>
            {
                row["loaiHoSoId"] = g.Key; row["tenloaiHoSo"] = g.First()["tenLoaiHoSo"];
            }, "conHan", "quaHan", DossierState));
            r.Post(Iso + "get_danhsachhoso_loaiTK", x => DossierPage(x, InHand(x, "loaiHoSo=loaiHoSoId"), x["loaiTK"]));
            r.Post(Iso + "get_thongtin_hoso", x => x.Store.Find("dossiers", "hoSoMotCuaId", x["hoSoMotCuaId"]) is JObject d ? Dossier(x, d, true) : null);
            r.Post(Iso + "rpt_soluonghoso_donvi_theocaptiepnhan", x => Counts(Received(x), d => d["phongTiepNhanId"], (g, row) =>
            {
                row["donViId"] = g.Key; row["tenDonVi"] = g.First()["phongTiepNhan"]; row["cap"] = x["cap"];
            }, "conHan", "quaHan", DossierState));
            r.Post(Iso + "rpt_soluonghoso_linhvuc_theocap", x => Counts(Received(x), d => d["linhVucId"], (g, row) =>
            {
                row["linhVucId"] = g.Key; row["tenLinhVuc"] = g.First()["tenLinhVuc"]; row["cap"] = x["cap"];
            }, "conHan", "quaHan", DossierState));
            r.Post(Iso + "rpt_soluonghoso_loaihoso_theocap", x => Counts(Received(x), d => d["loaiHoSoId"], (g, row) =>
            {
                row["loaiHoSoId"] = g.Key; row["tenLoaiHoSo"] = g.First()["tenLoaiHoSo"]; row["cap"] = x["cap"];
            }, "conHan", "quaHan", DossierState));
            r.Post(Iso + "get_danhsachhoso_loaiTK_theocap", x => DossierPage(x,
                x["LoaiTK"] == "GQDH" || x["LoaiTK"] == "GQQH" ? Finished(x) : Received(x), x["LoaiTK"]));

            r.Post(Iso + "get_thongkedunghan_theocap", x => new[] { OnTime(Finished(x), new JObject { ["cap"] = x["cap"] }) });
            r.Post(Iso + "get_thongkedunghan_theocaptiepnhan", x => Finished(x).GroupBy(d => Key(d["phongTiepNhanId"]))
                .Select(g => OnTime(g, new JObject { ["donViId"] = g.Key, ["tenDonVi"] = g.First()["phongTiepNhan"] })).ToList());
            r.Post(Iso + "get_thongkedunghan_linhvuc_theocap", x => Finished(x).GroupBy(d => Key(d["linhVucId"]))
                .Select(g => OnTime(g, new JObject { ["linhVucId"] = g.Key, ["tenLinhVuc"] = g.First()["tenLinhVuc"] })).ToList());
            r.Post(Iso + "get_thongkedunghan_loaihoso_theocap", x => Finished(x).GroupBy(d => Key(d["loaiHoSoId"]))
                .Select(g => OnTime(g, new JObject { ["loaiHoSoId"] = g.Key, ["tenLoaiHoSo"] = g.First()["tenLoaiHoSo"] })).ToList());
            r.Post(Iso + "getDungHanbyLinhvuctheotuan", x => Finished(x).GroupBy(d => Monday(Store.Date(d["ngayHoanThanh"]).Value)).OrderBy(g => g.Key)
                .Select(g => OnTime(g, new JObject { ["tuan"] = g.Key.ToString("dd/MM", CultureInfo.InvariantCulture) + " - " + g.Key.AddDays(6).ToString("dd/MM", CultureInfo.InvariantCulture), ["linhVucId"] = Key(g.First()["linhVucId"]) })).ToList());
            r.Post(Iso + "get_thongkedunghanbylinhvuc", x => Finished(x).GroupBy(d => Store.Text(d["cap"]) + "/" + Store.Text(d["phongTiepNhanId"]) + "/" + Store.Text(d["linhVucId"]))
                .Select(g => OnTime(g, new JObject { ["cap"] = g.First()["cap"], ["donViId"] = Key(g.First()["phongTiepNhanId"]), ["linhVucId"] = Key(g.First()["linhVucId"]), ["tenLinhVuc"] = g.First()["tenLinhVuc"] }))
                .Where(row => x["LoaiTK"] != "GQQH" || (int)row["soLuongGQQH"] > 0)
                .Select(row => { row["soLuongDaGQQH"] = row["soLuongGQQH"].ToString(); return row; }).ToList());

            r.Post(Api + "thongkehosodatdaiMain", x => new JObject
            {
                ["data"] = JArray.FromObject(Counts(Land(x), d => d["loaiHoSoId"], (g, row) =>
                {
                    row["fieldCode"] = g.Key.ToString(CultureInfo.InvariantCulture); row["fieldName"] = g.First()["tenLoaiHoSo"];
                    row["inProcessOnTimeCode"] = "CH"; row["inProcessLateCode"] = "QH";
                }, "inProcessOnTime", "inProcessLate", DossierState)),
            });
            r.Post(Api + "thongkehosodatdaiDS", x =>
            {
                int size = x.Int("rowPerPage", 20), page = Math.Max(1, x.Int("numPage", 1));
                var rows = Land(x).Where(d => Store.Same(d["loaiHoSoId"], x["fieldCode"]))
                    .Where(d => DossierState(d) == (x["statisticCode"] == "QH" ? "overdue" : "open"));
                return new JObject { ["data"] = JArray.FromObject(rows.Skip((page - 1) * size).Take(size).Select(d => LandDossier(x, d, false))) };
            });
            r.Post(Api + "thongkehosodatdaiDetail", x => new JObject
            {
                ["data"] = Land(x).FirstOrDefault(d => Store.Same(d["hoSoMotCuaId"], x["fileId"])) is JObject d ? LandDossier(x, d, true) : null,
            });

            r.Post(Kntc + "danhsachhoso_KNTC", Complaints);
            r.Post(Kntc + "get_thongtindonthuKNTC", x => x.Store.Find("complaints", "donThuId", x["donthuId"]) is JObject c ? Complaint(c, true) : null);

            r.Get(Api + "ThongKeViPhamTheoLoaiVP_HanhviKhac/{maphuong}", x => ByViolationType(x, Reports(x).Where(v => Store.Same(v["Nhom"], "DDN"))
                .Where(v => x["maphuong"] == "0" || Store.Same(v["MaPhuong"], x["maphuong"])), "LoaiViPhamID", "ConhanBB", "QuaHanBB", "ConhanQD", "QuaHanQD"));
            r.Post(Api + "ListThongKeViPham", x => ReportPage(x, Reports(x).Where(v => Store.Same(v["Nhom"], "DDN"))));
            r.Post(Api + "ThongKeVPTT_TongHop_V2", x =>
            {
                // A ward user's totals count the reports of the user's unit, as the lists they open (ReportPage).
                var reports = Violations.OfUsersUnit(x, Reports(x).Where(v => string.IsNullOrEmpty(x["phuong"]) || Store.Same(v["MaPhuong"], x["phuong"]))).ToList();
                return new JObject
                {
                    ["DonVi"] = JArray.FromObject(Counts(reports.Where(v => Open(v)), v => v["DonViID"], (g, row) =>
                    {
                        // The row names the unit by one of its users, or by its code when it has none.
                        var user = x.Store.All("users").FirstOrDefault(u => Store.Same(u["DonViID"], g.Key));
                        row["UserName"] = user?["UserName"] ?? x.Store.Find("units", "DonViID", g.Key)?["MaDonVi"]; row["FullName"] = UnitName(x, g.Key);
                    }, "ConHan", "QuaHan")),
                    ["LoaiViPham"] = JArray.FromObject(ByViolationType(x, reports, "LoaiViPhamId", "ConHanBb", "QuaHanBb", "ConhanQd", "QuaHanQd")),
                };
            });
            r.Post(Api + "ListThongKe", x => ReportPage(x, Store.Filter(Reports(x), x, "LoaiPAID")));

            r.Get(Api + "ThongKeHoSoTheoLoaiVP/{maPhuong}", x => Counts(DossierComplaints(x).Where(c => x["maPhuong"] == "QH" || Store.Same(c["MaPhuong"], x["maPhuong"])),
                c => c["LoaiViPhamID"], (g, row) => { row["LoaiViPhamID"] = g.Key; row["TenLoaiViPham"] = g.First()["TenLoaiViPham"]; }, "ConhanBB", "QuaHanBB"));
            r.Post(Api + "ListThongKeHoSo", x =>
            {
                var rows = Store.Filter(DossierComplaints(x), x, "LoaiViPhamID", "DonViID").Where(c => Is(c, x["TrangThai"]));
                return Store.Page(Store.Search(rows, x["KeySearch"], "NoiDungPhanAnh", "TenLinhVuc", "ViTri"), x).Select(c => DossierComplaint(x, c)).ToList();
            });
            r.Post(Api + "GetDSNhiemVu", x => Counts(InUnit(x, OpenOnes(x, "missions")), m => m["DonViID"], (g, row) =>
            {
                row["DonViID"] = g.Key; row["TenDonVi"] = UnitName(x, g.Key);
            }, "ChuaThucHien_ConHan", "ChuaThucHien_HetHan"));
            r.Post(Api + "GetChiTietNhiemVu", x => OpenOnes(x, "missions").Where(m => Store.Same(m["DonViID"], x["DonViID"]))
                .Where(m => Is(m, x["LoaiThongKe"] == "ChuaThucHien_HetHan" ? "QH" : "CH")).Select(m => new JObject
                {
                    ["ID"] = m["ID"], ["TenNhiemVu"] = m["TenNhiemVu"], ["NoiDungThucHien"] = m["NoiDungThucHien"], ["NoiDungPhanHoi"] = m["NoiDungPhanHoi"],
                    ["ThoiHanBaoCao"] = Day(m["HanXuLy"]), ["NgayNopBaoCao"] = Day(m["NgayXuLy"]), ["FileUrl"] = m["FileUrl"],
                    ["FileName"] = Store.Text(m["FileUrl"])?.Split('/').Last(), ["IsHoanThanh"] = Store.Date(m["NgayXuLy"]) != null,
                }).ToList());

            r.Post(Api + "GetDSChiTieu", x => x.Store.Where("targets", "Cap", x["CapDonVi"]).GroupBy(t => Key(t["DonViID"])).Select(g => new JObject
            {
                ["DonViID"] = g.Key, ["TenDonVi"] = UnitName(x, g.Key),
                ["Dat"] = g.Count(Achieved), ["KhongDat"] = g.Count(t => !Achieved(t)),
            }).ToList());
            r.Post(Api + "GetChiTietChiTieu", x => x.Store.Where("targets", "DonViID", x["DonViID"]).Where(t => Achieved(t) == (x["LoaiThongKe"] == "Dat"))
                .Select(t => new JObject
                {
                    ["ChiTieuID"] = Store.Text(t["ChiTieuID"]), ["TenChiTieu"] = t["TenChiTieu"], ["TenDonViTinh"] = t["TenDonViTinh"],
                    ["SoGiao"] = t["SoGiao"], ["SoThucHien"] = t["SoThucHien"],
                }).ToList());
        }

        // ---- shared ----

        static long Key(JToken t) => Store.Number(t) ?? 0;

        static string Day(JToken t) => Day(Store.Date(t));

        static string Day(DateTime? d) => d?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        static string UnitName(Request x, object id) => Store.Text(x.Store.Find("units", "DonViID", id)?["TenDonVi"]);

        static string FullName(Request x, JToken userName) =>
            Store.Text(x.Store.Find("users", "UserName", Store.Text(userName))?["FullName"]) ?? Store.Text(userName);

        /// <summary>done, open (in time) or overdue, by HanXuLy and NgayXuLy.</summary>
        static string State(JObject record) => Store.State(record, "HanXuLy", "NgayXuLy", DateTime.Now);

        static bool Open(JObject record) => State(record) != "done";

        /// <summary>Whether an open record is in time (CH) or overdue (QH); anything else keeps it.</summary>
        static bool Is(JObject record, string state) =>
            state == "CH" ? State(record) == "open" : state == "QH" ? State(record) == "overdue" : true;

        static IEnumerable<JObject> OpenOnes(Request x, string collection) => x.Store.All(collection).Where(Open);

        /// <summary>Rows of records grouped by key, each with its count in time and its count overdue, most overdue first.</summary>
        static List<JObject> Counts(IEnumerable<JObject> records, Func<JObject, JToken> key, Action<IGrouping<long, JObject>, JObject> fill,
            string inTime, string overdue, Func<JObject, string> state = null)
        {
            state = state ?? State;
            return records.GroupBy(d => Key(key(d))).Select(g =>
            {
                var row = new JObject();
                fill(g, row);
                row[overdue] = g.Count(d => state(d) == "overdue");
                row[inTime] = g.Count() - (int)row[overdue];
                return row;
            }).OrderByDescending(row => (int)row[overdue]).ThenBy(row => (int)row[inTime]).ToList();
        }

        static string Rate(int part, int whole) => (whole == 0 ? 0 : 100.0 * part / whole).ToString("0.00", CultureInfo.InvariantCulture);

        // ---- directives ----

        static object Directives(Request x)
        {
            var rows = Store.Filter(x.Store.All("directives"), x, "donViId=DonViID", "userName=NguoiXuLy").Where(d => Is(d, x["loaiXL"]));
            rows = Store.Search(rows, x["keyWord"], "trichYeu", "noiDung", "soKyHieuGoc");
            return Store.Page(rows.OrderBy(d => Store.Date(d["HanXuLy"])), x).Select(d => Directive(x, d)).ToList();
        }

        static JObject Directive(Request x, JObject d)
        {
            var state = State(d);
            return new JObject
            {
                ["nhiemVuId"] = d["nhiemVuId"], ["chiDaoId"] = d["chiDaoId"], ["soKyHieuGoc"] = d["soKyHieuGoc"], ["ngayPhatHanh"] = Day(d["ngayPhatHanh"]),
                ["tenLinhVuc"] = d["tenLinhVuc"], ["tenLoaiVanBan"] = d["tenLoaiVanBan"], ["trichYeu"] = d["trichYeu"], ["noiDung"] = d["noiDung"],
                ["hanXuLy"] = Day(d["HanXuLy"]), ["tenNguoiThucHien"] = FullName(x, d["NguoiXuLy"]), ["tenDonViThucHien"] = UnitName(x, d["DonViID"]),
                ["tenTinhTrang"] = state == "done" ? "Đã hoàn thành" : state == "overdue" ? "Quá hạn" : "Còn hạn",
                ["tepTinDinhKem"] = d["tepTinDinhKem"]?.DeepClone() ?? new JArray(),
            };
        }

        // ---- one-stop dossiers, land dossiers among them ----

        static string DossierState(JObject d) => Store.State(d, "ngayHenTra", "ngayHoanThanh", DateTime.Now);

        static bool Late(JObject d) => Store.Date(d["ngayHenTra"]) is DateTime due && Store.Date(d["ngayHoanThanh"]) >= due.Date.AddDays(1);

        /// <summary>Open dossiers, filtered by the request's parameters ("Param=field"; empty or 0 keeps all).</summary>
        static IEnumerable<JObject> InHand(Request x, params string[] filters) =>
            Filtered(x, x.Store.All("dossiers").Where(d => DossierState(d) != "done"), filters);

        static IEnumerable<JObject> Filtered(Request x, IEnumerable<JObject> dossiers, params string[] filters)
        {
            foreach (var f in filters)
            {
                var p = f.Split('=');
                if (!string.IsNullOrEmpty(x[p[0]]) && x[p[0]] != "0") dossiers = dossiers.Where(d => Store.Same(d[p.Last()], x[p[0]])).ToList();
            }
            return dossiers;
        }

        static readonly string[] ByLevel = { "cap", "phongtiepnhanid=phongTiepNhanId", "linhvucid=linhVucId", "loaihosoid=loaiHoSoId" };

        static IEnumerable<JObject> Between(Request x, IEnumerable<JObject> dossiers, string field)
        {
            var from = x.Date("tuNgay") ?? DateTime.MinValue;
            var to = (x.Date("denNgay") ?? DateTime.MaxValue.Date.AddDays(-1)).Date.AddDays(1);
            return dossiers.Where(d => Store.Date(d[field]) is DateTime t && t >= from && t < to);
        }

        /// <summary>Open dossiers received between tuNgay and denNgay, of the level, department, field and type asked.</summary>
        static IEnumerable<JObject> Received(Request x) => Between(x, InHand(x, ByLevel), "ngayNhan");

        /// <summary>Dossiers finished between tuNgay and denNgay, of the level, department, field and type asked.</summary>
        static List<JObject> Finished(Request x) =>
            Between(x, Filtered(x, x.Store.All("dossiers").Where(d => DossierState(d) == "done"), ByLevel), "ngayHoanThanh").ToList();

        static JObject OnTime(IEnumerable<JObject> dossiers, JObject row)
        {
            var list = dossiers.ToList();
            int late = list.Count(Late), onTime = list.Count - late;
            row["soLuongGQ"] = list.Count;
            row["soLuongGQDH"] = onTime;
            row["soLuongGQQH"] = late;
            row["phantramDungHan"] = Rate(onTime, list.Count);
            row["phantramQuaHan"] = Rate(late, list.Count);
            return row;
        }

        /// <summary>One page of dossiers: in hand in time (CH) or overdue (QH), or finished on time (GQDH) or late (GQQH).</summary>
        static object DossierPage(Request x, IEnumerable<JObject> dossiers, string kind)
        {
            dossiers = dossiers.Where(d => kind == "GQDH" ? !Late(d) : kind == "GQQH" ? Late(d)
                : kind == "CH" ? DossierState(d) == "open" : kind != "QH" || DossierState(d) == "overdue");
            var found = Store.Search(dossiers, x.First("keySearch", "keySearh"), "soBienNhan", "maHoSo", "tenNguoiGui", "trichYeu").ToList();
            return new JObject
            {
                ["tongSo"] = found.Count,
                ["danhSachHoSoMotCua"] = JArray.FromObject(Store.Page(found, x).Select(d => Dossier(x, d, false))),
            };
        }

        static JObject Dossier(Request x, JObject d, bool steps)
        {
            var state = DossierState(d);
            var row = new JObject
            {
                ["hoSoMotCuaId"] = d["hoSoMotCuaId"], ["soBienNhan"] = d["soBienNhan"], ["tenLoaiHoSo"] = d["tenLoaiHoSo"], ["tenLinhVuc"] = d["tenLinhVuc"],
                ["tenNguoiGui"] = d["tenNguoiGui"], ["diaChiThuongTru"] = d["diaChiThuongTru"], ["ngayNhan"] = Day(d["ngayNhan"]), ["ngayHenTra"] = Day(d["ngayHenTra"]),
                ["nguoiXuLy"] = FullName(x, d["nguoiXuLy"]),
                ["tinhTrang"] = state == "done" ? (Late(d) ? "Đã giải quyết trễ hạn" : "Đã giải quyết đúng hạn") : state == "overdue" ? "Quá hạn" : "Trong hạn",
            };
            if (steps) row["danhSachQuaTrinh"] = JArray.FromObject(Steps(x, d).Select(s => new JObject
            {
                ["tenBuoc"] = s.Item1, ["nguoiXuLy"] = s.Item2, ["ngayNhanXuLy"] = Day(s.Item3),
                ["thoiGianThucHien"] = Day(s.Item4), ["soNgayXuLy"] = s.Item4 == null ? null : (JToken)(int)(s.Item4.Value.Date - s.Item3.Value.Date).TotalDays,
            }));
            return row;
        }

        /// <summary>A dossier's steps: received by its desk, handled by its handler, and returned once finished.</summary>
        static IEnumerable<Tuple<string, string, DateTime?, DateTime?>> Steps(Request x, JObject d)
        {
            DateTime? received = Store.Date(d["ngayNhan"]), finished = Store.Date(d["ngayHoanThanh"]);
            yield return Tuple.Create("Tiếp nhận hồ sơ", Store.Text(d["phongTiepNhan"]), received, received);
            yield return Tuple.Create("Xử lý hồ sơ", FullName(x, d["nguoiXuLy"]), received, finished);
            if (finished != null) yield return Tuple.Create("Trả kết quả", Store.Text(d["phongTiepNhan"]), finished, finished);
        }

        /// <summary>The land dossiers in hand: open dossiers of field 2 (land).</summary>
        static IEnumerable<JObject> Land(Request x) => x.Store.Where("dossiers", "linhVucId", 2).Where(d => DossierState(d) != "done");

        static JObject LandDossier(Request x, JObject d, bool steps)
        {
            var row = new JObject
            {
                ["fileId"] = d["hoSoMotCuaId"], ["receiptNumber"] = d["soBienNhan"], ["fullName"] = d["tenNguoiGui"], ["recordTypeName"] = d["trichYeu"],
                ["fieldName"] = d["tenLoaiHoSo"], ["receiveDate"] = Day(d["ngayNhan"]), ["appointDate"] = Day(d["ngayHenTra"]),
                ["statusName"] = DossierState(d) == "overdue" ? "Đang xử lý - quá hạn" : "Đang xử lý - trong hạn",
            };
            if (!steps) return row;
            row["Name_Address"] = d["tenNguoiGui"] + ", " + d["diaChiThuongTru"];
            JObject first = null, last = null;
            foreach (var s in Steps(x, d))
            {
                var step = new JObject { ["processer"] = s.Item2, ["processDate"] = s.Item3?.ToString(Store.DateFormat, CultureInfo.InvariantCulture), ["roleName"] = s.Item1 };
                if (last == null) first = step; else last["children"] = new JArray(step);
                last = step;
            }
            row["treeJobCycle"] = first;
            return row;
        }

        static DateTime Monday(DateTime day) => day.Date.AddDays(-(((int)day.DayOfWeek + 6) % 7));

        // ---- complaints ----

        static object Complaints(Request x)
        {
            var state = x["key"] == "3" ? "open" : x["key"] == "4" ? "overdue" : null;
            var rows = Store.Filter(x.Store.All("complaints"), x, "orgId=phongBanId")
                .Where(c => state == null || Store.State(c, "hanXuLy", "ngayXuLy", DateTime.Now) == state);
            var found = Store.Search(rows, x["keySearch"], "soDon", "trichYeu", "tenNguoiGui").ToList();
            return new JObject { ["tongSo"] = found.Count, ["listStatisticDept"] = JArray.FromObject(Store.Page(found, x).Select(c => Complaint(c, false))) };
        }

        static JObject Complaint(JObject c, bool steps)
        {
            var state = Store.State(c, "hanXuLy", "ngayXuLy", DateTime.Now);
            var row = new JObject
            {
                ["DonThuID"] = Store.Text(c["donThuId"]), ["SoBienNhan"] = c["soDon"], ["HoTen"] = c["tenNguoiGui"], ["TrichYeu"] = c["trichYeu"],
                ["TenLoaiDon"] = c["tenLoaiDon"], ["PhongTiepNhan"] = c["tenPhongBan"], ["NgayNhan"] = Day(c["ngayNhan"]), ["NgayHenTra"] = Day(c["hanXuLy"]),
                ["NgayHoanThanh"] = Day(c["ngayXuLy"]),
                ["TenTrangThai"] = state == "done" ? "Đã giải quyết" : state == "overdue" ? "Chưa giải quyết - trễ hạn" : "Chưa giải quyết - trong hạn",
            };
            if (steps) row["listQuaTrinh"] = new JArray(
                new JObject { ["NgayNhan"] = row["NgayNhan"], ["NgayHenTra"] = row["NgayNhan"], ["NgayHoanThanh"] = row["NgayNhan"], ["TrichYeu"] = "Tiếp nhận đơn", ["TenTrangThai"] = "Đã tiếp nhận" },
                new JObject { ["NgayNhan"] = row["NgayNhan"], ["NgayHenTra"] = row["NgayHenTra"], ["NgayHoanThanh"] = row["NgayHoanThanh"], ["TrichYeu"] = "Giải quyết đơn - " + c["tenPhongBan"], ["TenTrangThai"] = row["TenTrangThai"] });
            return row;
        }

        // ---- violation reports and complaints about late dossiers ----

        static IEnumerable<JObject> Reports(Request x) => x.Store.All("violations").Where(v => !Store.Same(v["TinhTrangID"], 6));

        /// <summary>Waiting for a record (BB: new or transferred) or for a decision (QD: recorded, to decide).</summary>
        static bool Stage(JObject v, string stage) =>
            stage == "BB" ? new[] { 1, 7 }.Any(s => Store.Same(v["TinhTrangID"], s)) : stage == "QD" ? new[] { 2, 9 }.Any(s => Store.Same(v["TinhTrangID"], s)) : true;

        static List<JObject> ByViolationType(Request x, IEnumerable<JObject> reports, string id, string recordInTime, string recordOverdue, string decisionInTime, string decisionOverdue) =>
            reports.Where(Open).GroupBy(v => Key(v["LoaiViPhamID"])).Select(g => new JObject
            {
                [id] = g.Key,
                ["TenLoaiViPham"] = g.First()["TenLoaiViPham"],
                [recordInTime] = g.Count(v => Stage(v, "BB") && State(v) == "open"),
                [recordOverdue] = g.Count(v => Stage(v, "BB") && State(v) == "overdue"),
                [decisionInTime] = g.Count(v => Stage(v, "QD") && State(v) == "open"),
                [decisionOverdue] = g.Count(v => Stage(v, "QD") && State(v) == "overdue"),
            }).ToList();

        /// <summary>
        /// One page of the open reports of a list: TinhTrangID BB or QD for a stage, User for those of
        /// the named user's unit (or the unit of that code); TrangThai CH or QH; of the violation type; in
        /// the unit of a ward user.
        /// </summary>
        static object ReportPage(Request x, IEnumerable<JObject> reports)
        {
            reports = reports.Where(v => Open(v) && Stage(v, x["TinhTrangID"]) && Is(v, x["TrangThai"]));
            reports = Store.Filter(reports, x, "LoaiViPhamID");
            if (x["TinhTrangID"] == "User")
            {
                var user = Account.UserByName(x.Store, x["UserName"]) ?? x.Store.Find("units", "MaDonVi", x["UserName"] ?? "");
                reports = reports.Where(v => user != null && Store.Same(v["DonViID"], user["DonViID"]));
            }
            var unit = x.Store.Find("units", "DonViID", x["DonViID"]);
            if (unit != null && !Store.Same(unit["Cap"], "Huyen")) reports = reports.Where(v => Store.Same(v["DonViID"], unit["DonViID"]));
            reports = Store.Search(reports, x.First("keySearch", "KeySearch"), "NoiDung", "DiaChi", "TenLoaiViPham");
            return Store.Page(reports.OrderByDescending(v => Store.Date(v["NgayPhanAnh"])), x).Select(v => Violations.Row(x, v)).ToList();
        }

        /// <summary>The open complaints about late dossiers, but those sent to spam (state 6).</summary>
        static IEnumerable<JObject> DossierComplaints(Request x) => OpenOnes(x, "dossiercomplaints").Where(c => !Store.Same(c["TinhTrangID"], 6));

        static JObject DossierComplaint(Request x, JObject c)
        {
            var state = State(c);
            var row = (JObject)c.DeepClone();
            row.Remove("NguoiQuanTam");
            row["phanAnhHoSoID"] = row["ViPhamID"] = c["PhanAnhHoSoID"];
            row["ThoiGianPhanAnh"] = c["NgayPhanAnh"];
            row["TinhTrangID"] = state == "done" ? 2 : 1;
            row["TenTinhTrang"] = state == "done" ? "Đã xử lý" : state == "overdue" ? "Quá hạn" : "Đang xử lý";
            row["QuanTam"] = c["NguoiQuanTam"] is JArray a && a.Any(u => Store.Same(u, x["UserID"]));
            return row;
        }

        // ---- tasks by unit and targets ----

        /// <summary>All units' records for a district unit, else the unit's own.</summary>
        static IEnumerable<JObject> InUnit(Request x, IEnumerable<JObject> records)
        {
            var unit = x.Store.Find("units", "DonViID", x["DonViID"]);
            return unit == null || Store.Same(unit["Cap"], "Huyen") ? records : records.Where(m => Store.Same(m["DonViID"], x["DonViID"]));
        }

        static bool Achieved(JObject target) => Store.Date(target["NgayXuLy"]) != null;
    }
}
