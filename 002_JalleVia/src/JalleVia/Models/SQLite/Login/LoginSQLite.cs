/*
 * Stores saved logins in the SQLite file, one row per UseName, while passwords go to SecureStorage
 * under "PassWord_" plus the user name. SaveItemAsync looks the user up first and then updates or
 * inserts. UpdateItemAsync changes only the display fields of an existing row. DeleteItemAsync
 * removes both the row and its stored password. Each method finds the row through GetItemAsync,
 * which yields null for an unknown name.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace JalleVia.Models.SQLite.Login
{
    public class LoginSQLite : Ilogin
    {
        readonly SQLiteAsyncConnection database;

        public LoginSQLite()
        {
            database = new SQLiteAsyncConnection(App.sqlitepath, storeDateTimeAsTicks: true);
            database.CreateTableAsync<LoginObject>().Wait();
        }
        public Task<List<LoginObject>> GetItemsAsync()
        {
            return database.Table<LoginObject>().ToListAsync();
        }
        public Task<LoginObject> GetItemAsync(string userName)
        {
            return database.Table<LoginObject>().Where(i => i.UseName == userName)?.FirstOrDefaultAsync();
        }
        public async Task<int> SaveItemAsync(LoginObject item)
        {
            var userLogin = await GetItemAsync(item.UseName);
            // The password goes to the platform's secure store, keyed by the user name; the
            // database file keeps none.
            await SecureStorage.SetAsync(nameof(LoginObject.PassWord) + "_" + item.UseName, item.PassWord ?? string.Empty);
            // Cleared before either branch, so neither the inserted row nor the updated row, which
            // copies this null, writes a password to the database.
            item.PassWord = null;
            if (userLogin != null)
            {
                userLogin.AvataBase64 = item.AvataBase64;
                userLogin.FullName = item.FullName;
                userLogin.UseName = item.UseName;
                userLogin.PassWord = item.PassWord;
                userLogin.TimeExpire = item.TimeExpire;
                return await database.UpdateAsync(userLogin);
            }
            else
            {
                return await database.InsertAsync(item);
            }
        }
        public async Task<int> UpdateItemAsync(LoginObject item)
        {
            var userLogin = await GetItemAsync(item.UseName);
            // Only the avatar and full name change; -1 means no row exists for this user name.
            if (userLogin != null)
            {
                userLogin.AvataBase64 = item.AvataBase64;
                userLogin.FullName = item.FullName;
                return await database.UpdateAsync(userLogin);
            }
            return -1;
        }
        public async Task<List<LoginObject>> DeleteItemAsync(string userName)
        {
            var userDelete = await GetItemAsync(userName);
            // On a hit, both the row and its secure-store entry are removed and the remaining
            // logins are returned; an unknown name returns null and touches nothing.
            if (userDelete != null)
            {
                await database.DeleteAsync(userDelete);
                SecureStorage.Remove(nameof(LoginObject.PassWord) + "_" + userName);
                return await database.Table<LoginObject>().ToListAsync();
            }
            return null;
        }
    }
}
