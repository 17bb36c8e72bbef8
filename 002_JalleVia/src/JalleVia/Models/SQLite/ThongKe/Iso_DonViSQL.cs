/*
 * Caches ThongKeIso_Tong rows in the SQLite file at App.sqlitepath, with DateTime values stored as
 * ticks. Callers clear with DeleteData and then call InsertData, because inserting never replaces
 * stored rows; GetListDataByLoai filters on phongBanID.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    /// <summary>
    /// SQLite cache of the quality-procedure statistics per unit, by department: cleared and refilled as a whole.
    /// </summary>
    internal class Iso_DonViSQL : IIso_DonViSQL
    {
        readonly SQLiteAsyncConnection database;

        public Iso_DonViSQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            // Blocks until the table has been created if it was absent; a failure here surfaces
            // from the constructor as an AggregateException.
            database.CreateTableAsync<ThongKeIso_Tong>().Wait();
        }

        public Task<List<ThongKeIso_Tong>> GetListData()
        {
            return database.Table<ThongKeIso_Tong>().ToListAsync();
        }

        public Task<List<ThongKeIso_Tong>> GetListDataByLoai(int id)
        {
            // Translated to a SQL WHERE on phongBanID; an id with no rows yields an empty list.
            return database.Table<ThongKeIso_Tong>().Where(i => i.phongBanID == id).ToListAsync();
        }

        public Task<int> InsertData(List<ThongKeIso_Tong> items)
        {
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            return database.DeleteAllAsync<ThongKeIso_Tong>();
        }
    }
}
