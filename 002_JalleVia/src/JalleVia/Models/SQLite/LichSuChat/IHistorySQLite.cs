/*
 * Declares async storage for LichSuModel records. It offers paged reads by page number and size,
 * and a single lookup by long key. It can save one record or many, update read state, group name,
 * deleted message or fields, and delete all records or one group.
 */
using JalleVia.Models.Chats.Lichsu;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.LichSuChat
{
    public interface IHistorySQLite
    {
        Task<List<LichSuModel>> GetItemsAsync(int pageNum, int pageSize);
        Task<LichSuModel> GetItemAsync(long key);
        /// <summary>
        /// Unlike GetItemsAsync, this search takes a page number but no page size.
        /// </summary>
        Task<List<LichSuModel>> GetItemsByKey(int pageNum, string keySearch);
        Task<int> SaveAllItemAsync(List<LichSuModel> items);
        Task<int> SaveOneItemAsync(LichSuModel items);
        Task<int> UpdateRead(long groupId);
        Task<int> UpdateGroupName(long groupId, string groupName);
        Task<int> UpdateMessageDelete(long messageid);
        Task<int> UpdateField(LichSuModel items);
        Task<int> DeleteAllAsync();
        Task<int> DeleteByGroupId(long groupId);
        Task<List<LichSuModel>> GetAllCountUnread();
    }
}
