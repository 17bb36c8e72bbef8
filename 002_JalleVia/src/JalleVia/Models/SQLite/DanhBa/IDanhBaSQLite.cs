/*
 * Declares the staff-directory cache as awaitable operations: single-entry lookup and deletion key
 * on an int user id, while saving and updating take a whole list and return an int result.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.DanhBa
{
    /// <summary>
    /// Local cache of the staff directory.
    /// </summary>
    public interface IDanhBaSQLite
    {
        Task<List<DanhBaObject>> DeleteItemAsync(int userid);
        Task<DanhBaObject> GetItemAsync(int userid);
        Task<List<DanhBaObject>> GetItemsAsync();
        Task<List<DanhBaObject>> GetItemsNotDoneAsync();
        Task<int> SaveItemsAsync(List<DanhBaObject> items);
        Task<int> UpdateItemAsync(List<DanhBaObject> items);
        Task<int> DeleteAllAsync();
    }
}
