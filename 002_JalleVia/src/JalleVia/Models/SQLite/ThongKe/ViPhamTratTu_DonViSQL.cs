/*
 * Stores ThongKeVPTT_DonVi rows in the SQLite file at App.sqlitepath and, unlike the other
 * statistics caches, filters by a string UserName rather than an int id. DeleteData then
 * InsertData replaces the stored set; InsertData alone appends.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    /// <summary>
    /// SQLite cache of the unit-level violation statistics, by user name: cleared and refilled as a whole.
    /// </summary>
    internal class ViPhamTratTu_DonViSQL : IViPhamTratTu_DonVi
    {
        readonly SQLiteAsyncConnection database;

        public ViPhamTratTu_DonViSQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<ThongKeVPTT_DonVi>().Wait();
        }

        public Task<List<ThongKeVPTT_DonVi>> GetListData()
        {
            return database.Table<ThongKeVPTT_DonVi>().ToListAsync();
        }

        public Task<List<ThongKeVPTT_DonVi>> GetListDataByLoai(string userName)
        {
            // Compares UserName for equality in SQL, so the whole name must match; an unknown name
            // yields an empty list.
            return database.Table<ThongKeVPTT_DonVi>().Where(i => i.UserName == userName).ToListAsync();
        }

        public Task<int> InsertData(List<ThongKeVPTT_DonVi> items)
        {
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            return database.DeleteAllAsync<ThongKeVPTT_DonVi>();
        }
    }
}
