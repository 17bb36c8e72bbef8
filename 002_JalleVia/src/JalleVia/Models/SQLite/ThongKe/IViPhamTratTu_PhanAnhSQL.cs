/*
 * Declares an internal async store of LstphanAnhVPByDonVi rows: list all, list filtered by integer
 * id, insert a list, and delete.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    interface IViPhamTratTu_PhanAnhSQL
    {
        Task<List<LstphanAnhVPByDonVi>> GetListData();
        Task<List<LstphanAnhVPByDonVi>> GetListDataByLoai(int id);
        Task<int> InsertData(List<LstphanAnhVPByDonVi> items);
        Task<int> DeleteData();
    }
}
