// Task assignment as each role's user does it from the start: log in, open the
// screen from the home page or the side menu, act, then read the screen and what the services
// stand-in (fresh from its seed for each test) stored. Seed (stubs/Services/data/tasks.json): lanhdao
// gave tasks 1-2 and 5, truongphong tasks 3-4; 2 and 4 wait for approval, 5 is done.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalleVia.Tests
{
    /// <summary>
    /// Tests in the "app" collection share one ServicesFixture, and its Server property stops the
    /// previous server and starts a newly seeded one on each read, so tasks inserted here or
    /// created by the app never reach the next test.
    /// </summary>
    [Collection("app")]
    public class TasksTests
    {
        /// <summary>
        /// Only the store is kept: tests write tasks into it before logging in so the app's lists
        /// load them, and read it after tapping to check what the app sent.
        /// </summary>
        readonly global::Services.Store store;

        /// <summary>
        /// Reading Server here is what reseeds, and xUnit builds a new class instance for each
        /// test, so each test starts from the seed.
        /// </summary>
        public TasksTests(ServicesFixture services) { store = services.Server.Store; }

        /// <summary>
        /// Starts the app and logs in with a seed user's name and activation code; waiting for
        /// "Giao việc" makes sure the home page has drawn its task tile before the caller's first
        /// tap looks for it.
        /// </summary>
        static PhoneApp LogIn(string user, string code)
        {
            var phone = PhoneApp.Start();
            phone.LogIn(user, code);
            Assert.Contains("[Dashboard_MainView]", phone.WaitFor("Giao việc"));
            return phone;
        }

        /// <summary>Taps the target named label (a button's "[label]") on the screen line that holds text: a list row.</summary>
        static string TapIn(PhoneApp phone, string text, string label)
        {
            // Last picks the lowest line holding the text, and throws when no line holds it, so a
            // missing row fails the test instead of tapping something else.
            var line = phone.Screen.Split('\n').Last(l => l.Contains(text));
            // The pattern takes each "#N" directly followed by the label, with an optional "["
            // between; for a line "... #7 [Chi tiết] #8 [Duyệt]" and label "Duyệt" it taps #8.
            // Regex.Escape keeps labels such as "more_vert" literal, and the last match wins if
            // the label stands twice.
            return phone.Do("tap #" + Regex.Matches(line, @"#(\d+) \[?" + Regex.Escape(label)).Cast<Match>().Last().Groups[1].Value);
        }

        /// <summary>Picks a person in the staff list: the row's own tap target (the last number of its line).</summary>
        static void Choose(PhoneApp phone, string name)
        {
            // The staff list loads after the picker opens, so the name is waited for before the
            // screen is read; for a row "#12 Lê Thị Cúc #13" the last number, 13, is tapped.
            phone.WaitFor(name);
            var line = phone.Screen.Split('\n').First(l => l.Contains(name));
            phone.Do("tap #" + Regex.Matches(line, @"#(\d+)").Cast<Match>().Last().Groups[1].Value);
            // "Xong" closes the picker, so Choose picks one person; the test that picks three taps
            // the rows itself before tapping "Xong".
            phone.Do("tap Xong");
        }

        /// <summary>
        /// Single throws on no match or on two matches, so each content a test creates, marked with
        /// a J-number, must be unique among the seed tasks and the test's own.
        /// </summary>
        JObject Task(string content) => store.All("tasks").Single(t => (string)t["NoiDung"] == content);

        /// <summary>
        /// Stores a task given by 2101 to 2102 in unit 2, due in three days; for status 2 it also
        /// fills a report date and text, so the task reads as reported. The returned object is read
        /// for its GiaoViecID to find the row again later.
        /// </summary>
        JObject Insert(string content, int status) => store.Insert("tasks", new JObject
        {
            ["NoiDung"] = content, ["NguoiGiaoID"] = 2101, ["TenNguoiGiao"] = "Trần Văn Bình", ["NguoiThucHienID"] = 2102,
            ["TenNguoiThucHien"] = "Lê Thị Cúc", ["DonViID"] = 2, ["NgayGiaoViec"] = DateTime.Now.ToString(global::Services.Store.DateFormat),
            ["HanXuLy"] = DateTime.Today.AddDays(3).ToString(global::Services.Store.DateFormat), ["TinhTrangID"] = status,
            ["NgayBaoCao"] = status == 2 ? DateTime.Now.ToString(global::Services.Store.DateFormat) : null,
            ["NoiDungBaoCao"] = status == 2 ? "Đã xong" : null,
        }, "GiaoViecID");

        // The leader's tasks due soon (none) and overdue, one waiting for approval; its detail and steps; the task push (GV).
        [Fact]
        public void LeaderSeesOverdueTasksAndATasksDetailWithItsProgress()
        {
            using (var phone = LogIn("lanhdao", "482913"))
            {
                Assert.Contains("Tổng: 2", phone.WaitFor("Tổng: 2")); // tasks 1 and 2, open, that his list shows
                // With nothing due soon the list shows the no-result text; back returns to the
                // home page, whose tiles open the other lists.
                Assert.Contains("Không tìm thấy kết quả!", phone.Do("tap Sắp đến hạn"));
                phone.Do("back");
                // The overdue list must show the reported task and leave out the other open task,
                // which the push below brings up instead.
                var list = phone.Do("tap Quá hạn");
                Assert.Contains("[GiaoViec_TT_ListView]", list);
                Assert.Contains("Báo cáo tình hình lấn chiếm vỉa hè trong quý", list);
                Assert.DoesNotContain("Kiểm tra công trình xây dựng không phép", list);
                var detail = TapIn(phone, "lấn chiếm vỉa hè", "Chi tiết");
                Assert.Contains("[GiaoViec_DetailView]", detail);
                Assert.Contains("Nội dung báo cáo: Đã tổng hợp 14 điểm lấn chiếm", detail);
                Assert.Contains("Chờ duyệt", detail);
                // The steps page must list both the giving and the report status of the same task.
                var steps = phone.Do("tap Quá trình");
                Assert.Contains("Tình trạng: Đã giao", steps);
                Assert.Contains("Tình trạng: Đã báo cáo", steps);
                // The notify command delivers a push with key GV; the app must open the leader's
                // task list and show the task the overdue list left out.
                var pushed = phone.Do("notify key=GV title=\"Giao việc\" text=\"Công việc mới\"");
                Assert.Contains("[GiaoViec_TT_ListView]", pushed);
                Assert.Contains("Kiểm tra công trình xây dựng không phép tại Phường 1", pushed);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A task with a photo given to a head of department; the alert names the count.
        [Fact]
        public void LeaderGivesATaskWithAPhoto()
        {
            using (var phone = LogIn("lanhdao", "482913"))
            {
                phone.Do("tap Thêm giao việc");
                phone.Do("tap Vui lòng chọn Cán Bộ/Đơn Vị");
                Choose(phone, "Lê Thị Cúc");
                Assert.Contains("Cán Bộ/Đơn Vị đã chọn: 1", phone.Screen);
                phone.Do("type Nhập nội dung giao việc ... = J22 Lập kế hoạch ra quân tháng 12");
                phone.Do("tap Tệp đính kèm");
                // Choosing "Chụp hình" supplies a photo from the phone, which the app uploads with
                // the new task.
                phone.Do("tap Chụp hình");
                Assert.Contains("Đã giao việc cho 1 cán bộ/đơn vị", phone.Do("tap Thêm Mới"));
                var task = Task("J22 Lập kế hoạch ra quân tháng 12");
                Assert.Equal(2102, (int)task["NguoiThucHienID"]);
                Assert.Equal(2101, (int)task["NguoiGiaoID"]);
                // Trailing '@' characters are trimmed off the stored file field before its name is
                // checked for the .jpg ending and looked up among the store's files.
                var file = ((string)task["FileGiaoViec"]).TrimEnd('@');
                Assert.EndsWith(".jpg", file);
                Assert.NotNull(store.GetFile(file));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A new task's checks: no staff chosen, then no content; nothing is sent.
        [Fact]
        public void AGivenTaskNeedsStaffAndContent()
        {
            using (var phone = LogIn("lanhdao", "482913"))
            {
                // The count is taken before any tap: neither refused attempt may add a task.
                var before = store.All("tasks").Count;
                phone.Do("tap Thêm giao việc");
                Assert.Contains("alert: Vui lòng chọn Cán Bộ/Đơn Vị phân công", phone.Do("tap Thêm Mới"));
                // "Đồng ý" dismisses the alert so the staff picker button can be reached.
                phone.Do("Đồng ý");
                phone.Do("tap Vui lòng chọn Cán Bộ/Đơn Vị");
                Choose(phone, "Phạm Minh Đức");
                Assert.Contains("alert: Vui lòng nhập nội dung giao việc", phone.Do("tap Thêm Mới"));
                Assert.Equal(before, store.All("tasks").Count);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The options of a task given: edit its content, then delete it.
        [Fact]
        public void LeaderEditsThenDeletesATask()
        {
            // Inserted before logging in so the app's first load of the list holds it; its
            // deadline three days ahead puts it under "Còn hạn".
            var id = (long)Insert("J23 Kiểm tra biển quảng cáo", 1)["GiaoViecID"];
            using (var phone = LogIn("lanhdao", "482913"))
            {
                phone.Do("tap Còn hạn");
                TapIn(phone, "J23 Kiểm tra biển quảng cáo", "more_vert");
                var edit = phone.Do("tap Sửa");
                Assert.Contains("editor TextMessage (Nhập nội dung giao việc ...): J23 Kiểm tra biển quảng cáo", edit);
                phone.Do("type Nhập nội dung giao việc ... = J23 Kiểm tra biển quảng cáo trên đường Lê Lợi");
                Assert.Contains("Đã chỉnh sửa thành công", phone.Do("tap Cập Nhật"));
                // Checked by id, since the content has changed and Task would look for the new
                // text.
                Assert.Equal("J23 Kiểm tra biển quảng cáo trên đường Lê Lợi", (string)store.Find("tasks", "GiaoViecID", id)["NoiDung"]);
                // Thoát closes the success alert; the edited content still begins with the old
                // text, so TapIn's substring match finds the row again.
                phone.Do("Thoát");
                TapIn(phone, "J23 Kiểm tra biển quảng cáo", "more_vert");
                phone.Do("tap Xóa");
                // "Đồng ý" confirms the delete: the list left on screen has no J23 row, and the
                // store no longer finds the id.
                Assert.DoesNotContain("J23", phone.Do("Đồng ý"));
                Assert.Null(store.Find("tasks", "GiaoViecID", id));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Editing a task without a deadline: its edit screen opens filled and saves.
        [Fact]
        public void LeaderEditsATaskWithoutADeadline()
        {
            var task = Insert("J23 Dọn vệ sinh chợ Bến Thành", 1);
            // The deadline is cleared before the app loads the list; the edit screen must still
            // open with the doer filled in and save.
            task["HanXuLy"] = null;
            using (var phone = LogIn("lanhdao", "482913"))
            {
                phone.Do("tap Còn hạn");
                TapIn(phone, "J23 Dọn vệ sinh chợ Bến Thành", "more_vert");
                Assert.Contains("Lê Thị Cúc", phone.Do("tap Sửa"));
                phone.Do("type Nhập nội dung giao việc ... = J23 Dọn vệ sinh chợ Bến Thành sáng thứ Bảy");
                Assert.Contains("Đã chỉnh sửa thành công", phone.Do("tap Cập Nhật"));
                // Looked up by the GiaoViecID of the object Insert returned, since the content
                // changed.
                Assert.Equal("J23 Dọn vệ sinh chợ Bến Thành sáng thứ Bảy", (string)store.Find("tasks", "GiaoViecID", (long)task["GiaoViecID"])["NoiDung"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A head of department gives a task to do on to a member of staff.
        [Fact]
        public void HeadOfDepartmentDelegatesATask()
        {
            // truongphong, code 730154, is user 2102: the doer of the tasks Insert makes and the
            // giver of the delegated task below.
            using (var phone = LogIn("truongphong", "730154"))
            {
                var list = phone.Do("tap Còn hạn");
                Assert.Contains("[GiaoViec_TP_ListView]", list);
                Assert.Contains("Rà soát hồ sơ đăng ký sửa chữa nhà ở", list);
                // The "Cần làm" tab holds the task the leader gave this head; its row's "Phân
                // công" opens the delegation form.
                var toDo = phone.Do("tap Cần làm");
                Assert.Contains("Kiểm tra công trình xây dựng không phép tại Phường 1", toDo);
                TapIn(phone, "Kiểm tra công trình xây dựng không phép", "Phân công");
                phone.Do("tap Chọn cán bộ");
                Choose(phone, "Phạm Minh Đức");
                phone.Do("type Nội dung… = J24 Kiểm tra thực địa khu phố 2");
                Assert.Contains("Đã phân công giao việc", phone.Do("tap Phân Công"));
                var child = Task("J24 Kiểm tra thực địa khu phố 2");
                // The delegated task records task 1 as its parent and passes from 2102 to 2103,
                // the chosen member of staff.
                Assert.Equal(1, (int)child["GiaoViec_ParentID"]);
                Assert.Equal(2103, (int)child["NguoiThucHienID"]);
                Assert.Equal(2102, (int)child["NguoiGiaoID"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A task given on to two members of staff and a unit at once: each of them gets it.
        [Fact]
        public void HeadOfDepartmentDelegatesATaskToStaffAndAUnit()
        {
            using (var phone = LogIn("truongphong", "730154"))
            {
                phone.Do("tap Còn hạn");
                phone.Do("tap Cần làm");
                TapIn(phone, "Kiểm tra công trình xây dựng không phép", "Phân công");
                phone.Do("tap Chọn cán bộ");
                // Waiting for the unit's row means the whole list has loaded; each of the three
                // rows is then tapped by its text to add it to the picks.
                phone.WaitFor("UBND Phường 3");
                foreach (var row in new[] { "Phạm Minh Đức", "Hồ Thanh Lâm", "UBND Phường 3" }) phone.Do("tap " + row);
                Assert.Contains("Cán Bộ/Đơn Vị đã chọn: 3", phone.Do("tap Xong"));
                phone.Do("type Nội dung… = J24 Đo đạc lại ranh đất khu phố 4");
                Assert.Contains("Đã phân công giao việc", phone.Do("tap Phân Công"));
                var children = store.All("tasks").Where(t => (string)t["NoiDung"] == "J24 Đo đạc lại ranh đất khu phố 4").ToList();
                // Sorting with the ordinal comparer makes the check independent of the order in
                // which the tasks were stored.
                Assert.Equal(new[] { "Hồ Thanh Lâm", "Phạm Minh Đức", "UBND Phường 3" }, children.Select(t => (string)t["TenNguoiThucHien"]).OrderBy(n => n, StringComparer.Ordinal));
                // The unit's child is the one whose doer id is 0; the unit itself is stored in
                // DonViThucHienID, 4 for UBND Phường 3.
                Assert.Equal(4, (int)children.Single(t => (int)t["NguoiThucHienID"] == 0)["DonViThucHienID"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A member of staff reports with a file; the task then waits for approval.
        [Fact]
        public void StaffReportsWithAFile()
        {
            // The file is written to the temp folder so the file-picker step can be answered with
            // its full path.
            var path = Path.Combine(Path.GetTempPath(), "bao-cao-ra-soat.pdf");
            File.WriteAllText(path, "%PDF-1.4 báo cáo");
            using (var phone = LogIn("chuyenvien", "615208"))
            {
                Assert.Contains("[GiaoViec_CV_ListView]", phone.Do("tap Còn hạn"));
                var report = TapIn(phone, "Rà soát hồ sơ đăng ký sửa chữa nhà ở", "Báo cáo");
                Assert.Contains("[BaoCaoView]", report);
                phone.Do("type Nhập nội dung giao việc ... = J25 Đã rà soát 12 hồ sơ");
                phone.Do("tap Tệp đính kèm");
                phone.Do("tap Tập tin");
                // Sending the path as the command answers the open file picker; the page must then
                // show the file's name.
                Assert.Contains("bao-cao-ra-soat.pdf", phone.Do(path));
                var list = phone.Do("tap Gửi Báo Cáo");
                Assert.Contains("Đã báo cáo thành công", list);
                Assert.Contains("Nội dung báo cáo: J25 Đã rà soát 12 hồ sơ", list);
                var task = Task("Rà soát hồ sơ đăng ký sửa chữa nhà ở");
                // Status 2 is the reported, waiting-for-approval state that Insert gives its
                // reported tasks.
                Assert.Equal(2, (int)task["TinhTrangID"]);
                Assert.NotNull(store.GetFile(((string)task["FileBaoCao"]).TrimEnd('@')));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The leader approves one report and returns another, which needs a reason.
        [Fact]
        public void LeaderApprovesOneReportAndReturnsAnother()
        {
            // Both are reported tasks given by 2101, the user lanhdao gives tasks as, so each
            // shows with its approve and return buttons on his list.
            var first = Insert("J26 Thống kê biển hiệu", 2);
            var second = Insert("J26 Thống kê mái che", 2);
            using (var phone = LogIn("lanhdao", "482913"))
            {
                phone.Do("tap Còn hạn");
                TapIn(phone, "J26 Thống kê biển hiệu", "Duyệt");
                var list = phone.Do("Đồng ý");
                Assert.DoesNotContain("J26 Thống kê biển hiệu", list);
                // Approving moves the task to status 3 and drops it from the list left on screen.
                Assert.Equal(3, (int)store.Find("tasks", "GiaoViecID", (long)first["GiaoViecID"])["TinhTrangID"]);
                TapIn(phone, "J26 Thống kê mái che", "Trả lại");
                // The return dialog's send button is the last line ending in "Trả lại"; its first
                // word is its tap target, and that command is reused for both attempts.
                var dialog = phone.Screen.Split('\n').Last(l => l.EndsWith("Trả lại"));
                var send = "tap " + dialog.Split(' ')[0];
                // An empty reason is refused with an alert; Thoát closes it and the dialog stays
                // open for the text.
                Assert.Contains("alert: Vui lòng nhập nội dung phản hồi", phone.Do(send));
                phone.Do("Thoát");
                phone.Do("type Nhập nội dung trả lại = Thiếu số liệu phường 3");
                Assert.Contains("Nội dung trả lại: Thiếu số liệu phường 3", phone.Do(send));
                var returned = store.Find("tasks", "GiaoViecID", (long)second["GiaoViecID"]);
                // A returned task goes to status 4 and keeps the reason typed in the dialog.
                Assert.Equal(4, (int)returned["TinhTrangID"]);
                Assert.Equal("Thiếu số liệu phường 3", (string)returned["NoiDungTraLai"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The side menu's lists of tasks given, followed and reported; the push of a followed task (TD_GV).
        [Fact]
        public void HeadOfDepartmentOpensTheTasksGivenFollowedAndReported()
        {
            using (var phone = LogIn("truongphong", "730154"))
            {
                // Each menu entry opens its own page, so the menu is opened again before each one.
                phone.Do("menu");
                var given = phone.Do("tap Công việc đã giao");
                Assert.Contains("== Công việc đã giao", given);
                Assert.Contains("Tổng hợp phản ánh của người dân tháng trước", given);
                Assert.DoesNotContain("Cập nhật số liệu chỉ tiêu năm", given);
                phone.Do("menu");
                Assert.Contains("Cập nhật số liệu chỉ tiêu năm", phone.Do("tap Công việc theo dõi"));
                phone.Do("menu");
                var reported = phone.Do("tap Công việc đã báo cáo");
                Assert.Contains("Báo cáo tình hình lấn chiếm vỉa hè trong quý", reported);
                Assert.DoesNotContain("Tổng hợp phản ánh của người dân", reported);
                // A TD_GV push must open the followed-tasks list, showing the same task as the
                // menu's "Công việc theo dõi".
                var pushed = phone.Do("notify key=TD_GV title=\"Giao việc\" text=\"Công việc theo dõi\"");
                Assert.Contains("[GiaoViecTheoDoiListView]", pushed);
                Assert.Contains("Cập nhật số liệu chỉ tiêu năm", pushed);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The statistics by giver (their totals those of the home tile), then by the one doing the tasks, then their overdue tasks.
        [Fact]
        public void LeaderFollowsTheStatisticsDownToTheOverdueTasks()
        {
            using (var phone = LogIn("lanhdao", "482913"))
            {
                // The tile's two counts are read off the home page; the giver statistics must show
                // them under "Tổng cộng" on lines of their own, e.g. tile counts 3 and 1 require
                // "Tổng cộng\n3\n1\n".
                var tile = Regex.Match(phone.WaitFor("Phân công giao việc"), @"Phân công giao việc \| Còn hạn: (\d+) \| Quá hạn: (\d+)");
                var byGiver = phone.Do("tap Phân công giao việc");
                Assert.Contains("THỐNG KÊ THEO NGƯỜI GIAO VIỆC", byGiver);
                Assert.Contains("Tổng cộng\n" + tile.Groups[1].Value + "\n" + tile.Groups[2].Value + "\n", byGiver);
                var row = byGiver.Split('\n').First(l => l.Contains("Trần Văn Bình"));
                // A row's last "#N" opens its next level: Trần Văn Bình's row opens the statistics
                // by doer, then Lê Thị Cúc's row opens her overdue tasks.
                var byDoer = phone.Do("tap #" + Regex.Matches(row, @"#(\d+)").Cast<Match>().Last().Groups[1].Value);
                Assert.Contains("TK CÁN BỘ/ĐƠN VỊ THỰC HIỆN", byDoer);
                row = byDoer.Split('\n').First(l => l.Contains("Lê Thị Cúc"));
                var overdue = phone.Do("tap #" + Regex.Matches(row, @"#(\d+)").Cast<Match>().Last().Groups[1].Value);
                Assert.Contains("[GiaoViecListView]", overdue);
                Assert.Contains("Báo cáo tình hình lấn chiếm vỉa hè trong quý", overdue);
                Assert.DoesNotContain("Kiểm tra công trình xây dựng không phép", overdue);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The refresh of the statistics by the one doing the tasks: the loading closes on the figures.
        [Fact]
        public void RefreshingTheStatisticsByDoerClosesItsLoading()
        {
            using (var phone = LogIn("lanhdao", "482913"))
            {
                phone.WaitFor("Phân công giao việc");
                var row = phone.Do("tap Phân công giao việc").Split('\n').First(l => l.Contains("Trần Văn Bình"));
                phone.Do("tap #" + Regex.Matches(row, @"#(\d+)").Cast<Match>().Last().Groups[1].Value);
                // After the refresh the page must show its heading with no "loading" left, that
                // is, the refresh ended its loading state.
                var screen = phone.Do("tap ic_refresh");
                Assert.Contains("TK CÁN BỘ/ĐƠN VỊ THỰC HIỆN", screen);
                Assert.DoesNotContain("loading", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }
    }
}
