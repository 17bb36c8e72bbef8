/*
 * Declares an internal asynchronous store of Chilrden_Main records: list all, list filtered by a
 * string id, insert a list, and delete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JalleVia.Models.DatDai;

namespace JalleVia.Models.SQLite.DatDai
{
    interface IDatDai_Linhvuc
    {
        Task<List<JalleVia.Models.DatDai.Chilrden_Main>> GetListData();
        Task<List<JalleVia.Models.DatDai.Chilrden_Main>> GetListDataByLoai(string id);
        Task<int> InsertData(List<JalleVia.Models.DatDai.Chilrden_Main> items);
        Task<int> DeleteData();
    }
}
