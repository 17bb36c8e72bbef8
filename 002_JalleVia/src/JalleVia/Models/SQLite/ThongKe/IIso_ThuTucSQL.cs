/*
 * Declares an internal async store of ThongKeIso_ThuTuc rows with no filtered read: list all,
 * insert a list, delete.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    interface IIso_ThuTucSQL
    {
        Task<List<ThongKeIso_ThuTuc>> GetListData();
        Task<int> InsertData(List<ThongKeIso_ThuTuc> items);
        Task<int> DeleteData();
    }
}
