/*
 * Declares async access to DSThongKeIso lists: read all, read filtered by a string id, bulk
 * insert, and a delete that takes no argument.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ISO.HoSo
{
    public interface IHoSoSQL
    {
        Task<List<DSThongKeIso>> GetListData();
        Task<List<DSThongKeIso>> GetListDataByLoai(string id);
        Task<int> InsertData(List<DSThongKeIso> items);
        Task<int> DeleteData();
    }
}
