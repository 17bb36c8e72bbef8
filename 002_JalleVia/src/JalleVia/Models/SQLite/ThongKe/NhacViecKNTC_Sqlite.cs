/*
 * Caches NhacViec_KNTC_Tong rows in the shared SQLite file and reads them whole or by loaiDonID.
 * The constructor blocks until the table exists; after that each method returns the connection's
 * task directly, so callers await it and receive its exceptions.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    /// <summary>
    /// SQLite cache of the complaint reminder totals, by complaint type: cleared and refilled as a whole.
    /// </summary>
    internal class NhacViecKNTC_Sqlite : INhacViecKNTC_Sqlite
    {
        readonly SQLiteAsyncConnection database;

        public NhacViecKNTC_Sqlite()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<NhacViec_KNTC_Tong>().Wait();
        }

        public Task<List<NhacViec_KNTC_Tong>> GetListData()
        {
            return database.Table<NhacViec_KNTC_Tong>().ToListAsync();
        }

        public Task<List<NhacViec_KNTC_Tong>> GetListDataByLoai(int id)
        {
            return database.Table<NhacViec_KNTC_Tong>().Where(i => i.loaiDonID == id).ToListAsync();
        }

        public Task<int> InsertData(List<NhacViec_KNTC_Tong> items)
        {
            // Adds all rows without clearing anything, so DeleteData has to run first for the
            // table to hold only the new set.
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            return database.DeleteAllAsync<NhacViec_KNTC_Tong>();
        }
    }
}
