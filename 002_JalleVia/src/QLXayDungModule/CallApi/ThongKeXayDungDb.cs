/*
 * Calls a second group of statistics endpoints behind IThongKeXayDungDb, posting each parameter
 * object through the injected IConfigHttpService. Unlike the other statistics client, it does not
 * check for an empty response itself. Each raw string is passed to JsonConvertCommand, which uses
 * JsonToList for list results and JsonToItem for the single-object result. Whatever that helper
 * does with an empty or invalid string is what callers receive.
 */
using Newtonsoft.Json;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace QLXayDungModule.CallApi
{
    public class ThongKeXayDungDb : IThongKeXayDungDb
    {
        /// <summary>
        /// Holds no state apart from this transport, so every method is a stateless request.
        /// </summary>
        readonly IConfigHttpService httpService;
        public ThongKeXayDungDb(IConfigHttpService httpService)
        {
            this.httpService = httpService;
        }

        /// <summary>
        /// The URLs in this class end with a trailing slash, unlike those in the other clients.
        /// Keep that form when adding endpoints, because whether the server treats both forms alike
        /// is not settled here.
        /// </summary>
        public async Task<List<CongTrinhDaCapPhep_Result>> CongTrinhDaCapPhep_LstCongTrinh_ByCapPhepAndKhoiCong(CongTrinhDaCapPhep_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/CongTrinhDaCapPhep_LstCongTrinh_ByCapPhepAndKhoiCong/";
            var response = await httpService.CallHttpPostApi(url, queries);

            // The response is handed over without a null check, so the helper's own handling
            // decides what an empty body turns into.
            return JsonConvertCommand<CongTrinhDaCapPhep_Result>.JsonToList(response);
        }

        public async Task<List<CongTrinhDaCapPhep_Result>> CongTrinhDaCapPhep_LstKiemTraViPham(CongTrinhDaCapPhep_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/CongTrinhDaCapPhep_LstKiemTraViPham/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<CongTrinhDaCapPhep_Result>.JsonToList(response);
        }

        /// <summary>
        /// The two KiemTraViPham methods share one parameter type and differ only in the endpoint
        /// and the result element type.
        /// </summary>
        public async Task<List<KiemTraViPham_LstKhongPhep_Result>> KiemTraViPham_LstKhongPhep(KiemTraViPham_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/KiemTraViPham_LstKhongPhep/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<KiemTraViPham_LstKhongPhep_Result>.JsonToList(response);
        }

        public async Task<List<KiemTraViPham_LstSaiPhep_Result>> KiemTraViPham_LstSaiPhep(KiemTraViPham_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/KiemTraViPham_LstSaiPhep/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<KiemTraViPham_LstSaiPhep_Result>.JsonToList(response);
        }

        /// <summary>
        /// Uses ThongKeByMaDonVi_Param, which XayDungKhongPhep_LstCongTrinh below also uses.
        /// </summary>
        public async Task<List<QuyetDinh_Lst_Result>> QuyetDinh_Lst(ThongKeByMaDonVi_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/QuyetDinh_Lst/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<QuyetDinh_Lst_Result>.JsonToList(response);
        }

        /// <summary>
        /// This is the only method here that returns one object, so it calls JsonToItem rather than
        /// JsonToList.
        /// </summary>
        public async Task<ThongKeThongTinCongTrinhResult> ThongTinThongKeCongTrinh(Param_CongTrinh param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/ThongTinThongKeCongTrinh/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<ThongKeThongTinCongTrinhResult>.JsonToItem(response);
        }

        public async Task<List<XayDungKhongPhep_LstCongTrinh_Result>> XayDungKhongPhep_LstCongTrinh(ThongKeByMaDonVi_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/XayDungKhongPhep_LstCongTrinh/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<XayDungKhongPhep_LstCongTrinh_Result>.JsonToList(response);
        }
    }
}
