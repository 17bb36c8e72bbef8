/*
 * Stores ThongKeNVIso_Tong rows in the SQLite file at App.sqlitepath, reading them whole or by
 * linhVucID. Writes are set-wide: InsertData adds the given rows and DeleteData removes every row
 * of the table, so replacing the data takes both calls in that order.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    /// <summary>
    /// SQLite cache of the quality-procedure reminder totals, by field: cleared and refilled as a whole.
    /// </summary>
    internal class NhacViecIso_SQL : INhacViecIso_SQL
    {
        readonly SQLiteAsyncConnection database;

        public NhacViecIso_SQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<ThongKeNVIso_Tong>().Wait();
        }

        public Task<List<ThongKeNVIso_Tong>> GetListData()
        {
            return database.Table<ThongKeNVIso_Tong>().ToListAsync();
        }

        public Task<List<ThongKeNVIso_Tong>> GetListDataByLoai(int id)
        {
            return database.Table<ThongKeNVIso_Tong>().Where(i => i.linhVucID == id).ToListAsync();
        }

        public Task<int> InsertData(List<ThongKeNVIso_Tong> items)
        {
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            // Returns how many rows were deleted; 0 when the table was already empty.
            return database.DeleteAllAsync<ThongKeNVIso_Tong>();
        }
    }
}
