/*
 * Keeps DanhBaObject entries in the shared SQLite file; the constructor opens its own connection
 * and blocks until the table exists. Reads either look up one entry by UserId or list every entry
 * except the current user's. Writes bulk-insert, bulk-update by primary key, or wipe the table.
 */
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.DanhBa
{
    public class DanhBaSQLite : IDanhBaSQLite
    {
        readonly SQLiteAsyncConnection database;
        public DanhBaSQLite()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, true);
            database.CreateTableAsync<DanhBaObject>().Wait();
        }

        public Task<List<DanhBaObject>> DeleteItemAsync(int userid)
        {
            return Task.FromResult(new List<DanhBaObject>());
        }

        public Task<DanhBaObject> GetItemAsync(int userid)
        {
            return database.Table<DanhBaObject>().Where(i => i.UserId == userid).FirstOrDefaultAsync();
        }

        public Task<List<DanhBaObject>> GetItemsAsync()
        {
            // A new AppSettings is made on each call, so UserID is read fresh every time; the row
            // with that id is left out of the list.
            IAppSettings appSettings = new AppSettings();
            var userid = appSettings.UserID;
            return database.Table<DanhBaObject>().Where(i => i.UserId != userid).ToListAsync();
        }

        public Task<List<DanhBaObject>> GetItemsNotDoneAsync()
        {
            return Task.FromResult(new List<DanhBaObject>());
        }

        public async Task<int> SaveItemsAsync(List<DanhBaObject> items)
        {
            try
            {
                // InsertAllAsync returns the number of rows inserted; on any exception the method
                // calls Debugger.Break and returns -1 instead.
                var status = await database.InsertAllAsync(items);
                return status;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return -1;
            }
        }

        public Task<int> UpdateItemAsync(List<DanhBaObject> items)
        {
            return database.UpdateAllAsync(items);
        }
        public async Task<int> DeleteAllAsync()
        {
            return await database.ExecuteAsync("DELETE FROM DanhBaObject");
        }
    }
}
