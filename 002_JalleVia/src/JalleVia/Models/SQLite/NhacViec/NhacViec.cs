/*
 * Caches ThongKeNhacViec rows in the SQLite file at App.sqlitepath. NhacViecSQLite creates and
 * uses the same table on the same path, so both classes see and replace the same rows.
 * SaveItemAsync replaces the table contents with a non-empty list. UpdateItemAsync and
 * UpdateOneItemAsync rewrite existing rows matched by primary key.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.NhacViec
{
    class NhacViec : INhacViec
    {
        readonly SQLiteAsyncConnection database;
        public NhacViec()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<ThongKeNhacViec>().Wait();
        }

        public Task<int> DeleteAllItemAsync()
        {
            return database.ExecuteAsync("DELETE FROM ThongKeNhacViec");
        }

        public Task<ThongKeNhacViec> GetItemAsync(int id)
        {
            return database.Table<ThongKeNhacViec>().Where(i => i.ID == id).FirstOrDefaultAsync();
        }

        public Task<List<ThongKeNhacViec>> GetItemsAsync()
        {
            return database.Table<ThongKeNhacViec>().ToListAsync();
        }

        public async Task<int> SaveItemAsync(List<ThongKeNhacViec> items)
        {
            // With an empty list the delete is skipped and the existing rows are kept.
            if (items.Count > 0)
            {
                await DeleteAllItemAsync();
            }

            return await database.InsertAllAsync(items);
        }

        public Task<List<ThongKeNhacViec>> GetItemsNotDoneAsync()
        {
            // Completes at once with a new empty list without querying.
            return Task.FromResult(new List<ThongKeNhacViec>());
        }

        public Task<int> UpdateItemAsync(List<ThongKeNhacViec> items)
        {
            return database.UpdateAllAsync(items);
        }

        public Task<int> UpdateOneItemAsync(ThongKeNhacViec items)
        {
            return database.UpdateAsync(items);
        }
    }
}
