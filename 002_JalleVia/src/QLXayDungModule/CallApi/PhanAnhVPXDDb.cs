/*
 * Serves two interfaces, look-ups and handling steps, from one class over a single injected
 * IConfigHttpService, so one instance can back both. Every method is one POST followed by
 * conversion of the reply text: the six list queries go through JsonConvertCommand.JsonToList, the
 * detail query through JsonToItem, and the seven handling steps each read a bool?. All but
 * ChiTietPhanAnh flatten a parameter object into posted fields with ToDictionaryStringObject;
 * ChiTietPhanAnh builds its single field by hand. The methods keep no state between calls.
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
    /// Construction-violation reports: their look-ups and each handling step.
    /// Each call posts its parameter's properties to /api/ and the method's name, as
    /// ThongKeXayDungDb does.
    /// </summary>
    public class PhanAnhVPXDDb : ITraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb
    {
        /// <summary>
        /// Readonly and set once, so both interfaces' methods always share this same service.
        /// </summary>
        readonly IConfigHttpService httpService;
        public PhanAnhVPXDDb(IConfigHttpService httpService)
        {
            this.httpService = httpService;
        }

        public async Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_TraCuuTinhTrangQuyetDinh(PhanAnhVPXD_TraCuu_Param param)
        {
            // Each public readable property of param, including ones left null, becomes a field
            // named after the property; a null param throws here, before any request.
            var queries = param.ToDictionaryStringObject();

            var url = "/api/PhanAnhVPXD_TraCuuTinhTrangQuyetDinh/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<PhanAnhVPXD_TraCuu_Result>.JsonToList(response);
        }

        public async Task<List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>> PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID(PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>.JsonToList(response);
        }

        /// <summary>
        /// Shares the PhanAnhVPXD_TraCuu_Result row type with three other list calls in this class,
        /// so their rows can be handled by the same code.
        /// </summary>
        public async Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID(PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<PhanAnhVPXD_TraCuu_Result>.JsonToList(response);
        }

        /// <summary>
        /// Takes the same parameter type as PhanAnhVPXD_TraCuuTinhTrangQuyetDinh; only the endpoint
        /// differs.
        /// </summary>
        public async Task<List<PhanAnhVPXD_TraCuu_Result>> TraCuuPhanAnh(PhanAnhVPXD_TraCuu_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/TraCuuPhanAnh/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<PhanAnhVPXD_TraCuu_Result>.JsonToList(response);
        }

        public async Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG(PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<PhanAnhVPXD_TraCuu_Result>.JsonToList(response);
        }

        /// <summary>
        /// Unlike the other list calls here, this one has its own parameter and result types rather
        /// than the shared TraCuu row.
        /// </summary>
        public async Task<List<QLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh_Result>> QLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh(QLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/QLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<QLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh_Result>.JsonToList(response);
        }

        public async Task<PhanAnhVPXD_ChiTiet_Result> ChiTietPhanAnh(long viPhamID)
        {
            // The single key is spelled viPhamID exactly as here, since no parameter object is
            // flattened for this call.
            var queries = new Dictionary<string, object> { { "viPhamID", viPhamID } };

            var url = "/api/ChiTietPhanAnh/";
            var response = await httpService.CallHttpPostApi(url, queries);

            // Reads one detail record rather than a list, unlike every other look-up in this
            // class.
            return JsonConvertCommand<PhanAnhVPXD_ChiTiet_Result>.JsonToItem(response);
        }

        /// <summary>
        /// The seven handling steps below share this shape of flatten, POST and read bool?; adding
        /// a step means a new parameter type and the matching endpoint name.
        /// </summary>
        public async Task<bool?> XuLy_PhanAnhVPXD_LapBienBan(XuLy_PhanAnhVPXD_LapBienBan_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/XuLy_PhanAnhVPXD_LapBienBan/";
            var response = await httpService.CallHttpPostApi(url, queries);

            // The result is bool?, so callers must tell null apart from false.
            return JsonConvertCommand<bool?>.JsonToItem(response);
        }

        public async Task<bool?> XuLy_PhanAnhVPXD_XuLyTaiCho(XuLy_PhanAnhVPXD_XuLyTaiCho_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/XuLy_PhanAnhVPXD_XuLyTaiCho/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<bool?>.JsonToItem(response);
        }

        /// <summary>
        /// Differs from the other steps only in parameter type and endpoint.
        /// </summary>
        public async Task<bool?> XuLy_PhanAnhVPXD_TinRac(XuLy_PhanAnhVPXD_TinRac_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/XuLy_PhanAnhVPXD_TinRac/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<bool?>.JsonToItem(response);
        }

        public async Task<bool?> XuLy_PhanAnhVPXD_LapQuyetDinh(XuLy_PhanAnhVPXD_LapQuyetDinh_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/XuLy_PhanAnhVPXD_LapQuyetDinh/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<bool?>.JsonToItem(response);
        }

        public async Task<bool?> XuLy_PhanAnhVPXD_PhanHoi(XuLy_PhanAnhVPXD_PhanHoi_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/XuLy_PhanAnhVPXD_PhanHoi/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<bool?>.JsonToItem(response);
        }

        public async Task<bool?> XuLy_PhanAnhVPXD_ChuyenBienBan(XuLy_PhanAnhVPXD_ChuyenBienBan_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/XuLy_PhanAnhVPXD_ChuyenBienBan/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<bool?>.JsonToItem(response);
        }

        /// <summary>
        /// Like every step, a null param throws during flattening, before anything is posted.
        /// </summary>
        public async Task<bool?> XuLy_PhanAnhVPXD_ThiHanhQuyetDinh(XuLy_PhanAnhVPXD_ThiHanhQuyetDinh_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/XuLy_PhanAnhVPXD_ThiHanhQuyetDinh/";
            var response = await httpService.CallHttpPostApi(url, queries);

            return JsonConvertCommand<bool?>.JsonToItem(response);
        }
    }
}
