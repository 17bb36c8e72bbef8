using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Interfaces;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QLXayDungModule.CallApi
{
    /// <summary>
    /// The map of the construction module: a route between two points and a place search. Each
    /// call posts its parameter's properties to /api/ and the method's name, as ThongKeXayDungDb
    /// does.
    /// </summary>
    class MapXayDungAPI : IMapXayDungAPI
    {
        readonly IConfigHttpService httpService;
        public MapXayDungAPI(IConfigHttpService httpService)
        {
            this.httpService = httpService;
        }

        public async Task<List<Coordinates>> TimDuongDiMapApi(TimDuongDiMapAPI param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/TimDuongDiMapApi/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<Coordinates>.JsonToList(response);
        }

        public async Task<List<VietBandoPOI>> SearchMapAPI(MapAPI param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/SearchMapAPI/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<VietBandoPOI>.JsonToList(response);
        }
    }
}
