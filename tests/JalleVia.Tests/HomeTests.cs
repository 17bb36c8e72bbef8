using System;
using System.Linq;
using Services;
using Xunit;

namespace JalleVia.Tests
{
    // Account, side menu, tabs, home dashboard, reminders and notifications, from the start.
    [Collection("app")]
    public class HomeTests
    {
        readonly Store store;

        public HomeTests(ServicesFixture services) { store = services.Server.Store; }

        /// <summary>Logs in from the Login page with the user's activation code; the dashboard is on top.</summary>
        // After a log-out that keeps the account (the Login page then links to it), the saved account logs in again with its code.
        [Fact]
        public void SavedAccountLogsInAgain()
        {
            using (var phone = PhoneApp.Start())
            {
                Assert.DoesNotContain("Danh sách tài khoản đã nhớ", phone.Screen);
                phone.LogIn("lanhdao", "482913");
                phone.Do("menu");
                phone.Do("tap Đăng xuất");
                phone.Do("Có");
                phone.Do("tap Dùng tài khoản khác");
                var screen = phone.Do("tap Danh sách tài khoản đã nhớ");
                Assert.Contains("[LoginWithRemember]", screen);
                Assert.Contains("Trần Văn Bình | lanhdao", screen);
                Assert.Contains("[Login_CodeKichHoatView]", phone.Do("tap Trần Văn Bình"));
                phone.Do("type Mã xác thực = 482913");
                phone.Do("tap Gửi");
                Assert.Contains("tabs: #1 Trang chủ (current)", phone.WaitFor("[Dashboard_MainView]"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The profile from the menu's header; a changed address and a new photo are stored, and the saved account keeps its name.
        [Fact]
        public void ProfileChangesAreStored()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("truongphong", "730154");
                phone.Do("menu");
                var screen = phone.Do("tap Lê Thị Cúc");
                Assert.Contains("[ThongTinCaNhanView]", screen);
                Assert.Contains("entry txtEmail (Email): cuc.lt@district.example", phone.WaitFor("cuc.lt@district.example"));
                phone.Do("tap swEdit");
                phone.Do("type Địa chỉ = 7 Lê Lợi");
                phone.Do("tap imgAvatar");
                phone.Do("Chụp hình");
                Assert.Contains("Cập nhật thành công.", phone.Do("tap Cập nhật"));
                var user = store.Find("users", "UserName", "truongphong");
                Assert.Equal("7 Lê Lợi", (string)user["Address"]);
                Assert.StartsWith("/Upload/Images/UserImg_", (string)user["UrlImage"]);
                phone.Do("Chấp nhận");
                phone.Do("menu");
                phone.Do("tap Đăng xuất");
                Assert.Contains("Lê Thị Cúc | truongphong", phone.Do("Có")); // the saved account keeps its name
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Log out without keeping the account: the server is told and the Login page is back.
        [Fact]
        public void LogOutWithoutRememberingShowsTheLoginPage()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("chuyenvien", "615208");
                var before = store.Where("logouts", "UserID", 103).Count;
                phone.Do("menu");
                Assert.Contains("alert: Nhớ tài khoản cho lần đăng nhập sau?", phone.Do("tap Đăng xuất"));
                Assert.Contains("[Login]", phone.Do("Không"));
                Assert.Equal(before + 1, store.Where("logouts", "UserID", 103).Count);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The dashboard's figures come from the services; a resync fetches the user's pending work.
        [Fact]
        public void DashboardShowsTheFiguresAndResyncs()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                var screen = phone.WaitFor("Giao ban công tác trật tự đô thị");
                Assert.Contains("08:00 " + DateTime.Today.ToString("yyyy-MM-dd") + " | Giao ban công tác trật tự đô thị", screen);
                Assert.Contains("picker (Thời gian): Tuần trước", screen);
                var complaints = store.Where("complaints", "nguoiXuLy", "lanhdao").Count(x => Store.Date(x["ngayXuLy"]) == null);
                screen = phone.Do("tap Đồng bộ");
                Assert.Contains("toast: Đã đồng bộ dữ liệu.", screen);
                Assert.Contains("Khiếu nại tố cáo | " + complaints, screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A tapped notification opens its screen: GV the leader's task list, PADT the violation, a private
        // chat (groupCode 6) the chat with its sender, her unread message with its time, then her next one.
        [Fact]
        public void NotificationOpensItsScreen()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                Assert.Contains("[GiaoViec_TT_ListView]", phone.Do("notify key=GV text=\"Công việc mới\" title=\"Giao việc\""));
                phone.Do("back");
                Assert.Contains("[ChiTietViPhamView]", phone.Do("notify key=PADT ID=1 text=\"Phản ánh mới\" title=\"Phản ánh\""));
                const string chat = "userID=102 fullName=\"Lê Thị Cúc\" avatar= groupId=1 groupCode=6 groupName= flagGroup=0";
                var screen = phone.Do("notify key= text=Dạ " + chat);
                Assert.Contains("[ChatingPrivatedView]", screen);
                Assert.Contains("Dạ, sáng mai em gửi anh ạ. | Lê Thị Cúc | 16:12 " + DateTime.Today.AddDays(-1).ToString("dd/MM"), screen);
                Assert.Contains("Em gửi báo cáo rồi | Lê Thị Cúc", phone.Do("push " + chat + " imgFlag=0 messageId=99 text=\"Em gửi báo cáo rồi\""));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A reminder added from the dashboard shows there, then is edited and completed in the list.
        [Fact]
        public void ReminderIsAddedEditedAndCompleted()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                Assert.Contains("[Modal_ThemNhacViecView]", phone.Do("tap +"));
                Assert.Contains("Chưa nhập tiêu đề nhắc việc", phone.Do("tap Thêm"));
                phone.Do("đóng");
                phone.Do("type Tiêu đề = Họp giao ban");
                phone.Do("type Nội dung = Chuẩn bị báo cáo");
                Assert.Contains("Họp giao ban", phone.Do("tap Thêm"));
                phone.Do("menu");
                var screen = phone.Do("tap Danh sách nhắc việc");
                Assert.Contains("Họp giao ban  | Chuẩn bị báo cáo | #", screen);
                phone.Do("tap Sửa");
                phone.Do("type Tiêu đề = Họp tổng kết");
                Assert.Contains("Họp tổng kết", phone.Do("tap Đồng ý"));
                phone.Do("tap Hoàn tất");
                Assert.Contains("Không có nhắc việc", phone.Do("Đồng ý"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Reminder rule: a reminder that ends before it starts is refused.
        [Fact]
        public void ReminderEndingBeforeItsStartIsRefused()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                phone.Do("tap +");
                phone.Do("type Tiêu đề = Họp");
                phone.Do("tap Theo thời gian");
                phone.Do("pick dateKetThuc = " + DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"));
                Assert.Contains("Ngày/giờ kết thúc không được nhỏ hơn ngày/giờ bắt đầu", phone.Do("tap Thêm"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Reminder rule: a late start puts the end one hour later, within the same day.
        [Fact]
        public void LateReminderEndsWithinItsDay()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                phone.Do("tap +");
                Assert.Contains("time timeKetThuc: 23:59", phone.Do("pick timeBatDau = 23:30"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // After a resync the user's pending complaints open as a list of the services' records; the directives by unit name their unit.
        [Fact]
        public void PendingWorkOpensItsList()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("truongphong", "730154");
                var open = store.Where("complaints", "nguoiXuLy", "truongphong").Where(x => Store.Date(x["ngayXuLy"]) == null).ToList();
                phone.Do("tap Đồng bộ");
                phone.Do("tap Khiếu nại tố cáo | " + open.Count);
                var screen = phone.WaitFor((string)open[0]["trichYeu"]);
                Assert.Contains("[DanhSachNhacViecXLView]", screen);
                Assert.Contains("Trích yếu: " + open[0]["trichYeu"], screen);
                Assert.Contains("Ngày hẹn trả: " + Store.Date(open[0]["hanXuLy"])?.ToString("dd/MM/yyyy"), screen);
                phone.Do("back");
                phone.Do("tap Chỉ đạo");
                Assert.Contains("Phòng Quản lý đô thị | #", phone.WaitFor("[NhacViecCD_MainView]"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Menu rule: the assigned-work entries are offered to the leader and department-head roles only.
        [Fact]
        public void AssignedWorkEntriesFollowTheRole()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("chuyenvien", "615208");
                var screen = phone.Do("menu");
                Assert.Contains("Danh sách nhắc việc", screen);
                Assert.DoesNotContain("Công việc đã giao", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Log-out rule: declining to keep the account still offers the other saved accounts.
        [Fact]
        public void LogOutKeepsOtherSavedAccounts()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                phone.Do("menu");
                phone.Do("tap Đăng xuất");
                phone.Do("Có");
                phone.Do("tap Dùng tài khoản khác");
                phone.LogIn("chuyenvien", "615208");
                phone.Do("menu");
                phone.Do("tap Đăng xuất");
                var screen = phone.Do("Không");
                Assert.Contains("[LoginWithRemember]", screen);
                Assert.Contains("Trần Văn Bình | lanhdao", screen);
                Assert.DoesNotContain("chuyenvien", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }
    }
}
