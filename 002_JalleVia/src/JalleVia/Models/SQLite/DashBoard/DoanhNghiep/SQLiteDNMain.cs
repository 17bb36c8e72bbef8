/*
 * Stores ThongKeDN_Tong rows in the shared SQLite file behind ISQLiteDNMain; the constructor
 * blocks until the table exists. Reads return a single row: either the first in the table, or the
 * first whose LoaiThongKe matches. Writes insert one or many rows, update one row by primary key,
 * or clear the table.
 */
using JalleVia.Models.Main;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.DashBoard.DoanhNghiep
{
    public class SQLiteDNMain : ISQLiteDNMain
    {
        readonly SQLiteAsyncConnection database;
        public SQLiteDNMain()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, true);
            database.CreateTableAsync<ThongKeDN_Tong>().Wait();
        }
        public async Task<int> Delete_AllData()
        {
            return await database.ExecuteAsync("DELETE FROM ThongKeDN_Tong");
        }

        public Task<int> Delete_DataByID(string ID)
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Returns only the first row, not a list, or null when the table is empty.
        /// </summary>
        public async Task<ThongKeDN_Tong> Get_AllData()
        {
            return await database.Table<ThongKeDN_Tong>()?.FirstOrDefaultAsync();
        }

        public async Task<ThongKeDN_Tong> Get_DataByID(string ID)
        {
            return await database.Table<ThongKeDN_Tong>().Where(i => i.LoaiThongKe == ID)?.FirstOrDefaultAsync();
        }

        public async Task<int> Insert_AllData(List<ThongKeDN_Tong> items)
        {
            return await database.InsertAllAsync(items);
        }

        public async Task<int> Insert_Data(ThongKeDN_Tong item)
        {
            // A null item returns 0 rows without touching the database.
            if (item == null)
                return 0;
            return await database.InsertAsync(item);
        }

        public async Task<int> Update_AllData(ThongKeDN_Tong item)
        {
            return await database.UpdateAsync(item);
        }
    }
}
