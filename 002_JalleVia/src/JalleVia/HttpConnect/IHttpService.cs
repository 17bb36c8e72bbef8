/*
 * Contract for the HTTP client: string-returning API calls, GET and POST returning HttpResponse,
 * request building with headers, per-URL cookies, and file uploads from a path or from bytes, plus
 * a ConnectionFailed event.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace JalleVia.HttpConnect
{
    /// <summary>
    /// Handlers receive the concrete HttpService as sender, not IHttpService.
    /// </summary>
    public delegate void ConnectionFailedHandler(HttpService sender, ExceptionEventArgs args);

    public interface IHttpService
    {
        Uri BaseAddress { get; set; }

        event ConnectionFailedHandler ConnectionFailed;

        Task<string> CallHttpGetApi(string subURL, string urlApi = null, Headers headers = null);
        Task<string> CallHttpPostApi(string subURL, Dictionary<string, object> dict, string urlApi = null, Headers headers = null);
        Task<HttpResponse> PostAsync(string url, Dictionary<string, object> data, Headers additionalHeaders);
        Task<HttpResponse> GetAsync(string url);
        Task<HttpResponse> GetAsync(string url, Headers additionalHeaders);
        Task<HttpResponse> PostAsync(string url, string content, string mediaType, Headers additionalHeaders);
        Task<HttpResponse> PostAsync(string url, Dictionary<string, object> data);
        Task<HttpResponse> PostNoneAuthenAsync(string url, Dictionary<string, object> data);
        Task<HttpResponse> PostAsync(string url, string content, string mediaType);
        Task<HttpResponse> SendAsync(HttpRequestMessage request);
        HttpRequestMessage DefaultRequest(HttpMethod method, string url, Headers headers = null);
        void SetCookie(string url, string cookie);
        string GetCookie(string url);
        void ClearCookie(string url);
        Task<string> PostUploadFileAsync(string url, string fileName, string path, IDictionary<string, string> keyValuePairs = null);
        Task<string> PostUploadFileAsync(string url, string fileName, byte[] b, IDictionary<string, string> keyValuePairs = null);
        /// <summary>
        /// A call with three strings binds here rather than to the (url, fileName, path) overload,
        /// because C# prefers the candidate without default parameters; the second argument is then
        /// the path, not the file name.
        /// </summary>
        Task<string> PostUploadFileAsync(string url, string path, string nameFile);
        Task<string> PostUploadFileByteAsync(string Filename, string url, byte[] oo);
    }
}
