/*
 * Sends two project confirmation actions to the remote API and returns the integer the server
 * replies with. Each method posts its XacNhanParam as a dictionary and deserializes the body as an
 * int. If the body is empty it returns -1 without deserializing.
 */
using Newtonsoft.Json;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Threading.Tasks;

namespace QLXayDungModule.CallApi
{
    /// <summary>
    /// Declared with no access modifier, so the class is internal and code outside this assembly
    /// reaches it only through IXacNhanCongTrinhServiceAPI.
    /// </summary>
    class XacNhanCongTrinhServiceAPI : IXacNhanCongTrinhServiceAPI
    {
        readonly IConfigHttpService configHttpService;
        public XacNhanCongTrinhServiceAPI(IConfigHttpService configHttpService)
        {
            this.configHttpService = configHttpService;
        }
        public async Task<int> HenLichXacMinhCongTrinh(XacNhanParam param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/HenLichXacMinhCongTrinh";
            var response = await configHttpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<int>(response);
            }

            // -1 is returned only when the response is null or empty. A body that is not a valid
            // integer makes Json.NET throw instead.
            return -1;
        }

        public async Task<int> XacNhanCongTrinh(XacNhanParam param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/XacNhanCongTrinh";
            var response = await configHttpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<int>(response);
            }

            // Same fallback as HenLichXacMinhCongTrinh, so callers can handle both methods'
            // results in the same way.
            return -1;
        }
    }
}
