/*
 * Declares an HTTP client contract whose GET, dictionary POST, raw-content POST and raw request
 * sends all return HttpResponse, optionally with extra Headers. It also stores cookies per URL,
 * builds default requests, and uploads file bytes, returning a string. Connection failures raise
 * ConnectionFailed.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace JalleVia.Services.ApiConnect
{
    /// <summary>
    /// Handlers receive the concrete HttpService as sender, not IHttpService.
    /// </summary>
    public delegate void ConnectionFailedHandler(HttpService sender, ExceptionEventArgs args);

    public interface IHttpService
    {
        Uri BaseAddress { get; set; }
        event ConnectionFailedHandler ConnectionFailed;

        Task<HttpResponse> GetAsync(string url);

        Task<HttpResponse> GetAsync(string url, Headers additionalHeaders);

        Task<HttpResponse> PostAsync(string url, Dictionary<string, string> data, Headers additionalHeaders);

        Task<HttpResponse> PostAsync(string url, string content, string mediaType, Headers additionalHeaders);

        Task<HttpResponse> PostAsync(string url, Dictionary<string, string> data);

        Task<HttpResponse> PostAsync(string url, string content, string mediaType);

        Task<HttpResponse> SendAsync(HttpRequestMessage request);

        HttpRequestMessage DefaultRequest(HttpMethod method, string url, Headers headers = null);

        void SetCookie(string url, string cookie);

        string GetCookie(string url);

        void ClearCookie(string url);
        Task<string> PostUploadFileAsync(string url, string path, string nameFile, byte[] byteData);
    }
}
