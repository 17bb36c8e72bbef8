using SQLite;

namespace JalleVia.Models.SQLite.SettingModule
{
    /// <summary>
    /// A home-page module's cached counts for one user, keyed by user name and module key
    /// (e.g. "lanhdao_GiaoViec"); the counts are kept as display text.
    /// </summary>
    public class SettingModuleModel
    {
        [PrimaryKey]
        public string key { get; set; }
        public string keyModule { get; set; }
        public string tenModule { get; set; }
        public string userName { get; set; }
        public string conHan { get; set; }
        public string quaHan { get; set; }
        public string tong { get; set; }
        public string donviID { get; set; }
    }
}
