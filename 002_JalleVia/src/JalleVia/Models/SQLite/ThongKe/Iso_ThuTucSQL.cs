/*
 * Keeps ThongKeIso_ThuTuc rows in the shared SQLite file and offers only whole-table reads, with
 * no filter. DeleteData followed by InsertData replaces the set; InsertData alone would leave the
 * old rows beside the new ones.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    /// <summary>
    /// SQLite cache of the procedure statistics: cleared and refilled as a whole.
    /// </summary>
    internal class Iso_ThuTucSQL : IIso_ThuTucSQL
    {
        readonly SQLiteAsyncConnection database;

        public Iso_ThuTucSQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<ThongKeIso_ThuTuc>().Wait();
        }

        public Task<List<ThongKeIso_ThuTuc>> GetListData()
        {
            return database.Table<ThongKeIso_ThuTuc>().ToListAsync();
        }

        public Task<int> InsertData(List<ThongKeIso_ThuTuc> items)
        {
            // Returns the number of rows inserted, 0 for an empty list.
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            return database.DeleteAllAsync<ThongKeIso_ThuTuc>();
        }
    }
}
