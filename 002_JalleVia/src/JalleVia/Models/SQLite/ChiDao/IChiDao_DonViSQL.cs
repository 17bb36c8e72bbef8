using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.ChiDao
{
    /// <summary>
    /// Local cache of directive statistics per issuing unit.
    /// </summary>
    public interface IChiDao_DonViSQL
    {
        Task<List<ThongKeChiDao_Main>> GetListData();
        Task<List<ThongKeChiDao_Main>> GetListDataByLoai(int id);
        Task<int> InsertData(List<ThongKeChiDao_Main> items);
        Task<int> DeleteData();
    }
}
