/*
 * Keeps ThongKePhanAnhHoSo_LoaiVP rows in the app's SQLite file, opened through an async
 * connection that stores DateTime values as ticks. GetListDataByLoai narrows the rows to one
 * LoaiViPhamID; a refresh calls DeleteData and then InsertData, since inserting only appends.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    /// <summary>
    /// SQLite cache of the record-report statistics, by violation type: cleared and refilled as a whole.
    /// </summary>
    internal class PhanAnhHoSo_LoaiVPSQL : IPhanAnhHoSo_LoaiVPSQL
    {
        readonly SQLiteAsyncConnection database;

        public PhanAnhHoSo_LoaiVPSQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            // Wait makes construction synchronous: the table is created if absent before any query
            // method can run.
            database.CreateTableAsync<ThongKePhanAnhHoSo_LoaiVP>().Wait();
        }

        public Task<List<ThongKePhanAnhHoSo_LoaiVP>> GetListData()
        {
            return database.Table<ThongKePhanAnhHoSo_LoaiVP>().ToListAsync();
        }

        public Task<List<ThongKePhanAnhHoSo_LoaiVP>> GetListDataByLoai(int id)
        {
            return database.Table<ThongKePhanAnhHoSo_LoaiVP>().Where(i => i.LoaiViPhamID == id).ToListAsync();
        }

        public Task<int> InsertData(List<ThongKePhanAnhHoSo_LoaiVP> items)
        {
            // Returns the inserted row count, for example 4 for a four-item list.
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            return database.DeleteAllAsync<ThongKePhanAnhHoSo_LoaiVP>();
        }
    }
}
