// Stand-in for the district services' home-page figures (and the pending-work reminder lists): module
// totals (data/modules.json says which collection each module counts), assigned-task totals, the
// report periods, one-stop dossier and complaint figures of vi-dashboard-api, the day's schedule and
// the user's open directives.
// Every figure is counted from the store's records at the time of the call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Home : IEndpoints
    {
        const string VanBan = "vi-dashboard-api-1.0/";

        public void Register(Router r)
        {
            r.Post("ServiceAPI_new/api/ThongKeTong_Dashboard", Modules);
            r.Get("ServiceAPI_new/api/ThongKe_GiaoViec_Tong/{userID}/{donviID}/{roleName}", TaskTotals);
            r.Get("ServiceAPI_new/api/App_DMThoiGianHSXL_GetAll", Periods);
            r.Post(VanBan + "iso/getsoluong_xlcv", MyWorkCounts);
            r.Post(VanBan + "iso/get_thongkedunghan", OnTime);
            r.Post(VanBan + "iso/get_thongketrehannhatbylinhvuc", LatestField);
            r.Post(VanBan + "iso/rpt_soluonghoso_donvi_theocap", DossiersByLevel);
            r.Post(VanBan + "iso/gethongtinnhacviecbycode", MyWorkList);
            r.Post(VanBan + "kntc/thongke_KNTC", r2 => ComplaintTotals(r2.Store.All("complaints")));
            r.Post(VanBan + "kntc/thongkebyDept_KNTC", ComplaintsByDepartment);
            r.Post(VanBan + "lich_cong_tac/lichTrongTuanTheoNguoiDung", Schedule);
            r.Post("ServiceAPI_new/api/thongKeChiDaoNhacViec", MyDirectives);
        }

        static string Iso(DateTime? d) => d?.ToString(Store.DateFormat, CultureInfo.InvariantCulture);

        /// <summary>A date as the app shows it (dd/MM/yyyy), for the strings it shows as they come.</summary>
        static string Day(JToken t) => Store.Date(t)?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        /// <summary>The modules of the home page: processed (dxl), open (ch) and overdue (qh) records of each.</summary>
        static object Modules(Request r)
        {
            var now = DateTime.Now;
            var result = new JArray();
            foreach (var module in r.Store.All("modules"))
            {
                // Reports sent to spam (state 6) are left out, as the modules' own pages leave them out.
                IEnumerable<JObject> rows = r.Store.All((string)module["collection"]).Where(x => !Store.Same(x["TinhTrangID"], 6));
                if (module["where"] is JObject where)
                    foreach (var p in where.Properties()) rows = rows.Where(x => Store.Same(x[p.Name], Store.Text(p.Value)));
                if (!string.IsNullOrEmpty(r["phuong"])) rows = rows.Where(x => Store.Same(x[(string)module["ward"] ?? "MaPhuong"], r["phuong"]));
                // A ward user's report figures count the reports of the user's unit, as the handling lists do.
                if ((string)module["collection"] == "violations") rows = Violations.OfUsersUnit(r, rows);
                if (module["user"] != null) rows = rows.Where(x => Store.Same(x[(string)module["user"]], r["UserName"]));
                var states = rows.Select(x => Store.State(x, (string)module["deadline"] ?? "HanXuLy", (string)module["done"] ?? "NgayXuLy", now)).ToList();
                int done = states.Count(s => s == "done"), open = states.Count(s => s == "open"), overdue = states.Count(s => s == "overdue");
                result.Add(new JObject
                {
                    ["keyModule"] = module["keyModule"],
                    ["name"] = module["name"],
                    ["dxl"] = (string)module["count"] == "pending" ? open + overdue : done,
                    ["ch"] = open,
                    ["qh"] = overdue,
                    ["donviID"] = module["donviID"]?.ToString() ?? "",
                });
            }
            return result;
        }

        /// <summary>
        /// The tasks the role's list opens on (open, overdue, due within two days): those the user gave
        /// for a leader or head of department (GiaoViec_LD, _TP), else those the user carries out; and
        /// the district's tasks by giver (_TT), as the assignment statistics page that writes its totals to that tile counts them.
        /// </summary>
        static object TaskTotals(Request r)
        {
            var now = DateTime.Now;
            var tasks = r.Store.All("tasks");
            var given = tasks.Where(t => Store.Same(t["NguoiGiaoID"], r["userID"])).ToList();
            var listed = r["roleName"] == "GiaoViec_LD" || r["roleName"] == "GiaoViec_TP" ? given
                : tasks.Where(t => Tasks.DoneBy(t, r["userID"], r["donviID"])).ToList();
            int Count(List<JObject> list, string state) => list.Count(t => Store.State(t, "HanXuLy", "NgayHoanThanh", now) == state);
            var dueSoon = listed.Count(t => Store.State(t, "HanXuLy", "NgayHoanThanh", now) == "open" && Store.Date(t["HanXuLy"]) < now.Date.AddDays(3));
            return new JObject
            {
                ["ConHan"] = Count(listed, "open"),
                ["QuaHan"] = Count(listed, "overdue"),
                ["SapDenHan"] = dueSoon.ToString(CultureInfo.InvariantCulture),
                ["Tong"] = Count(listed, "open") + Count(listed, "overdue"),
                ["ConHan_TT"] = Count(tasks, "open"),
                ["QuaHan_TT"] = Count(tasks, "overdue"),
                ["Tong_TT"] = Count(tasks, "open") + Count(tasks, "overdue"),
            };
        }

        /// <summary>The report periods the home page offers, from today's date; last week is the default.</summary>
        static object Periods(Request r)
        {
            var today = DateTime.Today;
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            var month = new DateTime(today.Year, today.Month, 1);
            var quarter = new DateTime(today.Year, (today.Month - 1) / 3 * 3 + 1, 1);
            var periods = new[]
            {
                ("TUANNAY", "Tuần này", monday, monday.AddDays(6)),
                ("TUANTRUOC", "Tuần trước", monday.AddDays(-7), monday.AddDays(-1)),
                ("THANGNAY", "Tháng này", month, month.AddMonths(1).AddDays(-1)),
                ("THANGTRUOC", "Tháng trước", month.AddMonths(-1), month.AddDays(-1)),
                ("QUYNAY", "Quý này", quarter, quarter.AddMonths(3).AddDays(-1)),
                ("NAMNAY", "Năm nay", new DateTime(today.Year, 1, 1), new DateTime(today.Year, 12, 31)),
            };
            return periods.Select((p, i) => new JObject
            {
                ["ID"] = i + 1,
                ["MaThoiGian"] = p.Item1,
                ["TenThoiGian"] = p.Item2,
                ["NgayBatDau"] = Iso(p.Item3),
                ["NgayKetThuc"] = Iso(p.Item4),
                ["isDefault"] = p.Item1 == "TUANTRUOC",
            }).ToList();
        }

        static bool Open(JObject x, string doneField) => Store.Date(x[doneField]) == null;

        /// <summary>Open one-stop dossiers and complaints that the user handles.</summary>
        static object MyWorkCounts(Request r)
        {
            var user = r["username"];
            return new[]
            {
                new JObject
                {
                    ["hsmc"] = r.Store.Where("dossiers", "nguoiXuLy", user).Count(x => Open(x, "ngayHoanThanh")),
                    ["kntc"] = r.Store.Where("complaints", "nguoiXuLy", user).Count(x => Open(x, "ngayXuLy")),
                    ["cd"] = r.Store.Where("directives", "NguoiXuLy", user).Count(x => Open(x, "NgayXuLy")),
                }
            };
        }

        /// <summary>The user's open directives ("directives": NguoiXuLy, HanXuLy, NgayXuLy) by unit, in time (CH) and overdue (QH).</summary>
        static object MyDirectives(Request r)
        {
            var now = DateTime.Now;
            return r.Store.Where("directives", "NguoiXuLy", r["userName"]).Where(x => Open(x, "NgayXuLy"))
                .GroupBy(x => Store.Text(x["DonViID"])).Select(g =>
                {
                    int overdue = g.Count(x => Store.State(x, "HanXuLy", "NgayXuLy", now) == "overdue");
                    return new JObject
                    {
                        ["donViId"] = Store.Number(g.First()["DonViID"]) ?? 0,
                        ["tenDonVi"] = r.Store.Find("units", "DonViID", g.Key)?["TenDonVi"] ?? g.First()["TenDonVi"],
                        ["conHan"] = g.Count() - overdue,
                        ["conHanCode"] = "CH",
                        ["quaHan"] = overdue,
                        ["quaHanCode"] = "QH",
                    };
                }).ToList();
        }

        /// <summary>Dossiers finished between tuNgay and denNgay (whole days).</summary>
        static List<JObject> Finished(Request r)
        {
            var from = r.Date("tuNgay") ?? DateTime.MinValue;
            var to = (r.Date("denNgay") ?? DateTime.MaxValue.Date.AddDays(-1)).Date.AddDays(1);
            return r.Store.All("dossiers").Where(x => Store.Date(x["ngayHoanThanh"]) is DateTime d && d >= from && d < to).ToList();
        }

        static bool Late(JObject dossier)
        {
            var due = Store.Date(dossier["ngayHenTra"]);
            return due != null && Store.Date(dossier["ngayHoanThanh"]) >= due.Value.Date.AddDays(1);
        }

        static object OnTime(Request r)
        {
            var done = Finished(r);
            int late = done.Count(Late), onTime = done.Count - late;
            return new JObject
            {
                ["tuNgay"] = r["tuNgay"],
                ["denNgay"] = r["denNgay"],
                ["soLuongGQ"] = done.Count,
                ["soLuongGQDH"] = onTime,
                ["soLuongGQQH"] = late,
                ["phantramDungHan"] = Store.Percent(onTime, done.Count),
                ["phantramQuaHan"] = Store.Percent(late, done.Count),
            };
        }

        /// <summary>The field with the largest share of dossiers finished late in the period.</summary>
        static object LatestField(Request r)
        {
            var worst = Finished(r).GroupBy(x => Store.Text(x["linhVucId"]))
                .Select(g => new { First = g.First(), Count = g.Count(), Late = g.Count(Late) })
                .OrderByDescending(g => (double)g.Late / g.Count).ThenByDescending(g => g.Late).FirstOrDefault();
            return new JObject
            {
                ["linhVucId"] = worst?.First["linhVucId"] ?? 0,
                ["tenLinhVuc"] = worst?.First["tenLinhVuc"] ?? "",
                ["donViId"] = worst?.First["donViId"] ?? 0,
                ["cap"] = worst?.First["cap"],
                ["soLuongDaGQ"] = worst?.Count ?? 0,
                ["soLuongDaGQQH"] = worst?.Late ?? 0,
                ["phantramQuaHan"] = Store.Percent(worst?.Late ?? 0, worst?.Count ?? 0),
            };
        }

        /// <summary>Dossiers in hand (received in the period, not finished) by level, or by unit within one level.</summary>
        static object DossiersByLevel(Request r)
        {
            var now = DateTime.Now;
            var from = r.Date("tuNgay") ?? DateTime.MinValue;
            var to = (r.Date("denNgay") ?? DateTime.MaxValue.Date.AddDays(-1)).Date.AddDays(1);
            var cap = r["cap"];
            var rows = r.Store.All("dossiers").Where(x => Open(x, "ngayHoanThanh") && Store.Date(x["ngayNhan"]) is DateTime d && d >= from && d < to);
            if (!string.IsNullOrEmpty(cap)) rows = rows.Where(x => Store.Same(x["cap"], cap));
            return rows.GroupBy(x => string.IsNullOrEmpty(cap) ? Store.Text(x["cap"]) : Store.Text(x["donViId"])).Select(g =>
            {
                var first = g.First();
                int overdue = g.Count(x => Store.State(x, "ngayHenTra", "ngayHoanThanh", now) == "overdue");
                return new JObject
                {
                    ["cap"] = first["cap"],
                    ["tenCap"] = Store.Same(first["cap"], "capXa") ? "Hồ sơ cấp Xã" : "Hồ sơ cấp Huyện",
                    ["donViId"] = string.IsNullOrEmpty(cap) ? 0 : first["donViId"],
                    ["tenDonVi"] = string.IsNullOrEmpty(cap) ? null : first["tenDonVi"],
                    ["conHan"] = g.Count() - overdue,
                    ["quaHan"] = overdue,
                    ["tongSo"] = g.Count(),
                };
            }).ToList();
        }

        /// <summary>The user's open dossiers ("hsmc") or complaints ("kntc") as a reminder list, paged; dates as dd/MM/yyyy.</summary>
        static object MyWorkList(Request r)
        {
            var complaints = string.Equals(r["resourcecode"], "kntc", StringComparison.OrdinalIgnoreCase);
            var rows = complaints
                ? r.Store.Where("complaints", "nguoiXuLy", r["username"]).Where(x => Open(x, "ngayXuLy"))
                : r.Store.Where("dossiers", "nguoiXuLy", r["username"]).Where(x => Open(x, "ngayHoanThanh"));
            var found = Store.Search(rows, r["keySearch"], "soBienNhan", "soDon", "maHoSo", "trichYeu", "tenNguoiGui").ToList();
            var now = DateTime.Now;
            var items = Store.Page(found, r).Select(x => new JObject
            {
                ["id"] = x[complaints ? "donThuId" : "hoSoMotCuaId"],
                ["soBienNhan"] = x[complaints ? "soDon" : "soBienNhan"],
                ["soBienNhanSapXep"] = x[complaints ? "soDon" : "soBienNhan"],
                ["maHoSo"] = x["maHoSo"] ?? x["soDon"],
                ["trichYeu"] = x["trichYeu"],
                ["tenLoaiDon"] = x["tenLoaiDon"] ?? x["tenLoaiHoSo"],
                ["tenNguoiGui"] = x["tenNguoiGui"],
                ["ngayNhan"] = Day(x["ngayNhan"]),
                ["ngayHenTra"] = Day(x[complaints ? "hanXuLy" : "ngayHenTra"]),
                ["ngayHoanThanh"] = Day(x[complaints ? "ngayXuLy" : "ngayHoanThanh"]),
                ["nguoiXuLy"] = x["nguoiXuLy"],
                ["phongTiepNhan"] = x["phongTiepNhan"] ?? x["tenPhongBan"],
                ["tenTrangThai"] = Store.State(x, complaints ? "hanXuLy" : "ngayHenTra", complaints ? "ngayXuLy" : "ngayHoanThanh", now) == "overdue" ? "Quá hạn" : "Trong hạn",
            }).ToList();
            return new JObject { ["tongSo"] = found.Count, ["danhSachDonThu"] = JArray.FromObject(items) };
        }

        static JObject ComplaintTotals(IEnumerable<JObject> complaints)
        {
            var now = DateTime.Now;
            var states = complaints.Select(x => Store.State(x, "hanXuLy", "ngayXuLy", now)).ToList();
            return new JObject
            {
                ["chuaXuLyDungHan"] = states.Count(s => s == "open"),
                ["chuaXuLyTreHan"] = states.Count(s => s == "overdue"),
                ["daXuLy"] = states.Count(s => s == "done"),
            };
        }

        static object ComplaintsByDepartment(Request r) =>
            r.Store.All("complaints").GroupBy(x => Store.Text(x["phongBanId"])).Select(g =>
            {
                var totals = ComplaintTotals(g);
                totals["phongBanId"] = g.First()["phongBanId"];
                totals["tenPhongBan"] = g.First()["tenPhongBan"];
                return totals;
            }).ToList();

        /// <summary>The user's meetings between tuNgay and denNgay (no user: everyone's, the committee's schedule); ngayhop as yyyy-MM-dd, as the schedule tab parses it.</summary>
        static object Schedule(Request r)
        {
            var from = r.Date("tuNgay") ?? DateTime.MinValue;
            var to = (r.Date("denNgay") ?? DateTime.MaxValue.Date.AddDays(-1)).Date.AddDays(1);
            var rows = (string.IsNullOrEmpty(r["nguoiDungId"]) ? r.Store.All("schedules") : r.Store.Where("schedules", "nguoiDung", r["nguoiDungId"]))
                .Where(x => Store.Date(x["ngayhop"]) is DateTime d && d >= from && d < to)
                .OrderBy(x => Store.Date(x["ngayhop"])).ThenBy(x => Store.Text(x["giohop"])).ToList();
            var page = Store.Page(rows, r).Select(x =>
            {
                var item = (JObject)x.DeepClone();
                item["ngayhop"] = Store.Date(x["ngayhop"])?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                return item;
            }).ToList();
            return new JObject { ["total"] = rows.Count, ["listSchedule"] = JArray.FromObject(page) };
        }
    }
}
