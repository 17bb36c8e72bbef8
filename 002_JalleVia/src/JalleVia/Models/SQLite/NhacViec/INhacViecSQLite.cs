/*
 * Declares the same member set as INhacViec under another name: ThongKeNhacViec items listed whole
 * or not done, fetched by user id, saved and updated as lists or singly, and all deleted.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.NhacViec
{
    public interface INhacViecSQLite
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
