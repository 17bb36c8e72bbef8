/*
 * Declares an internal async store of ThongKeNVIso_Tong rows: list all, list filtered by integer
 * id, insert a list, and delete.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    interface INhacViecIso_SQL
    {
        Task<List<ThongKeNVIso_Tong>> GetListData();
        Task<List<ThongKeNVIso_Tong>> GetListDataByLoai(int id);
        Task<int> InsertData(List<ThongKeNVIso_Tong> items);
        Task<int> DeleteData();
    }
}
