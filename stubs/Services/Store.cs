// Stand-in for the district web services' database: collections of JSON records held in memory,
// seeded from data/*.json (one file per collection, an array of records), changed by the write
// calls, and the kept uploads (seeded from data/files/; a file the records name that is not there is
// kept blank). Seed dates may be written relative to the day the stand-in starts: "@today", "@today-3",
// "@today+2 08:30".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services
{
    public class Store
    {
        readonly Dictionary<string, List<JObject>> _collections = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, byte[]> _blobs = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Lock held while a call reads or changes the store.</summary>
        public object Sync { get; } = new object();

        public const string DateFormat = "yyyy-MM-ddTHH:mm:ss";
        static readonly Regex Relative = new Regex(@"^@today(?<days>[+-]\d+)?(?: (?<time>\d{1,2}:\d{2}))?$");

        public Store(string dataDirectory = null)
        {
            if (dataDirectory == null || !Directory.Exists(dataDirectory)) return;
            foreach (var file in Directory.GetFiles(dataDirectory, "*.json").OrderBy(f => f, StringComparer.Ordinal))
            {
                using (var reader = new JsonTextReader(new StreamReader(file)) { DateParseHandling = DateParseHandling.None })
                {
                    var records = JArray.Load(reader).OfType<JObject>().ToList();
                    foreach (var record in records) ResolveDates(record);
                    _collections[Path.GetFileNameWithoutExtension(file)] = records;
                }
            }
            // Files the seed records point at, data/files/<path under SourceWeb/>, kept as if uploaded.
            var files = Path.Combine(dataDirectory, "files");
            if (Directory.Exists(files))
                foreach (var file in Directory.GetFiles(files, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    PutFile(Path.GetRelativePath(files, file), File.ReadAllBytes(file), new JObject { ["FileName"] = Path.GetFileName(file) });
            // Files the records name (alone or joined by '@') that data/files does not hold are kept blank, of the kind their name says.
            foreach (var path in _collections.Values.SelectMany(l => l).SelectMany(r => r.Descendants()).OfType<JValue>().Where(v => v.Type == JTokenType.String)
                .SelectMany(v => ((string)v).Split('@')).Where(p => p.StartsWith("Upload/", StringComparison.OrdinalIgnoreCase) && Path.HasExtension(p)).ToList())
                if (GetFile(path) == null) PutFile(path, Blank(path), new JObject { ["FileName"] = Path.GetFileName(path) });
        }

        const string BlankJpeg = "/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAABAAEBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAACv/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8Afw//2Q==";

        /// <summary>A blank file: a one-page PDF without content, else a white 1x1 JPEG.</summary>
        static byte[] Blank(string path) => string.Equals(Path.GetExtension(path), ".pdf", StringComparison.OrdinalIgnoreCase)
            ? System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj\n3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n")
            : Convert.FromBase64String(BlankJpeg);

        static void ResolveDates(JContainer token)
        {
            foreach (var value in token.DescendantsAndSelf().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
            {
                var m = Relative.Match((string)value);
                if (!m.Success) continue;
                var day = DateTime.Today.AddDays(m.Groups["days"].Success ? int.Parse(m.Groups["days"].Value, CultureInfo.InvariantCulture) : 0);
                if (m.Groups["time"].Success) day = day.Add(TimeSpan.Parse(m.Groups["time"].Value, CultureInfo.InvariantCulture));
                value.Value = day.ToString(DateFormat, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The records of a collection (created empty if it has none). Change them under Sync.</summary>
        public List<JObject> this[string collection]
        {
            get
            {
                lock (Sync)
                {
                    if (!_collections.TryGetValue(collection, out var list)) _collections[collection] = list = new List<JObject>();
                    return list;
                }
            }
        }

        public IEnumerable<string> Collections { get { lock (Sync) return _collections.Keys.ToList(); } }

        /// <summary>A snapshot of a collection's records.</summary>
        public List<JObject> All(string collection) { lock (Sync) return this[collection].ToList(); }

        public List<JObject> Where(string collection, string field, object value)
        {
            lock (Sync) return this[collection].Where(r => Same(r[field], value)).ToList();
        }

        public JObject Find(string collection, string field, object value)
        {
            lock (Sync) return this[collection].FirstOrDefault(r => Same(r[field], value));
        }

        /// <summary>Adds a record; when idField is given and the record has no value there, gives it the next number.</summary>
        public JObject Insert(string collection, JObject record, string idField = null)
        {
            lock (Sync)
            {
                var list = this[collection];
                if (idField != null && (record[idField] == null || record[idField].Type == JTokenType.Null || (string)record[idField] == "0"))
                    record[idField] = NextId(collection, idField);
                list.Add(record);
                return record;
            }
        }

        public long NextId(string collection, string idField)
        {
            lock (Sync) return this[collection].Select(r => Number(r[idField]) ?? 0).DefaultIfEmpty(0).Max() + 1;
        }

        public int Remove(string collection, Func<JObject, bool> match)
        {
            lock (Sync) return this[collection].RemoveAll(r => match(r));
        }

        /// <summary>Kept files, by their path under SourceWeb/.</summary>
        public void PutFile(string path, byte[] data, JObject record)
        {
            lock (Sync)
            {
                _blobs[NormalizePath(path)] = data;
                record["Path"] = NormalizePath(path);
                record["Size"] = data.Length;
                Remove("files", r => string.Equals((string)r["Path"], NormalizePath(path), StringComparison.OrdinalIgnoreCase));
                Insert("files", record, "FileID");
            }
        }

        public byte[] GetFile(string path)
        {
            lock (Sync) return _blobs.TryGetValue(NormalizePath(path), out var data) ? data : null;
        }

        /// <summary>A path or address of a kept file reduced to its path under SourceWeb/ ("~/Upload/a.jpg" gives "Upload/a.jpg").</summary>
        public static string NormalizePath(string path)
        {
            path = Uri.UnescapeDataString((path ?? "").Replace('\\', '/'));
            var web = path.IndexOf("SourceWeb/", StringComparison.OrdinalIgnoreCase);
            if (web >= 0) path = path.Substring(web + "SourceWeb/".Length);
            return string.Join("/", path.TrimStart('~').Split('/').Where(s => s.Length > 0));
        }

        // ---- helpers for the endpoints ----

        public static bool Same(JToken field, object value)
        {
            if (field == null || field.Type == JTokenType.Null) return value == null;
            return string.Equals(Text(field), Convert.ToString(value, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        public static string Text(JToken token) =>
            token == null || token.Type == JTokenType.Null ? null : token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);

        public static long? Number(JToken token) =>
            long.TryParse(Text(token), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : (long?)null;

        public static DateTime? ParseDate(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            string[] formats = { DateFormat, "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "dd/MM/yyyy", "dd/MM/yyyy HH:mm", "dd/MM/yyyy HH:mm:ss", "MM/dd/yyyy HH:mm", "yyyy-MM-ddTHH:mm:ss.FFFFFFF" };
            if (DateTime.TryParseExact(text.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : (DateTime?)null;
        }

        public static DateTime? Date(JToken token) => ParseDate(Text(token));

        /// <summary>
        /// Keeps the records whose fields equal the request's parameters. Each entry is "Param" (a
        /// field of the same name) or "Param=Field". A parameter the request leaves empty does not filter.
        /// </summary>
        public static IEnumerable<JObject> Filter(IEnumerable<JObject> records, Request request, params string[] parameters)
        {
            foreach (var p in parameters)
            {
                var parts = p.Split('=');
                var value = request[parts[0]];
                if (string.IsNullOrEmpty(value)) continue;
                var field = parts.Length > 1 ? parts[1] : parts[0];
                records = records.Where(r => Same(r[field], value)).ToList();
            }
            return records;
        }

        /// <summary>Keeps the records with the keyword in one of the fields (accents and case ignored).</summary>
        public static IEnumerable<JObject> Search(IEnumerable<JObject> records, string keyword, params string[] fields)
        {
            if (string.IsNullOrWhiteSpace(keyword)) return records;
            var key = Plain(keyword);
            return records.Where(r => fields.Any(f => Plain(Text(r[f])).Contains(key))).ToList();
        }

        public static string Plain(string text)
        {
            if (text == null) return "";
            var d = text.Normalize(System.Text.NormalizationForm.FormD);
            return new string(d.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray())
                .Replace('đ', 'd').Replace('Đ', 'D').ToLowerInvariant().Trim();
        }

        /// <summary>
        /// One page of the records, by the request's page number (pageNum, PageNum, PageIndex, page,
        /// pageNumber; counted from 1) and size (pageSize); all of them when it gives no size.
        /// </summary>
        public static List<JObject> Page(IEnumerable<JObject> records, Request request)
        {
            var size = request.Long("pageSize", "PageSize") ?? 0;
            if (size <= 0) return records.ToList();
            var page = Math.Max(1, request.Long("pageNum", "PageNum", "PageIndex", "pageIndex", "page", "pageNumber", "PageNumber") ?? 1);
            return records.Skip((int)((page - 1) * size)).Take((int)size).ToList();
        }

        /// <summary>Whether a record that has a deadline is done, open, or open and overdue (a deadline without a time lasts the whole day).</summary>
        public static string State(JObject record, string deadlineField, string doneField, DateTime now)
        {
            if (Date(record[doneField]) != null) return "done";
            var deadline = Date(record[deadlineField]);
            if (deadline != null && deadline.Value.TimeOfDay == TimeSpan.Zero) deadline = deadline.Value.AddDays(1);
            return deadline != null && deadline < now ? "overdue" : "open";
        }

        public static string Percent(int part, int whole) =>
            (whole == 0 ? 0 : Math.Round(100.0 * part / whole, 2)).ToString("0.##", CultureInfo.InvariantCulture) + "%";
    }
}
