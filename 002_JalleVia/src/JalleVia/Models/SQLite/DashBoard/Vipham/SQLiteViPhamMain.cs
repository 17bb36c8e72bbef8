/*
 * Stores ViPhamDashSQLiteModel rows in the shared SQLite file behind ISQLiteViPhamMain; the
 * constructor waits for the table to exist. Rows are read all at once or by IDLoaiPA.
 * Update_AllData does not update in place; it replaces the table's whole contents.
 */
using JalleVia.Models.Main;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.DashBoard.Vipham
{
    public class SQLiteViPhamMain : ISQLiteViPhamMain
    {
        readonly SQLiteAsyncConnection database;
        public SQLiteViPhamMain()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, true);
            database.CreateTableAsync<ViPhamDashSQLiteModel>().Wait();
        }

        public async Task<int> Delete_AllData()
        {
            return await database.ExecuteAsync("DELETE FROM ViPhamDashSQLiteModel");
        }

        public Task<int> Delete_DataByID(string ID)
        {
            return Task.FromResult(0);
        }

        public async Task<List<ViPhamDashSQLiteModel>> Get_AllData()
        {
            return await database.Table<ViPhamDashSQLiteModel>()?.ToListAsync();
        }

        public async Task<ViPhamDashSQLiteModel> Get_DataByID(long ID)
        {
            // Returns the first row whose IDLoaiPA equals ID, or null when there is none.
            return await database.Table<ViPhamDashSQLiteModel>().Where(i => i.IDLoaiPA == ID)?.FirstOrDefaultAsync();
        }

        public async Task<int> Insert_AllData(List<ViPhamDashSQLiteModel> items)
        {
            if (items == null)
                return 0;
            return await database.InsertAllAsync(items);
        }

        public async Task<int> Insert_Data(ViPhamDashSQLiteModel item)
        {
            return await database.InsertAsync(item);
        }

        public async Task<int> Update_AllData(List<ViPhamDashSQLiteModel> items)
        {
            // Clearing first leaves the table holding exactly the given items, and the returned
            // count is the number just inserted. For example, 5 stored rows and 3 items leave 3
            // rows and return 3.
            await Delete_AllData();
            return await database.InsertAllAsync(items);
        }
    }
}
