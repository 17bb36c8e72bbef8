/*
 * Declares an internal async store of ThongKeVPTT_DonVi rows; unlike its sibling stores, the
 * filtered read takes a user name string, not an integer id.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    interface IViPhamTratTu_DonVi
    {
        Task<List<ThongKeVPTT_DonVi>> GetListData();
        Task<List<ThongKeVPTT_DonVi>> GetListDataByLoai(string userName);
        Task<int> InsertData(List<ThongKeVPTT_DonVi> items);
        Task<int> DeleteData();
    }
}
