/*
 * Asynchronous contract whose methods each take one parameter object, mostly Param_CongTrinh; only
 * Get_lstThongKeNhacViec and TraCuuPhanAnh_ThongKe use other types. Results are lists, single
 * objects or, for Get_SoCongTrinhChuaKiemTra, a plain count.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ShareXayDung.Models;

namespace ShareXayDung.Interfaces
{
    public interface IThongKe
    {
        #region Thong khe chung
        Task<List<ThongKe_lstNhacViec>> Get_lstThongKeNhacViec(Param_NhacViec _params);
        Task<ThongKe_ThongTinThongKeCongTrinh> Get_ThongKeCongTrinh(Param_CongTrinh _params);
        Task<List<GiamSatDonVi>> Get_ListGiamSatDonVi(Param_CongTrinh _params);
        /// <summary>
        /// The count here and the list from Get_SoCongTrinhChuaKiemTraLst take the same
        /// Param_CongTrinh, so one filter can give both a total and its rows.
        /// </summary>
        Task<int> Get_SoCongTrinhChuaKiemTra(Param_CongTrinh _params);
        Task<List<DanhSachCacThongKe_Model>> Get_SoCongTrinhChuaKiemTraLst(Param_CongTrinh _params);
        Task<List<PhanAnhVPXD_TraCuu_Result>> TraCuuPhanAnh_ThongKe(ThongKePhanAnh_Param param);
        Task<List<ThongKeTTQuyetDinh_Result>> Get_LstTTQuyetDinh(Param_CongTrinh param);
        Task<List<ThongKeKiemTraViPham_Result>> Get_LstKTSaiPham(Param_CongTrinh param);
        Task<List<ThongKeKiemTraCongTrinh_Result>> Get_LstKTCongTrinh(Param_CongTrinh param);
        Task<List<DanhSachCacThongKe_Model>> Get_LstTTCongTrinh(Param_CongTrinh param);
        /// <summary>
        /// Returns a single DanhSachCacThongKe_Model, while Get_LstTTCongTrinh and
        /// Get_LichSuKiemTra return lists of that same type.
        /// </summary>
        Task<DanhSachCacThongKe_Model> Get_ChiTietCongTrinh(Param_CongTrinh param);
        Task<List<DanhSachCacThongKe_Model>> Get_LichSuKiemTra(Param_CongTrinh param);
        #endregion
    }
}
