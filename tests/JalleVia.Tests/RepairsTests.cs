using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Services;
using Xunit;
using static JalleVia.Tests.PhoneApp;

namespace JalleVia.Tests
{
    // Repair registrations from the side menu's "Xử lý đăng ký sửa chữa", from the
    // start, each on the services stand-in fresh from its seed (data/qlxd_repairs.json).
    [Collection("app")]
    public class RepairsTests
    {
        readonly Store store;

        public RepairsTests(ServicesFixture services) { store = services.Server.Store; }

        JObject Registration(int id) => store.Find("qlxd_repairs", "ID", id);

        /// <summary>Logs in as the district leader and opens the entry of the repairs menu with that title.</summary>
        internal static string Open(PhoneApp phone, string menu, string entry)
        {
            phone.LogIn("lanhdao", "482913");
            phone.Do("menu");
            var screen = phone.Do("tap " + menu);
            return entry == null ? screen : phone.Do("tap " + Entry(screen, entry));
        }

        /// <summary>The number of a menu page's entry with that title.</summary>
        internal static string Entry(string screen, string title) => Regex.Match(screen, @"(#\d+)[^|\n]*\| " + Regex.Escape(title) + " [|]").Groups[1].Value;

        static string Open(PhoneApp phone, string entry) => Open(phone, "Xử lý đăng ký sửa chữa", entry);

        // The appraiser rates every item, attaches a photo (it opens) and accepts; the registration goes to the leader's approval list.
        [Fact]
        public void AcceptedAppraisalGoesForApproval()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, "Thẩm định đăng ký sửa chữa");
                screen = phone.Do("tap " + In(screen, "Lê Hoàng Cường", "[Thẩm định]"));
                Assert.Contains("[ThamDinhView]", screen);
                Assert.DoesNotContain("[]", screen); // the card's reject button has no title here: hidden
                Assert.Contains("Chống thấm sân thượng", screen);
                Assert.Contains("toast: Vui lòng đánh giá tất cả các hạng mục.", phone.Do("tap Đồng ý"));
                Assert.Equal("CTD", (string)Registration(503)["MaTinhTrang"]);
                Assert.Contains("radio Đạt: on", phone.Do("tap Đạt"));
                phone.Do("type Nhập nội dung thẩm định = Đủ");
                phone.Do("type Nhập nội dung thẩm định ="); // typed, then cleared
                Assert.Contains("toast: Vui lòng nhập nội dung thẩm định.", phone.Do("tap Đồng ý"));
                Assert.Equal("CTD", (string)Registration(503)["MaTinhTrang"]);
                phone.Do("type Nhập nội dung thẩm định = Đủ điều kiện sửa chữa");
                phone.Do("tap Đính kèm ảnh chụp");
                phone.Do("Chụp hình");
                Assert.Contains("[ImageAlfrescoPopup]", phone.Do("tap PhanAnhVPXD_")); // the photo taken opens
                phone.Do("tap Đóng");
                screen = phone.Do("tap Đồng ý");
                Assert.Contains("[PopupAcceptView]", screen);
                Assert.Contains("Đã đồng ý", screen);
                Assert.Equal("TLD", (string)Registration(503)["MaTinhTrang"]);
                Assert.True((bool)store.Find("qlxd_repairitems", "HoSoID", 503)["ThamDinh"]);
                Assert.DoesNotContain("Lê Hoàng Cường", phone.Do("tap ic_close_white.png"));
                phone.Do("back");
                screen = phone.Do("tap " + Entry(phone.Screen, "Duyệt đăng ký sửa chữa"));
                Assert.Contains("[DanhSachDuyetView]", screen);
                Assert.Contains("Lê Hoàng Cường", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Only a registration from the web can be rejected, with its reason; it is returned for more (BS) and leaves the list.
        [Fact]
        public void RejectionNeedsItsReason()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, "Thẩm định đăng ký sửa chữa");
                Assert.Equal("", In(screen, "Trần Thị Bích", "[Từ chối]"));
                screen = phone.Do("tap " + In(screen, "Nguyễn Văn An", "[Từ chối]"));
                Assert.Contains("[PopupUnAcceptView]", screen);
                Assert.Contains("toast: Vui lòng nhập nội dung bổ sung.", phone.Do("tap Xác Nhận"));
                Assert.Equal("CTD", (string)Registration(501)["MaTinhTrang"]);
                phone.Do("type Nhập nội dung bổ sung. = Thiếu giấy tờ pháp lý");
                screen = phone.Do("tap Xác Nhận");
                Assert.Contains("[DanhSachThamDinhView]", screen);
                Assert.DoesNotContain("Nguyễn Văn An", screen);
                Assert.Equal("BS", (string)Registration(501)["MaTinhTrang"]);
                Assert.Equal("Thiếu giấy tờ pháp lý", (string)Registration(501)["YKienDeXuat"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // An appointment in the past is refused; one ahead is kept with its date and time and shown on the row (each row once).
        [Fact]
        public void SiteVisitIsBookedAhead()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, "Thẩm định đăng ký sửa chữa");
                Assert.Contains("[PopupHenKiemTraView]", phone.Do("tap " + In(screen, "Nguyễn Văn An", "[Hẹn kiểm tra]")));
                phone.Do("type editor = Kiểm tra hiện trạng mái tôn");
                phone.Do("pick date = 01/02/2020");
                Assert.Contains("toast: Vui lòng nhập thời gian sau thời điểm hiện tại.", phone.Do("tap Gửi"));
                var day = DateTime.Today.AddDays(7);
                phone.Do("pick date = " + day.ToString("dd/MM/yyyy"));
                phone.Do("pick time = 09:30");
                screen = phone.Do("tap Gửi");
                Assert.Contains("toast: Gửi lịch hẹn thành công", screen);
                Assert.Equal(day.AddHours(9.5), Store.Date(Registration(501)["NgayHenKiemTra"]));
                screen = phone.WaitFor("Kiểm tra hiện trạng mái tôn");
                Assert.Contains("Trần Văn Bình (09:30 " + day.ToString("dd/MM/yyyy") + ") - Kiểm tra hiện trạng mái tôn", screen);
                Assert.Single(Regex.Matches(screen, "Nguyễn Văn An"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The leader approves a registration awaiting approval (LDD, with the leader's name); its empty
        // list of appraisal files opens nothing and blocks nothing.
        [Fact]
        public void LeaderApprovesRegistration()
        {
            using (var phone = PhoneApp.Start())
            {
                Registration(504)["lstTepDinhKemThamDinh"] = new JArray();
                var screen = Open(phone, "Duyệt đăng ký sửa chữa");
                Assert.Contains("Chờ lãnh đạo duyệt", screen);
                phone.Do("tap " + In(screen, "Phạm Thu Dung", "Xem tệp thẩm định"));
                screen = phone.Do("tap " + In(screen, "Phạm Thu Dung", "Duyệt"));
                Assert.Contains("[PopupAcceptView]", screen);
                Assert.Equal("LDD", (string)Registration(504)["MaTinhTrang"]);
                Assert.Equal("Trần Văn Bình", (string)Registration(504)["LanhDaoDuyet"]);
                Assert.DoesNotContain("Phạm Thu Dung", phone.Do("tap ic_close_white.png"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The lookup finds a registration by its owner and opens its attached photos.
        [Fact]
        public void LookUpFindsRegistrationAndItsFiles()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, "Tra cứu");
                Assert.Contains("[DanhSachDangKySuaChuaView]", screen);
                Assert.Contains("Lê Hoàng Cường", screen);
                screen = phone.Do("type inputTimKiem = Nguyễn Văn An");
                phone.Do("tap " + Regex.Match(screen, @"(#\d+) \[icon-f375\]").Groups[1].Value);
                screen = phone.WaitFor("Chủ đầu tư: Nguyễn Văn An");
                Assert.DoesNotContain("Lê Hoàng Cường", screen);
                screen = phone.Do("tap " + In(screen, "Chủ đầu tư: Nguyễn Văn An", "Ảnh hiện trạng"));
                Assert.Contains("[PopupShowFileView]", screen);
                Assert.Contains("[ImageAlfrescoPopup]", phone.Do("tap #2"));
                Assert.Equal(0, phone.Crashes);
            }
        }
    }
}
