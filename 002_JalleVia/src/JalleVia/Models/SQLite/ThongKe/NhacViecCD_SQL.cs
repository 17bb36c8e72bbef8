/*
 * Holds NhacViecCD_Main rows in the app's SQLite file; each instance opens its own async
 * connection to App.sqlitepath and ensures the table in its constructor. Since InsertData appends,
 * the refresh order is DeleteData, then InsertData.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    /// <summary>
    /// SQLite cache of the directive reminder statistics, by unit: cleared and refilled as a whole.
    /// </summary>
    internal class NhacViecCD_SQL : INhacViecCD_SQL
    {
        readonly SQLiteAsyncConnection database;

        public NhacViecCD_SQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<NhacViecCD_Main>().Wait();
        }

        public Task<List<NhacViecCD_Main>> GetListData()
        {
            return database.Table<NhacViecCD_Main>().ToListAsync();
        }

        public Task<List<NhacViecCD_Main>> GetListDataByLoai(int id)
        {
            // Selects the rows with the given donViId: for id 7 only rows with donViId 7 come
            // back, and an id with no rows yields an empty list.
            return database.Table<NhacViecCD_Main>().Where(i => i.donViId == id).ToListAsync();
        }

        public Task<int> InsertData(List<NhacViecCD_Main> items)
        {
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            return database.DeleteAllAsync<NhacViecCD_Main>();
        }
    }
}
