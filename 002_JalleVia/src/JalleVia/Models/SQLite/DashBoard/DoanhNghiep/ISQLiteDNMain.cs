/*
 * Declares awaitable operations over ThongKeDN_Tong records in whole-set and single-record pairs,
 * the single ones keyed by a string ID; both reads hand back one record rather than a list, and
 * every write returns an int.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.DashBoard.DoanhNghiep
{
    /// <summary>
    /// Local cache of the enterprise statistics of the dashboard.
    /// </summary>
    public interface ISQLiteDNMain
    {
        Task<int> Delete_AllData();
        Task<int> Delete_DataByID(string ID);
        Task<ThongKeDN_Tong> Get_AllData();
        Task<ThongKeDN_Tong> Get_DataByID(string ID);
        Task<int> Insert_AllData(List<ThongKeDN_Tong> items);
        Task<int> Insert_Data(ThongKeDN_Tong item);
        Task<int> Update_AllData(ThongKeDN_Tong item);
    }
}
