/*
 * Declares an internal async store of ThongKeIso_Tong rows: list all, list by integer id, insert a
 * list, and delete.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    interface IIso_DonViSQL
    {
        Task<List<ThongKeIso_Tong>> GetListData();
        Task<List<ThongKeIso_Tong>> GetListDataByLoai(int id);
        Task<int> InsertData(List<ThongKeIso_Tong> items);
        Task<int> DeleteData();
    }
}
