/*
 * Stores ThongKeChiDao_Main rows in the app's SQLite file. The constructor opens an async
 * connection on App.sqlitepath and blocks until the table exists. The methods then list, filter,
 * bulk-insert and clear rows. Clearing with DeleteData before InsertData avoids key clashes on a
 * repeated noiPhatHanhId.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ChiDao
{
    public class ChiDao_DonViSQL : IChiDao_DonViSQL
    {
        readonly SQLiteAsyncConnection database;
        public ChiDao_DonViSQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, true);
            database.CreateTableAsync<ThongKeChiDao_Main>().Wait();
        }

        public Task<List<ThongKeChiDao_Main>> GetListData()
        {

            return database.Table<ThongKeChiDao_Main>().ToListAsync();

        }

        public Task<List<ThongKeChiDao_Main>> GetListDataByLoai(int id)
        {
            // The int id widens to long to match noiPhatHanhId; since that column is the key, the
            // list holds at most one row.
            return database.Table<ThongKeChiDao_Main>().Where(i => i.noiPhatHanhId == id)?.ToListAsync();
        }

        public Task<int> InsertData(List<ThongKeChiDao_Main> items)
        {
            return database.InsertAllAsync(items);
        }


        public Task<int> DeleteData()
        {
            return database.ExecuteAsync("DELETE FROM ThongKeChiDao_Main ");
        }
    }
}
