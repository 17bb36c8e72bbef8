/*
 * Caches LichSuModel chat history rows in the shared SQLite file; each instance has its own
 * connection and waits in the constructor for the table. Reads page through rows, newest messageid
 * first, search Metatitles, fetch one group's row, or return rows with unread counts. Writes
 * replace the whole cache, add one row, or change fields of rows picked by groupId or messageid.
 */
using JalleVia.Models.Chats.Lichsu;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.LichSuChat
{
    public class HistorySQLite : IHistorySQLite
    {
        readonly SQLiteAsyncConnection database;
        public HistorySQLite()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, true);
            database.CreateTableAsync<LichSuModel>().Wait();
        }

        public Task<LichSuModel> GetItemAsync(long key)
        {
            // Returns the first row for the group, or null when the group has no row.
            return database.Table<LichSuModel>().Where(i => i.groupId == key).FirstOrDefaultAsync();
        }

        public Task<List<LichSuModel>> GetItemsAsync(int pageNum, int pageSize)
        {
            try
            {
                // SQLite reads LIMIT a,b as offset a then count b, so pageNum is a row offset, not
                // a page index. For example, pageNum 40 with pageSize 20 returns the 41st to 60th
                // newest rows.
                string Q = $"select * from LichSuModel order by messageid desc LIMIT {pageNum},{pageSize}";
                return database.QueryAsync<LichSuModel>(Q);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public Task<List<LichSuModel>> GetItemsByKey(int pageNum, string keySearch)
        {
            try
            {
                // The count is fixed at 40 and pageNum is again a row offset. The search text is
                // bound to the ? parameter and wrapped in %, so it matches anywhere in Metatitles.
                // A null keySearch becomes %% and matches every non-null title.
                string Q = $"select * from LichSuModel where Metatitles like ? order by messageid desc LIMIT {pageNum},40";
                return database.QueryAsync<LichSuModel>(Q, "%" + keySearch + "%");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        public async Task<int> SaveAllItemAsync(List<LichSuModel> items)
        {
            try
            {
                // A null or empty list leaves the cache untouched and still returns 1. Otherwise
                // the old rows are deleted, a 200 ms pause follows, and the new rows are inserted;
                // 1 is returned whatever the insert count.
                if (items?.Count > 0)
                {
                    await DeleteAllAsync();
                    await Task.Delay(200);
                    await database.InsertAllAsync(items);
                }
                return 1;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return 0;
            }
        }

        public Task<int> SaveOneItemAsync(LichSuModel item)
        {
            try
            {
                return database.InsertAsync(item);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return Task.FromResult(0);
            }
        }

        public Task<int> UpdateRead(long groupId)
        {
            try
            {
                // Zeroes unReadCount on every row with that groupId.
                return database.ExecuteAsync($"update LichSuModel set unReadCount=0 where groupId={groupId}");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return Task.FromResult(0);
            }
        }
        public Task<int> UpdateGroupName(long groupId, string groupName)
        {
            try
            {
                // groupName is bound as a parameter; groupId is written into the SQL text.
                return database.ExecuteAsync($"update LichSuModel set groupName=? where groupId={groupId}", groupName);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return Task.FromResult(0);
            }
        }

        public Task<int> UpdateMessageDelete(long messageid)
        {
            try
            {
                // Keeps the row but overwrites its message with a fixed text.
                return database.ExecuteAsync($"update LichSuModel set message='Tin nhắn đã bị xóa' where messageid={messageid}");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return Task.FromResult(0);
            }
        }

        public async Task<int> UpdateField(LichSuModel item)
        {
            try
            {
                // message and createDate are bound as parameters, while the other values are
                // written into the SQL text. NotExist is set to 1 on every row with that groupId.
                string Q = $"update LichSuModel set message=?,imgFlag='{item.imgFlag}',messageid='{item.messageid}',createDate=?,unReadCount='{item.unReadCount}',NotExist=1 " +
                    $"where groupId= '{item.groupId}'";
                // The UPDATE runs through QueryAsync and its result is discarded, so a return of 1
                // means no exception was thrown, not that a row changed.
                await database.QueryAsync<LichSuModel>(Q, item.message, item.createDate);
                return 1;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return 0;
            }
        }

        public Task<int> DeleteAllAsync()
        {
            try
            {
                return database.ExecuteAsync("DELETE FROM LichSuModel");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return Task.FromResult(0);
            }
        }

        public Task<int> DeleteByGroupId(long groupId)
        {
            try
            {
                return database.ExecuteAsync($"DELETE FROM LichSuModel where groupId={groupId}");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return Task.FromResult(0);
            }
        }

        public async Task<List<LichSuModel>> GetAllCountUnread()
        {
            try
            {
                // Returns every row with unReadCount above 0; an empty list means nothing is
                // unread, and null comes back on exception.
                string Q = $"select * from LichSuModel where unReadCount>0";
                return await database.QueryAsync<LichSuModel>(Q);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }
    }
}
