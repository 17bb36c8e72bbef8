using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.DashBoard.HoSoCongViec
{
    /// <summary>
    /// Local cache of the dossier and task counts of the dashboard.
    /// </summary>
    public interface ISQLiteHSCongViec
    {
        Task<int> Delete_AllData();
        Task<int> Delete_DataByID(string ID);
        Task<List<HoSoCongViecModel>> Get_AllData();
        Task<HoSoCongViecModel> Get_DataByID(string ID);
        Task<int> Insert_AllData(List<HoSoCongViecModel> items);
        Task<int> Insert_Data(HoSoCongViecModel item);
        Task<int> Update_AllData(List<HoSoCongViecModel> items);
    }
}
