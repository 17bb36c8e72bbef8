// Stand-in for the district services' search tab: documents (data/documents.json, each with
// its attached files, kept under data/files/) found by a word in their number, subject, type or
// issuer; one-stop dossiers found by a word in their receipt number, code, sender or summary; and a
// document's attachment sent back as Base64 text. The directory, units and positions the staff
// directory reads are answered by Endpoints/Chat.cs, the week's schedule by Home.cs.
// (The class is not named Directory, which would hide System.IO.Directory in this namespace.)
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class StaffDirectory : IEndpoints
    {
        const string VanBan = "vi-dashboard-api-1.0/";

        public void Register(Router r)
        {
            r.Post(VanBan + "quan_ly_van_ban/timkiemvanbannangcao", Documents);
            r.Post(VanBan + "iso/get_danhsachhoso_keysearch", Dossiers);
            r.Get(VanBan + "tepdinhkem/get_taixuongbase64/{fileentryid}", Attachment);
        }

        static string Day(JToken date) => Store.Date(date)?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        /// <summary>A page of the documents with the word (of the type loaivanbanid, when given), newest first (TraCuuVanBan).</summary>
        static object Documents(Request r)
        {
            var found = Store.Search(Store.Filter(r.Store.All("documents"), r, "loaivanbanid=loaiVanBanId"), r["keySearch"], "docNum", "subject", "docType", "pubOrgName")
                .OrderByDescending(d => Store.Date(d["docDate"]));
            return new JObject
            {
                ["listDocument"] = new JArray(Store.Page(found, r).Select(d => new JObject
                {
                    ["docNum"] = d["docNum"], ["subject"] = d["subject"], ["docType"] = d["docType"], ["pubOrgName"] = d["pubOrgName"], ["docDate"] = Day(d["docDate"]),
                    ["attachFileEntryDTOS"] = new JArray((d["attachFileEntryDTOS"] as JArray ?? new JArray()).Select(f => new JObject
                    {
                        ["companyid"] = f["companyid"], ["fileentryid"] = f["fileentryid"], ["title"] = f["title"],
                    })),
                })),
            };
        }

        /// <summary>A page of the dossiers with the word, latest received first, with their state (TimKiemHoSo).</summary>
        static object Dossiers(Request r)
        {
            var now = DateTime.Now;
            var found = Store.Search(r.Store.All("dossiers"), r["keySearch"], "soBienNhan", "maHoSo", "tenNguoiGui", "trichYeu")
                .OrderByDescending(d => Store.Date(d["ngayNhan"])).ToList();
            return new JObject
            {
                ["tongSo"] = found.Count,
                ["danhSachHoSoMotCua"] = new JArray(Store.Page(found, r).Select(d =>
                {
                    var state = Store.State(d, "ngayHenTra", "ngayHoanThanh", now);
                    var late = state == "done" && Store.Date(d["ngayHoanThanh"]) > Store.Date(d["ngayHenTra"])?.AddDays(1);
                    return new JObject
                    {
                        ["hoSoMotCuaId"] = d["hoSoMotCuaId"], ["soBienNhan"] = d["soBienNhan"], ["tenLoaiHoSo"] = d["tenLoaiHoSo"], ["tenLinhVuc"] = d["tenLinhVuc"],
                        ["tenNguoiGui"] = d["tenNguoiGui"], ["diaChiThuongTru"] = d["diaChiThuongTru"], ["ngayNhan"] = Day(d["ngayNhan"]), ["ngayHenTra"] = Day(d["ngayHenTra"]),
                        ["nguoiXuLy"] = r.Store.Find("users", "UserName", Store.Text(d["nguoiXuLy"]))?["FullName"],
                        ["tinhTrang"] = state == "done" ? (late ? "Đã giải quyết trễ hạn" : "Đã giải quyết đúng hạn") : state == "overdue" ? "Quá hạn" : "Trong hạn",
                    };
                })),
            };
        }

        /// <summary>The attached file of a document as Base64 text; 404 when no document has it or its file is not kept.</summary>
        static object Attachment(Request r)
        {
            var file = r.Store.All("documents").SelectMany(d => d["attachFileEntryDTOS"] as JArray ?? new JArray())
                .FirstOrDefault(f => Store.Same(f["fileentryid"], r["fileentryid"]));
            var data = file == null ? null : r.Store.GetFile(Store.Text(file["path"]));
            return data == null ? Response.NotFound("attachment " + r["fileentryid"]) : Response.Text(Convert.ToBase64String(data));
        }
    }
}
