/*
 * Wraps a set of statistics endpoints on a remote web API behind the IThongKe interface. Every
 * method follows the same path: turn the parameter object into a dictionary, POST it through the
 * injected IConfigHttpService, then deserialize the returned JSON string with Json.NET into the
 * declared result type. The class keeps no state beyond that service, so calls are independent and
 * can be made in any order. An empty or null response becomes null, or 0 for the count method, so
 * callers must check before using the result.
 */
using Newtonsoft.Json;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QLXayDungModule.CallApi
{
    public class ThongKeDb : IThongKe
    {
        /// <summary>
        /// The only dependency, set once in the constructor and shared by every call; the HTTP
        /// transport and base address live behind it, so the relative "/api/..." paths below
        /// resolve against whatever it is configured with.
        /// </summary>
        readonly IConfigHttpService httpService;
        public ThongKeDb(IConfigHttpService httpService)
        {
            this.httpService = httpService;
        }

        /// <summary>
        /// Returns a single summary object, not a list. A null or empty response gives null, while
        /// a non-empty body that is not valid JSON for this type makes Json.NET throw instead of
        /// returning null.
        /// </summary>
        public async Task<ThongKe_ThongTinThongKeCongTrinh> Get_ThongKeCongTrinh(Param_CongTrinh _params)
        {
            var queries = _params.ToDictionaryStringObject();

            var url = "/api/Get_ThongTinThongKeCongTrinh";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<ThongKe_ThongTinThongKeCongTrinh>(response);
            }
            return null;
        }

        /// <summary>
        /// Same endpoint pattern as above, but it returns one DanhSachCacThongKe_Model, whereas the
        /// list methods below return lists of that same model.
        /// </summary>
        public async Task<DanhSachCacThongKe_Model> Get_ChiTietCongTrinh(Param_CongTrinh param)
        {
            var queries = param.ToDictionaryStringObject();
            var url = "/api/Get_ChiTietCongTrinh";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<DanhSachCacThongKe_Model>(response);
            }
            return null;
        }
        /// <summary>
        /// Returns a list, which may be null for an empty response. A JSON body of "[]" gives an
        /// empty list instead, so callers have to handle both cases.
        /// </summary>
        public async Task<List<DanhSachCacThongKe_Model>> Get_LichSuKiemTra(Param_CongTrinh param)
        {
            var queries = param.ToDictionaryStringObject();
            var url = "/api/Get_LichSuKiemTra";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<DanhSachCacThongKe_Model>>(response);
            }
            return null;
        }

        /// <summary>
        /// Posts the same Param_CongTrinh fields as the other project queries and only changes the
        /// endpoint and the element type of the returned list.
        /// </summary>
        public async Task<List<GiamSatDonVi>> Get_ListGiamSatDonVi(Param_CongTrinh _params)
        {
            var queries = _params.ToDictionaryStringObject();

            var url = "/api/Get_ListGiamSatDonVi";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<GiamSatDonVi>>(response);
            }
            return null;
        }

        /// <summary>
        /// Each method from here on repeats the serialize, POST, then deserialize sequence. A new
        /// endpoint can be added by copying one and changing only the URL and the generic type
        /// argument.
        /// </summary>
        public async Task<List<ThongKeKiemTraViPham_Result>> Get_LstKTSaiPham(Param_CongTrinh param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/Get_LstKTSaiPham";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<ThongKeKiemTraViPham_Result>>(response);
            }
            return null;
        }

        public async Task<List<ThongKeKiemTraCongTrinh_Result>> Get_LstKTCongTrinh(Param_CongTrinh param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/Get_LstKTCongTrinh";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<ThongKeKiemTraCongTrinh_Result>>(response);
            }
            return null;
        }

        /// <summary>
        /// Builds the dictionary by hand and does not use ToDictionaryStringObject. Only these four
        /// keys are posted, so any other member of Param_NhacViec never reaches the server unless
        /// it is added here.
        /// </summary>
        public async Task<List<ThongKe_lstNhacViec>> Get_lstThongKeNhacViec(Param_NhacViec _params)
        {
            var queries = new Dictionary<string, object>();
            queries.Add("UserID", _params.UserID);
            queries.Add("MaDonVi", _params.MaDonVi);
            queries.Add("DonViID", _params.DonViID);
            queries.Add("MaPhuongXa", _params.MaPhuongXa);

            // The endpoint name reads ListNhacViec, while the method name reads
            // lstThongKeNhacViec. Search by the URL string when tracing it to the server.
            var url = "/api/Get_ListNhacViec";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<ThongKe_lstNhacViec>>(response);
            }
            return null;
        }

        public async Task<List<DanhSachCacThongKe_Model>> Get_LstTTCongTrinh(Param_CongTrinh param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/Get_LstTTCongTrinh";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<DanhSachCacThongKe_Model>>(response);
            }
            return null;
        }

        public async Task<List<ThongKeTTQuyetDinh_Result>> Get_LstTTQuyetDinh(Param_CongTrinh param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/Get_LstTTQuyetDinh";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<ThongKeTTQuyetDinh_Result>>(response);
            }
            return null;
        }

        /// <summary>
        /// Returns a count, not an object. An empty response falls back to 0, so a failed or empty
        /// call cannot be told apart from a real count of zero. For example, a body of "5" gives 5,
        /// and a body of "" gives 0.
        /// </summary>
        public async Task<int> Get_SoCongTrinhChuaKiemTra(Param_CongTrinh _params)
        {
            var queries = _params.ToDictionaryStringObject();

            var url = "/api/Get_SoCongTrinhChuaKiemTra";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<int>(response);
            }
            return 0;
        }

        public async Task<List<DanhSachCacThongKe_Model>> Get_SoCongTrinhChuaKiemTraLst(Param_CongTrinh _params)
        {
            var queries = _params.ToDictionaryStringObject();

            // The endpoint ends in "List" although the method name ends in "Lst".
            var url = "/api/Get_SoCongTrinhChuaKiemTraList";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<DanhSachCacThongKe_Model>>(response);
            }
            return null;
        }

        /// <summary>
        /// Takes ThongKePhanAnh_Param rather than Param_CongTrinh, so the posted keys come from
        /// that type's members.
        /// </summary>
        public async Task<List<PhanAnhVPXD_TraCuu_Result>> TraCuuPhanAnh_ThongKe(ThongKePhanAnh_Param param)
        {
            var queries = param.ToDictionaryStringObject();

            var url = "/api/Get_LstPhanAnh_ThongKe";
            var response = await httpService.CallHttpPostApi(url, queries);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<PhanAnhVPXD_TraCuu_Result>>(response);
            }
            return null;
        }
    }
}
