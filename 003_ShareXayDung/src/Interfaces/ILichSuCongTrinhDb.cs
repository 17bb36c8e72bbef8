/*
 * Asynchronous query contract in which most queries come in pairs, one for GiayPhepXayDung and one
 * for KhongPhep. The members of a pair differ in their parameter or result types.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ShareXayDung.Models;

namespace ShareXayDung.Interfaces
{
    public interface ILichSuCongTrinhDb
    {
        /// <summary>
        /// The two history queries take different parameter types but return the same result type,
        /// so their rows can be handled alike.
        /// </summary>
        Task<List<LichSuCongTrinh_GetLichSuKiemTra_Result>> LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung(LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung_Param param);
        Task<List<LichSuCongTrinh_GetLichSuKiemTra_Result>> LichSuCongTrinh_GetLichSuKiemTra_KhongPhep(LichSuCongTrinh_GetLichSuKiemTra_KhongPhep_Param param);
        /// <summary>
        /// This pair shares one parameter type but returns a distinct result type for each kind.
        /// </summary>
        Task<List<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result>> LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung(LichSuCongTrinh_GetLstCongTrinh_Param param);
        Task<List<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>> LichSuCongTrinh_GetLstCongTrinh_KhongPhep(LichSuCongTrinh_GetLstCongTrinh_Param param); 
        /// <summary>
        /// This pair returns a single object rather than a list and shares
        /// LichSuCongTrinh_GetThongTinKiemTra_Param.
        /// </summary>
        Task<LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result> LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung(LichSuCongTrinh_GetThongTinKiemTra_Param param);
        Task<LichSuCongTrinh_GetThongTinKiemTra_KhongPhep_Result> LichSuCongTrinh_GetThongTinKiemTra_KhongPhep(LichSuCongTrinh_GetThongTinKiemTra_Param param);
        /// <summary>
        /// This query has no KhongPhep counterpart in this contract.
        /// </summary>
        Task<List<LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung_Result>> LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung(LichSuCongTrinh_GetListQuyetDinh_Param param); 
    }
}
