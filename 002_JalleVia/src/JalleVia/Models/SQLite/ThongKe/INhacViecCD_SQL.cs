/*
 * Declares an internal async store of NhacViecCD_Main rows: list all, list by integer id, insert a
 * list, and delete.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    interface INhacViecCD_SQL
    {
        Task<List<NhacViecCD_Main>> GetListData();
        Task<List<NhacViecCD_Main>> GetListDataByLoai(int id);
        Task<int> InsertData(List<NhacViecCD_Main> items);
        Task<int> DeleteData();
    }
}
