/*
 * Declares async read, insert, bulk update and delete operations for ViPhamDashSQLiteModel
 * records. Lookup takes an Int64 ID while delete takes a string ID, and there is no single-item
 * update.
 */
using JalleVia.Models.Main;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.DashBoard.Vipham
{
    public interface ISQLiteViPhamMain
    {
        Task<List<ViPhamDashSQLiteModel>> Get_AllData();
        Task<ViPhamDashSQLiteModel> Get_DataByID(Int64 ID);
        Task<int> Insert_AllData(List<ViPhamDashSQLiteModel> items);
        Task<int> Insert_Data(ViPhamDashSQLiteModel item);
        Task<int> Update_AllData(List<ViPhamDashSQLiteModel> items);
        Task<int> Delete_DataByID(string ID);
        Task<int> Delete_AllData();
    }
}
