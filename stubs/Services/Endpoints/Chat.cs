// Stand-in for the district services' chat calls (and the history download at sign-in):
// conversations (private, personal and unit groups, work groups of a record), their members and
// messages, read marks, the staff directory, units and positions the chat screens pick from, and
// who is online. Groups are in data/chatgroups.json (members: UserIDs; ID: the unit or record a
// group belongs to), messages in data/messages.json (readBy: UserIDs). A message written is sent on
// to the other members' registered devices as the app's push payload ("push", as fcm/send keeps it).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Chat : IEndpoints
    {
        const string Api = "ServiceAPI_new/api/";

        public void Register(Router r)
        {
            r.Post(Api + "Chat_GetHistory", History);
            r.Post(Api + "Chat_GetUnRead_Tabchat", x => Rows(x).Where(g => (int)g["unReadCount"] > 0).ToList());
            r.Post(Api + "Chat_GetListMessageByGroupId", Messages);
            r.Post(Api + "Chat_GetAllMessageUnreadByUserId", Unread);
            r.Post(Api + "Chat_Insert_GroupPrivate", InsertGroupPrivate);
            r.Post(Api + "Chat_InsertMessages", InsertMessage);
            r.Post(Api + "Chat_InsertMessageInGroup", InsertMessage);
            r.Post(Api + "Chat_DeleteMessage", DeleteMessage);
            r.Post(Api + "Chat_UpdateMessageUnRead", UpdateMessageUnRead);
            r.Post(Api + "Chat_GetListUserOnline", x => Online(x.Store).Select(u => ListUser(x.Store, u, 0)).ToList());
            r.Get(Api + "DanhSachUserMaster/{userid}", Directory);
            r.Get(Api + "GetListDonVi_V2", Units);
            r.Get(Api + "getchucvu", x => x.Store.All("users").Where(u => u["ChucVuID"] != null).GroupBy(u => Store.Text(u["ChucVuID"]))
                .Select(g => new JObject { ["id"] = g.First()["ChucVuID"], ["maChucVu"] = g.Key, ["tenChucVu"] = g.First()["TenChucVu"], ["intThanhVien"] = g.Count() }).ToList());
            r.Post(Api + "Chat_GetListGroup", x => GroupsOf(x.Store, x["userID"]).Where(g => Store.Same(g["groupCode"], "2")).Select(g => Group(g, x["userID"])).ToList());
            r.Post(Api + "Chat_GetInfoGroup", GroupInfo);
            r.Post(Api + "Chat_GetAllInfoGroup", GroupInfo);
            r.Post(Api + "Chat_GetListUserByGroupId", Members);
            r.Post(Api + "Chat_InsertGroupCaNhan", InsertGroupCaNhan);
            r.Post(Api + "Chat_InsertGroupDonVi", InsertGroupDonVi);
            r.Post(Api + "Chat_EditGroupCongViec", x => Find(x) is JObject g ? Group(SetMembers(g, Ids(x["listUserId"]).Append(x["userID"])), x["userID"]) : null);
            r.Post(Api + "Chat_CheckGroupCongViec", CheckGroupCongViec);
            r.Post(Api + "Chat_InsertUserInGroup", x => Find(x) is JObject g ? MemberList(SetMembers(g, Members(g).Append(x["userID"]))) : null);
            r.Post(Api + "Chat_MoveGroup", x => Find(x) is JObject g ? Members(SetMembers(g, Members(g).Where(m => m != x["userID"]))).Count : (object)null);
        }

        static string Text(JToken token) => Store.Text(token);

        public static List<JObject> GroupsOf(Store store, string userId) =>
            store.All("chatgroups").Where(g => Members(g).Contains(userId)).ToList();

        static JObject Find(Request r) => r.Store.Find("chatgroups", "groupId", r["groupId"]);

        static List<string> Members(JObject group) => (group["members"] as JArray)?.Select(Text).ToList() ?? new List<string>();

        /// <summary>Ids from a list such as "5,9," (empty parts dropped).</summary>
        static IEnumerable<string> Ids(string list) => (list ?? "").Split(',', '|').Select(s => s.Trim()).Where(s => s.Length > 0);

        static JObject SetMembers(JObject group, IEnumerable<string> ids)
        {
            group["members"] = new JArray(ids.Where(i => i != null).Distinct().Select(i => long.TryParse(i, out var n) ? (JToken)n : i));
            return group;
        }

        /// <summary>The members as the app keeps them to send with each message: "5,9,".</summary>
        static string MemberList(JObject group) => string.Concat(Members(group).Select(m => m + ","));

        static bool ReadBy(JObject message, string userId) =>
            Store.Same(message["senderID"], userId) || (message["readBy"] is JArray readers && readers.Any(x => Store.Same(x, userId)));

        static JObject User(Store store, object id) => store.Find("users", "UserID", id);

        static JObject Unit(Store store, JToken id) => store.Find("units", "DonViID", id);

        /// <summary>A message as the app keeps it (Messageobj_v2), with its sender's name and picture, its time as the chat shows it, and who else read it.</summary>
        public static JObject Message(Store store, JObject message)
        {
            var sender = User(store, Text(message["senderID"]));
            var viewers = (message["readBy"] as JArray ?? new JArray()).Select(Text).Where(v => !Store.Same(message["senderID"], v)).ToList();
            return new JObject
            {
                ["MessageID"] = message["MessageID"],
                ["groupId"] = message["groupId"],
                ["senderID"] = message["senderID"],
                ["FullName"] = sender?["FullName"],
                ["Avatar"] = sender?["UrlImage"],
                ["Message"] = message["Message"],
                ["MessageType"] = Text(message["MessageType"]) ?? "0",
                ["CreateDate"] = message["CreateDate"],
                ["StrDate"] = Store.Date(message["CreateDate"])?.ToString("HH:mm dd/MM", System.Globalization.CultureInfo.InvariantCulture),
                ["IsDelete"] = message["IsDelete"] ?? false,
                ["Viewer"] = string.Concat(viewers.Select(v => v + ",")),
                ["ViewerNumber"] = viewers.Count,
            };
        }

        /// <summary>The user's conversations, newest first, each with its last message, its time as the phone writes it (dd/MM/yyyy HH:mm:ss) and unread count (TinNhanGroup).</summary>
        static List<JObject> Rows(Request r)
        {
            var userId = r["userID"];
            var messages = r.Store.All("messages");
            // A conversation is listed from its first message on: the list shows each one's last message and its time.
            return GroupsOf(r.Store, userId).Where(g => messages.Any(m => Store.Same(m["groupId"], Text(g["groupId"])))).Select(g =>
            {
                var own = messages.Where(m => Store.Same(m["groupId"], Text(g["groupId"]))).OrderBy(m => Store.Date(m["CreateDate"])).ToList();
                var last = own.LastOrDefault();
                var row = new JObject
                {
                    ["groupId"] = g["groupId"],
                    ["groupName"] = g["groupName"],
                    ["groupCode"] = g["groupCode"],
                    ["FullName"] = g["groupName"],
                    ["Avatar"] = null,
                    ["FlagIDGroup"] = g["ID"] ?? 0,
                    ["createdUserid"] = g["CreatedUserID"],
                    ["messageid"] = last?["MessageID"] ?? 0,
                    ["message"] = last?["Message"],
                    ["imgFlag"] = int.TryParse(Text(last?["MessageType"]), out var type) ? type : 0,
                    ["senderid"] = last?["senderID"] ?? 0,
                    ["receiverid"] = "",
                    ["createDate"] = Store.Date(last?["CreateDate"])?.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                    ["unReadCount"] = own.Count(m => !ReadBy(m, userId)),
                };
                if (Store.Same(g["groupCode"], "6"))
                {
                    // A private chat shows the other member; receiverid holds both members ("12,40").
                    var other = Members(g).FirstOrDefault(x => x != userId);
                    var user = other == null ? null : User(r.Store, other);
                    row["FullName"] = user?["FullName"];
                    row["Avatar"] = user?["UrlImage"];
                    row["receiverid"] = string.Join(",", Members(g));
                    if (last == null) row["senderid"] = long.TryParse(other, out var id) ? id : 0;
                }
                return row;
            }).OrderByDescending(x => Store.Date(x["createDate"]) ?? DateTime.MinValue).ToList();
        }

        static object History(Request r) => Store.Page(Rows(r), r);

        /// <summary>Messages of a group (groupId 0: of all the user's groups) since lastDate, paged when a size is given.</summary>
        static object Messages(Request r)
        {
            var userId = r["userID"];
            var groups = Store.Same(r["groupId"] ?? "0", "0")
                ? GroupsOf(r.Store, userId).Select(g => Text(g["groupId"])).ToList()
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
            var groups = GroupsOf(r.Store, userId).Select(g => Text(g["groupId"])).ToList();
            return r.Store.All("messages")
                .Where(m => groups.Any(g => Store.Same(m["groupId"], g)) && !ReadBy(m, userId))
                .OrderBy(m => Store.Date(m["CreateDate"])).Select(m => Message(r.Store, m)).ToList();
        }

        /// <summary>The private chat of the user and toUserID, made on first use (ListToken).</summary>
        static object InsertGroupPrivate(Request r)
        {
            string me = r["userID"], other = r["toUserID"];
            if (User(r.Store, me) == null || User(r.Store, other) == null) return null;
            var group = r.Store.All("chatgroups").FirstOrDefault(g => Store.Same(g["groupCode"], "6")
                && Members(g).OrderBy(m => m).SequenceEqual(new[] { me, other }.Distinct().OrderBy(m => m)));
            if (group == null)
                group = r.Store.Insert("chatgroups", SetMembers(new JObject
                {
                    ["groupId"] = null, ["groupName"] = "", ["groupCode"] = "6", ["CreatedUserID"] = r.Long("userID"),
                }, new[] { me, other }), "groupId");
            return new JObject
            {
                ["groupId"] = group["groupId"],
                ["ListUserName"] = User(r.Store, other)["UserName"],
                ["Token"] = string.Join(",", r.Store.Where("pushtokens", "UserID", other).Select(t => Text(t["Token"]))),
            };
        }

        /// <summary>
        /// A message written to a group the sender belongs to (Chat_InsertMessages for a private
        /// chat, Chat_InsertMessageInGroup for the others): kept, read by its sender, and its push
        /// payload (classFirebase, with the new message id) sent on to the other members' devices.
        /// </summary>
        static object InsertMessage(Request r)
        {
            var userId = r["userID"];
            var group = Find(r);
            if (group == null || !Members(group).Contains(userId) || string.IsNullOrEmpty(r["message"])) return null;
            var message = r.Store.Insert("messages", new JObject
            {
                ["MessageID"] = null,
                ["groupId"] = group["groupId"],
                ["senderID"] = r.Long("userID"),
                ["Message"] = r["message"],
                ["MessageType"] = r["imgFlag"] ?? "0",
                ["CreateDate"] = DateTime.Now.ToString(Store.DateFormat),
                ["readBy"] = new JArray(r.Long("userID")),
            }, "MessageID");
            JObject push = null;
            try { push = JObject.Parse(r["classFirebase"] ?? ""); }
            catch (JsonException) { }
            var others = Members(group).Where(m => m != userId).ToList();
            var tokens = r.Store.All("pushtokens").Where(t => others.Any(o => Store.Same(t["UserID"], o))).ToList();
            if (push != null && tokens.Count > 0)
            {
                if (push["data"] is JObject data) data["messageId"] = Text(message["MessageID"]);
                r.Store.Insert("push", new JObject
                {
                    ["PushID"] = null,
                    ["Tokens"] = new JArray(tokens.Select(t => t["Token"])),
                    ["UserIDs"] = new JArray(tokens.Select(t => t["UserID"]).Distinct()),
                    ["notification"] = push["notification"],
                    ["data"] = push["data"],
                    ["Time"] = message["CreateDate"],
                }, "PushID");
            }
            return new JObject
            {
                ["MessageID"] = message["MessageID"],
                ["senderId"] = message["senderID"],
                ["receiverId"] = string.Join(",", others),
                ["message"] = message["Message"],
            };
        }

        /// <summary>The sender deletes a message of the group; JSON null when it is not the sender's.</summary>
        static object DeleteMessage(Request r)
        {
            var message = r.Store.Find("messages", "MessageID", r["messageID"]);
            if (message == null || !Store.Same(message["groupId"], r["groupId"]) || !Store.Same(message["senderID"], r["userID"])) return null;
            message["IsDelete"] = true;
            return Text(message["MessageID"]);
        }

        /// <summary>Marks the group's messages read by the user; answers how many were unread.</summary>
        static object UpdateMessageUnRead(Request r)
        {
            var userId = r["userID"];
            var unread = r.Store["messages"].Where(m => Store.Same(m["groupId"], r["groupId"]) && !ReadBy(m, userId)).ToList();
            foreach (var m in unread)
            {
                if (!(m["readBy"] is JArray readers)) m["readBy"] = readers = new JArray();
                readers.Add(r.Long("userID"));
            }
            return unread.Count.ToString();
        }

        /// <summary>Users signed in and not signed out.</summary>
        static IEnumerable<JObject> Online(Store store) =>
            store.All("users").Where(u => Latest(store, "logins", u) is DateTime t && !(Latest(store, "logouts", u) > t));

        static DateTime? Latest(Store store, string collection, JObject user) =>
            store.Where(collection, "UserID", Text(user["UserID"])).Select(x => Store.Date(x["Time"])).Max();

        /// <summary>A member as the chat screens list them (ListUser, DanhBaObject); idFlag is the group's creator.</summary>
        static JObject ListUser(Store store, JObject user, long creator) => new JObject
        {
            ["Id"] = user["UserID"],
            ["UserId"] = user["UserID"],
            ["idFlag"] = creator,
            ["FullName"] = user["FullName"],
            ["Avatar"] = user["UrlImage"],
            ["UrlImage"] = user["UrlImage"],
            ["TenChucVu"] = user["TenChucVu"],
            ["ChucVuID"] = user["ChucVuID"],
            ["DonViId"] = user["DonViID"],
            ["TenDonVi"] = Unit(store, user["DonViID"])?["TenDonVi"],
            ["TenPhongBan"] = Unit(store, user["DonViID"])?["TenDonVi"],
        };

        /// <summary>The staff directory (DanhBaRealm).</summary>
        static object Directory(Request r) => r.Store.All("users").Select(u => new JObject
        {
            ["UserId"] = u["UserID"],
            ["UserName"] = u["UserName"],
            ["UserPortal"] = Text(u["User_PortalID"]),
            ["FullName"] = u["FullName"],
            ["Avatar"] = u["UrlImage"],
            ["UrlImage"] = u["UrlImage"],
            ["Email"] = u["Email"],
            ["SoDienThoai"] = u["Phone"],
            ["ChucVuID"] = u["ChucVuID"],
            ["TenChucVu"] = u["TenChucVu"],
            ["DonViId"] = u["DonViID"],
            ["TenDonVi"] = Unit(r.Store, u["DonViID"])?["TenDonVi"],
            ["TenPhongBan"] = Unit(r.Store, u["DonViID"])?["TenDonVi"],
            ["ThuTu"] = Text(u["UserID"]),
        }).ToList();

        /// <summary>The units (ListDonVi), with their number of staff.</summary>
        static object Units(Request r) => r.Store.All("units").Select(u => new JObject
        {
            ["ID"] = u["DonViID"],
            ["DonViID"] = u["DonViID"],
            ["MaDonVi"] = u["MaDonVi"],
            ["TenDonVi"] = u["TenDonVi"],
            ["intPhongBan"] = r.Store.Where("users", "DonViID", Text(u["DonViID"])).Count,
            ["Quan"] = Text(u["QuanHuyenID"]),
        }).ToList();

        /// <summary>A group as the group screens read it (resultDanhSachNhom).</summary>
        static JObject Group(JObject g, string userId) => new JObject
        {
            ["groupId"] = g["groupId"],
            ["groupName"] = g["groupName"],
            ["groupCode"] = g["groupCode"],
            ["ID"] = g["ID"] ?? 0,
            ["counter"] = Members(g).Count.ToString(),
            ["CreatedUserID"] = g["CreatedUserID"],
            ["ThongBao"] = Members(g).Contains(userId) ? "1" : "0",
        };

        /// <summary>A group's creator (ThongBao), member count and member list (resultGroupInfo).</summary>
        static object GroupInfo(Request r)
        {
            var g = Find(r);
            if (g == null) return null;
            return new JObject
            {
                ["ThongBao"] = g["CreatedUserID"] ?? 0,
                ["IsDelete"] = false,
                ["Exixts"] = Members(g).Contains(r["userID"]) ? 1 : 0,
                ["SoLuong"] = Members(g).Count,
                ["ListUserID"] = MemberList(g),
            };
        }

        static object Members(Request r)
        {
            var g = Find(r);
            if (g == null) return null;
            var creator = Store.Number(g["CreatedUserID"]) ?? 0;
            return Members(g).Select(m => User(r.Store, m)).Where(u => u != null).Select(u => ListUser(r.Store, u, creator)).ToList();
        }

        /// <summary>Makes a personal group of the user and the members in receiverID, or (groupId given) renames it and sets its members.</summary>
        static object InsertGroupCaNhan(Request r)
        {
            var userId = r["userID"];
            var ids = Ids(r["receiverID"]).Append(userId).ToList();
            if (string.IsNullOrEmpty(r["groupName"]) || ids.Count < 2) return null;
            var group = (r.Long("groupId") ?? 0) > 0 ? Find(r) : null;
            if (group == null)
                group = r.Store.Insert("chatgroups", new JObject
                {
                    ["groupId"] = null, ["groupCode"] = r["groupCode"] ?? "2", ["ID"] = 0, ["CreatedUserID"] = r.Long("userID"),
                }, "groupId");
            group["groupName"] = r["groupName"];
            return Group(SetMembers(group, ids), userId);
        }

        /// <summary>The user's group with a unit (ID): the unit's staff and the user, made on first use.</summary>
        static object InsertGroupDonVi(Request r)
        {
            var userId = r["userID"];
            if (r.Store.Find("units", "DonViID", r["ID"]) == null) return null;
            var group = r.Store.All("chatgroups").FirstOrDefault(g => Store.Same(g["groupCode"], "2") && Store.Same(g["ID"], r["ID"]) && Store.Same(g["CreatedUserID"], userId))
                ?? r.Store.Insert("chatgroups", SetMembers(new JObject
                {
                    ["groupId"] = null, ["groupName"] = r["groupName"], ["groupCode"] = "2", ["ID"] = r.Long("ID"), ["CreatedUserID"] = r.Long("userID"),
                }, r.Store.Where("users", "DonViID", r["ID"]).Select(u => Text(u["UserID"])).Append(userId)), "groupId");
            return Group(group, userId);
        }

        /// <summary>The work group of a record (groupCode, ID), made with the user as its first member.</summary>
        static object CheckGroupCongViec(Request r)
        {
            var userId = r["userID"];
            if (string.IsNullOrEmpty(r["groupCode"]) || (r.Long("ID") ?? 0) <= 0) return null;
            var group = r.Store.All("chatgroups").FirstOrDefault(g => Store.Same(g["groupCode"], r["groupCode"]) && Store.Same(g["ID"], r["ID"]))
                ?? r.Store.Insert("chatgroups", SetMembers(new JObject
                {
                    ["groupId"] = null, ["groupName"] = r["groupName"], ["groupCode"] = r["groupCode"], ["ID"] = r.Long("ID"), ["CreatedUserID"] = r.Long("userID"),
                }, new[] { userId }), "groupId");
            return Group(group, userId);
        }
    }
}
