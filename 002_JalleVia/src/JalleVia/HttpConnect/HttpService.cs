/*
 * Sends the app's HTTP requests through one HttpClient per instance, with a 30 second timeout,
 * automatic redirects and gzip/deflate decompression. Requests are built by DefaultRequest, which
 * always asks for JSON and copies caller headers, and most are sent through SendAsync. SendAsync
 * reads the body only for status OK and, on 401, fetches a new token via GetTokenAuthentication
 * and resends once. The CallHttp*Api helpers add a connectivity check, a bearer token from the app
 * settings and a base URL. The upload methods post multipart content straight to the client,
 * without that header logic or the retry. Failures are reported to App Center Crashes and, for
 * network errors and uploads, to the ConnectionFailed event.
 */
using JalleVia.Commons;
using JalleVia.Interfaces;
using JalleVia.Models.Member;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.HttpConnect
{
    public class HttpService : IHttpService
    {
        public const string Url_Web = "https://portal.example/app/SourceWeb/";
        /// <summary>
        /// Base prefixed by the CallHttp*Api helpers and the token request when no other base is
        /// given. Sub-paths are appended with no separator, so they are expected to start with /.
        /// </summary>
        public const string Url_Api = "https://portal.example/app/ServiceAPI_new";

        readonly CookieContainer _cookieContainer;
        /// <summary>
        /// One client is reused for every request of this instance, so BaseAddress and the timeout
        /// apply to all of them.
        /// </summary>
        readonly HttpClient _httpClient;
        readonly IStringProblems stringProblems = new Common();

        public HttpService()
        {
            _cookieContainer = new CookieContainer();
            var httpClientHandler = new HttpClientHandler
            {
                AllowAutoRedirect = true,
                UseCookies = false,
                CookieContainer = _cookieContainer,
                UseProxy = true
            };

            // Gzip and deflate decompression is enabled only where the handler reports support;
            // otherwise the property keeps its default.
            if (httpClientHandler.SupportsAutomaticDecompression)
                httpClientHandler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;

            // The timeout applies per request. When it expires, HttpClient throws
            // TaskCanceledException, which SendAsync does not catch, so it reaches the caller.
            _httpClient = new HttpClient(httpClientHandler)
            {
                Timeout = TimeSpan.FromSeconds(30)
            };
        }

        #region ConnectHttp
        /// <summary>
        /// Setting BaseAddress lets callers pass relative URLs to the send methods. HttpClient
        /// rejects changes to it after its first request has been sent.
        /// </summary>
        public Uri BaseAddress
        {
            get { return _httpClient.BaseAddress; }
            set { _httpClient.BaseAddress = value; }
        }

        /// <summary>
        /// Raised with the exception and URL when SendAsync hits an HttpRequestException or when
        /// any upload method fails. Invocation is null-checked, so subscribing is optional.
        /// </summary>
        public event ConnectionFailedHandler ConnectionFailed;

        /// <summary>
        /// Adds a Bearer Authorization entry from App._appSetting.AccessToken to the given headers,
        /// or to a new set when null, and returns that same object. A caller's Headers instance is
        /// therefore changed in place. With no stored token, the headers pass through untouched.
        /// Because Dictionary.Add is used, headers that already hold an Authorization key make it
        /// throw ArgumentException.
        /// </summary>
        private Headers GetHeader_Authentication(Headers headers = null)
        {
            if (headers == null)
            {
                headers = new Headers();
            }

            if (!string.IsNullOrEmpty(App._appSetting.AccessToken))
            {
                headers.Add(HttpRequestHeader.Authorization.ToString(), "Bearer " + App._appSetting.AccessToken);
            }

            return headers;
        }

        /// <summary>
        /// Reports a usable network only for NetworkAccess.Internet and ConstrainedInternet;
        /// Unknown, None and Local all give false. It reflects the device state, not whether the
        /// server answers.
        /// </summary>
        public bool CheckConnection()
        {
            var current = Connectivity.NetworkAccess;
            bool result = false;
            switch (current)
            {
                case NetworkAccess.Internet:
                    result = true;
                    break;
                case NetworkAccess.ConstrainedInternet:
                    result = true;
                    break;
                case NetworkAccess.Unknown:
                    break;
                case NetworkAccess.None:
                    break;
                case NetworkAccess.Local:
                    break;
            }
            return result;
        }
        /// <summary>
        /// Builds the URL as urlApi, or Url_Api when that is null or empty, followed directly by
        /// subURL; with the default base, a subURL of /items gives Url_Api + /items. Returns null
        /// when offline or on any exception, including a timeout. Otherwise it returns the body
        /// from GetAsync, which is empty text for every status other than OK.
        /// </summary>
        public async Task<string> CallHttpGetApi(string subURL, string urlApi = null, Headers headers = null)
        {
            try
            {
                if (!CheckConnection())
                {
                    return null;
                }

                // The caller's Headers object receives the Authorization entry here. Passing the
                // same object to a second call therefore makes Add throw, and that call ends in
                // null.
                headers = GetHeader_Authentication(headers);
                urlApi = string.IsNullOrEmpty(urlApi) ? Url_Api : urlApi;

                var url = urlApi + subURL;
                HttpResponse content = await GetAsync(url, headers);

                if (content != null)
                {
                    return content.Content;
                }

                return null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }
        /// <summary>
        /// Same flow as CallHttpGetApi, but posts dict as form-encoded content; a null dict sends
        /// the POST without a body.
        /// </summary>
        public async Task<string> CallHttpPostApi(string subURL, Dictionary<string, object> dict, string urlApi = null, Headers headers = null)
        {
            try
            {
                if (!CheckConnection())
                {
                    return null;
                }

                headers = GetHeader_Authentication(headers);
                urlApi = string.IsNullOrEmpty(urlApi) ? Url_Api : urlApi;

                var url = urlApi + subURL;
                HttpResponse content = await PostAsync(url, dict, headers);

                if (content != null)
                {
                    return content.Content;
                }

                return null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }
        /// <summary>
        /// Caller headers are sent as given. This overload adds no token itself, unlike
        /// PostAsync(url, data), which builds its headers with GetHeader_Authentication.
        /// </summary>
        public async Task<HttpResponse> PostAsync(string url, Dictionary<string, object> data, Headers additionalHeaders)
        {
            var req = DefaultRequest(HttpMethod.Post, url, additionalHeaders);
            if (data != null)
                req.Content = new CustomFormUrlEncodedContent(data);

            return await SendAsync(req);
        }

        /// <summary>
        /// Adds the stored bearer token, whereas the overload taking headers sends only the
        /// caller's headers plus Accept.
        /// </summary>
        public async Task<HttpResponse> GetAsync(string url)
        {
            return await SendAsync(DefaultRequest(HttpMethod.Get, url, GetHeader_Authentication()));
        }

        public async Task<HttpResponse> GetAsync(string url, Headers additionalHeaders)
        {
            return await SendAsync(DefaultRequest(HttpMethod.Get, url, additionalHeaders));
        }

        public async Task<HttpResponse> PostAsync(string url, Dictionary<string, object> data)
        {
            var req = DefaultRequest(HttpMethod.Post, url, GetHeader_Authentication());
            if (data != null)
                req.Content = new CustomFormUrlEncodedContent(data);

            return await SendAsync(req);
        }

        /// <summary>
        /// Sends no Authorization header. data must not be null here, because
        /// CustomFormUrlEncodedContent throws ArgumentNullException for it.
        /// </summary>
        public async Task<HttpResponse> PostNoneAuthenAsync(string url, Dictionary<string, object> data)
        {
            var req = DefaultRequest(HttpMethod.Post, url, null);
            req.Content = new CustomFormUrlEncodedContent(data);
            return await SendAsync(req);
        }

        /// <summary>
        /// Posts raw text with the given media type and a UTF-8 charset, with no Authorization
        /// header.
        /// </summary>
        public async Task<HttpResponse> PostAsync(string url, string content, string mediaType)
        {
            var req = DefaultRequest(HttpMethod.Post, url, null);
            req.Content = new StringContent(content, Encoding.UTF8, mediaType);
            return await SendAsync(req);
        }

        /// <summary>
        /// Like the previous overload, but copies additionalHeaders onto the request; any token
        /// must already be in them.
        /// </summary>
        public async Task<HttpResponse> PostAsync(string url, string content, string mediaType,
            Headers additionalHeaders)
        {
            var req = DefaultRequest(HttpMethod.Post, url, additionalHeaders);
            req.Content = new StringContent(content, Encoding.UTF8, mediaType);
            return await SendAsync(req);
        }

        /// <summary>
        /// Returns the container's cookies for url as one Cookie header string, empty when none
        /// match. url must be absolute, or new Uri throws.
        /// </summary>
        public string GetCookie(string url)
        {
            return _cookieContainer.GetCookieHeader(new Uri(url));
        }

        /// <summary>
        /// CookieContainer.SetCookies separates cookies by commas, so semicolons are turned into
        /// commas first; a=1; b=2 is stored as two cookies a and b.
        /// </summary>
        public void SetCookie(string url, string cookie)
        {
            _cookieContainer.SetCookies(new Uri(url), cookie.Replace(";", ","));
        }

        /// <summary>
        /// Each matching cookie is marked as expired one day in the past instead of being removed
        /// from the container.
        /// </summary>
        public void ClearCookie(string url)
        {
            var c = _cookieContainer.GetCookies(new Uri(url));
            foreach (Cookie veCookie in c)
            {
                veCookie.Expires = DateTime.Now.Subtract(TimeSpan.FromDays(1));
            }
        }


        /// <summary>
        /// Every request built here asks for JSON through Accept. Given headers are copied with
        /// TryAddWithoutValidation, which skips format checks and returns false, unchecked here,
        /// for names that belong on content, such as Content-Type.
        /// </summary>
        public HttpRequestMessage DefaultRequest(HttpMethod method, string url, Headers headers = null)
        {
            var req = new HttpRequestMessage(method, url);
            req.Headers.TryAddWithoutValidation("Accept", "application/json");
            if (headers == null)
                return req;

            foreach (var header in headers)
            {
                req.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            return req;
        }

        /// <summary>
        /// Sends once and maps the result. Any status except 401 is returned with its body, which
        /// is read only for OK, so 404 or 500 yield their code with empty content. On 401 it
        /// refreshes the token and retries once, and only an OK retry returns its body.
        /// </summary>
        public async Task<HttpResponse> SendAsync(HttpRequestMessage request)
        {
            try
            {
                var response = await _httpClient.SendAsync(request);
                if (response.StatusCode != HttpStatusCode.Unauthorized)
                {
                    string content = string.Empty;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        content = await response.Content.ReadAsStringAsync();
                    }
                    return new HttpResponse
                    {
                        Code = response.StatusCode,
                        Content = content
                    };
                }
                else
                {
                    //Thực hiện get lại Token và call lại API
                    await GetTokenAuthentication();
                    // HttpClient will not send the same HttpRequestMessage twice, so the retry
                    // goes out on the message returned by CreateDirectoryHelper.Clone.
                    request = CreateDirectoryHelper.Clone(request);
                    // The retry uses ConnectServices.AccessToken, which GetTokenAuthentication
                    // sets, not the App._appSetting token read by GetHeader_Authentication. If the
                    // refresh stored nothing, whatever that property already held is sent.
                    request.Headers.Add(HttpRequestHeader.Authorization.ToString(), "Bearer " + ConnectServices.AccessToken);
                    var response2 = await _httpClient.SendAsync(request);
                    if (response2.IsSuccessStatusCode)
                    {
                        if (response2.StatusCode == HttpStatusCode.OK)
                        {
                            string content = await response2.Content.ReadAsStringAsync();
                            return new HttpResponse
                            {
                                Code = response2.StatusCode,
                                Content = content
                            };
                        }
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                // The URL is logged and passed to ConnectionFailed. The method still returns the
                // NoContent result, so callers get an object instead of the exception.
                System.Collections.Generic.IDictionary<string, string> properties = new System.Collections.Generic.Dictionary<string, string>();
                properties.Add("url", request.RequestUri.OriginalString);
                Crashes.TrackError(ex, properties);
                ConnectionFailed?.Invoke(this, new ExceptionEventArgs(ex, request.RequestUri.OriginalString));
            }

            // Shared fallback for network errors and for a 401 whose retry did not return OK;
            // callers see empty content in both cases.
            return new HttpResponse
            {
                Code = HttpStatusCode.NoContent,
                Content = string.Empty
            };
        }

        /// <summary>
        /// Requests a client-credentials token and stores it in ConnectServices.AccessToken. The
        /// client id comes from the platform IDevice service; when that service is absent or gives
        /// an empty id, the method returns without sending anything. Errors are logged with the
        /// token path and swallowed, so callers cannot tell whether a new token was stored.
        /// </summary>
        public async Task GetTokenAuthentication()
        {
            try
            {
                string cliendId = "";
                IDevice device = DependencyService.Get<IDevice>();
                if (device != null)
                {
                    cliendId = device.GetInstanceID();
                }

                if (string.IsNullOrEmpty(cliendId))
                {
                    return;
                }

                // The secret is derived from the id alone, so the device needs no stored secret.
                string clientSecret = GetSecretKeyByClientId(cliendId);

                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("grant_type", "client_credentials");
                param.Add("client_id", cliendId);                
                param.Add("client_secret", clientSecret);

                string url = Url_Api + "/getToken";

                var tokenRequest = DefaultRequest(HttpMethod.Post, url, GetHeader_Authentication());
                tokenRequest.Content = new CustomFormUrlEncodedContent(param);
                // Sent straight through _httpClient rather than SendAsync, so a 401 from the token
                // endpoint does not start another refresh and retry.
                var tokenResponse = await _httpClient.SendAsync(tokenRequest);
                var content = new HttpResponse
                {
                    Code = tokenResponse.StatusCode,
                    Content = tokenResponse.StatusCode == HttpStatusCode.OK ? await tokenResponse.Content.ReadAsStringAsync() : string.Empty
                };
                // The token is kept only when the body deserializes and has no Error text. A
                // non-OK status leaves the body empty and the stored token unchanged.
                if (!string.IsNullOrEmpty(content.Content))
                {
                    TokenAccessModel tokenAccessModel = JsonConvert.DeserializeObject<TokenAccessModel>(content.Content);
                    if (tokenAccessModel != null)
                    {
                        if (string.IsNullOrEmpty(tokenAccessModel.Error))
                        {
                            ConnectServices.AccessToken = tokenAccessModel.AccessToken;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Collections.Generic.IDictionary<string, string> properties = new System.Collections.Generic.Dictionary<string, string>();
                properties.Add("url", "/getToken");
                Crashes.TrackError(ex, properties);
            }
        }

        /// <summary>
        /// Joins the client id, @ and a fixed key, then encodes the result with EncodeTo64, so the
        /// same id always yields the same secret.
        /// </summary>
        public string GetSecretKeyByClientId(string clientId)
        {
            string keyRandom = "YOUR_CLIENT_SECRET_SALT";
            string clientIdMixSecret = clientId + "@" + keyRandom;
            return stringProblems.EncodeTo64(clientIdMixSecret);
        }

        /// <summary>
        /// Uploads the file at path as a multipart part named file, with nameFile as its file name.
        /// No Accept or Authorization header is sent. Returns the body on OK and null for any other
        /// status. Returns null after raising ConnectionFailed when reading or sending fails, as
        /// with a missing path.
        /// </summary>
        public async Task<string> PostUploadFileAsync(string url, string path, string nameFile)
        {           
                try
                {
                    var bytes = File.ReadAllBytes(path);

                    var uploadContent = new MultipartFormDataContent();
                    var fileContent = new ByteArrayContent(bytes);
                    uploadContent.Add(fileContent, "file", nameFile);

                    var response = await _httpClient.PostAsync(url, uploadContent);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }

                    return null;
                }
                catch (Exception ex)
                {
                    ConnectionFailed?.Invoke(this, new ExceptionEventArgs(ex, url));
                    return null;
                }
        }
        

        /// <summary>
        /// Variant with a part named filedata plus one string part per dictionary entry. A missing
        /// file is skipped rather than treated as a failure, so only the fields are posted.
        /// </summary>
        public async Task<string> PostUploadFileAsync(string url, string fileName, string path, System.Collections.Generic.IDictionary<string, string> keyValuePairs)
        {            
                try
                {
                    var uploadContent = new MultipartFormDataContent();
                    if (File.Exists(path))
                    {
                        var fileContent = new ByteArrayContent(File.ReadAllBytes(path));
                        uploadContent.Add(fileContent, "filedata", fileName);
                    }

                    if (keyValuePairs?.Count > 0)
                    {
                        foreach (var item in keyValuePairs)
                        {
                            // StringContent rejects a null value with ArgumentNullException, which
                            // the catch turns into ConnectionFailed and a null result.
                            var value = new StringContent(item.Value);
                            uploadContent.Add(value, item.Key);
                        }
                    }

                    var response = await _httpClient.PostAsync(url, uploadContent);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }

                    return null;
                }
                catch (Exception ex)
                {
                    ConnectionFailed?.Invoke(this, new ExceptionEventArgs(ex, url));
                    return null;
                }
        }

        /// <summary>
        /// Gọi API file byte
        /// </summary>
        public async Task<string> PostUploadFileAsync(string url, string fileName, byte[] b, System.Collections.Generic.IDictionary<string, string> keyValuePairs)
        {
            // Builds the same filedata and field parts from an in-memory byte array.
            MultipartFormDataContent content;
            try
            {
                content = new MultipartFormDataContent();
                // The parts are added inside Task.Run and then waited on. An exception there
                // arrives wrapped in AggregateException and is handled by the catch like any other
                // failure.
                Task.Run(() =>
                {

                    var fileContent = new ByteArrayContent(b);
                    content.Add(fileContent, "filedata", fileName);
                    if (keyValuePairs?.Count > 0)
                    {
                        foreach (var item in keyValuePairs)
                        {
                            var value = new StringContent(item.Value);
                            content.Add(value, item.Key);
                        }
                    }
                }).Wait();

                var response = await _httpClient.PostAsync(url, content);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return await response.Content.ReadAsStringAsync();
                }

                return null;
            }
            catch (Exception ex)
            {
                ConnectionFailed?.Invoke(this, new ExceptionEventArgs(ex, url));
                return null;
            }
        }

        /// <summary>
        /// Posts the bytes as a part named file together with one fixed extra string field. The
        /// parameters put the file name before the url, unlike the other upload methods.
        /// </summary>
        public async Task<string> PostUploadFileByteAsync(string Filename, string url, byte[] oo)
        {
            MultipartFormDataContent content;
            try
            {
                content = new MultipartFormDataContent();
                Task.Run(() =>
                {
                    var fileContent = new ByteArrayContent(oo);
                    var keyValue1 = new StringContent("1234");
                    content.Add(fileContent, "file", Filename);
                    content.Add(keyValue1, "IDsss");
                }).Wait();

                var response  = await _httpClient.PostAsync(url, content);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return await response.Content.ReadAsStringAsync();
                }

                return null;

            }
            catch (Exception ex)
            {
                ConnectionFailed?.Invoke(this, new ExceptionEventArgs(ex, url));
                return null;
            }
        }
        #endregion
    }
}
