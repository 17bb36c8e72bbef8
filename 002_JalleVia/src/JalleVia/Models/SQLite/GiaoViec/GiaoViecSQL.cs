/*
 * Caches App_ThongKe_CTNV_Tong_Result rows in the SQLite file at App.sqlitepath. The constructor
 * blocks on table creation, and the class offers a bulk append, a whole-table delete and two
 * reads.
 */
using JalleVia.Models.Main;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.GiaoViec
{
    internal class GiaoViecSQL : IGiaoViecSQL
    {
        readonly SQLiteAsyncConnection database;

        public GiaoViecSQL()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<App_ThongKe_CTNV_Tong_Result>().Wait();
        }

        public Task<List<App_ThongKe_CTNV_Tong_Result>> GetListData()
        {
            return database.Table<App_ThongKe_CTNV_Tong_Result>().ToListAsync();
        }

        public Task<List<App_ThongKe_CTNV_Tong_Result>> GetListDataByLoai(int id)
        {
            // Compares the argument with userID, so the result holds every cached row for that
            // user, possibly none.
            return database.Table<App_ThongKe_CTNV_Tong_Result>().Where(i => i.userID == id)?.ToListAsync();
        }

        public Task<int> InsertData(List<App_ThongKe_CTNV_Tong_Result> items)
        {
            return database.InsertAllAsync(items);
        }

        public Task<int> DeleteData()
        {
            return database.ExecuteAsync("DELETE FROM App_ThongKe_CTNV_Tong_Result ");
        }
    }
}
