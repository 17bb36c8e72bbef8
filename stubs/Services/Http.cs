// Stand-in for the district web services: the HTTP/1.1 messages the stand-in reads and writes
// (request line, headers, Content-Length and chunked bodies; query, form, JSON and multipart
// parameters; plain, JSON and streamed answers).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services
{
    /// <summary>A file part of a multipart body.</summary>
    public class UploadedFile
    {
        public string Name { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>One request, with its parameters gathered from the route, the body and the query.</summary>
    public class Request
    {
        public string Method { get; set; }
        public string Scheme { get; set; }
        public string Host { get; set; }
        public string Path { get; set; }
        public string RawQuery { get; set; } = "";
        /// <summary>
        /// Header names are matched without regard to case, and each name holds one value. A
        /// repeated header line therefore replaces the earlier one (see the assignment in
        /// Converse). HTTP/1.1 instead lets repeated fields be combined into one comma-separated
        /// value.
        /// </summary>
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Query { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Form { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Route { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<UploadedFile> Files { get; } = new List<UploadedFile>();
        public JToken Json { get; set; }
        public byte[] Body { get; set; } = new byte[0];
        public Server Server { get; set; }
        public Store Store => Server?.Store;
        public CancellationToken Aborted { get; set; }

        public string Url => Scheme + "://" + Host + Path + (RawQuery.Length > 0 ? "?" + RawQuery : "");
        public string BodyText => Encoding.UTF8.GetString(Body);

        /// <summary>A parameter by name, from the route, the form or multipart fields, a JSON object body or the query.</summary>
        public string this[string name]
        {
            get
            {
                if (Route.TryGetValue(name, out var v) || Form.TryGetValue(name, out v)) return v;
                if (Json is JObject o)
                {
                    var p = o.Properties().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (p != null) return p.Value.Type == JTokenType.Null ? null : p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
                }
                return Query.TryGetValue(name, out v) ? v : null;
            }
        }

        /// <summary>The first of several names that the request carries with a value.</summary>
        public string First(params string[] names) => names.Select(n => this[n]).FirstOrDefault(v => !string.IsNullOrEmpty(v));

        public long? Long(params string[] names) => long.TryParse(First(names), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : (long?)null;

        public int Int(string name, int otherwise) => int.TryParse(this[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : otherwise;

        public DateTime? Date(params string[] names) => Store.ParseDate(First(names));

        /// <summary>The bearer token the call carries, if any.</summary>
        public string Bearer
        {
            get
            {
                Headers.TryGetValue("Authorization", out var a);
                return a != null && a.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? a.Substring(7).Trim() : null;
            }
        }

        /// <summary>The user the bearer token was issued to, or null (also once the token has expired).</summary>
        public JObject User
        {
            get
            {
                var token = Bearer;
                if (string.IsNullOrEmpty(token) || Store == null) return null;
                var t = Store.Find("tokens", "access_token", token);
                return t == null || !(Store.Date(t["expires"]) > DateTime.Now) ? null : Store.Find("users", "UserID", (string)t["client_id"]);
            }
        }

        internal void ParseQuery(string query)
        {
            RawQuery = query ?? "";
            foreach (var kv in ParseForm(RawQuery)) Query[kv.Key] = kv.Value;
        }

        internal void ParseBody()
        {
            Headers.TryGetValue("Content-Type", out var type);
            type = type ?? "";
            if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var kv in ParseForm(BodyText)) Form[kv.Key] = kv.Value;
            }
            else if (type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
            {
                ParseMultipart(HeaderParameter(type, "boundary"));
            }
            else if (Body.Length > 0 && (type.Contains("json") || BodyText.TrimStart().StartsWith("{") || BodyText.TrimStart().StartsWith("[")))
            {
                try
                {
                    using (var reader = new JsonTextReader(new StringReader(BodyText)) { DateParseHandling = DateParseHandling.None })
                        Json = JToken.ReadFrom(reader);
                }
                catch (JsonException) { }
            }
            else if (type.Length == 0)
            {
                // A body sent without a type (as the SignalR client posts "data=..."): read as a form.
                foreach (var kv in ParseForm(BodyText)) Form[kv.Key] = kv.Value;
            }
        }

        public static IEnumerable<KeyValuePair<string, string>> ParseForm(string text)
        {
            foreach (var pair in (text ?? "").Split('&'))
            {
                if (pair.Length == 0) continue;
                var i = pair.IndexOf('=');
                var key = WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i));
                var value = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
                yield return new KeyValuePair<string, string>(key, value);
            }
        }

        static string HeaderParameter(string header, string name)
        {
            foreach (var part in header.Split(';').Skip(1))
            {
                var i = part.IndexOf('=');
                if (i < 0 || !string.Equals(part.Substring(0, i).Trim(), name, StringComparison.OrdinalIgnoreCase)) continue;
                return part.Substring(i + 1).Trim().Trim('"');
            }
            return null;
        }

        void ParseMultipart(string boundary)
        {
            if (string.IsNullOrEmpty(boundary)) return;
            var delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            var starts = new List<int>();
            for (int i = IndexOf(Body, delimiter, 0); i >= 0; i = IndexOf(Body, delimiter, i + delimiter.Length)) starts.Add(i);
            for (int n = 0; n + 1 < starts.Count; n++)
            {
                int from = starts[n] + delimiter.Length + 2, to = starts[n + 1] - 2;
                if (to <= from) continue;
                int headerEnd = IndexOf(Body, Encoding.ASCII.GetBytes("\r\n\r\n"), from);
                if (headerEnd < 0 || headerEnd > to) continue;
                var partHeaders = Encoding.UTF8.GetString(Body, from, headerEnd - from).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(l => l.Split(new[] { ':' }, 2)).Where(p => p.Length == 2)
                    .ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
                var data = new byte[to - (headerEnd + 4)];
                Array.Copy(Body, headerEnd + 4, data, 0, data.Length);
                partHeaders.TryGetValue("Content-Disposition", out var disposition);
                disposition = disposition ?? "";
                var name = HeaderParameter(disposition, "name") ?? "";
                var fileName = HeaderParameter(disposition, "filename*");
                if (fileName != null)
                {
                    var q = fileName.IndexOf("''", StringComparison.Ordinal);
                    fileName = Uri.UnescapeDataString(q >= 0 ? fileName.Substring(q + 2) : fileName);
                }
                else fileName = HeaderParameter(disposition, "filename");
                if (fileName != null)
                {
                    partHeaders.TryGetValue("Content-Type", out var partType);
                    Files.Add(new UploadedFile { Name = name, FileName = fileName, ContentType = partType, Data = data });
                }
                else Form[name] = Encoding.UTF8.GetString(data);
            }
        }

        static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = Math.Max(start, 0); i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }

    /// <summary>An answer: status, content type and body, or a body written as a stream (chunked).</summary>
    public class Response
    {
        public int Status { get; set; } = 200;
        public string ContentType { get; set; } = "application/json; charset=utf-8";
        public byte[] Body { get; set; } = new byte[0];
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>When set, the body is written by this function, chunk by chunk, until it returns.</summary>
        public Func<Func<string, Task>, CancellationToken, Task> Streamed { get; set; }

        public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { DateFormatString = "yyyy-MM-ddTHH:mm:ss" };

        public static Response Json(object value, int status = 200) =>
            new Response { Status = status, Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, JsonSettings)) };

        public static Response Text(string text, int status = 200, string type = "text/plain; charset=utf-8") =>
            new Response { Status = status, ContentType = type, Body = Encoding.UTF8.GetBytes(text ?? "") };

        public static Response Bytes(byte[] data, string type) => new Response { ContentType = type ?? "application/octet-stream", Body = data };

        public static Response NotFound(string what) => Text("Not found: " + what, 404);

        internal static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 204: return "No Content";
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 403: return "Forbidden";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                case 500: return "Internal Server Error";
                // A status not listed here gets the reason phrase "Status" instead of its standard
                // HTTP one. For example, 409 is sent as "409 Status" rather than "409 Conflict".
                default: return "Status";
            }
        }
    }

    /// <summary>Reads lines and bodies off a connection's stream.</summary>
    class HttpReader
    {
        readonly Stream _stream;
        readonly byte[] _buffer = new byte[16384];
        int _start, _end;

        public HttpReader(Stream stream) { _stream = stream; }

        async Task<bool> Fill(CancellationToken ct)
        {
            if (_start > 0 && _start == _end) _start = _end = 0;
            if (_end == _buffer.Length)
            {
                if (_start == 0) throw new IOException("Header line too long");
                Array.Copy(_buffer, _start, _buffer, 0, _end - _start);
                _end -= _start; _start = 0;
            }
            int n = await _stream.ReadAsync(_buffer, _end, _buffer.Length - _end, ct);
            _end += n;
            return n > 0;
        }

        /// <summary>A line without its CRLF, or null at the end of the stream.</summary>
        public async Task<string> ReadLine(CancellationToken ct)
        {
            var line = new MemoryStream();
            while (true)
            {
                for (int i = _start; i < _end; i++)
                {
                    if (_buffer[i] != '\n') continue;
                    line.Write(_buffer, _start, i - _start);
                    _start = i + 1;
                    var text = Encoding.UTF8.GetString(line.ToArray());
                    return text.EndsWith("\r") ? text.Substring(0, text.Length - 1) : text;
                }
                line.Write(_buffer, _start, _end - _start);
                _start = _end;
                if (line.Length > 65536) throw new IOException("Line too long");
                if (!await Fill(ct)) return line.Length > 0 ? Encoding.UTF8.GetString(line.ToArray()) : null;
            }
        }

        public async Task<byte[]> ReadExactly(long count, CancellationToken ct)
        {
            var data = new byte[count];
            long got = 0;
            while (got < count)
            {
                if (_start == _end && !await Fill(ct)) throw new IOException("Body cut short");
                int n = (int)Math.Min(count - got, _end - _start);
                Array.Copy(_buffer, _start, data, got, n);
                _start += n; got += n;
            }
            return data;
        }

        public async Task<byte[]> ReadChunked(CancellationToken ct)
        {
            var body = new MemoryStream();
            while (true)
            {
                var sizeLine = await ReadLine(ct) ?? throw new IOException("Chunk cut short");
                var size = Convert.ToInt64(sizeLine.Split(';')[0].Trim(), 16);
                if (size == 0)
                {
                    // Trailer fields after the last chunk are read and dropped. HTTP/1.1 lets a
                    // recipient take them in like headers.
                    while (!string.IsNullOrEmpty(await ReadLine(ct))) { }
                    return body.ToArray();
                }
                var chunk = await ReadExactly(size, ct);
                body.Write(chunk, 0, chunk.Length);
                await ReadLine(ct);
            }
        }
    }
}
