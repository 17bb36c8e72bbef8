/*
 * Each method turns one repository call into one POST through the injected IConfigHttpService and
 * converts the reply text into models. Most methods flatten their parameter object with
 * ToDictionaryStringObject, so every public readable property becomes a posted field named after
 * it; the first method builds its two fields by hand instead. List replies go through
 * JsonConvertCommand.JsonToList, while the update call reads a bare integer itself. The methods
 * share only the HTTP service and keep no state between calls, so they can run in any order.
 */
using Newtonsoft.Json;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QLXayDungModule.CallApi
{
    /// <summary>
    /// Repair registrations: their work items, the dashboard lists and the works they concern.
    /// Each call posts its parameter's properties to /api/ and the method's name, as
    /// ThongKeXayDungDb does.
    /// </summary>
    public class DangKySuaChuaRepository : IDangKySuaChuaDb
    {
        /// <summary>
        /// Set once in the constructor and shared by every call; a null service fails only when a
        /// method first uses it.
        /// </summary>
        readonly IConfigHttpService httpService;
        public DangKySuaChuaRepository(IConfigHttpService httpService)
        {
            this.httpService = httpService;
        }

        public async Task<List<HangMucModel>> App_QLXD_HANGMUCSUACHUA_GetBySuaChua(int HoSoID, int isWeb)
        {
            // Keys are sent with exactly this spelling and case, and isWeb travels as an int, not
            // a bool.
            var queries = new Dictionary<string, object> { { "HoSoID", HoSoID }, { "isWeb", isWeb } };

            var url = "/api/App_QLXD_HANGMUCSUACHUA_GetBySuaChua/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<HangMucModel>.JsonToList(response);
        }

        public async Task<List<SuaChuaResult>> SuaChuaTrucTuyen_DashboardList(DashboardGetList_Param param)
        {
            // A null param throws before any request, since flattening calls GetType on it;
            // properties holding null are still sent as entries.
            var queries = param.ToDictionaryStringObject();

            var url = "/api/SuaChuaTrucTuyen_DashboardList/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<SuaChuaResult>.JsonToList(response);
        }

        public async Task<List<SuaChuaResult>> DuyetDangKySuaChua_DashboardList(DashboardGetList_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/DuyetDangKySuaChua_DashboardList/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<SuaChuaResult>.JsonToList(response);
        }

        public async Task<List<SuaChuaResult>> DangKySuaChua_DashboardList(DashboardGetList_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/DangKySuaChua_DashboardList/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<SuaChuaResult>.JsonToList(response);
        }

        public async Task<List<CongTrinhModel>> TimKiemCongTrinh(TimKiemCongTrinhParam param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/TimKiemCongTrinh/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<CongTrinhModel>.JsonToList(response);
        }

        public async Task<int> CapNhatCongTrinhByCongTrinhID(CapNhatCongTrinhParam param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/CapNhatCongTrinhByCongTrinhID/";
            var response = await httpService.CallHttpPostApi(url, queries);

            // An empty or null reply gives -1 instead of throwing; any other text must be a JSON
            // integer, so "1" gives 1, and anything else makes the deserializer throw.
            if (!string.IsNullOrEmpty(response))
                return JsonConvert.DeserializeObject<int>(response);

            return -1;
        }
    }
}
