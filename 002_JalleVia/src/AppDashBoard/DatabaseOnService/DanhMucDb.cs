/*
 * Fetches catalogue lists from a remote service. Each method turns its parameter object into a
 * string-to-object dictionary and posts it through the injected HTTP service to its own endpoint
 * path under one fixed base address. It then decodes the JSON reply into a list of the matching
 * model type. The only state the methods share is the HTTP service and the base address, so they
 * can be called in any order.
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
    public class DanhMucDb : IDanhMucDb
    {
        /// <summary>
        /// Base address handed to the HTTP service with every call in this class, paired with each
        /// method's own endpoint path.
        /// </summary>
        private const string UrlServiceQLXD = "https://service.example/app/Service_QLXD";

        /// <summary>
        /// Set once from the constructor and used by every call; the class keeps no other state
        /// between requests.
        /// </summary>
        private readonly IConfigHttpService httpService;

        public DanhMucDb(IConfigHttpService httpService)
        {
            this.httpService = httpService;
        }


        /// <summary>
        /// Posts the filter to GetListDonVi and returns the decoded list. The methods below differ
        /// only in endpoint, parameter type and element type.
        /// </summary>
        public async Task<List<DM_DonVi>> GetListDonVi(DanhMucParam param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<DM_DonVi>.JsonToList(await httpService.CallHttpPostApi("/api/GetListDonVi/", dicParam, UrlServiceQLXD, null));
            return result;

        }

        public async Task<List<DM_Duong>> GetListDuong(DM_DuongParam param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<DM_Duong>.JsonToList(await httpService.CallHttpPostApi("/api/GetListDuong/", dicParam, UrlServiceQLXD, null));
            return result;
        }

        public async Task<List<DM_LoaiQuyetDinh>> GetListLoaiQuyetDinh(DanhMucParam param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<DM_LoaiQuyetDinh>.JsonToList(await httpService.CallHttpPostApi("/api/GetListLoaiQuyetDinh/", dicParam, UrlServiceQLXD, null));
            return result;
        }

        public async Task<List<DM_PhuongXa>> GetListPhuongXa(DM_PhuongXaParam param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<DM_PhuongXa>.JsonToList(await httpService.CallHttpPostApi("/api/GetListPhuongXa/", dicParam, UrlServiceQLXD, null));

            return result;
        }

        public async Task<List<DM_QuanHuyen>> GetListQuanHuyen(DM_QuanHuyenParam param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<DM_QuanHuyen>.JsonToList(await httpService.CallHttpPostApi("/api/GetListQuanHuyen/", dicParam, UrlServiceQLXD, null));
            return result;
        }

        public async Task<List<DM_TinhTrang>> GetListTinhTrang(DanhMucParam param)
        {
            var dicParam = param.ToDictionaryStringObject();

            var result = JsonConvertCommand<DM_TinhTrang>.JsonToList(await httpService.CallHttpPostApi("/api/GetListTinhTrang/", dicParam, UrlServiceQLXD, null));
            return result;
        }

        public async Task<List<DanhMucLyDoResult>> GET_DM_LYDO(DanhMucLyDoParam param)
        {
            var dicParam = param.ToDictionaryStringObject();
            var result = JsonConvertCommand<DanhMucLyDoResult>.JsonToList(await httpService.CallHttpPostApi("/api/GET_DM_LYDO", dicParam, UrlServiceQLXD, null));
            return result;
        }
    }
}
