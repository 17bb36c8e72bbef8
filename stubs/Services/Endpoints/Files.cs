// Stand-in for the district services' file store: the upload addresses keep the file (in memory,
// listed in "files") and answer with its path under SourceWeb/ in the form each caller reads;
// SourceWeb/... serves kept files back; DownloadFile and DownLoadFileVBCD return them as Base64.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Files : IEndpoints
    {
        public void Register(Router r)
        {
            r.Post("SourceWeb/upload.ashx", x => Keep(x, "Upload/Images") is string path ? Response.Text("~/" + path) : Refused());
            r.Post("SourceWeb/Support/receiTypeFileFromApp", x => (object)Keep(x, "Upload/Files") ?? Refused());
            r.Post("Service_QLXD/api/UploadFileAlfrescoFTP", x => Keep(x, "Upload/Alfresco") is string path ? Response.Text(path) : Refused());
            r.Post("ServiceAPI_new/api/UploadFileAlfresco", x => (object)Keep(x, "Upload/Alfresco") ?? Refused());
            r.Get("SourceWeb/{*path}", Serve);
            r.Post("ServiceAPI_new/api/DownloadFile", x => Base64(x, x["fileUrl"]));
            r.Post("ServiceAPI_new/api/DownLoadFileVBCD", x => Base64(x, x["url"]));
        }

        static Response Refused() => Response.Text("No file in the request", 400);

        /// <summary>Keeps the request's first file under folder and gives its path under SourceWeb/.</summary>
        static string Keep(Request r, string folder)
        {
            var file = r.Files.FirstOrDefault();
            if (file == null || file.Data.Length == 0) return null;
            var name = Path.GetFileName((file.FileName ?? "").Replace('\\', '/')).Normalize(System.Text.NormalizationForm.FormD);
            name = Regex.Replace(Regex.Replace(name, @"\p{Mn}", "").Replace('đ', 'd').Replace('Đ', 'D'), @"[^A-Za-z0-9.\-]", "_");
            if (name.Trim('.', '_').Length == 0) name = "file";
            var path = folder + "/" + name;
            for (int n = 1; r.Store.GetFile(path) != null; n++)
                path = folder + "/" + Path.GetFileNameWithoutExtension(name) + "_" + n + Path.GetExtension(name);
            var record = new JObject
            {
                ["FileName"] = file.FileName,
                ["ContentType"] = file.ContentType,
                ["UserID"] = r.User?["UserID"],
                ["Fields"] = JObject.FromObject(r.Form),
                ["Time"] = DateTime.Now.ToString(Store.DateFormat),
            };
            r.Store.PutFile(path, file.Data, record);
            return path;
        }

        static object Serve(Request r)
        {
            var data = r.Store.GetFile(r["path"]);
            if (data == null) return Response.NotFound("SourceWeb/" + r["path"]);
            var record = r.Store.Find("files", "Path", Store.NormalizePath(r["path"]));
            return Response.Bytes(data, Store.Text(record?["ContentType"]) ?? TypeOf(r["path"]));
        }

        /// <summary>A kept file as a Base64 string, by its path or address; JSON null when there is none.</summary>
        static object Base64(Request r, string address)
        {
            var data = string.IsNullOrEmpty(address) ? null : r.Store.GetFile(address);
            return data == null ? null : Convert.ToBase64String(data);
        }

        static string TypeOf(string path)
        {
            switch (Path.GetExtension(path ?? "").ToLowerInvariant())
            {
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".gif": return "image/gif";
                case ".mp4": return "video/mp4";
                case ".pdf": return "application/pdf";
                case ".txt": return "text/plain; charset=utf-8";
                default: return "application/octet-stream";
            }
        }
    }
}
