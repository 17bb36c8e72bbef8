/*
 * Declares an async store of ThongKeNhacViec items: list all or those not done, fetch one by
 * integer user id, save or update a list, update one item, delete all.
 */
using System.Collections.Generic;
using JalleVia.Models.Main;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.NhacViec
{
    public interface INhacViec
    {
        Task<List<ThongKeNhacViec>> GetItemsAsync();
        Task<List<ThongKeNhacViec>> GetItemsNotDoneAsync();
        Task<ThongKeNhacViec> GetItemAsync(int userid);
        Task<int> SaveItemAsync(List<ThongKeNhacViec> items);
        Task<int> UpdateItemAsync(List<ThongKeNhacViec> items);
        Task<int> UpdateOneItemAsync(ThongKeNhacViec items);
        Task<int> DeleteAllItemAsync();
    }
}
