using Newtonsoft.Json.Linq;
using Services;
using Xunit;

namespace JalleVia.Tests
{
    // The app started on the phone stand-in, and logging in through the
    // services stand-in by user name and activation code.
    [Collection("app")]
    public class StartTests
    {
        readonly Store store;

        public StartTests(ServicesFixture services) { store = services.Server.Store; }

        // Started with no steps, the app shows its Login page with the user-name entry and the log-in button.
        [Fact]
        public void StartShowsTheLoginPage()
        {
            using (var phone = PhoneApp.Start())
            {
                Assert.Contains("[Login]", phone.Screen);
                Assert.Contains("entry (Tên đăng nhập): _", phone.Screen);
                Assert.Contains("[Đăng nhập]", phone.Screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A user of the seed logs in with the activation code and lands on the home page; the
        // services checked the code and issued the token the later calls carry.
        [Fact]
        public void LogInWithTheActivationCodeOpensTheHomePage()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.Do("type Tên đăng nhập = lanhdao");
                Assert.Contains("[Login_CodeKichHoatView]", phone.Do("tap Đăng nhập"));
                phone.Do("type Mã xác thực = 482913");
                phone.Do("tap Gửi");
                Assert.Contains("tabs: #1 Trang chủ (current)", phone.WaitFor("[Dashboard_MainView]"));
                Assert.Single(store.Where("logins", "UserID", 101));
                Assert.Contains(store.All("tokens"), t => (string)t["client_id"] == "101");
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A user with no department id logs in as well.
        [Fact]
        public void LogInWithoutADepartment()
        {
            store.Find("users", "UserName", "lanhdao")["PhongBanID"] = null;
            using (var phone = PhoneApp.Start())
            {
                Assert.Contains("[Dashboard_MainView]", phone.LogIn("lanhdao", "482913"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // First log-in: a user with no phone gives an e-mail and a phone, the code is sent there
        // by SMS, and that code logs in.
        [Fact]
        public void FirstLogInAsksForEmailAndPhoneThenTheCode()
        {
            store.Insert("users", JObject.FromObject(new
            {
                UserID = 190, User_PortalID = 2190, UserName = "moivao", FullName = "Đinh Văn Mới", Phone = "", Email = "",
                Code = "918273", ISFIRST = true, DonViID = 3, PhongBanID = 31, ChucVuID = 3, TenChucVu = "Cán bộ", RoleName = "", RoleBlock = "",
                RoleNameXayDung = "PX", UrlImage = "", Address = ""
            }));
            using (var phone = PhoneApp.Start())
            {
                phone.Do("type Tên đăng nhập = moivao");
                Assert.Contains("[Login_EmailPhoneView]", phone.Do("tap Đăng nhập"));
                phone.Do("type Email = moi.dv@district.example");
                phone.Do("type Số điện thoại = 0903000190");
                Assert.Contains("[Login_CodeKichHoatView]", phone.Do("tap Gửi"));
                Assert.Contains(store.Where("sms", "Phone", "0903000190"), s => ((string)s["Text"]).EndsWith("918273"));
                phone.Do("type Mã xác thực = 918273");
                phone.Do("tap Gửi");
                phone.WaitFor("[Dashboard_MainView]");
                Assert.False((bool)store.Find("users", "UserName", "moivao")["ISFIRST"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Log-in refused: an unknown user name, then a wrong activation code; the user stays out.
        [Fact]
        public void UnknownUserAndWrongCodeAreRefused()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.Do("type Tên đăng nhập = khongco");
                Assert.Contains("alert: Thông báo — Tài khoản không đúng.", phone.Do("tap Đăng nhập"));
                Assert.Contains("[Login]", phone.Do("Đóng"));
                phone.Do("type Tên đăng nhập = lanhdao");
                phone.Do("tap Đăng nhập");
                phone.Do("type Mã xác thực = 111111");
                var screen = phone.Do("tap Gửi");
                Assert.Contains("alert: Thông báo — Mã kích hoạt không đúng.", screen);
                Assert.Contains("[Login_CodeKichHoatView]", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }
    }
}
