/*
 * Declares async HTTP helpers that return strings: GET and POST by sub-URL, each with an optional
 * base URL and Headers, plus uploads from raw bytes or a file path.
 */
using JalleVia.HttpConnect;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QLXayDungModule.ConfigSettings
{
    public interface IConfigHttpService
    {
        Task<string> CallHttpGetApi(string subURL, string urlApi = null, Headers headers = null);
        Task<string> CallHttpPostApi(string subURL, Dictionary<string, object> dict, string urlApi = null, Headers headers = null);
        Task<string> PostUploadFileByteAsync(string Filename, string url, byte[] oo);
        /// <summary>
        /// The two PostUploadFileAsync overloads differ only in taking a path or a byte array; the
        /// string dictionary defaults to null.
        /// </summary>
        Task<string> PostUploadFileAsync(string url, string fileName, string path, IDictionary<string, string> keyValuePairs = null);
        Task<string> PostUploadFileAsync(string url, string fileName, byte[] b, IDictionary<string, string> keyValuePairs = null);
    }
}
