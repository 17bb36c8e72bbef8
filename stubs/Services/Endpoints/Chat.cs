// Stand-in for the district services' chat history calls that run right after sign-in (J1, J5, J6):
// the user's conversations with their last message and unread count, messages since a date, and
// unread messages. Groups are in data/chatgroups.json (members: UserIDs), messages in
// data/messages.json (readBy: UserIDs).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Chat : IEndpoints
    {
        public void Register(Router r)
        {
            r.Post("ServiceAPI_new/api/Chat_GetHistory", History);
            r.Post("ServiceAPI_new/api/Chat_GetListMessageByGroupId", Messages);
            r.Post("ServiceAPI_new/api/Chat_GetAllMessageUnreadByUserId", Unread);
        }

        public static List<JObject> GroupsOf(Store store, string userId) =>
            store.All("chatgroups").Where(g => g["members"] is JArray m && m.Any(x => Store.Same(x, userId))).ToList();

        static bool ReadBy(JObject message, string userId) =>
            Store.Same(message["senderID"], userId) || (message["readBy"] is JArray readers && readers.Any(x => Store.Same(x, userId)));

        /// <summary>A message as the app keeps it (Messageobj_v2), with its sender's name and picture.</summary>
        public static JObject Message(Store store, JObject message)
        {
            var sender = store.Find("users", "UserID", Store.Text(message["senderID"]));
            return new JObject
            {
                ["MessageID"] = message["MessageID"],
                ["groupId"] = message["groupId"],
                ["senderID"] = message["senderID"],
                ["FullName"] = sender?["FullName"],
                ["Avatar"] = sender?["UrlImage"],
                ["Message"] = message["Message"],
                ["MessageType"] = Store.Text(message["MessageType"]) ?? "0",
                ["CreateDate"] = message["CreateDate"],
                ["IsDelete"] = message["IsDelete"] ?? false,
            };
        }

        /// <summary>The user's conversations, newest first, each with its last message (TinNhanGroup).</summary>
        static object History(Request r)
        {
            var userId = r["userID"];
            var messages = r.Store.All("messages");
            var rows = GroupsOf(r.Store, userId).Select(g =>
            {
                var own = messages.Where(m => Store.Same(m["groupId"], Store.Text(g["groupId"]))).OrderBy(m => Store.Date(m["CreateDate"])).ToList();
                var last = own.LastOrDefault();
                var row = new JObject
                {
                    ["groupId"] = g["groupId"],
                    ["groupName"] = g["groupName"],
                    ["groupCode"] = g["groupCode"],
                    ["FullName"] = g["groupName"],
                    ["Avatar"] = null,
                    ["FlagIDGroup"] = g["FlagIDGroup"] ?? 0,
                    ["messageid"] = last?["MessageID"] ?? 0,
                    ["message"] = last?["Message"],
                    ["imgFlag"] = int.TryParse(Store.Text(last?["MessageType"]), out var type) ? type : 0,
                    ["senderid"] = last?["senderID"] ?? 0,
                    ["receiverid"] = "",
                    ["createDate"] = last?["CreateDate"],
                    ["unReadCount"] = own.Count(m => !ReadBy(m, userId)),
                };
                if (Store.Same(g["groupCode"], "6"))
                {
                    var other = (g["members"] as JArray).FirstOrDefault(x => !Store.Same(x, userId));
                    var user = other == null ? null : r.Store.Find("users", "UserID", Store.Text(other));
                    row["FullName"] = user?["FullName"];
                    row["Avatar"] = user?["UrlImage"];
                    row["receiverid"] = Store.Text(other);
                }
                return row;
            }).OrderByDescending(x => Store.Date(x["createDate"]) ?? DateTime.MinValue);
            return Store.Page(rows, r);
        }

        /// <summary>Messages of a group (groupId 0: of all the user's groups) since lastDate, paged when a size is given.</summary>
        static object Messages(Request r)
        {
            var userId = r["userID"];
            var groups = Store.Same(r["groupId"] ?? "0", "0")
                ? GroupsOf(r.Store, userId).Select(g => Store.Text(g["groupId"])).ToList()
                : new List<string> { r["groupId"] };
            var since = r.Date("lastDate") ?? DateTime.MinValue;
            var rows = r.Store.All("messages")
                .Where(m => groups.Any(g => Store.Same(m["groupId"], g)) && (Store.Date(m["CreateDate"]) ?? DateTime.MinValue) >= since)
                .OrderBy(m => Store.Date(m["CreateDate"]));
            return Store.Page(rows, r).Select(m => Message(r.Store, m)).ToList();
        }

        static object Unread(Request r)
        {
            var userId = r["userID"];
            var groups = GroupsOf(r.Store, userId).Select(g => Store.Text(g["groupId"])).ToList();
            return r.Store.All("messages")
                .Where(m => groups.Any(g => Store.Same(m["groupId"], g)) && !ReadBy(m, userId))
                .OrderBy(m => Store.Date(m["CreateDate"])).Select(m => Message(r.Store, m)).ToList();
        }
    }
}
