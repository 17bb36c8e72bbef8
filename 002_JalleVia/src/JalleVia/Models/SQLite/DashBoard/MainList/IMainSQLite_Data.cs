/*
 * Declares an async contract over MainSQLiteModelObj records. It covers reading all records or one
 * by string ID, and inserting, updating and deleting one record or many. Every write returns
 * Task<int>.
 */
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.DashBoard.MainList
{
    public interface IMainSQLite_Data
    {
        Task<List<MainSQLiteModelObj>> Get_AllData();
        Task<MainSQLiteModelObj> Get_DataByID(string ID);
        Task<int> Insert_AllData(List<MainSQLiteModelObj> items);
        Task<int> Insert_Data(MainSQLiteModelObj item);
        Task<int> Update_AllData(List<MainSQLiteModelObj> items);
        Task<int> Update_Data(MainSQLiteModelObj item);
        Task<int> Delete_DataByID(string ID);
        Task<int> Delete_AllData();
    }
}
