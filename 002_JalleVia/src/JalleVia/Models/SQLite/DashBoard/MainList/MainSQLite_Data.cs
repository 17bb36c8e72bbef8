/*
 * Stores MainSQLiteModelObj rows in the shared SQLite file behind IMainSQLite_Data; the
 * constructor blocks until the table exists. Rows are looked up by MaLoaiChucNang. Writes insert
 * or update one row or a batch, and Delete_AllData empties the table.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.Models.SQLite.DashBoard.MainList
{
    public class MainSQLite_Data : IMainSQLite_Data
    {
        readonly SQLiteAsyncConnection database;
        public MainSQLite_Data()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, true);
            database.CreateTableAsync<MainSQLiteModelObj>().Wait();
        }
        public async Task<int> Delete_AllData()
        {
            return await database.ExecuteAsync("DELETE FROM MainSQLiteModelObj");
        }

        public Task<int> Delete_DataByID(string ID)
        {
            return Task.FromResult(0);
        }

        public async Task<List<MainSQLiteModelObj>> Get_AllData()
        {
            return await database.Table<MainSQLiteModelObj>().ToListAsync();
        }

        public async Task<MainSQLiteModelObj> Get_DataByID(string ID)
        {
            // Returns the first row whose MaLoaiChucNang equals ID exactly, or null if none does.
            return await database.Table<MainSQLiteModelObj>().Where(i =>i.MaLoaiChucNang == ID)?.FirstOrDefaultAsync();
        }

        public async Task<int> Insert_AllData(List<MainSQLiteModelObj> items)
        {
            return await database.InsertAllAsync(items);
        }

        public async Task<int> Insert_Data(MainSQLiteModelObj item)
        {
            // A null item returns 0 rows and skips the insert.
            if (item == null)
                return 0;
            return await database.InsertAsync(item);
        }

        public async Task<int> Update_AllData(List<MainSQLiteModelObj> items)
        {
            // UpdateAllAsync matches rows by primary key and only changes existing rows; an item
            // whose key is not stored is not added, so new rows need Insert_AllData.
            return await database.UpdateAllAsync(items);
        }

        public async Task<int> Update_Data(MainSQLiteModelObj item)
        {
            return await database.UpdateAsync(item);
        }
    }
}
