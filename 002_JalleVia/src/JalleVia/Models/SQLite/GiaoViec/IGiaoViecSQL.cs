/*
 * Declares an internal async store of App_ThongKe_CTNV_Tong_Result rows: list all, list by integer
 * id, insert a list, and delete.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.GiaoViec
{
    interface IGiaoViecSQL
    {
        Task<List<App_ThongKe_CTNV_Tong_Result>> GetListData();
        Task<List<App_ThongKe_CTNV_Tong_Result>> GetListDataByLoai(int id);
        Task<int> InsertData(List<App_ThongKe_CTNV_Tong_Result> items);
        Task<int> DeleteData();
    }
}
