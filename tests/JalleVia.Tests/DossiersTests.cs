using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Services;
using Xunit;
using static JalleVia.Tests.PhoneApp;

namespace JalleVia.Tests
{
    // Late-dossier complaints, surveying units, ratings, feedback, from the start.
    [Collection("app")]
    public class DossiersTests
    {
        readonly Store store;

        public DossiersTests(ServicesFixture services) { store = services.Server.Store; }

        /// <summary>Opens a side-menu entry, then one of its section's items.</summary>
        static string Open(PhoneApp phone, string entry, string item = null)
        {
            phone.Do("menu");
            var screen = phone.Do("tap " + entry);
            return item == null ? screen : phone.Do("tap " + item);
        }

        /// <summary>The "#N" of a button in the list row that shows the text: icon-f2bd handles, icon-f378 opens the detail.</summary>
        JObject Complaint(int id) => store.Find("dossiercomplaints", "PhanAnhHoSoID", id);

        JObject LastPush() => store.All("push").LastOrDefault();

        // A waiting complaint is handled on the spot with a photo (not with cleared text): it is handled, with its report, whose photo opens from the list.
        [Fact]
        public void ComplaintIsHandledWithPhotos()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                Open(phone, "Xử lý phản ánh hồ sơ trễ hạn", "Xử lý");
                phone.Do("tap " + In(phone.WaitFor("HS-0008"), "HS-0008", "icon-f2bd"));
                Assert.Contains("[XuLyPAHSView]", phone.Do("tap Xử lý"));
                phone.Do("type Nội dung báo cáo = Đã trả kết quả");
                phone.Do("type Nội dung báo cáo ="); // typed, then cleared
                Assert.Contains("Chưa nhập nội dung", phone.Do("tap Gửi"));
                phone.Do("Đóng");
                Assert.Contains("Chưa chụp hình", phone.Do("type Nội dung báo cáo = Đã trả kết quả") + phone.Do("tap Gửi"));
                phone.Do("Đóng");
                phone.Do("tap icon-e412");
                phone.Do("Chụp hình");
                Assert.Contains("Đã gửi thông tin thành công", phone.Do("tap Gửi"));
                Assert.Contains("[DanhSachXuLyPAHSView]", phone.Do("Đóng"));
                var row = phone.Do("tap Đã xử lý"); // the handled row's report opens its photo
                Assert.Contains("[Modal_ViewMediaView]", phone.Do("tap " + In(row, "HS-0008", "Trần Văn Bình")));
                var c = Complaint(101);
                Assert.Equal(15, (int)c["TinhTrangID"]);
                Assert.Equal("Đã trả kết quả", (string)c["NoiDungBaoCaoSauXL"]);
                Assert.StartsWith("/Upload/Images/", (string)c["URLBaoCaoSauXL"]);
                Assert.Equal("XLHS", (string)LastPush()["data"]["key"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Complaint handling rule: a picture of the album that can no longer be read is dropped, without a crash.
        [Fact]
        public void ComplaintWithAnAlbumPictureGone()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                Open(phone, "Xử lý phản ánh hồ sơ trễ hạn", "Xử lý");
                phone.Do("tap " + In(phone.WaitFor("HS-0008"), "HS-0008", "icon-f2bd"));
                phone.Do("tap Xử lý");
                phone.Do("tap icon-e412");
                phone.Do("Album");
                phone.Do("/nonexistent/anh1.jpg");
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The notified complaint (push key PAHS) is transferred to another unit.
        [Fact]
        public void NotifiedComplaintIsTransferred()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                // a push for a complaint no longer on the server: its detail stays empty, and handling it does nothing
                phone.Do("notify key=PAHS ID=999 title=\"Phản ánh hồ sơ\" text=\"Có phản ánh\"");
                Assert.Contains("[ChiTietPAHSView]", phone.Do("tap Xử lý"));
                Assert.Equal(0, phone.Crashes);
                var screen = phone.Do("notify key=PAHS ID=103 title=\"Phản ánh hồ sơ\" text=\"Có phản ánh\"");
                Assert.Contains("[ChiTietPAHSView]", screen);
                Assert.Contains("Chứng thực bản sao hẹn một ngày", phone.WaitFor("Chứng thực bản sao"));
                phone.Do("tap Chuyển");
                Assert.Contains("Chưa chọn đơn vị chuyển", phone.Do("tap Gửi"));
                phone.Do("Đóng");
                phone.Do("pick Chọn Phòng Ban = Phòng Quản lý đô thị");
                phone.Do("type Nội dung chuyển = Phòng QLĐT kiểm tra");
                Assert.Contains("Đã gửi thông tin thành công", phone.Do("tap Gửi"));
                var c = Complaint(103);
                Assert.Equal(2, (int)c["DonViID"]);
                Assert.Equal("Phòng QLĐT kiểm tra", (string)c["NoiDungChuyen"]);
                Assert.Equal("PAHS", (string)LastPush()["data"]["key"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The lookup by dates (each complaint once) and state; a complaint's feedback after handling is followed, answered, and leaves the awaiting list (on the return too).
        [Fact]
        public void FeedbackAfterHandlingIsAnsweredAndFollowed()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                var screen = Open(phone, "Xử lý phản ánh hồ sơ trễ hạn", "Tra cứu");
                Assert.Single(Regex.Matches(screen, "Đăng ký khai sinh"));
                screen = phone.Do("pick tungay = " + System.DateTime.Today.AddDays(-4).ToString("dd/MM/yyyy"));
                Assert.Contains("Chứng thực bản sao", screen);
                Assert.DoesNotContain("Đăng ký khai sinh", screen);
                screen = phone.Do("pick tungay = " + System.DateTime.Today.AddDays(-90).ToString("dd/MM/yyyy"));
                screen = phone.Do("tap Đã xử lý");
                Assert.Contains("Bị yêu cầu nộp lại bản vẽ", screen);
                Assert.DoesNotContain("Đăng ký khai sinh", screen);
                phone.Do("back");
                screen = phone.Do("tap Tin phản ánh sau xử lý");
                Assert.DoesNotContain("trễ hẹn 10 ngày", screen);
                phone.Do("tap " + In(screen, "Bị yêu cầu nộp lại bản vẽ", "icon-f378"));
                phone.WaitFor("Bị yêu cầu nộp lại bản vẽ");
                phone.Do("tap Quan tâm");
                Assert.Contains(101L, Complaint(104)["NguoiQuanTam"].Select(u => (long)u));
                screen = phone.Do("tap TRẢ LỜI PHẢN ÁNH");
                Assert.Contains("entry (Tên người phản ánh): Đỗ Văn Hùng (read-only)", screen);
                phone.Do("type Nội dung phản ánh = Đã đề nghị cấp lại giấy phép");
                Assert.Contains("toast: Đã gửi phản ánh", phone.Do("tap Gửi tin"));
                var last = (JObject)Complaint(104)["PhanAnh"].Last;
                Assert.Equal("lanhdao", (string)last["NguoiPhanHoi"]);
                Assert.Contains("Không tìm thấy kết quả!", phone.Do("back"));
                phone.Do("back");
                Assert.DoesNotContain("Bị yêu cầu nộp lại bản vẽ", phone.Do("tap Tin phản ánh sau xử lý"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Complaint feedback rule: an answer that no one can be pushed (no push token) is still shown as sent.
        [Fact]
        public void FeedbackAnswerWithNoPushTokenIsShownAsSent()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                var screen = Open(phone, "Xử lý phản ánh hồ sơ trễ hạn", "Tin phản ánh sau xử lý");
                store.Remove("pushtokens", t => true);
                phone.Do("tap " + In(screen, "Bị yêu cầu nộp lại bản vẽ", "icon-f378"));
                phone.WaitFor("Bị yêu cầu nộp lại bản vẽ");
                phone.Do("tap TRẢ LỜI PHẢN ÁNH");
                phone.Do("type Nội dung phản ánh = Đã đề nghị cấp lại giấy phép");
                Assert.Contains("toast: Đã gửi phản ánh", phone.Do("tap Gửi tin"));
            }
        }

        // A spam complaint is sent back for rework and waits to be handled again.
        [Fact]
        public void SpamComplaintIsSentBackForRework()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                Open(phone, "Xử lý phản ánh hồ sơ trễ hạn", "Tin rác, tin lặp");
                phone.Do("tap " + In(phone.WaitFor("quá hẹn trả"), "Hồ sơ cấp phép sửa chữa nhà quá hẹn trả", "icon-f2bd"));
                Assert.Contains("Chưa nhập lý do", phone.Do("tap Gửi"));
                phone.Do("Đóng");
                phone.Do("type lý do xử lý lại = Không trùng");
                Assert.Contains("Đã gửi thông tin thành công", phone.Do("tap Gửi"));
                Assert.DoesNotContain("Hồ sơ cấp phép sửa chữa nhà quá hẹn trả", phone.Do("Đóng"));
                Assert.Equal(1, (int)Complaint(106)["TinhTrangID"]);
                Assert.Equal("PAHS", (string)LastPush()["data"]["key"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Complaint handling rule: a complaint put in the spam list leaves the handling list and shows among the spam.
        [Fact]
        public void ComplaintSentToSpamMovesToTheSpamList()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("truongphong", "730154");
                Open(phone, "Xử lý phản ánh hồ sơ trễ hạn", "Xử lý");
                phone.Do("tap " + In(phone.WaitFor("20 ngày"), "20 ngày", "icon-f2bd"));
                // while the server has not got it (taken away for the moment), it is refused: the loading closes and the row stays
                var complaint = Complaint(107);
                store.Remove("dossiercomplaints", c => c == complaint);
                phone.Do("tap Tin rác");
                var screen = phone.Do("Có");
                Assert.DoesNotContain("loading:", screen);
                Assert.Contains("toast: Không thể chuyển vào tin rác", screen);
                store.Insert("dossiercomplaints", complaint);
                phone.Do("tap " + In(screen, "20 ngày", "icon-f2bd"));
                phone.Do("tap Tin rác");
                screen = phone.Do("Có");
                Assert.Contains("toast: Đã chuyển vào tin rác", screen);
                Assert.DoesNotContain("20 ngày", screen);
                phone.Do("back");
                Assert.Contains("20 ngày", phone.Do("tap Tin rác, tin lặp"));
                Assert.Equal(6, (int)Complaint(107)["TinhTrangID"]);
            }
        }

        // Complaint handling rule: the overdue count filters the handling list to the waiting complaints past their deadline.
        [Fact]
        public void OverdueCountShowsTheOverdueComplaints()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                Open(phone, "Xử lý phản ánh hồ sơ trễ hạn", "Xử lý");
                phone.WaitFor("HS-0008");
                var screen = phone.Do("tap #3");
                Assert.Contains("yêu cầu bổ sung giấy tờ lần thứ ba", screen);
                Assert.DoesNotContain("Bị yêu cầu nộp lại bản vẽ", screen);
                Assert.DoesNotContain("HS-0008", screen);
            }
        }

        // A user of the unit the code names approves a surveying unit and deletes another.
        [Fact]
        public void SurveyingUnitsAreApprovedAndDeleted()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("dodac", "528317");
                var screen = Open(phone, "Danh sách đơn vị đo vẽ");
                Assert.Contains("[DanhSachDVTKView]", screen);
                phone.Do("tap " + In(phone.WaitFor("Phương Nam"), "Phương Nam", "Duyệt"));
                phone.Do("Đồng ý");
                Assert.Contains("Đã duyệt thành công", phone.WaitFor("Đã duyệt thành công"));
                phone.Do("Đóng");
                Assert.Equal(2, (int)store.Find("surveyingunits", "DonViThietKeID", 1)["TinhTrangID"]);
                Assert.Equal("dvc-device-dodacphuongnam", (string)LastPush()["Tokens"][0]);
                phone.Do("tap " + In(phone.Screen, "Sài Gòn", "Xóa"));
                phone.Do("Đồng ý");
                Assert.Contains("Xóa thành công", phone.WaitFor("Xóa thành công"));
                Assert.Null(store.Find("surveyingunits", "DonViThietKeID", 2));
                Assert.Matches(@"Phương Nam .*\| Số lượt đăng ký: 0 \| Số lần đạt: 0 \| Số lần nhắc nhở: 0", phone.Do("Đóng") + phone.Do("tap Đã duyệt"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Surveying units rule: another unit has no menu entry, and its push DVDV shows the list without approving.
        [Fact]
        public void SurveyingUnitsAreOnlyForTheUnitTheCodeNames()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                Assert.DoesNotContain("Danh sách đơn vị đo vẽ", phone.Do("menu"));
                phone.Do("menu");
                var screen = phone.Do("notify key=DVDV title=\"Đơn vị đo vẽ\" text=\"Có đơn vị đăng ký\"");
                Assert.Contains("[DanhSachDVTKView]", screen);
                screen = phone.WaitFor("Sài Gòn");
                Assert.Contains("Sài Gòn", screen);
                Assert.DoesNotContain("[Duyệt]", screen);
                Assert.DoesNotContain("[Xóa]", screen);
            }
        }

        // The unit's staff ratings of the last month; a rating's answers open.
        [Fact]
        public void SatisfactionRatingsShowTheirAnswers()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                Open(phone, "Xem đánh giá hài lòng");
                var screen = phone.WaitFor("HS-0001");
                Assert.Contains("Tên cán bộ: Lê Thị Cúc | Ngày/giờ:", screen);
                Assert.DoesNotContain("HS-0003", screen);
                Assert.DoesNotContain("HS-0009", screen);
                Assert.DoesNotContain("HS-0010", screen);
                phone.Do("tap " + In(screen, "HS-0001", "unfold_more"));
                Assert.Contains("Thái độ phục vụ: Rất hài lòng", phone.WaitFor("Thái độ phục vụ"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The citizens' feedback; an empty feedback is refused, a new one is stored and listed as the user's.
        [Fact]
        public void FeedbackIsListedAndSent()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                Open(phone, "Danh sách góp ý");
                var screen = phone.WaitFor("Lê Thị Mai");
                Assert.Contains("Liên hệ: Lê Thị Mai - 0987654321", screen);
                Assert.DoesNotContain("Phạm Minh Đức", screen);
                phone.Do("tap Góp ý");
                Assert.Contains("toast: Chưa nhập nội dung góp ý", phone.Do("tap GỬI GÓP Ý"));
                phone.Do("type Nhập nội dung góp ý = Cần thông báo khi có phản ánh mới");
                Assert.Contains("Gửi thành công", phone.Do("tap GỬI GÓP Ý"));
                phone.Do("Đóng");
                var note = store.Where("feedback", "Username", "lanhdao").Last();
                Assert.Equal("Cần thông báo khi có phản ánh mới", (string)note["NoiDung"]);
                Assert.True((bool)note["IsCanBo"]);
                Open(phone, "Danh sách góp ý");
                Assert.Contains("Cần thông báo khi có phản ánh mới", phone.Do("tap Cán bộ"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Back from the feedback form after a scroll to the next page, the list starts again from its first page.
        [Fact]
        public void FeedbackListStartsAgainAfterTheForm()
        {
            for (int i = 0; i < 10; i++)
                store.Insert("feedback", JObject.FromObject(new { Id = 10 + i, ThongTinNguoiGui = "Người gửi " + i, NoiDung = "Góp ý " + i,
                    NgayGui = System.DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"), IsCanBo = false }));
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                Open(phone, "Danh sách góp ý");
                phone.WaitFor("Nguyễn Văn An");
                phone.Do("scroll");
                phone.Do("tap Góp ý");
                phone.Do("back");
                Assert.Contains("Nguyễn Văn An", phone.WaitFor("Nguyễn Văn An"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A citizen's feedback is answered; the answer is kept and shown under the feedback.
        [Fact]
        public void FeedbackIsAnswered()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                Open(phone, "Danh sách góp ý");
                phone.Do("tap " + In(phone.WaitFor("Nguyễn Văn An"), "Nguyễn Văn An", "reply"));
                Assert.Contains("Vui lòng nhập nội dung", phone.Do("tap Lưu"));
                phone.Do("Đóng");
                phone.Do("type Nhập nội dung ... = Cảm ơn anh, chúng tôi sẽ bổ sung");
                Assert.Contains("toast: Đã phản hồi ý kiến thành công", phone.Do("tap Lưu"));
                var note = store.Find("feedback", "Id", 1);
                Assert.Equal("Cảm ơn anh, chúng tôi sẽ bổ sung", (string)note["NoiDungTraLoi"]);
                Assert.Equal("Trần Văn Bình", (string)note["TenNguoiTraLoi"]);
                var screen = phone.Do("tap " + In(phone.WaitFor("Nguyễn Văn An"), "Nguyễn Văn An", "Xem phản hồi"));
                Assert.Contains("Đã trả lời: Trần Văn Bình - Cảm ơn anh, chúng tôi sẽ bổ sung", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }
    }
}
