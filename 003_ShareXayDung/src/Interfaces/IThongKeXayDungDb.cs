/*
 * Asynchronous query contract. ThongTinThongKeCongTrinh returns one result object built from
 * Param_CongTrinh, and every other method returns a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ShareXayDung.Models;

namespace ShareXayDung.Interfaces
{
    public interface IThongKeXayDungDb
    {
        Task<ThongKeThongTinCongTrinhResult> ThongTinThongKeCongTrinh(Param_CongTrinh param);
        /// <summary>
        /// Both CongTrinhDaCapPhep queries share CongTrinhDaCapPhep_Param and
        /// CongTrinhDaCapPhep_Result.
        /// </summary>
        Task<List<CongTrinhDaCapPhep_Result>> CongTrinhDaCapPhep_LstCongTrinh_ByCapPhepAndKhoiCong(CongTrinhDaCapPhep_Param param);
        Task<List<CongTrinhDaCapPhep_Result>> CongTrinhDaCapPhep_LstKiemTraViPham(CongTrinhDaCapPhep_Param param);
        /// <summary>
        /// The KiemTraViPham pair shares KiemTraViPham_Param but returns different row types.
        /// </summary>
        Task<List<KiemTraViPham_LstKhongPhep_Result>> KiemTraViPham_LstKhongPhep(KiemTraViPham_Param param);
        Task<List<KiemTraViPham_LstSaiPhep_Result>> KiemTraViPham_LstSaiPhep(KiemTraViPham_Param param);

        #region Thống kê theo cơ quan
        /// <summary>
        /// Both methods in this region take ThongKeByMaDonVi_Param.
        /// </summary>
        Task<List<QuyetDinh_Lst_Result>> QuyetDinh_Lst(ThongKeByMaDonVi_Param param);
        Task<List<XayDungKhongPhep_LstCongTrinh_Result>> XayDungKhongPhep_LstCongTrinh(ThongKeByMaDonVi_Param param);
        #endregion
    }
}
