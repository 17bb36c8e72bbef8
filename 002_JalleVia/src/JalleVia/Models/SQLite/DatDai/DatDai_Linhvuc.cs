/*
 * Caches Chilrden_Main rows in the SQLite file at App.sqlitepath. The constructor waits for the
 * table to exist. InsertData appends a batch and DeleteData empties the table, and reads return
 * every row or those whose fieldCode equals the given id. Nothing clears the table before
 * inserting, so a fresh copy needs DeleteData first.
 */
using JalleVia.Models.DatDai;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.DatDai
{
    internal class DatDai_Linhvuc : IDatDai_Linhvuc
    {
        readonly SQLiteAsyncConnection database;

        public DatDai_Linhvuc()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<Chilrden_Main>().Wait();
        }

        public Task<List<Chilrden_Main>> GetListData()
        {
            return database.Table<Chilrden_Main>().ToListAsync();
        }

        public Task<List<Chilrden_Main>> GetListDataByLoai(string id)
        {
            return database.Table<Chilrden_Main>().Where(i=>i.fieldCode == id).ToListAsync();
        }

        public Task<int> InsertData(List<Chilrden_Main> items)
        {
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            return database.ExecuteAsync("DELETE FROM Chilrden_Main ");
        }
    }
}
