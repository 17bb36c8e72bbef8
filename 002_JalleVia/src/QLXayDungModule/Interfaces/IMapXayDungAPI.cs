/*
 * Declares internal async map calls: a route query yielding Coordinates and a search yielding
 * VietBandoPOI results.
 */
using QLXayDungModule.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QLXayDungModule.Interfaces
{
    interface IMapXayDungAPI
    {
        Task<List<Coordinates>> TimDuongDiMapApi(TimDuongDiMapAPI param);
        Task<List<VietBandoPOI>> SearchMapAPI(MapAPI param);
    }
}
