/*
 * Wraps HttpService calls so callers get either a deserialized object or the type's default. Each
 * call first awaits _common.CheckInternet, sends the request, and parses the JSON body with
 * Newtonsoft.Json. Any exception is reported to App Center Crashes with the URL and turned into
 * default(T). A null or zero result therefore covers no network, an empty body, a non-OK status
 * and failures alike.
 */
using JalleVia.Commons;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace JalleVia.HttpConnect
{
    public class ApiResponse<T>
    {
        public bool Successful { get; set; }
        public T Result { get; set; }
        public int? ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class HttpMethodCall
    {
        private ICommon _common;
        /// <summary>
        /// Each HttpMethodCall builds its own HttpService, and therefore its own HttpClient and
        /// cookie container.
        /// </summary>
        private IHttpService _httpservice = new HttpService();

        public HttpMethodCall()
        {
            _common = new Common();
        }


        /// <summary>
        /// The header argument goes as-is to GetAsync(url, headers), which adds no bearer token. A
        /// null header therefore sends only Accept: application/json.
        /// </summary>
        public async Task<T> GetMethod<T>(string url, Headers header = null)
        {
            try
            {
                var result = await _common.CheckInternet();
                if (!result)
                {
                    return default(T);
                }
                var content = await _httpservice.GetAsync(url, header);
                // A body of the literal text null is treated like an empty body instead of being
                // deserialized.
                if (!string.IsNullOrEmpty(content.Content) && content.Content != "null")
                {
                    return JsonConvert.DeserializeObject<T>(content.Content);
                }
                return default(T);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> errorProperties = new Dictionary<string, string>()
                {

                    {
                        "Error", url
                    }
                };
                Crashes.TrackError(ex, errorProperties);
                System.Diagnostics.Debugger.Break();
                return default(T);
            }
        }
        /// <summary>
        /// Posts dict as form-encoded content; a null dict sends a POST with no body.
        /// </summary>
        public async Task<T> PostMethod<T>(string url, Dictionary<string, object> dict, Headers header = null)
        {
            try
            {
                var result = await _common.CheckInternet();
                if (!result)
                {
                    return default(T);
                }
                var content = await _httpservice.PostAsync(url, dict, header);
                if (!string.IsNullOrEmpty(content.Content) && content.Content != "null")
                {
                    return JsonConvert.DeserializeObject<T>(content.Content);
                }
                return default(T);
            }
            catch (Exception ex)
            {
                Dictionary<string, string> errorProperties = new Dictionary<string, string>()
                {

                    {
                        "Error", url
                    }
                };
                Crashes.TrackError(ex, errorProperties);
                System.Diagnostics.Debugger.Break();
                return default(T);
            }
        }

    } 
}
