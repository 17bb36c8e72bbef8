/*
 * Stores TKCD_Main rows in the app's SQLite file through an async connection that each instance
 * opens itself. InsertData only adds rows, so a refresh runs DeleteData first;
 * GetListDataByLoai(3) returns the rows whose donViId is 3, or an empty list.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    /// <summary>
    /// SQLite cache of the directive statistics, by unit: cleared and refilled as a whole.
    /// </summary>
    internal class ChiDaoSQL : IChiDaoSQL
    {
        readonly SQLiteAsyncConnection database;

        public ChiDaoSQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            // Wait blocks the constructor until the table exists, so no query can run against a
            // missing table.
            database.CreateTableAsync<TKCD_Main>().Wait();
        }

        public Task<List<TKCD_Main>> GetListData()
        {
            return database.Table<TKCD_Main>().ToListAsync();
        }

        public Task<List<TKCD_Main>> GetListDataByLoai(int id)
        {
            return database.Table<TKCD_Main>().Where(i => i.donViId == id).ToListAsync();
        }

        public Task<int> InsertData(List<TKCD_Main> items)
        {
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            return database.DeleteAllAsync<TKCD_Main>();
        }
    }
}
