/*
 * Declares async access to ThongKeTheoLVIso lists: read all, read filtered by a string id, bulk
 * insert, and a delete that takes no argument.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ISO.ThuTuc
{
    public interface IThuTucSQL
    {
        Task<List<ThongKeTheoLVIso>> GetListData();
        Task<List<ThongKeTheoLVIso>> GetListDataByLoai(string id);
        Task<int> InsertData(List<ThongKeTheoLVIso> items);
        Task<int> DeleteData();
    }
}
