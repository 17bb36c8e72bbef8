// Stand-in for the district services' task assignment calls: tasks (data/tasks.json) are
// given by a user (NguoiGiaoID, portal ids as the app sends them) to a person (NguoiThucHienID) or
// a unit (DonViThucHienID), followed by another (NguoiTheoDoiID), reported, then approved or
// returned; each step is kept in "taskprogress". Statuses (TinhTrangID): 1 given, 2 reported and
// waiting, 3 approved (done: NgayHoanThanh), 4 returned. Lists, details, progress and statistics
// are computed from the records at the time of the call, in the shapes the app deserializes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Tasks : IEndpoints
    {
        const string Api = "ServiceAPI_new/api/";

        public void Register(Router r)
        {
            r.Post(Api + "ThongKe_GiaoViecByUserID", MyList);
            r.Get(Api + "ThongKe_GiaoViecChiTiet/{id}", x => Task(x.Store, x["id"]) is JObject t ? Row(t) : null);
            r.Get(Api + "ThongKe_GiaoViecQuaTrinhByID/{id}", Progress);
            r.Post(Api + "App_GiaoViec_Ins_V2", Create);
            r.Post(Api + "App_GetListUser_DonVi", UsersAndUnits);
            r.Post(Api + "App_GetListUser_ByRoleName", Followers);
            r.Post(Api + "App_GiaoViec_Edit", Edit);
            r.Get(Api + "ThongKe_GiaoViec_Delete/{id}", Delete);
            r.Post(Api + "App_PhanCong_Ins", Delegate);
            r.Post(Api + "App_BaoCaoGiaoViec", Report);
            r.Post(Api + "App_Duyet_TraLai_GiaoViec", ApproveOrReturn);
            r.Post(Api + "ThongKe_GiaoViecList", OtherList);
            r.Get(Api + "ThongKe_PCGiaoViec_TheoLD/{userID}/{donviID}", ByGiver);
            r.Post(Api + "App_ThongKe_PCGiaoViec_TheoUser", ByDoer);
        }

        static string Now => DateTime.Now.ToString(Store.DateFormat, CultureInfo.InvariantCulture);

        static JObject Task(Store store, string id) => store.Find("tasks", "GiaoViecID", id);

        static string State(JObject task) => Store.State(task, "HanXuLy", "NgayHoanThanh", DateTime.Now);

        /// <summary>Whether the task is in the state the lists name: CH open, QH overdue, STH open and due within two days; else any unfinished one.</summary>
        static bool InState(JObject task, string state)
        {
            var s = State(task);
            switch ((state ?? "").ToUpperInvariant())
            {
                case "CH": return s == "open";
                case "QH": return s == "overdue";
                case "STH": return s == "open" && Store.Date(task["HanXuLy"]) < DateTime.Today.AddDays(3);
                default: return s != "done";
            }
        }

        internal static bool DoneBy(JObject task, string userID, string donviID) =>
            Store.Same(task["NguoiThucHienID"], userID)
            || ((Store.Number(task["NguoiThucHienID"]) ?? 0) == 0 && !string.IsNullOrEmpty(donviID) && Store.Same(task["DonViThucHienID"], donviID));

        static IEnumerable<JObject> Found(IEnumerable<JObject> tasks, Request r) =>
            Store.Search(tasks, r["keySearch"], "NoiDung", "TenNguoiThucHien", "TenNguoiGiao")
                .OrderByDescending(t => Store.Date(t["NgayGiaoViec"])).ThenByDescending(t => Store.Number(t["GiaoViecID"]));

        /// <summary>A task as the app reads it (App_ThongKe_GiaoViecByUserID_Result).</summary>
        static JObject Row(JObject t)
        {
            var status = (int)(Store.Number(t["TinhTrangID"]) ?? 1);
            return new JObject
            {
                ["GiaoViecID"] = t["GiaoViecID"],
                ["NoiDungGiaoViec"] = t["NoiDung"],
                ["NguoiGiaoID"] = t["NguoiGiaoID"],
                ["TenNguoiGiaoViec"] = t["TenNguoiGiao"],
                ["NguoiThucHienID"] = Store.Number(t["NguoiThucHienID"]) ?? 0,
                ["TenNguoiThucHien"] = t["TenNguoiThucHien"],
                ["DonViThucHienID"] = Store.Number(t["DonViThucHienID"] ?? t["DonViID"]) ?? 0,
                ["NguoiTheoDoiID"] = Store.Number(t["NguoiTheoDoiID"]) ?? 0,
                ["TenNguoiTheoDoi"] = t["TenNguoiTheoDoi"],
                ["NgayGiaoViec"] = t["NgayGiaoViec"],
                ["HanXuLy"] = t["HanXuLy"],
                ["NgayBaoCao"] = t["NgayBaoCao"],
                ["NoiDungBaoCao"] = t["NoiDungBaoCao"],
                ["NoiDungTraLai"] = t["NoiDungTraLai"],
                ["FileGiaoViec"] = t["FileGiaoViec"],
                ["FileBaoCao"] = t["FileBaoCao"],
                ["TinhTrangID"] = status,
                ["DuyetBaoCao"] = status == 2 ? "Chờ duyệt" : status == 3 ? "Đã duyệt" : status == 4 ? "Đã trả lại" : null,
            };
        }

        static List<JObject> Rows(IEnumerable<JObject> tasks, Request r) => Store.Page(tasks, r).Select(Row).ToList();

        /// <summary>
        /// Tasks the user gave (loaiTK DV) or carries out (XL), unfinished or in the state asked
        /// (tinhTrang). Every row carries both counts; an empty first page is one row with
        /// GiaoViecID -1 that carries them.
        /// </summary>
        static object MyList(Request r)
        {
            var all = r.Store.All("tasks").Where(t => InState(t, r["tinhTrang"])).ToList();
            var given = Found(all.Where(t => Store.Same(t["NguoiGiaoID"], r["userID"])), r).ToList();
            var toDo = Found(all.Where(t => DoneBy(t, r["userID"], r["donviID"])), r).ToList();
            var rows = Rows(string.Equals(r["loaiTK"], "XL", StringComparison.OrdinalIgnoreCase) ? toDo : given, r);
            if (rows.Count == 0 && (r.Long("pageNum") ?? 1) <= 1) rows.Add(new JObject { ["GiaoViecID"] = -1 });
            foreach (var row in rows)
            {
                row["totalCount"] = given.Count.ToString(CultureInfo.InvariantCulture);
                row["totalCount_XuLy"] = toDo.Count.ToString(CultureInfo.InvariantCulture);
            }
            return rows;
        }

        /// <summary>
        /// Tasks the user gave (DGV), follows (TheoDoi) or has reported (DBC); or, from the
        /// statistics (ch, qh), the open or overdue tasks NguoiGiaoID gave to the person or unit
        /// (IsDonVi) userID.
        /// </summary>
        static object OtherList(Request r)
        {
            var all = r.Store.All("tasks");
            var user = r["userID"];
            IEnumerable<JObject> rows;
            switch ((r["loaiTK"] ?? "").ToUpperInvariant())
            {
                case "DGV": rows = all.Where(t => Store.Same(t["NguoiGiaoID"], user)); break;
                case "THEODOI": rows = all.Where(t => Store.Same(t["NguoiTheoDoiID"], user)); break;
                case "DBC": rows = all.Where(t => Store.Same(t["NguoiThucHienID"], user) && Store.Date(t["NgayBaoCao"]) != null); break;
                default:
                    var unit = string.Equals(r["IsDonVi"], "True", StringComparison.OrdinalIgnoreCase);
                    rows = all.Where(t => Store.Same(t["NguoiGiaoID"], r["NguoiGiaoID"]) && InState(t, r["loaiTK"])
                        && (unit ? Store.Same(t["DonViThucHienID"], user) && (Store.Number(t["NguoiThucHienID"]) ?? 0) == 0 : Store.Same(t["NguoiThucHienID"], user)));
                    break;
            }
            return Rows(Found(rows, r), r);
        }

        /// <summary>The task's steps: its giving, then each delegation, report, approval or return kept since.</summary>
        static object Progress(Request r)
        {
            var t = Task(r.Store, r["id"]);
            if (t == null) return new JArray();
            var steps = new List<JObject> { Step(t["NoiDung"], t["TenNguoiGiao"], t["TenNguoiThucHien"], t["NgayGiaoViec"], 1, t["FileGiaoViec"]) };
            steps.AddRange(r.Store.Where("taskprogress", "GiaoViecID", r["id"]).OrderBy(s => Store.Date(s["NgayChuyen"])));
            return steps;
        }

        static readonly string[] StepNames = { "", "Đã giao", "Đã báo cáo", "Đã duyệt", "Đã trả lại", "Đã phân công" };

        static JObject Step(JToken content, JToken from, JToken to, JToken date, int status, JToken files) => new JObject
        {
            ["NoiDung"] = content,
            ["NguoiChuyen"] = from,
            ["NguoiNhan"] = to,
            ["NgayChuyen"] = date,
            ["TinhTrangID"] = status,
            ["TenTrangThai"] = StepNames[status],
            ["UpLoadURL"] = files,
        };

        static void Keep(Store store, JObject task, JObject step)
        {
            step["GiaoViecID"] = task["GiaoViecID"];
            store.Insert("taskprogress", step);
        }

        static JObject Token(JObject task, int rows, string message) =>
            new JObject { ["GiaoViecID"] = task?["GiaoViecID"] ?? 0, ["Row_Inserted"] = rows, ["ThongBao"] = message };

        static string Date(Request r, string name) =>
            r.Date(name)?.ToString(Store.DateFormat, CultureInfo.InvariantCulture);

        /// <summary>The person (CN_ and a portal id) or unit (DV_ and its id) a list entry names, as task fields.</summary>
        static JObject Doer(Store store, string entry)
        {
            var parts = (entry ?? "").Trim().Split('_');
            if (parts.Length != 2) return null;
            if (parts[0] == "CN" && store.Find("users", "User_PortalID", parts[1]) is JObject user)
                return new JObject { ["NguoiThucHienID"] = user["User_PortalID"], ["TenNguoiThucHien"] = user["FullName"], ["DonViID"] = user["DonViID"], ["DonViThucHienID"] = user["DonViID"] };
            if (parts[0] == "DV" && store.Find("units", "DonViID", parts[1]) is JObject unit)
                return new JObject { ["NguoiThucHienID"] = 0, ["TenNguoiThucHien"] = unit["TenDonVi"], ["DonViID"] = unit["DonViID"], ["DonViThucHienID"] = unit["DonViID"] };
            return null;
        }

        /// <summary>The people and units ListCB_DV names, each as task fields (null for one not known).</summary>
        static List<JObject> Doers(Request r) =>
            (r["ListCB_DV"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(e => Doer(r.Store, e)).ToList();

        /// <summary>Stores a new task of the request's content, deadline and files for the doer, with the fields of its own kind.</summary>
        static JObject Give(Request r, JObject doer, JObject own)
        {
            var task = new JObject
            {
                ["NoiDung"] = r["NoiDungGiaoViec"],
                ["NguoiGiaoID"] = Store.Number(r["NguoiGiaoViecID"]),
                ["TenNguoiGiao"] = r["TenNguoiGiaoViec"],
                ["NgayGiaoViec"] = Now,
                ["HanXuLy"] = Date(r, "HanXuLyGV"),
                ["NgayHoanThanh"] = null,
                ["TinhTrangID"] = 1,
                ["FileGiaoViec"] = r["TepTin"],
            };
            task.Merge(own);
            task.Merge(doer);
            return r.Store.Insert("tasks", task, "GiaoViecID");
        }

        /// <summary>Gives one task to each person or unit of ListCB_DV; none is given without content, deadline or a known doer.</summary>
        static object Create(Request r)
        {
            var doers = Doers(r);
            if (string.IsNullOrWhiteSpace(r["NoiDungGiaoViec"]) || Date(r, "HanXuLyGV") == null || doers.Count == 0 || doers.Contains(null))
                return Token(null, 0, "Không giao được việc");
            JObject first = null;
            foreach (var doer in doers)
            {
                var kept = Give(r, doer, new JObject { ["NguoiTheoDoiID"] = Store.Number(r["NguoiTheoDoiID"]) ?? 0, ["TenNguoiTheoDoi"] = r["TenNguoiTheoDoi"] });
                first = first ?? kept;
            }
            return Token(first, doers.Count, "Đã giao việc cho " + doers.Count + " cán bộ/đơn vị");
        }

        /// <summary>Changes the task's content, deadline, files, doer and follower.</summary>
        static object Edit(Request r)
        {
            var t = Task(r.Store, r["GiaoViecID"]);
            if (t == null || string.IsNullOrWhiteSpace(r["NoiDungGiaoViec"])) return null;
            t["NoiDung"] = r["NoiDungGiaoViec"];
            t["HanXuLy"] = Date(r, "HanXuLyGV") ?? Store.Text(t["HanXuLy"]);
            t["FileGiaoViec"] = r["TepTin"];
            if (Store.Number(r["NguoiThucHienID"]) is long doer && doer > 0)
            {
                t["NguoiThucHienID"] = doer;
                t["TenNguoiThucHien"] = r["TenNguoiThucHien"];
            }
            if (Store.Number(r["DonViThucHienID"]) is long unit && unit > 0) t["DonViThucHienID"] = unit;
            t["NguoiTheoDoiID"] = Store.Number(r["NguoiTheoDoiID"]) ?? 0;
            t["TenNguoiTheoDoi"] = r["TenNguoiTheoDoi"];
            return Token(t, 1, "Đã chỉnh sửa");
        }

        static object Delete(Request r)
        {
            var id = r["id"];
            r.Store.Remove("taskprogress", s => Store.Same(s["GiaoViecID"], id));
            return r.Store.Remove("tasks", t => Store.Same(t["GiaoViecID"], id));
        }

        /// <summary>The doer of a task gives it on to each person or unit of ListCB_DV (a child task each, GiaoViec_ParentID); each step is kept on the task.</summary>
        static object Delegate(Request r)
        {
            var parent = Task(r.Store, r["GiaoViec_ParentID"]);
            var doers = Doers(r);
            if (parent == null || doers.Count == 0 || doers.Contains(null) || string.IsNullOrWhiteSpace(r["NoiDungGiaoViec"]) || Date(r, "HanXuLyGV") == null)
                return null;
            JObject first = null;
            foreach (var doer in doers)
            {
                var kept = Give(r, doer, new JObject { ["GiaoViec_ParentID"] = parent["GiaoViecID"] });
                first = first ?? kept;
                Keep(r.Store, parent, Step(r["NoiDungGiaoViec"], r["TenNguoiGiaoViec"], doer["TenNguoiThucHien"], Now, 5, r["TepTin"]));
            }
            return Token(first, doers.Count, "Đã phân công");
        }

        /// <summary>The doer reports on an unfinished task: it waits for approval.</summary>
        static object Report(Request r)
        {
            var t = Task(r.Store, r["GiaoViecID"]);
            if (t == null || State(t) == "done" || string.IsNullOrWhiteSpace(r["NoiDungGiaoViec"])) return null;
            t["TinhTrangID"] = 2;
            t["NgayBaoCao"] = Now;
            t["NoiDungBaoCao"] = r["NoiDungGiaoViec"];
            t["FileBaoCao"] = r["TepTin"];
            Keep(r.Store, t, Step(r["NoiDungGiaoViec"], t["TenNguoiThucHien"], t["TenNguoiGiao"], Now, 2, r["TepTin"]));
            return Token(t, 1, "Đã báo cáo");
        }

        /// <summary>The giver approves a waiting report (the task is done) or returns it with a reason.</summary>
        static object ApproveOrReturn(Request r)
        {
            var t = Task(r.Store, r["GiaoViecID"]);
            if (t == null || !Store.Same(t["NguoiGiaoID"], r["NguoiGiaoViecID"]) || (Store.Number(t["TinhTrangID"]) ?? 1) != 2) return null;
            var approve = string.Equals(r["IsDuyet"], "True", StringComparison.OrdinalIgnoreCase);
            if (!approve && string.IsNullOrWhiteSpace(r["NoiDungGiaoViec"])) return null;
            t["TinhTrangID"] = approve ? 3 : 4;
            if (approve) t["NgayHoanThanh"] = Now;
            else t["NoiDungTraLai"] = r["NoiDungGiaoViec"];
            Keep(r.Store, t, Step(approve ? t["NoiDungBaoCao"] : r["NoiDungGiaoViec"], r["TenNguoiGiaoViec"], t["TenNguoiThucHien"], Now, approve ? 3 : 4, null));
            return Token(t, 1, approve ? "Đã duyệt" : "Đã trả lại");
        }

        static JObject Person(JObject user) => new JObject
        {
            ["UserID"] = user["User_PortalID"],
            ["FullName"] = user["FullName"],
            ["Avatar"] = user["UrlImage"],
            ["DonViID"] = user["DonViID"],
            ["IsDonVi"] = false,
            ["Loai"] = "CN_" + Store.Text(user["User_PortalID"]),
        };

        /// <summary>The people (other than the caller) and units a task can be given to; IsDonVi True gives units only, False people only.</summary>
        static object UsersAndUnits(Request r)
        {
            var filter = r["IsDonVi"];
            var rows = new List<JObject>();
            if (!string.Equals(filter, "True", StringComparison.OrdinalIgnoreCase))
                rows.AddRange(r.Store.All("users").Where(u => !Store.Same(u["User_PortalID"], r["userID"])).Select(u =>
                {
                    var row = Person(u);
                    row["TenDonVi"] = r.Store.Find("units", "DonViID", Store.Text(u["DonViID"]))?["TenDonVi"];
                    return row;
                }));
            if (!string.Equals(filter, "False", StringComparison.OrdinalIgnoreCase))
                rows.AddRange(r.Store.All("units").Select(u => new JObject
                {
                    ["UserID"] = null,
                    ["FullName"] = u["TenDonVi"],
                    ["TenDonVi"] = u["TenDonVi"],
                    ["DonViID"] = u["DonViID"],
                    ["IsDonVi"] = true,
                    ["Loai"] = "DV_" + Store.Text(u["DonViID"]),
                }));
            return Store.Page(Store.Search(rows, r["KeySearch"], "FullName"), r);
        }

        /// <summary>The people other than the caller who hold a role of the module RoleName names (GiaoViec_LD: GiaoViec_*): the followers a task can have.</summary>
        static object Followers(Request r)
        {
            var role = r["RoleName"] ?? "";
            var module = role.Contains("_") ? role.Substring(0, role.LastIndexOf('_') + 1) : role;
            if (module.Length == 0) return new JArray();
            var rows = r.Store.All("users").Where(u => (Store.Text(u["RoleName"]) ?? "").StartsWith(module, StringComparison.OrdinalIgnoreCase)
                && !Store.Same(u["User_PortalID"], r["userID"])).Select(Person);
            return Store.Page(Store.Search(rows, r["KeySearch"], "FullName"), r);
        }

        /// <summary>The district's open and overdue tasks by the one who gave them.</summary>
        static object ByGiver(Request r) =>
            r.Store.All("tasks").Where(t => State(t) != "done").GroupBy(t => Store.Text(t["NguoiGiaoID"])).Select(g => new JObject
            {
                ["ID"] = g.First()["NguoiGiaoID"],
                ["userID"] = g.First()["NguoiGiaoID"],
                ["NguoiGiaoID"] = g.First()["NguoiGiaoID"],
                ["FullName"] = g.First()["TenNguoiGiao"],
                ["ConHan"] = g.Count(t => State(t) == "open"),
                ["QuaHan"] = g.Count(t => State(t) == "overdue"),
            }).ToList();

        /// <summary>The unfinished tasks userID gave, by the person or unit doing them; with tinhTrang ch or qh, those that have open or overdue ones.</summary>
        static object ByDoer(Request r) =>
            r.Store.All("tasks").Where(t => State(t) != "done" && Store.Same(t["NguoiGiaoID"], r["userID"]))
                .GroupBy(t => (Store.Number(t["NguoiThucHienID"]) ?? 0) == 0 ? "DV_" + Store.Text(t["DonViThucHienID"]) : Store.Text(t["NguoiThucHienID"]))
                .Select(g => new JObject
                {
                    ["ID"] = g.Key.StartsWith("DV_") ? g.First()["DonViThucHienID"] : g.First()["NguoiThucHienID"],
                    ["IsDonVi"] = g.Key.StartsWith("DV_"),
                    ["NguoiGiaoID"] = g.First()["NguoiGiaoID"],
                    ["FullName"] = g.First()["TenNguoiThucHien"],
                    ["ConHan"] = g.Count(t => State(t) == "open"),
                    ["QuaHan"] = g.Count(t => State(t) == "overdue"),
                })
                .Where(x => !(string.Equals(r["tinhTrang"], "ch", StringComparison.OrdinalIgnoreCase) && (int)x["ConHan"] == 0)
                         && !(string.Equals(r["tinhTrang"], "qh", StringComparison.OrdinalIgnoreCase) && (int)x["QuaHan"] == 0))
                .ToList();
    }
}
