/*
 * Stores LstphanAnhVPByDonVi rows in the app's SQLite file and reads them whole or by DonViID.
 * Each instance opens its own async connection with DateTime values stored as ticks; replacing the
 * data takes DeleteData followed by InsertData, as inserting only appends.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    /// <summary>
    /// SQLite cache of the report-by-unit violation lists, by unit: cleared and refilled as a whole.
    /// </summary>
    internal class ViPhamTratTu_PhanAnhSQL : IViPhamTratTu_PhanAnhSQL
    {
        readonly SQLiteAsyncConnection database;

        public ViPhamTratTu_PhanAnhSQL()
        {
            // The table is created if it is missing, and Wait holds the constructor until that is
            // done.
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<LstphanAnhVPByDonVi>().Wait();
        }

        public Task<List<LstphanAnhVPByDonVi>> GetListData()
        {
            return database.Table<LstphanAnhVPByDonVi>().ToListAsync();
        }

        public Task<List<LstphanAnhVPByDonVi>> GetListDataByLoai(int id)
        {
            return database.Table<LstphanAnhVPByDonVi>().Where(i => i.DonViID == id).ToListAsync();
        }

        public Task<int> InsertData(List<LstphanAnhVPByDonVi> items)
        {
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            return database.DeleteAllAsync<LstphanAnhVPByDonVi>();
        }
    }
}
