/*
 * Login row for sqlite-net, keyed by UseName, holding expiry time, full name and avatar text
 * beside a password field.
 */
using SQLite;
using System;

namespace JalleVia.Models.SQLite.Login
{
    public class LoginObject : ObservableProperty
    {
        [PrimaryKey]
        public string UseName { get; set; }
        public string PassWord { get; set; }
        public DateTime TimeExpire { get; set; }
        public string FullName { get; set; }
        public string AvataBase64 { get; set; }
    }
}
