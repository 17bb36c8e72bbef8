using Xunit;

namespace JalleVia.Tests
{
    [Collection("app")]
    public class StartTests
    {
        // [start] Started with no steps, the app shows its Login page with the user-name entry and the log-in button.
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
    }
}
