/*
 * Keeps a local cache of dashboard rows in the SQLite file at App.sqlitepath. The constructor
 * blocks until the table exists, so later calls can rely on it. SaveItemAsync replaces the table's
 * contents with a new non-empty list. Reads return all rows, or the first row whose keyModule
 * matches.
 */
using JalleVia.Models.Main;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.DashBoard
{
    internal class DashboardSQLite : IDashboardSQLite
    {
        readonly SQLiteAsyncConnection database;
        public DashboardSQLite()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            // Waits here so the table exists before the object is handed back.
            database.CreateTableAsync<DashBoardModel>().Wait();
        }

        public Task<DashBoardModel> GetItemAsync(string ma)
        {
            return database.Table<DashBoardModel>().Where(i => i.keyModule == ma).FirstOrDefaultAsync();
        }

        public Task<List<DashBoardModel>> GetItemsAsync()
        {
            return database.Table<DashBoardModel>().ToListAsync();
        }

        public async Task<int> SaveItemAsync(List<DashBoardModel> items)
        {
            // An empty list skips the delete, so the cached rows stay as they were instead of
            // being wiped.
            if (items.Count > 0)
            {
                await DeleteAllAsync();
            }
            return await database.InsertAllAsync(items);
        }

        public Task<int> UpdateItemAsync(List<DashBoardModel> items)
        {
            return database.UpdateAllAsync(items);
        }
        public Task<List<DashBoardModel>> GetItemsNotDoneAsync()
        {
            // Completes at once with a new empty list; no query runs.
            return Task.FromResult(new List<DashBoardModel>());
        }

        public Task<List<DashBoardModel>> DeleteItemAsync(int userid)
        {
            return Task.FromResult(new List<DashBoardModel>());
        }

        public Task<int> DeleteAllAsync()
        {
            return database.ExecuteAsync("DELETE FROM DashBoardModel");
        }
    }
}
