/*
 * Declares an async store of LoginObject records keyed by user name: list all, fetch one, save or
 * update a single item, and delete.
 */
using JalleVia.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Models.SQLite.Login
{
    public interface Ilogin
    {
        Task<List<LoginObject>> GetItemsAsync();
        Task<LoginObject> GetItemAsync(string userName);
        Task<int> SaveItemAsync(LoginObject item);
        Task<int> UpdateItemAsync(LoginObject item);
        /// <summary>
        /// Delete returns a list of LoginObject rather than an integer.
        /// </summary>
        Task<List<LoginObject>> DeleteItemAsync(string userName);
    }
}
