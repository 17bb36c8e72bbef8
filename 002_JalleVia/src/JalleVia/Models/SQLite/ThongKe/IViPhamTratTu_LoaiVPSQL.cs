/*
 * Declares an internal async store of ThongKeVPTT_LoaiViPham rows: list all, list filtered by
 * integer id, insert a list, and delete them.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ThongKe
{
    interface IViPhamTratTu_LoaiVPSQL
    {
        Task<List<ThongKeVPTT_LoaiViPham>> GetListData();
        Task<List<ThongKeVPTT_LoaiViPham>> GetListDataByLoai(int id);
        Task<int> InsertData(List<ThongKeVPTT_LoaiViPham> items);
        Task<int> DeleteData();
    }
}
