/*
 * Declares an internal async store of NhacViec_KNTC_Tong rows: list all, list filtered by integer
 * id, insert a list, and delete.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    interface INhacViecKNTC_Sqlite
    {
        Task<List<NhacViec_KNTC_Tong>> GetListData();
        Task<List<NhacViec_KNTC_Tong>> GetListDataByLoai(int id);
        Task<int> InsertData(List<NhacViec_KNTC_Tong> items);
        Task<int> DeleteData();
    }
}
