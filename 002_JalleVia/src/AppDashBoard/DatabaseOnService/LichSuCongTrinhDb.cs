/*
 * Reads construction-history data from a remote service. Each method converts its parameter object
 * into a string-to-object dictionary and posts it through the injected HTTP service to its own
 * endpoint path under one fixed base address. It then decodes the JSON reply. Five methods decode
 * a list with JsonToList. The two that read one inspection record decode a single object with
 * JsonToItem. The methods share only the HTTP service and the base address, so they can be called
 * in any order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;

namespace AppDashBoard.DatabaseOnService
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly.
    /// </summary>
    class LichSuCongTrinhDb : ILichSuCongTrinhDb
    {
        /// <summary>
        /// Same base address for every endpoint in this class; only the path passed with each call
        /// changes.
        /// </summary>
        private const string UrlServiceQLXD = "https://service.example/app/Service_QLXD";

        private readonly IConfigHttpService httpService;

        public LichSuCongTrinhDb(IConfigHttpService httpService)
        {
            this.httpService = httpService;
        }

        /// <summary>
        /// Shares its result type, LichSuCongTrinh_GetLichSuKiemTra_Result, with the KhongPhep
        /// variant below, so callers get the same element type from both endpoints.
        /// </summary>
        public async Task<List<LichSuCongTrinh_GetLichSuKiemTra_Result>> LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung(LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung_Param param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<LichSuCongTrinh_GetLichSuKiemTra_Result>.JsonToList(await httpService.CallHttpPostApi("/api/LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung/", dicParam, UrlServiceQLXD, null));
            return result;
        }

        public async Task<List<LichSuCongTrinh_GetLichSuKiemTra_Result>> LichSuCongTrinh_GetLichSuKiemTra_KhongPhep(LichSuCongTrinh_GetLichSuKiemTra_KhongPhep_Param param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<LichSuCongTrinh_GetLichSuKiemTra_Result>.JsonToList(await httpService.CallHttpPostApi("/api/LichSuCongTrinh_GetLichSuKiemTra_KhongPhep/", dicParam, UrlServiceQLXD, null));
            return result;
        }

        /// <summary>
        /// Decision list for the GiayPhepXayDung side only; this class has no KhongPhep counterpart
        /// for it.
        /// </summary>
        public async Task<List<LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung_Result>> LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung(LichSuCongTrinh_GetListQuyetDinh_Param param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung_Result>.JsonToList(await httpService.CallHttpPostApi("/api/LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung/", dicParam, UrlServiceQLXD, null));
            return result;
        }

        /// <summary>
        /// Both GetLstCongTrinh methods take the same LichSuCongTrinh_GetLstCongTrinh_Param but
        /// decode different result types, one per endpoint.
        /// </summary>
        public async Task<List<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result>> LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung(LichSuCongTrinh_GetLstCongTrinh_Param param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result>.JsonToList(await httpService.CallHttpPostApi("/api/LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung/", dicParam, UrlServiceQLXD, null));
            return result;
        }

        public async Task<List<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>> LichSuCongTrinh_GetLstCongTrinh_KhongPhep(LichSuCongTrinh_GetLstCongTrinh_Param param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>.JsonToList(await httpService.CallHttpPostApi("/api/LichSuCongTrinh_GetLstCongTrinh_KhongPhep/", dicParam, UrlServiceQLXD, null));
            return result;

        }

        /// <summary>
        /// Returns one record rather than a list, because JsonToItem decodes the reply as a single
        /// object.
        /// </summary>
        public async Task<LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result> LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung(LichSuCongTrinh_GetThongTinKiemTra_Param param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result>.JsonToItem(await httpService.CallHttpPostApi("/api/LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung/", dicParam, UrlServiceQLXD, null));
            return result;
        }

        /// <summary>
        /// Single-record counterpart for KhongPhep, using the same parameter type as the
        /// GiayPhepXayDung version above.
        /// </summary>
        public async Task<LichSuCongTrinh_GetThongTinKiemTra_KhongPhep_Result> LichSuCongTrinh_GetThongTinKiemTra_KhongPhep(LichSuCongTrinh_GetThongTinKiemTra_Param param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<LichSuCongTrinh_GetThongTinKiemTra_KhongPhep_Result>.JsonToItem(await httpService.CallHttpPostApi("/api/LichSuCongTrinh_GetThongTinKiemTra_KhongPhep/", dicParam, UrlServiceQLXD, null));
            return result;
        }
    }
}
