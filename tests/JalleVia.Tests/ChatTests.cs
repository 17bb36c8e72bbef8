using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Services;
using Xunit;

namespace JalleVia.Tests
{
    // The conversation list, private, personal, unit and work-group chats, group
    // editing and sharing, from the start, each on the services stand-in fresh from its seed.
    [Collection("app")]
    public class ChatTests
    {
        readonly Store store;

        public ChatTests(ServicesFixture services) { store = services.Server.Store; }

        /// <summary>Logs in with the user's activation code and opens the chat tab.</summary>
        static PhoneApp OpenChatTab(string user, string code)
        {
            var phone = PhoneApp.Start();
            phone.LogIn(user, code);
            Assert.Contains("[ChatLichSu]", phone.Do("tap Chat"));
            return phone;
        }

        static void Send(PhoneApp phone, string text)
        {
            phone.Do("type TextMessage = " + text);
            Assert.Contains(text, phone.Do("tap icon-e163"));
        }

        /// <summary>Sends the file at path through the attachment panel's file picker.</summary>
        static void SendFile(PhoneApp phone, string path)
        {
            phone.Do("tap icon-e61a");
            phone.Do("tap Tập tin");
            Assert.Contains(Path.GetFileName(path), phone.Do(path));
        }

        /// <summary>Deletes the message showing text through its long press and the confirmation; the screen after it.</summary>
        static string Delete(PhoneApp phone, string text)
        {
            phone.Do("hold " + text);
            Assert.Contains("alert: Cảnh báo", phone.Do("tap Xóa"));
            return phone.Do("Đồng ý");
        }

        JObject Group(string code, params long[] members) => store.All("chatgroups").Single(g => (string)g["groupCode"] == code
            && g["members"].Select(m => (long)m).OrderBy(m => m).SequenceEqual(members.OrderBy(m => m)));

        JObject Message(object groupId, string text) =>
            store.All("messages").Single(m => (string)m["groupId"] == groupId.ToString() && (string)m["Message"] == text);

        // The conversations with their unread counts; a search without accents; opening one reads it.
        [Fact]
        public void ConversationListShowsUnreadCountsAndOpeningReads()
        {
            using (var phone = OpenChatTab("chuyenvien", "615208"))
            {
                var screen = phone.WaitFor("Phòng Quản lý đô thị(Lê Thị Cúc)");
                Assert.Contains("Phòng Quản lý đô thị(Lê Thị Cúc) | " + Store.Date(store.Find("messages", "MessageID", 3)["CreateDate"])?.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + " | Chiều nay 14 giờ họp rà soát hồ sơ cấp phép. | 1", screen);
                Assert.Contains("Tổ kiểm tra trật tự đô thị", screen);
                phone.Do("type inputTimKiem = kiem tra");
                screen = phone.Do("tap icon-f375");
                Assert.Contains("Tổ kiểm tra trật tự đô thị", screen);
                Assert.DoesNotContain("Phòng Quản lý đô thị(Lê Thị Cúc)", screen);
                phone.Do("type inputTimKiem = ");
                phone.Do("tap icon-f375");
                Assert.Contains("[ChatNhomCaNhan]", phone.Do("tap Phòng Quản lý đô thị"));
                Assert.Contains(103L, store.Find("messages", "MessageID", 3)["readBy"].Select(r => (long)r));
                Assert.DoesNotContain("hồ sơ cấp phép. | 1", phone.Do("back"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A new private chat from the staff list: a text, a photo and a file, then the text and the file deleted.
        [Fact]
        public void PrivateChatSendsTextPhotoFileAndDeletes()
        {
            var file = Path.Combine(Path.GetTempPath(), "bao-cao-via-he.txt");
            File.WriteAllText(file, "14 điểm lấn chiếm");
            using (var phone = OpenChatTab("lanhdao", "482913"))
            {
                phone.Do("tap ic_moremenu");
                Assert.Contains("Võ Thị Hoa", phone.Do("tap Trò chuyện mới"));
                Assert.Contains("[ChatingPrivatedView]", phone.Do("tap Võ Thị Hoa"));
                Send(phone, "Hoa gửi ảnh hiện trường nhé");
                phone.Do("tap icon-e61a");
                phone.Do("tap Chụp hình");
                SendFile(phone, file);
                Assert.Contains("Tin nhắn này đã bị xóa", Delete(phone, "Hoa gửi ảnh"));
                Delete(phone, "bao-cao-via-he");
                var messages = store.Where("messages", "groupId", (string)Group("6", 101, 104)["groupId"]);
                Assert.Equal(new[] { "0", "1", "4" }, messages.Select(m => (string)m["MessageType"]));
                Assert.True((bool)messages[0]["IsDelete"] && (bool)messages[2]["IsDelete"]);
                Assert.StartsWith("/Upload/Images/ChatImg_", (string)messages[1]["Message"]);
                Assert.Equal("14 điểm lấn chiếm", System.Text.Encoding.UTF8.GetString(store.GetFile((string)messages[2]["Message"])));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Pulling a chat (private, personal group, work group) down loads the older messages after those held (the newest
        // 40): a message sent since opening it does not bring the oldest one shown back again.
        [Theory]
        [InlineData(1, 102, "Lê Thị Cúc", "[ChatingPrivatedView]")]
        [InlineData(3, 103, "Tổ kiểm tra trật tự đô thị", "[ChatNhomCaNhan]")]
        [InlineData(4, 104, "Lấn chiếm vỉa hè", "[ChatCongViec]")]
        public void ChatLoadsOlderMessagesAfterASend(long groupId, long sender, string chat, string page)
        {
            for (var i = 1; i <= 42; i++)
                store.Insert("messages", new JObject { ["MessageID"] = null, ["groupId"] = groupId, ["senderID"] = sender, ["Message"] = "Tin số " + i, ["MessageType"] = "0",
                    ["CreateDate"] = System.DateTime.Today.AddMinutes(i).ToString(Store.DateFormat), ["readBy"] = new JArray(101, sender) }, "MessageID");
            using (var phone = OpenChatTab("lanhdao", "482913"))
            {
                phone.WaitFor(chat);
                Assert.Contains(page, phone.Do("tap " + chat));
                Assert.DoesNotContain("Tin số 2 |", phone.WaitFor("Tin số 42 |"));
                Send(phone, "Em gửi thêm ảnh");
                var screen = phone.Do("refresh");
                foreach (var text in new[] { "Tin số 1 |", "Tin số 2 |", "Tin số 3 |", "Tin số 42 |", "Em gửi thêm ảnh" })
                    Assert.Single(screen.Split('\n'), l => l.Contains(text));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A member's message in a personal group reaches the group; the member list opens from the title and closes;
        // a file the member just sent can be deleted; opened from a push, the group is still found by its name in the list.
        [Fact]
        public void PersonalGroupChatSendsToTheGroup()
        {
            var file = Path.Combine(Path.GetTempPath(), "bao-cao-to.txt");
            File.WriteAllText(file, "Tuyến Phan Văn Trị");
            using (var phone = OpenChatTab("lanhdao", "482913"))
            {
                phone.WaitFor("Tổ kiểm tra trật tự đô thị");
                Assert.Contains("[ChatNhomCaNhan]", phone.Do("tap Tổ kiểm tra trật tự đô thị"));
                Assert.DoesNotContain("Bạn đã rời khỏi nhóm!", phone.WaitFor("Sáng mai tổ đi kiểm tra tuyến Phan Văn Trị."));
                Send(phone, "Tôi đi cùng tổ");
                Assert.Contains("Danh sách thành viên (3)", phone.Do("tap thành viên"));
                Assert.DoesNotContain("Danh sách thành viên", phone.Do("tap Danh sách thành viên"));
                var message = Message(3, "Tôi đi cùng tổ");
                Assert.Equal(101L, (long)message["senderID"]);
                SendFile(phone, file);
                Assert.Contains("Tin nhắn này đã bị xóa", Delete(phone, "bao-cao-to"));
                phone.Do("notify text=Họp userID=103 fullName=\"Phạm Minh Đức\" avatar=\"\" groupId=3 groupCode=2 groupName=\"Tổ kiểm tra trật tự đô thị\" imgFlag=0 flagGroup=0");
                Send(phone, "Tôi sẽ đến");
                phone.Do("back");
                phone.Do("type inputTimKiem = to kiem tra");
                Assert.Contains("Tổ kiểm tra trật tự đô thị | ", phone.Do("tap icon-f375"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A reply in a group: the message's long press, then the answer, sent as "name☹quoted text☹answer" and shown quoted.
        [Fact]
        public void ReplyInAGroupQuotesTheMessage()
        {
            using (var phone = OpenChatTab("truongphong", "730154"))
            {
                phone.WaitFor("Tổ kiểm tra trật tự đô thị");
                phone.Do("tap Tổ kiểm tra trật tự đô thị");
                phone.WaitFor("Sáng mai tổ đi kiểm tra tuyến Phan Văn Trị.");
                phone.Do("hold Sáng mai tổ");
                Assert.Contains("#6 close", phone.Do("tap Trả lời"));
                phone.Do("type TextMessage = Mấy giờ xuất phát?");
                Assert.Contains("Phạm Minh Đức | Sáng mai tổ đi kiểm tra tuyến Phan Văn Trị. | #8 Mấy giờ xuất phát?", phone.Do("tap icon-e163"));
                Message(3, "Phạm Minh Đức☹Sáng mai tổ đi kiểm tra tuyến Phan Văn Trị.☹Mấy giờ xuất phát?");
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A message another member writes reaches the open group chat: the server pushes it to the
        // members' devices and the push shows it on the screen.
        [Fact]
        public async Task MessageFromAnotherMemberShowsInTheOpenChat()
        {
            using (var phone = OpenChatTab("lanhdao", "482913"))
            {
                phone.WaitFor("Tổ kiểm tra trật tự đô thị");
                phone.Do("tap Tổ kiểm tra trật tự đô thị");
                phone.WaitFor("Sáng mai tổ đi kiểm tra tuyến Phan Văn Trị.");
                var data = new JObject
                {
                    ["text"] = "Tổ tập trung lúc 7 giờ", ["userID"] = "103", ["fullName"] = "Phạm Minh Đức", ["avatar"] = "",
                    ["groupId"] = "3", ["groupCode"] = "2", ["groupName"] = "Tổ kiểm tra trật tự đô thị", ["imgFlag"] = "0", ["flagGroup"] = "0",
                };
                using (var client = new HttpClient())
                    (await client.PostAsync("https://vptt.district.example/app.portal/ServiceAPI_new/api/Chat_InsertMessageInGroup", new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        ["userID"] = "103", ["groupId"] = "3", ["message"] = "Tổ tập trung lúc 7 giờ", ["imgFlag"] = "0",
                        ["classFirebase"] = new JObject { ["data"] = data }.ToString(),
                    }))).EnsureSuccessStatusCode();
                var push = store.All("push").Last(p => p["UserIDs"].Any(u => (long)u == 101));
                var screen = phone.Do("push " + string.Join(" ", ((JObject)push["data"]).Properties().Select(p => p.Name + "=\"" + p.Value + "\"")));
                Assert.Contains("Tổ tập trung lúc 7 giờ | Phạm Minh Đức", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A chat push without a message id is dropped, not a crash.
        [Fact]
        public void ChatPushWithoutAMessageIdIsDropped()
        {
            using (var phone = OpenChatTab("lanhdao", "482913"))
            {
                phone.WaitFor("Tổ kiểm tra trật tự đô thị");
                phone.Do("push text=\"Tổ tập trung lúc 7 giờ\" userID=103 fullName=\"Phạm Minh Đức\" avatar= groupId=3 groupCode=2 groupName=Tổ imgFlag=0 flagGroup=0 messageId=");
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A group of persons is made with its name and members; a group without a name is refused.
        [Fact]
        public void CreateGroupWithMembers()
        {
            using (var phone = OpenChatTab("truongphong", "730154"))
            {
                phone.Do("tap ic_moremenu");
                Assert.Contains("[ChatTaoNhomView]", phone.Do("tap Tạo nhóm"));
                phone.Do("tap Phạm Minh Đức");
                Assert.Contains("alert: Thông báo — Vui lòng nhập tên nhóm.", phone.Do("tap Lưu"));
                phone.Do("Đồng ý");
                phone.Do("type Nhập tên nhóm = Tổ công tác cấp phép");
                phone.Do("tap Võ Thị Hoa");
                Assert.Contains("[ChatNhomCaNhan]", phone.Do("tap Lưu"));
                var group = store.Find("chatgroups", "groupName", "Tổ công tác cấp phép");
                Assert.Equal(new long[] { 102, 103, 104 }, group["members"].Select(m => (long)m).OrderBy(m => m));
                Assert.Equal(102L, (long)group["CreatedUserID"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // "Chọn tất cả" after a unit filter and a person already ticked lists that person once.
        [Fact]
        public void CreateGroupSelectAllKeepsEachPersonOnce()
        {
            using (var phone = OpenChatTab("truongphong", "730154"))
            {
                phone.Do("tap ic_moremenu");
                phone.Do("tap Tạo nhóm");
                phone.Do("tap icon-e6a2");
                phone.Do("tap Phòng Quản lý đô thị | 4");
                phone.Do("tap Đồng ý");
                phone.Do("tap Phạm Minh Đức");
                var strip = phone.Do("tap Chọn tất cả").Split('\n').Where(l => l.StartsWith("#")).ToList();
                Assert.Single(strip, l => l.TrimEnd().EndsWith(" Đức"));
                Assert.Contains(strip, l => l.TrimEnd().EndsWith(" Sương"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The groups list; a unit opens the user's group with that unit's staff.
        [Fact]
        public void BrowseGroupsOpensUnitGroup()
        {
            using (var phone = OpenChatTab("chuyenvien", "615208"))
            {
                phone.Do("tap ic_moremenu");
                phone.Do("tap Danh sách nhóm");
                Assert.Contains("UBND Phường 3 | 0 thành viên", phone.Do("tap Đơn vị"));
                Assert.Contains("[ChatNhomCaNhan]", phone.Do("tap UBND Quận"));
                Send(phone, "Phòng xin ý kiến Quận");
                var group = store.All("chatgroups").Single(g => (long?)g["ID"] == 1 && (long)g["CreatedUserID"] == 103);
                Assert.Equal("UBND Quận(Phạm Minh Đức)", (string)group["groupName"]);
                Assert.Equal(new long[] { 101, 103 }, group["members"].Select(m => (long)m).OrderBy(m => m));
                Assert.Equal(103L, (long)Message(group["groupId"], "Phòng xin ý kiến Quận")["senderID"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The creator of a group adds a member from the group's menu (the staff list is the
        // directory the phone keeps, so the directory tab is opened first).
        [Fact]
        public void EditGroupMembers()
        {
            using (var phone = OpenChatTab("truongphong", "730154"))
            {
                phone.Do("tap DanhBaView");
                phone.WaitFor("Võ Thị Hoa");
                phone.Do("tap Chat");
                phone.WaitFor("Phòng Quản lý đô thị");
                phone.Do("tap Phòng Quản lý đô thị");
                phone.Do("tap ic_moremenu");
                Assert.Contains("[ChatSuaNhomView]", phone.Do("tap Chỉnh sửa nhóm"));
                phone.Do("tap Trần Văn Bình");
                Assert.Contains("toast: Đã cập nhật danh sách thành viên!", phone.Do("tap Lưu"));
                Assert.Equal(new long[] { 101, 102, 103 }, store.Find("chatgroups", "groupId", 2)["members"].Select(m => (long)m).OrderBy(m => m));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A task's chat button opens the work group of the task with the task's details; the conversation list then finds the
        // group by its name, as it does a work group opened from a push.
        [Fact]
        public void WorkGroupChatOfATask()
        {
            using (var phone = OpenChatTab("lanhdao", "482913"))
            {
                phone.Do("menu");
                phone.Do("tap Công việc đã giao");
                phone.WaitFor("Kiểm tra công trình xây dựng không phép");
                phone.Do("type inputTimKiem = không phép");
                phone.Do("tap icon-f375");
                Assert.Contains("Trao đổi giao việc", phone.Do("tap Trao đổi"));
                phone.WaitFor("thành viên");
                phone.Do("tap thành viên");
                var screen = phone.WaitFor("Kiểm tra công trình xây dựng không phép tại Phường 1");
                Assert.Contains("Lê Thị Cúc", screen);
                Assert.Contains(Store.Date(store.Find("tasks", "GiaoViecID", 1)["HanXuLy"])?.ToString("HH:mm dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture), screen);
                Send(phone, "Cúc cập nhật tiến độ nhé");
                var group = store.All("chatgroups").Single(g => (string)g["groupCode"] == "17" && (long?)g["ID"] == 1);
                Message(group["groupId"], "Cúc cập nhật tiến độ nhé");
                phone.Do("back");
                phone.Do("menu");
                phone.Do("tap Trang chủ");
                phone.Do("tap Chat");
                phone.Do("type inputTimKiem = khong phep");
                Assert.Contains("Kiểm tra công trình xây dựng không phép tại Phường 1 | ", phone.Do("tap icon-f375"));
                phone.Do("notify text=nhắc userID=104 fullName=\"Võ Thị Hoa\" avatar=\"\" groupId=4 groupCode=5 groupName=\"Lấn chiếm vỉa hè\" imgFlag=0 flagGroup=1");
                Send(phone, "Cảm ơn Hoa");
                phone.Do("back");
                phone.Do("type inputTimKiem = lan chiem");
                Assert.Contains("Lấn chiếm vỉa hè | ", phone.Do("tap icon-f375"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A message's options: copy, share and forward to a group (its push naming it) and to a person, whose conversation then
        // opens from the list (opened first, its unread message of yesterday is read).
        [Fact]
        public void CopyShareAndForwardAMessage()
        {
            using (var phone = OpenChatTab("lanhdao", "482913"))
            {
                phone.WaitFor("Lê Thị Cúc");
                phone.Do("tap Lê Thị Cúc");
                phone.WaitFor("sáng mai em gửi");
                Assert.DoesNotContain("sáng mai em gửi anh ạ. | 1", phone.Do("back"));
                Assert.Contains(101L, store.Find("messages", "MessageID", 2)["readBy"].Select(r => (long)r));
                phone.Do("tap Lê Thị Cúc");
                phone.Do("hold sáng mai em gửi");
                Assert.Contains("clipboard: Dạ, sáng mai em gửi anh ạ.", phone.Do("tap Sao chép"));
                phone.Do("hold sáng mai em gửi");
                Assert.Contains("share: Chia sẻ tin nhắn: Dạ, sáng mai em gửi anh ạ.", phone.Do("tap Chia sẻ"));
                phone.Do("hold sáng mai em gửi");
                Assert.Contains("[ChatSharedImageView]", phone.Do("tap Chuyển tiếp"));
                Assert.Contains("toast: Đã chuyển đến Tổ kiểm tra trật tự đô thị", phone.Do("tap Tổ kiểm tra trật tự đô thị"));
                Assert.Equal(101L, (long)Message(3, "Dạ, sáng mai em gửi anh ạ.")["senderID"]);
                Assert.Equal("Tổ kiểm tra trật tự đô thị", (string)store.All("push").Last()["data"]["groupName"]); // the members' push names the group
                Assert.Contains("toast: Đã chuyển đến Lê Thị Cúc", phone.Do("tap Lê Thị Cúc"));
                phone.Do("back");
                phone.Do("back");
                Assert.Contains("[ChatingPrivatedView]", phone.Do("tap Lê Thị Cúc"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The groups of a forward ("Xem thêm"): clearing a search gives back the units as well as the groups.
        [Fact]
        public void ForwardGroupSearchClearedShowsUnitsAgain()
        {
            using (var phone = OpenChatTab("lanhdao", "482913"))
            {
                phone.WaitFor("Lê Thị Cúc");
                phone.Do("tap Lê Thị Cúc");
                phone.WaitFor("sáng mai em gửi");
                phone.Do("hold sáng mai em gửi");
                phone.Do("tap Chuyển tiếp");
                Assert.Contains("UBND Quận | 1 thành viên", phone.Do("tap #4"));
                phone.Do("type inputTimKiem = kiem tra");
                Assert.DoesNotContain("UBND Quận", phone.Do("tap icon-f375"));
                phone.Do("tap icon-f2c0");
                Assert.Contains("UBND Quận | 1 thành viên", phone.Do("tap icon-f375"));
                Assert.Equal(0, phone.Crashes);
            }
        }
    }
}
