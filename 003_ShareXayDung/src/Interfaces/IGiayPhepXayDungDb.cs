/*
 * Asynchronous contract: three list queries take the same GiayPhepXayDungGetLst_Param and return
 * GiayPhepXayDungGetLst_Result lists, and ThongKeNam takes no input.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ShareXayDung.Models;

namespace ShareXayDung.Interfaces
{
    public interface IGiayPhepXayDungDb
    {
        Task<List<GiayPhepXayDungGetLst_Result>> GiayPhepXayDungGetLst(GiayPhepXayDungGetLst_Param param);
        Task<List<GiayPhepXayDungGetLst_Result>> GiayPhepXayDung_GetLst_GetSoLuotKiemTra(GiayPhepXayDungGetLst_Param param);
        Task<List<GiayPhepXayDungGetLst_Result>> GiayPhepXayDung_GetLst_ThongTinKiemTra_PhanAnh(GiayPhepXayDungGetLst_Param param);
        /// <summary>
        /// This method and KiemTraThongTinXayDung return a nullable bool, so a null result is a
        /// third outcome callers must handle apart from true and false.
        /// </summary>
        Task<bool?> GiayPhepXayDung_UpdNgayHoanThanh_NgayKhoiCong(GiayPhepXayDungGetUpd_Param param);
        Task<List<ThongKeNamResult>> ThongKeNam();
        Task<bool?> KiemTraThongTinXayDung(KiemTraThongTinXayDung_Param param);
    }
}
