/*
 * Wraps the permit endpoints in typed async methods over the injected IConfigHttpService, with one
 * POST per call. Three list queries take the same GetLst parameter type and read the same result
 * type, differing only in endpoint, so one parameter object can serve all three. The update and
 * the check each return a nullable bool through JsonConvertCommand.JsonToItem, and the yearly
 * statistics call posts no fields at all. No state is kept besides the service.
 */
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QLXayDungModule.CallApi
{
    /// <summary>
    /// Building permits: the lists, their inspection counts, dates and checks.
    /// Each call posts its parameter's properties to /api/ and the method's name, as
    /// ThongKeXayDungDb does.
    /// </summary>
    public class GiayPhepXayDungDb : IGiayPhepXayDungDb
    {
        /// <summary>
        /// Shared by every method and, being readonly, never replaced after construction.
        /// </summary>
        readonly IConfigHttpService httpService;
        public GiayPhepXayDungDb(IConfigHttpService httpService)
        {
            this.httpService = httpService;
        }

        public async Task<List<GiayPhepXayDungGetLst_Result>> GiayPhepXayDungGetLst(GiayPhepXayDungGetLst_Param param)
        {
            // Every public readable, non-indexed property of param becomes a posted field; a null
            // param throws here, before any request is sent.
            var queries = param.ToDictionaryStringObject();

            var url = "/api/GiayPhepXayDungGetLst/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<GiayPhepXayDungGetLst_Result>.JsonToList(response);
        }

        public async Task<List<GiayPhepXayDungGetLst_Result>> GiayPhepXayDung_GetLst_GetSoLuotKiemTra(GiayPhepXayDungGetLst_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/GiayPhepXayDung_GetLst_GetSoLuotKiemTra/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<GiayPhepXayDungGetLst_Result>.JsonToList(response);
        }

        public async Task<List<GiayPhepXayDungGetLst_Result>> GiayPhepXayDung_GetLst_ThongTinKiemTra_PhanAnh(GiayPhepXayDungGetLst_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/GiayPhepXayDung_GetLst_ThongTinKiemTra_PhanAnh/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<GiayPhepXayDungGetLst_Result>.JsonToList(response);
        }

        public async Task<bool?> GiayPhepXayDung_UpdNgayHoanThanh_NgayKhoiCong(GiayPhepXayDungGetUpd_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/GiayPhepXayDung_UpdNgayHoanThanh_NgayKhoiCong/";
            var response = await httpService.CallHttpPostApi(url, queries);

            // The result is bool?, so callers must handle null as well as true and false.
            return JsonConvertCommand<bool?>.JsonToItem(response);
        }

        public async Task<List<ThongKeNamResult>> ThongKeNam()
        {
            // The empty dictionary still goes to CallHttpPostApi, so the request carries no fields
            // rather than a null map.
            var queries = new Dictionary<string, object>();

            var url = "/api/ThongKeNam/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<ThongKeNamResult>.JsonToList(response);
        }

        public async Task<bool?> KiemTraThongTinXayDung(KiemTraThongTinXayDung_Param param)
        {
            // The check follows the same flatten, POST and bool? pattern as the date update above.
            var queries = param.ToDictionaryStringObject();

            var url = "/api/KiemTraThongTinXayDung/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<bool?>.JsonToItem(response);
        }
    }
}
