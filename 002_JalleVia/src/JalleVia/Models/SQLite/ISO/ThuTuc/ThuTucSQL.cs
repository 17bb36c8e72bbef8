/*
 * Stores ThongKeTheoLVIso rows in the shared SQLite file, with the constructor waiting for the
 * table. The methods list all rows, filter by MaLoaiHoSo, bulk-insert and clear.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ISO.ThuTuc
{
    public class ThuTucSQL : IThuTucSQL
    {
        readonly SQLiteAsyncConnection database;
        public ThuTucSQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, true);
            database.CreateTableAsync<ThongKeTheoLVIso>().Wait();
        }

        public Task<List<ThongKeTheoLVIso>> GetListData()
        {

            return database.Table<ThongKeTheoLVIso>().ToListAsync();

        }

        public Task<List<ThongKeTheoLVIso>> GetListDataByLoai(string id)
        {
            // MaLoaiHoSo is not the key, so several rows may match; no match gives an empty list.
            return database.Table<ThongKeTheoLVIso>().Where(i => i.MaLoaiHoSo == id)?.ToListAsync();
        }

        public Task<int> InsertData(List<ThongKeTheoLVIso> items)
        {
            return database.InsertAllAsync(items);
        }


        public Task<int> DeleteData()
        {
            return database.ExecuteAsync("DELETE FROM ThongKeTheoLVIso ");
        }
    }
}
