/*
 * Stores HoSoCongViecModel rows in the shared SQLite file behind ISQLiteHSCongViec; the
 * constructor opens a connection on App.sqlitepath and waits for the table. The methods read all
 * rows or the first whose Key equals a string. They also insert one or many rows, update a batch
 * by primary key, and clear the table.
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

namespace JalleVia.Models.SQLite.DashBoard.HoSoCongViec
{
    public class SQLiteHSCongViec : ISQLiteHSCongViec
    {
        readonly SQLiteAsyncConnection database;
        public SQLiteHSCongViec()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, true);
            database.CreateTableAsync<HoSoCongViecModel>().Wait();
        }
        public async Task<int> Delete_AllData()
        {
            return await database.ExecuteAsync("DELETE FROM HoSoCongViecModel");
        }

        public Task<int> Delete_DataByID(string ID)
        {
            return Task.FromResult(0);
        }

        public async Task<List<HoSoCongViecModel>> Get_AllData()
        {
            return await database.Table<HoSoCongViecModel>().ToListAsync();
        }

        public async Task<HoSoCongViecModel> Get_DataByID(string ID)
        {
            // FirstOrDefaultAsync yields null when no row has that Key.
            return await database.Table<HoSoCongViecModel>().Where(i => i.Key == ID)?.FirstOrDefaultAsync();
        }

        public async Task<int> Insert_AllData(List<HoSoCongViecModel> items)
        {
            // A null list returns 0 without a database call; an empty list is still passed on to
            // InsertAllAsync.
            if (items == null)
                return 0;
            return await database.InsertAllAsync(items);
        }

        public async Task<int> Insert_Data(HoSoCongViecModel item)
        {
            return await database.InsertAsync(item);
        }

        public async Task<int> Update_AllData(List<HoSoCongViecModel> items)
        {
            return await database.UpdateAllAsync(items);
        }
    }
}
