// Stand-in for the statistics web pages the app shows in a WebView: SourceWeb/ThongKe/<report>
// counts the urban-order reports as the statistics calls do (MaPhuong, TuNgay, DenNgay from the address), and
// the satisfaction server's Admin/ThongKeDashboard/TyLeHaiLong<NHS|TKQ> counts the ratings of the account named
// by UserName (ratings' TaiKhoan) given at that step (GiaiDoan: on handing in a dossier, on its result). Each
// answers a plain HTML table; an unknown report answers 404.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    /// <summary>
    /// Register binds both routes; Reports and Satisfaction each build rows of a name and its
    /// values and pass them to Page, which writes a heading row from the first column's name and
    /// the column labels, then one table row per entry, escaping &amp;, &lt; and &gt; in the title
    /// and every cell. Report columns count Violations.Counted(x) against each of
    /// Violations.Headings.
    /// </summary>
    public class WebPages : IEndpoints
    {
        static readonly string[] Labels = { "Nhận", "Tồn", "Biên bản", "Báo cáo", "Đang xử lý", "Chưa quyết định", "Đã quyết định" };

        public void Register(Router r)
        {
            r.Get("SourceWeb/ThongKe/{report}", Reports);
            r.Get("Admin/ThongKeDashboard/{report}", Satisfaction);
        }

        static object Reports(Request x)
        {
            var reports = Violations.Counted(x);
            IEnumerable<object> counts(IEnumerable<JObject> some) => Violations.Headings.Select(h => (object)some.Count(v => Violations.Counts(v, h)));
            switch (x["report"])
            {
                case "ThongKeViPhamTongHop":
                    return Page("Tình hình lập biên bản, báo cáo", "Địa bàn", Labels, new[] { ("Tổng cộng", counts(reports)) });
                case "ThongKeViPhamTheoPhuong":
                    return Page("Tình hình xử lý theo phường", "Phường", Labels,
                        x.Store.All("wards").Select(w => (Store.Text(w["TenPhuong"]), counts(reports.Where(v => Store.Same(v["MaPhuong"], w["MaPhuong"]))))));
                case "ThongKeViPhamTheoLoai":
                    return Page("Tình hình xử lý theo loại vi phạm", "Loại vi phạm", Labels,
                        x.Store.All("violationtypes").Select(t => (Store.Text(t["TenLoaiViPham"]), counts(reports.Where(v => Store.Same(v["LoaiViPhamID"], t["LoaiViPhamID"]))))));
                case "ThongKeQuyetDinh":
                    return Page("Quyết định đã ban hành", "Loại quyết định", new[] { "Số quyết định" },
                        x.Store.All("decisiontypes").Select(t => (Store.Text(t["Ten"]), (IEnumerable<object>)new object[]
                            { reports.Count(v => Violations.Counts(v, "DaQD") && Store.Same(v["LoaiQuyetDinhID"], t["ID"])) })));
            }
            return Response.NotFound("SourceWeb/ThongKe/" + x["report"]);
        }

        static object Satisfaction(Request x)
        {
            var step = x["report"] == "TyLeHaiLongNHS" ? "NHS" : x["report"] == "TyLeHaiLongTKQ" ? "TKQ" : null;
            if (step == null) return Response.NotFound("Admin/ThongKeDashboard/" + x["report"]);
            var ratings = x.Store.Where("ratings", "TaiKhoan", x["UserName"]).Where(g => Store.Same(g["GiaiDoan"], step)).ToList();
            int satisfied = ratings.Count(g => Store.Same(g["IsHaiLong"], true));
            return Page(step == "NHS" ? "Tỷ lệ đánh giá hài lòng nộp hồ sơ" : "Tỷ lệ đánh giá hài lòng trả kết quả", "Tài khoản",
                new[] { "Lượt đánh giá", "Hài lòng", "Không hài lòng", "Tỷ lệ hài lòng" },
                new[] { (x["UserName"], (IEnumerable<object>)new object[] { ratings.Count, satisfied, ratings.Count - satisfied, Store.Percent(satisfied, ratings.Count) }) });
        }

        static Response Page(string title, string first, string[] columns, IEnumerable<(string Name, IEnumerable<object> Values)> rows)
        {
            string e(object text) => (text?.ToString() ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
            var html = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + e(title) + "</title></head><body><h3>" + e(title) + "</h3><table>");
            html.Append("<tr>" + string.Concat(new[] { first }.Concat(columns).Select(c => "<th>" + e(c) + "</th>")) + "</tr>");
            foreach (var row in rows)
                html.Append("<tr>" + string.Concat(new object[] { row.Name }.Concat(row.Values).Select(v => "<td>" + e(v) + "</td>")) + "</tr>");
            return Response.Text(html.Append("</table></body></html>").ToString(), 200, "text/html; charset=utf-8");
        }
    }
}
