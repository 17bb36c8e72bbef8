/*
 * Declares an internal async store of TKCD_Main rows: list all, list by integer id, insert a list,
 * delete.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    interface IChiDaoSQL
    {
        Task<List<TKCD_Main>> GetListData();
        Task<List<TKCD_Main>> GetListDataByLoai(int id);
        Task<int> InsertData(List<TKCD_Main> items);
        Task<int> DeleteData();
    }
}
