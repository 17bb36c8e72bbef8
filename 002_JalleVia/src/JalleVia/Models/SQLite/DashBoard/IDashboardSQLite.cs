/*
 * Declares an asynchronous store for DashBoardModel records: list all or those not done, look one
 * up by module key, save or update lists, and delete.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.DashBoard
{
    public interface IDashboardSQLite
    {
        Task<List<DashBoardModel>> GetItemsAsync();
        Task<List<DashBoardModel>> GetItemsNotDoneAsync();
        Task<DashBoardModel> GetItemAsync(string keyModule);
        Task<int> SaveItemAsync(List<DashBoardModel> items);
        Task<int> UpdateItemAsync(List<DashBoardModel> items);
        /// <summary>
        /// Takes an integer user id and returns a list of DashBoardModel, not an integer as the
        /// other writes do.
        /// </summary>
        Task<List<DashBoardModel>> DeleteItemAsync(int userid);
        Task<int> DeleteAllAsync();
    }
}
