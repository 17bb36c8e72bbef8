// Stand-in for the district services' repair registrations: the appraisal, approval and
// lookup lists, a registration's work items, the reasons to accept or reject, the appraisal and
// approval decisions and the site-visit appointments. Registrations are in data/qlxd_repairs.json
// (MaTinhTrang: CTD awaiting appraisal, TLD awaiting approval, BS returned for more, HUY
// rejected, LDD approved, KGQ not approved), their work items in qlxd_repairitems.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Repairs : IEndpoints
    {
        public void Register(Router r)
        {
            r.Post("ServiceAPI_new/api/SuaChuaTrucTuyen_DashboardList", x => List(x, "CTD"));
            r.Post("ServiceAPI_new/api/DuyetDangKySuaChua_DashboardList", x => List(x, "TLD"));
            r.Post("ServiceAPI_new/api/DangKySuaChua_DashboardList", x => List(x, x["TrangThai"]));
            r.Post("ServiceAPI_new/api/App_QLXD_HANGMUCSUACHUA_GetBySuaChua", x => x.Store.Where("qlxd_repairitems", "HoSoID", x["HoSoID"]));
            r.Post("Service_QLXD/api/GET_DM_LYDO", x => x.Store.Where("qlxd_reasons", "PhanLoai", ReasonKind(x["PhanLoai"])));
            r.Post("ServiceAPI_new/api/XacNhanCongTrinh", XacNhan);
            r.Post("ServiceAPI_new/api/HenLichXacMinhCongTrinh", HenLich);
        }

        /// <summary>The reason lists by the name the app posts (PhanLoaiLyDo): appraisal, start of works, approval.</summary>
        static string ReasonKind(string phanLoai)
        {
            switch (phanLoai)
            {
                case "ThamDinhCongTrinh": case "THAMDINH": return "0";
                case "XacNhanKhoiCong": return "1";
                case "LanhDaoDuyet": return "2";
                default: return phanLoai;
            }
        }

        /// <summary>The registrations in a state (all when none), of the user's ward when the user has one, newest first, one page.</summary>
        static object List(Request r, string maTinhTrang)
        {
            IEnumerable<JObject> rows = r.Store.All("qlxd_repairs");
            if (!string.IsNullOrEmpty(maTinhTrang)) rows = rows.Where(x => Store.Same(x["MaTinhTrang"], maTinhTrang));
            var phuong = r.Long("PhuongXaID_CurrentUser") ?? 0;
            if (phuong > 0) rows = rows.Where(x => Store.Same(x["PhuongXaID"], phuong));
            rows = Store.Search(rows, r["KeySearch"], "ChuDauTu", "DiaChi");
            rows = rows.OrderByDescending(x => Store.Date(x["NgayTao"]));
            return new JArray(Store.Page(rows, r).Select(x => Registration(r.Store, x)));
        }

        /// <summary>A registration as the lists read it (SuaChuaResult): its state's name and its work items.</summary>
        static JObject Registration(Store store, JObject record)
        {
            var result = (JObject)record.DeepClone();
            result["TenTinhTrang"] = store.Find("qlxd_repairstatuses", "MaTinhTrang", Store.Text(record["MaTinhTrang"]))?["TenTinhTrang"];
            result["DSHangMuc"] = new JArray(store.Where("qlxd_repairitems", "HoSoID", Store.Text(record["ID"])));
            return result;
        }

        /// <summary>
        /// An appraisal (TLD: accepted and sent for approval; BS: returned for more; HUY: rejected,
        /// with the work items rated in HangMucjson) or an approval (LanhDaoDuyet: LDD approved, KGQ
        /// not). The state is MaTinhTrang; files come as ListFile. Answers 1, or 0 for no such registration.
        /// </summary>
        static object XacNhan(Request r)
        {
            var record = r.Store.Find("qlxd_repairs", "ID", r["ID"]);
            var state = r["MaTinhTrang"];
            if (record == null || string.IsNullOrEmpty(state)) return 0;
            record["MaTinhTrang"] = state;
            var now = DateTime.Now.ToString(Store.DateFormat);
            if (string.Equals(r["LanhDaoDuyet"], "True", StringComparison.OrdinalIgnoreCase))
            {
                record["YKienLanhDao"] = r["YkienLanhDao"];
                record["NgayLanhDaoYKien"] = now;
                record["LanhDaoDuyet"] = r["TenCanBo"];
                return 1;
            }
            record["IsDongY"] = state == "TLD";
            record["YKienDeXuat"] = r["NoiDungKhongDongY"];
            record["NguoiThamDinh"] = r["TenCanBo"];
            record["NgayThamDinh"] = now;
            var files = ParseArray(r["ListFile"]);
            foreach (var file in files.OfType<JObject>())
            {
                file["TableID"] = record["ID"];
                file["LoaiTep"] = 3;
            }
            if (files.Count > 0) record["lstTepDinhKemThamDinh"] = files;
            foreach (var rating in ParseArray(r["HangMucjson"]).OfType<JObject>())
            {
                var item = r.Store.Find("qlxd_repairitems", "HangMucSuaChuaID", Store.Text(rating["HangMucSuaChuaID"]));
                if (item == null) continue;
                item["ThamDinh"] = rating["ThamDinh"];
                item["NoiDungThamDinh"] = rating["NoiDungThamDinh"];
            }
            return 1;
        }

        static JArray ParseArray(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return new JArray();
            try { return JToken.Parse(json) as JArray ?? new JArray(); }
            catch (Newtonsoft.Json.JsonException) { return new JArray(); }
        }

        /// <summary>A site-verification appointment on a registration: who, when and what. Answers 1, or 0 for no such registration.</summary>
        static object HenLich(Request r)
        {
            var record = r.Store.Find("qlxd_repairs", "ID", r["ID"]);
            var date = Site.Posted(r, "NgayHenKiemTra");
            if (record == null || date == null) return 0;
            record["NguoiHenKiemTra"] = r["NguoiHenKiemTra"];
            record["NoiDungHenKiemTra"] = r["NoiDungHenKiemTra"];
            record["NgayHenKiemTra"] = date.Value.ToString(Store.DateFormat);
            return 1;
        }
    }
}
