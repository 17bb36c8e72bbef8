/*
 * Keeps per-user module summary rows of type SettingModuleModel in the SQLite file at
 * App.sqlitepath. Each row is identified by a key built from the user name, an underscore and the
 * module key; for example, "u1" and "GiaoViec" give "u1_GiaoViec". ConvertDataToSettingModuleModel
 * turns dashboard lists, task statistics and single totals into rows with counts formatted as
 * text. The rows are then written with an insert-or-update that checks GetItemAsync first. Several
 * writers catch every exception, break into the debugger and return a fallback value.
 */
using JalleVia.Models.CaiDat;
using JalleVia.Models.Main;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.SettingModule
{
    class SettingSQLite : ISettingSQLite
    {
        readonly SQLiteAsyncConnection database;
        /// <summary>
        /// Under vi-VN formatting the group separator is ".", so 12345 is written "12.345".
        /// </summary>
        System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("vi-VN");
        public SettingSQLite()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<SettingModuleModel>().Wait();
        }

        /// <summary>
        /// Loads the whole table and filters in memory; because the key already contains the user
        /// name, a match is per user and module.
        /// </summary>
        public async Task<SettingModuleModel> GetItemAsync(string key)
        {
            return (await database.Table<SettingModuleModel>().ToListAsync())
                .Where(i => i.key == key)
                .FirstOrDefault();
        }

        public Task<List<SettingModuleModel>> GetItemsAsync(string userName)
        {
            return database.Table<SettingModuleModel>().Where(x => x.userName == userName).ToListAsync();
        }

        public async Task<int> SaveOneItemAsync(List<SettingModuleModel> items)
        {
            // Insert if not exist
            foreach (var i in items)
            {
                // Keys that already exist are left untouched, and the method returns 0 however
                // many rows it inserted.
                if (await GetItemAsync(i.key) == null)
                {
                    await database.InsertAsync(i);
                }
            }
            return 0;
        }

        public async Task<int> UpdateItemAsync(List<SettingModuleModel> items)
        {
            //update from list
            foreach (var i in items)
            {
                // Rows whose key is not stored are skipped rather than inserted, and the method
                // always returns 0.
                if (await GetItemAsync(i.key) != null)
                {
                    await database.UpdateAsync(i);
                }
            }
            return 0;
        }

        public async Task<int> UpdateTong(string userName, string keyModule, string name, int quaHan, int tong, int conHan)
        {
            try
            {
                // Uses the same key scheme as the other writers, so this row is the one
                // SaveSettingModules writes for the same module.
                string key = userName + "_" + keyModule;
                var tongModel = await database.Table<SettingModuleModel>()
                   .Where(i => i.key == key)?
                   .FirstOrDefaultAsync();

                // An existing key returns UpdateAsync's row count. A new key is inserted and
                // returns -1, the same value the catch block gives on failure, so -1 alone does
                // not tell an insert from an error.
                if (tongModel != null)
                {
                    var a = ConvertDataToSettingModuleModel(userName, key, keyModule, name, tong, conHan, quaHan, null);
                    return await database.UpdateAsync(a);
                }
                else
                {
                    var a = ConvertDataToSettingModuleModel(userName, key, keyModule, name, tong, conHan, quaHan, null);
                    await database.InsertAsync(a);
                    return -1;
                }
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return -1;
            }
        }

        public async Task SaveSettingModules(List<DashBoardModel> dashBoards, string userName)
        {
            try
            {
                foreach (var i in dashBoards)
                {
                    if (i != null)
                    {
                        string key = userName + "_" + i.keyModule;
                        // Dashboard fields map dxl to tong, ch to conHan and qh to quaHan, and
                        // null entries are skipped. The try wraps the whole loop, so an exception
                        // on one entry leaves the later entries unsaved.
                        var setting = ConvertDataToSettingModuleModel(userName, key, i.keyModule, i.name, i.dxl, i.ch, i.qh, i.donviID);
                        if (await GetItemAsync(key) != null)
                        {
                            await database.UpdateAsync(setting);
                        }
                        else
                        {
                            await database.InsertAsync(setting);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.Break();
            }
        }
        public async Task<int> DeleteAllModule()
        {
            try
            {
                // Returns the number of deleted rows, or 0 if the delete throws.
                return await database.ExecuteAsync("DELETE FROM SettingModuleModel");
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return 0;
            }
        }
        async Task SaveSettingModules_TK_PCGV(App_ThongKe_CTNV_Tong_Result item, string userName)
        {
            try
            {
                string pXL_LR = "PCGV";
                string tenModulePXL_LR = "Phân công giao việc";
                string key = userName + "_" + pXL_LR;

                // Writes the PCGV row from the _TT totals of the same statistics object, with an
                // empty donviID. Its own catch stops a failure here from reaching
                // SaveSettingModules_GiaoViec.
                var settingXLDon_LR = ConvertDataToSettingModuleModel(userName, key, pXL_LR, tenModulePXL_LR, item.Tong_TT, item.ConHan_TT, item.QuaHan_TT, "");

                if (await GetItemAsync(key) != null)
                {
                    await database.UpdateAsync(settingXLDon_LR);
                }
                else
                {
                    await database.InsertAsync(settingXLDon_LR);
                }
            }
            catch (Exception ex)
            {
                Debugger.Break();
            }
        }
        public async Task SaveSettingModules_GiaoViec(App_ThongKe_CTNV_Tong_Result giaoViec, string userName)
        {

            try
            {
                string pXL_LR = "GiaoViec";
                string tenModulePXL_LR = "Giao việc";
                string key = userName + "_" + pXL_LR;
                int sapDenHan = 0;
                // A missing or non-numeric SapDenHan leaves sapDenHan at 0, and that value is
                // stored in the tong column.
                int.TryParse(giaoViec.SapDenHan, out sapDenHan);

                var settingXLDon_LR = ConvertDataToSettingModuleModel(userName, key, pXL_LR, tenModulePXL_LR, sapDenHan, giaoViec.ConHan, giaoViec.QuaHan, "");

                if (await GetItemAsync(key) != null)
                {
                    await database.UpdateAsync(settingXLDon_LR);
                }
                else
                {
                    await database.InsertAsync(settingXLDon_LR);
                }

                // save tk phan cong giao viec
                await SaveSettingModules_TK_PCGV(giaoViec, userName);
            }
            catch (Exception ex)
            {
                Debugger.Break();
            }
        }

        SettingModuleModel ConvertDataToSettingModuleModel(string userName, string key, string keyModule, string tenModule, int tong, int conHan, int quaHan, string donviID)
        {
            // Counts above zero get group separators and no decimals, so 1500 gives "1.500"; zero
            // and negative counts both become "0".
            return new SettingModuleModel
            {
                key = key,
                keyModule = keyModule,
                tenModule = tenModule,
                userName = userName,
                conHan = conHan > 0 ? conHan.ToString("#,##0.####", cultureInfo.NumberFormat) : "0",
                quaHan = quaHan > 0 ? quaHan.ToString("#,##0.####", cultureInfo.NumberFormat) : "0",
                tong = tong > 0 ? tong.ToString("#,##0.####", cultureInfo.NumberFormat) : "0",
                donviID = donviID
            };
        }
    }
}
