/*
 * Caches ThongKeVPTT_LoaiViPham rows in the shared SQLite file, read whole or by LoaiViPhamId. The
 * constructor waits until the table exists; a refresh clears with DeleteData and refills with
 * InsertData, because InsertData never removes earlier rows.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    /// <summary>
    /// SQLite cache of the violation statistics, by violation type: cleared and refilled as a whole.
    /// </summary>
    internal class ViPhamTratTu_LoaiVPSQL : IViPhamTratTu_LoaiVPSQL
    {
        readonly SQLiteAsyncConnection database;

        public ViPhamTratTu_LoaiVPSQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<ThongKeVPTT_LoaiViPham>().Wait();
        }

        public Task<List<ThongKeVPTT_LoaiViPham>> GetListData()
        {
            return database.Table<ThongKeVPTT_LoaiViPham>().ToListAsync();
        }

        public Task<List<ThongKeVPTT_LoaiViPham>> GetListDataByLoai(int id)
        {
            // For id 2, returns only the rows whose LoaiViPhamId is 2; no match gives an empty
            // list, not null.
            return database.Table<ThongKeVPTT_LoaiViPham>().Where(i => i.LoaiViPhamId == id).ToListAsync();
        }

        public Task<int> InsertData(List<ThongKeVPTT_LoaiViPham> items)
        {
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            return database.DeleteAllAsync<ThongKeVPTT_LoaiViPham>();
        }
    }
}
