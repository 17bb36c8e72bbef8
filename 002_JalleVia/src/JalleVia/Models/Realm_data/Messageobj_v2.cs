using Realms;
using System;

namespace JalleVia.Models.Realm_data
{
    /// <summary>
    /// One chat message in the user's Realm file; MessageID is the key that Find and Add(update)
    /// use.
    /// </summary>
    public class Messageobj_v2 : RealmObject
    {
        [PrimaryKey]
        public long MessageID { get; set; }
        public long groupId { get; set; }
        public long senderID { get; set; }
        public string FullName { get; set; }
        public string Avatar { get; set; }
        public string Message { get; set; }
        public string MessageType { get; set; }
        public string StrDate { get; set; }
        public string CreateDate { get; set; }
        public bool IsDelete { get; set; }
        public string Viewer { get; set; }
        public int ViewerNumber { get; set; }
        public DateTimeOffset dateGet { get; set; }
    }
}
