using Realms;

namespace JalleVia.Models.Realm_data
{
    /// <summary>
    /// One chat group in the user's Realm file, with its latest message and unread count; groupId
    /// is the key that Find and Add(update) use.
    /// </summary>
    public class TinNhanGroup : RealmObject
    {
        [PrimaryKey]
        public long groupId { get; set; }
        public string groupName { get; set; }
        public string groupCode { get; set; }
        public string FullName { get; set; }
        public string Avatar { get; set; }
        public string message { get; set; }
        public long messageid { get; set; }
        public int imgFlag { get; set; }
        public string createDate { get; set; }
        public long createdUserid { get; set; }
        public string donviID { get; set; }
        public long FlagIDGroup { get; set; }
        public bool IsOnline { get; set; }
        public string Metatitles { get; set; }
        public int NotExist { get; set; }
        public string receiverid { get; set; }
        public long senderid { get; set; }
        public int unReadCount { get; set; }
    }
}
