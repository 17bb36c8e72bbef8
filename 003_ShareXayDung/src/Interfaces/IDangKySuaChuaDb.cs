/*
 * Asynchronous contract whose members each return a Task. The three dashboard list methods share
 * DashboardGetList_Param and return SuaChuaResult lists. CapNhatCongTrinhByCongTrinhID yields an
 * int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ShareXayDung.Models;

namespace ShareXayDung.Interfaces
{
    public interface IDangKySuaChuaDb
    {
        /// <summary>
        /// isWeb is passed as an int rather than a bool.
        /// </summary>
        Task<List<HangMucModel>> App_QLXD_HANGMUCSUACHUA_GetBySuaChua(int HoSoID, int isWeb);
        Task<List<SuaChuaResult>> SuaChuaTrucTuyen_DashboardList(DashboardGetList_Param param);
        Task<List<SuaChuaResult>> DuyetDangKySuaChua_DashboardList(DashboardGetList_Param param);
        Task<List<SuaChuaResult>> DangKySuaChua_DashboardList(DashboardGetList_Param param);
        Task<List<CongTrinhModel>> TimKiemCongTrinh(TimKiemCongTrinhParam param);
        Task<int> CapNhatCongTrinhByCongTrinhID(CapNhatCongTrinhParam param);
    }
}
