/*
 * Declares an async store of SettingModuleModel records, scoped by user name and module key, with
 * list saves and updates and one bulk delete.
 */
using JalleVia.Models.CaiDat;
using JalleVia.Models.Main;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.SettingModule
{
    public interface ISettingSQLite
    {
        Task<List<SettingModuleModel>> GetItemsAsync(string userName);
        Task<SettingModuleModel> GetItemAsync(string keyModule);
        Task<int> SaveOneItemAsync(List<SettingModuleModel> items);
        Task<int> UpdateItemAsync(List<SettingModuleModel> items);
        /// <summary>
        /// Takes the counts quaHan, tong and conHan for the module picked out by userName and
        /// keyModule, and returns an integer.
        /// </summary>
        Task<int> UpdateTong(string userName, string keyModule, string name, int quaHan, int tong, int conHan);
        /// <summary>
        /// Both SaveSettingModules methods accept source data for one user, either dashboard
        /// entries or a single App_ThongKe_CTNV_Tong_Result, and return a plain Task with no
        /// result.
        /// </summary>
        Task SaveSettingModules(List<DashBoardModel> dashBoards, string userName);
        Task SaveSettingModules_GiaoViec(App_ThongKe_CTNV_Tong_Result giaoViec, string userName);
        Task<int> DeleteAllModule();
    }
}
