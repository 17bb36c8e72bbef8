/*
 * Declares an internal async store of ThongKePhanAnhHoSo_LoaiVP rows: list all, list filtered by
 * integer id, insert a list, and delete them.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    interface IPhanAnhHoSo_LoaiVPSQL
    {
        Task<List<ThongKePhanAnhHoSo_LoaiVP>> GetListData();
        Task<List<ThongKePhanAnhHoSo_LoaiVP>> GetListDataByLoai(int id);
        Task<int> InsertData(List<ThongKePhanAnhHoSo_LoaiVP> items);
        Task<int> DeleteData();
    }
}
