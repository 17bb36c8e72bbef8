/*
 * Stores DSThongKeIso rows in the shared SQLite file. The constructor opens a connection and waits
 * for the table. The methods then list all rows, filter by MaLinhVuc, bulk-insert and clear.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ISO.HoSo
{
    public class HoSoSQL : IHoSoSQL
    {
        readonly SQLiteAsyncConnection database;
        public HoSoSQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, true);
            database.CreateTableAsync<DSThongKeIso>().Wait();
        }

        public Task<List<DSThongKeIso>> GetListData()
        {

            return database.Table<DSThongKeIso>().ToListAsync();

        }

        public Task<List<DSThongKeIso>> GetListDataByLoai(string id)
        {
            return database.Table<DSThongKeIso>().Where(i => i.MaLinhVuc == id)?.ToListAsync();
        }

        public Task<int> InsertData(List<DSThongKeIso> items)
        {
            // Returns the inserted count. A repeated LinhVucId breaks the primary key, so existing
            // rows must be cleared with DeleteData before the same ids are inserted again.
            return database.InsertAllAsync(items);
        }


        public Task<int> DeleteData()
        {
            return database.ExecuteAsync("DELETE FROM DSThongKeIso ");
        }
    }
}
