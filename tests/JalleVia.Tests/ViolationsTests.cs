using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Services;
using Xunit;
using static JalleVia.Tests.PhoneApp;

namespace JalleVia.Tests
{
    // Urban-order violation reports from the side menu's "Xử lý phản ánh",
    // from the start, each on the services stand-in fresh from its seed (data/violations.json).
    [Collection("app")]
    public class ViolationsTests
    {
        readonly Store store;

        public ViolationsTests(ServicesFixture services) { store = services.Server.Store; }

        JObject Report(int id) => store.Find("violations", "ViPhamID", id);

        /// <summary>Logs in as the district leader (or the user given) and opens the entry of the violation menu (its row number).</summary>
        static string Open(PhoneApp phone, int entry, string user = "lanhdao", string code = "482913")
        {
            phone.LogIn(user, code);
            phone.Do("menu");
            Assert.Contains("[ViPhamHomeView]", phone.Do("tap Xử lý phản ánh"));
            return phone.Do("tap #" + entry);
        }

        // A report with a photo, a video and the device's ward and street (asked again after a ward change) goes to the sent list and to the to-handle list.
        [Fact]
        public void ReportWithPhotoVideoAndLocationIsSent()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 1);
                Assert.Contains("picker PhuongPicker (Chọn Phường): Phường 1", screen);
                Assert.Contains("picker DuongPicker (Chọn Đường): Phan Văn Trị", screen);
                phone.Photo("#1");
                phone.Do("tap #2");
                Assert.Contains("camera: ", phone.Do("Quay phim"));
                phone.Do("type Số nhà hoặc mô tả địa điểm (bắt buộc) = 12 Phan Văn Trị");
                phone.Do("tap Lấn chiếm lòng đường");
                phone.Do("type Nội dung báo cáo = Xe máy đậu kín lòng đường");
                phone.Do("pick Chọn Phường = Phường 3"); // Phường 1's street is not kept for Phường 3
                Assert.Contains("alert: Thông Báo — Vui lòng chọn đường", phone.Do("tap GỬI TIN"));
                phone.Do("Đóng");
                phone.Do("pick Chọn Phường = Phường 1");
                phone.Do("pick Chọn Đường = Phan Văn Trị");
                screen = phone.Do("tap GỬI TIN");
                Assert.Contains("[ViPhamDaGuiView]", screen);
                var sent = store.All("violations").Single(v => (string)v["NoiDung"] == "Xe máy đậu kín lòng đường");
                Assert.Contains("alert: Thông Báo — Đã gửi phản ánh số " + sent["ViPhamID"], screen);
                Assert.Contains("12 Phan Văn Trị, Phan Văn Trị, Phường 1", screen);
                Assert.Equal("26881", (string)sent["MaPhuong"]);
                Assert.Equal(11, (int)sent["DuongID"]);
                Assert.Equal(2, (int)sent["LoaiViPhamID"]);
                Assert.EndsWith(".jpg", (string)sent["URL1"]);
                Assert.EndsWith(".mp4", (string)sent["URL2"]);
                Assert.NotNull(store.GetFile((string)sent["URL1"]));
                phone.Do("Đóng");
                phone.Do("back");
                Assert.Contains("12 Phan Văn Trị, Phan Văn Trị, Phường 1", phone.Do("tap #3"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Violation report rule: a report needs a photo or a video before anything else.
        [Fact]
        public void ReportWithoutPhotoIsRefused()
        {
            using (var phone = PhoneApp.Start())
            {
                Open(phone, 1);
                var count = store.All("violations").Count;
                phone.Do("type Nội dung báo cáo = Không có hình");
                Assert.Contains("alert: Thông Báo — Vui lòng thực hiện ít nhất 1 hình hoặc video", phone.Do("tap GỬI TIN"));
                Assert.Equal(count, store.All("violations").Count);
            }
        }

        // The reports sent from this phone, of the category shown selected (the first, again on coming back), and one's detail with its handling.
        [Fact]
        public void SentReportOpensItsDetail()
        {
            Report(4)["Imei"] = "phone-stand-in-0001"; // sent from this phone too, of the second category
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 2);
                Assert.Contains("[ViPhamDaGuiView]", screen);
                Assert.DoesNotContain("3 Nguyễn Oanh", screen);
                screen = phone.Do("tap " + In(screen, "11 Lê Đức Thọ", "image"));
                Assert.Contains("[ChiTietViPhamView]", screen);
                Assert.Contains("Đã xử lý tại chỗ", screen);
                Assert.Contains("Đã yêu cầu chủ công trình dọn vật liệu khỏi lòng đường", screen);
                phone.Do("back");
                phone.Do("tap Hạ tầng đô thị");
                screen = phone.Do("tap Hư hỏng hạ tầng");
                phone.Do("tap " + In(screen, "3 Nguyễn Oanh", "image"));
                Assert.Contains("11 Lê Đức Thọ", phone.Do("back")); // by the first category again, with no type
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A report to handle is found by its ward (after a street of another ward), opened, followed, then marked as spam and leaves the list.
        [Fact]
        public void ReportToHandleIsFollowedThenMarkedAsSpam()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 3);
                Assert.Contains("[DanhSachXuLyView]", screen);
                phone.Do("tap " + Regex.Match(screen, @"(#\d+) switch").Groups[1].Value);
                phone.Do("pick Chọn Phường = Phường 1");
                Assert.DoesNotContain("60 Quang Trung", phone.Do("pick Chọn Đường = Phan Văn Trị"));
                screen = phone.Do("pick Chọn Phường = Phường 3");
                Assert.Contains("60 Quang Trung", screen); // Phường 1's street no longer filters the list
                screen = phone.Do("tap " + In(screen, "60 Quang Trung", "image"));
                Assert.Contains("Băng rôn treo trên cây xanh", screen);
                phone.Do("tap Quan tâm");
                Assert.Contains(101, Report(2)["NguoiQuanTam"].Values<int>());
                Assert.Contains("prompt: Thông báo — Bạn có muốn đưa tin này vào mục Tin Rác ?", phone.Do("tap Tin rác"));
                screen = phone.Do("Tin trùng lặp");
                Assert.Contains("[DanhSachXuLyView]", screen);
                Assert.DoesNotContain("60 Quang Trung", screen);
                Assert.Equal(6, (int)Report(2)["TinhTrangID"]);
                Assert.Equal("Tin trùng lặp", (string)Report(2)["NoiDungTinRac"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A record with its number and photo (after a cancelled number, still asked for); the report moves to the decision list.
        [Fact]
        public void RecordIsDrawnUpAndTheReportWaitsForADecision()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 3);
                phone.Do("tap " + In(screen, "25 Phan Văn Trị", "[icon-f2bd]"));
                Assert.Contains("[LapBienBanView]", phone.Do("tap Lập biên bản"));
                Assert.Contains("alert: Thông báo — Chưa lấy số biên bản", phone.Do("tap Gửi Tin"));
                phone.Do("Đóng");
                phone.Do("tap Lấy số tự động");
                phone.Do("tap Hủy biên bản");
                phone.Do("type Lý do hủy = Lấy nhầm số");
                phone.Do("tap Đồng ý");
                screen = phone.Do("tap Lấy số tự động");
                var number = (string)store.All("recordnumbers").Last()["SoBienBan"];
                Assert.Contains(number, screen);
                phone.Do("type Nội dung xử lý = Lập biên bản lấn chiếm vỉa hè");
                Assert.Contains("alert: Thông báo — Chưa chụp hình biên bản", phone.Do("tap Gửi Tin"));
                phone.Do("Đóng");
                phone.Photo("#3");
                phone.Do("type Nhập tên chủ vi phạm = Quán cà phê Sao Mai");
                Assert.Contains("alert: Thông báo — Đã gửi thông tin thành công", phone.Do("tap Gửi Tin"));
                Assert.DoesNotContain("25 Phan Văn Trị", phone.Do("Đóng"));
                var report = Report(1);
                Assert.Equal(2, (int)report["TinhTrangID"]);
                Assert.Equal(number, (string)report["SoBB"]);
                Assert.Equal("Quán cà phê Sao Mai", (string)report["TenChuViPham"]);
                Assert.EndsWith("@", (string)report["FileBB"]);
                phone.Do("back");
                Assert.Contains("25 Phan Văn Trị", phone.Do("tap #4"));
                Assert.Equal(0, phone.Crashes);
            }
            store.Find("users", "UserName", "canbophuong").Merge(new JObject { ["ISFIRST"] = false, ["Phone"] = "0903000104" });
            using (var ward = PhoneApp.Start()) // Phường 1's next number follows 1/BB-P01 and 2/BB-P01 on its reports
            {
                ward.Do("tap " + In(Open(ward, 3, "canbophuong", "359746"), "5 Lê Đức Thọ", "[icon-f2bd]"));
                ward.Do("tap Lập biên bản");
                Assert.Contains("3/BB-P01", ward.Do("tap Lấy số tự động"));
            }
        }

        // Handled on the spot with a photo (not with cleared text): the report is handled and leaves the list.
        [Fact]
        public void HandledOnTheSpot()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 3);
                phone.Do("tap " + In(screen, "5 Lê Đức Thọ", "[icon-f2bd]"));
                Assert.Contains("[XuLyTaiChoView]", phone.Do("tap Xử lý tại chỗ"));
                phone.Photo("#2");
                phone.Do("type Nội dung báo cáo = Đã nhắc");
                phone.Do("type Nội dung báo cáo ="); // typed, then cleared
                Assert.Contains("alert: Thông Báo — Chưa nhập nội dung", phone.Do("tap Gửi"));
                phone.Do("Đóng");
                phone.Do("type Nội dung báo cáo = Đã nhắc nhở dọn hàng");
                Assert.Contains("alert: Thông báo — Đã gửi thông tin thành công", phone.Do("tap Gửi"));
                Assert.DoesNotContain("5 Lê Đức Thọ", phone.Do("Đóng"));
                Assert.Equal(5, (int)Report(11)["TinhTrangID"]);
                Assert.Equal("Đã nhắc nhở dọn hàng", (string)Report(11)["NoiDungBaoCaoSauXL"]);
                Assert.NotNull(Report(11)["NgayXuLy"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A reply to the reporter; the report still waits to be handled.
        [Fact]
        public void ReplyToTheReporter()
        {
            using (var phone = PhoneApp.Start())
            {
                Open(phone, 3);
                var screen = phone.Do("tap Đường dây nóng");
                phone.Do("tap " + In(screen, "40 Dương Quảng Hàm", "[icon-f2bd]"));
                Assert.Contains("[LapBienBanPhanHoiView]", phone.Do("tap Phản hồi"));
                phone.Do("type Nội dung phản hồi = Phường sẽ kiểm tra trong tuần");
                Assert.Contains("alert: Thông báo — Đã gửi thông tin thành công", phone.Do("tap Gửi"));
                Assert.Contains("40 Dương Quảng Hàm", phone.Do("Đóng"));
                Assert.Equal("Phường sẽ kiểm tra trong tuần", (string)Report(6)["NoiDungPhanHoi"]);
                Assert.Equal(1, (int)Report(6)["TinhTrangID"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The record and the reply on a report that another user removes meanwhile: the record screen's follow and back
        // do not crash, and the reply says it was not sent.
        [Fact]
        public void ReportRemovedMeanwhile()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 3);
                phone.Do("tap " + In(screen, "25 Phan Văn Trị", "[icon-f2bd]"));
                store.Remove("violations", v => (int)v["ViPhamID"] == 1);
                Assert.Contains("[LapBienBanView]", phone.Do("tap Lập biên bản"));
                phone.Do("tap Quan tâm");
                screen = phone.Do("back");
                phone.Do("tap " + In(screen, "60 Quang Trung", "[icon-f2bd]"));
                store.Remove("violations", v => (int)v["ViPhamID"] == 2);
                phone.Do("tap Phản hồi");
                phone.Do("type Nội dung phản hồi = Phường sẽ kiểm tra trong tuần");
                Assert.Contains("alert: Thông báo — Chưa gửi được", phone.Do("tap Gửi"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // An "other behaviour" report is transferred to a department with its field.
        [Fact]
        public void TransferToAnotherUnit()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 3);
                store.Remove("pushtokens", t => (string)t["Token"] == "phone-stand-in-push-token"); // as on a start already signed in
                phone.Do("tap " + In(screen, "70 Quang Trung", "[icon-f2bd]"));
                Assert.Contains("[LapBienBanChuyenView]", phone.Do("tap Chuyển"));
                phone.Do("pick Chọn Phường - Phòng = Phòng Quản lý đô thị");
                phone.Do("type Nội dung chuyển = Chuyển phòng xử lý");
                Assert.Contains("alert: Thông Báo — Vui lòng chọn lĩnh vực", phone.Do("tap Gửi"));
                phone.Do("Đóng");
                phone.Do("pick Chọn lĩnh vực = Môi trường");
                Assert.Contains("alert: Thông báo — Đã gửi thông tin thành công", phone.Do("tap Gửi"));
                Assert.Contains("Đã chuyển đơn vị", phone.Do("Đóng"));
                var report = Report(12);
                Assert.Equal(7, (int)report["TinhTrangID"]);
                Assert.Equal(2, (int)report["DonViID"]);
                Assert.Equal("Môi trường", (string)report["TenLinhVuc"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A report sent back for rework gets another violation type.
        [Fact]
        public void ReworkedReportChangesItsType()
        {
            using (var phone = PhoneApp.Start())
            {
                Open(phone, 3);
                var screen = phone.Do("tap Lấn chiếm vỉa hè");
                phone.Do("tap " + In(screen, "80 Quang Trung", "[icon-f2bd]"));
                Assert.Contains("[CapNhatViPhamView]", phone.Do("tap Cập nhật"));
                phone.Do("pick Lấn chiếm vỉa hè = Quảng cáo sai quy định");
                Assert.Contains("toast: Cập nhật thành công.", phone.Do("tap Cập nhật"));
                Assert.Equal(3, (int)Report(13)["LoaiViPhamID"]);
                Assert.Equal("Quảng cáo sai quy định", (string)Report(13)["TenLoaiViPham"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A penalty decision on a recorded report; it moves to the post-enforcement list.
        [Fact]
        public void PenaltyDecisionIsIssued()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 4);
                Assert.Contains("[DanhSachQuyetDinhView]", screen);
                Assert.DoesNotContain("3 Nguyễn Oanh", screen); // of the second category; the first is shown selected
                screen = phone.Do("tap Hạ tầng đô thị");
                phone.Do("tap " + In(screen, "3 Nguyễn Oanh", "image"));
                phone.Do("tap Chuyển"); // from its detail too, it is sent for a decision and stays in the list
                phone.Do("pick Chọn Phường - Phòng = Phòng Quản lý đô thị");
                phone.Do("type Nội dung chuyển = Chuyển phòng ra quyết định");
                phone.Do("tap Gửi");
                Assert.Equal(9, (int)Report(4)["TinhTrangID"]);
                phone.Do("Đóng");
                phone.Do("menu");
                phone.Do("tap Xử lý phản ánh");
                phone.Do("tap #4");
                screen = phone.Do("tap Hạ tầng đô thị");
                phone.Do("tap " + In(screen, "3 Nguyễn Oanh", "[icon-f2bd]"));
                Assert.Contains("[LapQuyetDinhView]", phone.Do("tap Lập quyết định"));
                phone.Do("type Số quyết định = 30/QĐ-XPHC");
                Assert.Contains("alert: Thông báo — Chưa chụp hình biên bản", phone.Do("tap Gửi Tin"));
                phone.Do("Đóng");
                phone.Do("pick Chọn loại quyết định = Quyết định buộc khắc phục hậu quả");
                var empty = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "anh-rong.jpg");
                System.IO.File.WriteAllBytes(empty, new byte[0]);
                phone.Do("tap #4");
                phone.Do("Album");
                phone.Do(empty); // an empty file of the album: its upload is refused, so the photo is not kept
                phone.Photo("#4");
                phone.Do("type Nội dung báo cáo = Buộc thay nắp cống trong 3 ngày");
                Assert.Contains("alert: Thông báo — Đã gửi thông tin thành công", phone.Do("tap Gửi Tin"));
                Assert.DoesNotContain("3 Nguyễn Oanh", phone.Do("Đóng"));
                var report = Report(4);
                Assert.Equal(3, (int)report["TinhTrangID"]);
                Assert.Equal("30/QĐ-XPHC", (string)report["SoQD"]);
                Assert.Equal(3, (int)report["LoaiQuyetDinhID"]);
                Assert.Matches("^/Upload/Images/[^@]+@$", (string)report["FileQD"]); // the taken photo only
                phone.Do("back");
                Assert.DoesNotContain("3 Nguyễn Oanh", phone.Do("tap #5")); // of the second category; the first is shown selected
                Assert.Contains("3 Nguyễn Oanh", phone.Do("tap Hạ tầng đô thị"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The post-enforcement report of a decided report.
        [Fact]
        public void PostEnforcementReport()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 5);
                Assert.Contains("[BaoCaoSauXuLyView]", screen);
                Assert.Single(Regex.Matches(screen, "18 Lê Đức Thọ"));
                Assert.Contains("[NoiDungBaoCaoView]", phone.Do("tap " + In(screen, "18 Lê Đức Thọ", "[icon-f2bd]")));
                phone.Photo("#2");
                phone.Do("type Nhập nội dung báo cáo = Vỉa hè đã thông thoáng");
                Assert.Contains("alert: Thông báo — Đã gửi thông tin thành công", phone.Do("tap Gửi"));
                Assert.DoesNotContain("18 Lê Đức Thọ", phone.Do("Đóng"));
                Assert.Equal(4, (int)Report(7)["TinhTrangID"]);
                Assert.Equal("Vỉa hè đã thông thoáng", (string)Report(7)["NoiDungBaoCaoSauXL"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The look-up shows handled reports only once "Đã xử lý" is chosen.
        [Fact]
        public void LookUpHandledReports()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 6);
                Assert.Contains("[TraCuuViPhamView]", screen);
                phone.Do("tap " + Regex.Match(screen, @"(#\d+) switch").Groups[1].Value);
                screen = phone.Do("tap Đã xử lý");
                Assert.Contains("11 Lê Đức Thọ", screen);
                Assert.DoesNotContain("80 Quang Trung", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The statistics by state, by violation type, then the reports and one's detail.
        [Fact]
        public void StatisticsDrillDownToAReport()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 7);
                Assert.Contains("[ThongKeViPhamView]", screen);
                var decided = store.All("violations").Count(v => !string.IsNullOrEmpty((string)v["SoQD"]) && (int)v["TinhTrangID"] != 6
                    && Store.Date(v["NgayPhanAnh"]) >= DateTime.Today.AddDays(-90));
                Assert.Contains("Đã quyết định | " + decided, screen);
                screen = phone.Do("tap Đã quyết định");
                Assert.Contains("[ThongKeTheoLoaiView]", screen);
                screen = phone.Do("tap " + Regex.Match(screen.Split('\n').First(l => l.Contains("Lấn chiếm vỉa hè")), @"(#\d+) \d+$").Groups[1].Value);
                Assert.Contains("[DanhSachTKVPView]", screen);
                screen = phone.Do("tap " + In(screen, "18 Lê Đức Thọ", "image"));
                Assert.Contains("[ChiTietViPhamView]", screen);
                Assert.Contains("Số quyết định: 15/QĐ-XPHC", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The handling statistics open as the services' web page, counted from the reports.
        [Fact]
        public void HandlingStatisticsWebPage()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 8);
                Assert.Contains("[ThongKeTinhHinhXuLyView]", screen);
                Assert.Contains("web: https://vptt.district.example/app.portal/SourceWeb//ThongKe/ThongKeViPhamTongHop", screen);
                Assert.Contains("Tổng cộng | 11 | 7 | 3 | 2 | 8 | 1 | 2", screen);
                Assert.DoesNotContain("(loading)", screen);
            }
        }

        // A spam report is sent back for rework and waits to be handled again.
        [Fact]
        public void SpamReportIsSentBackForRework()
        {
            store.Find("users", "UserName", "canbophuong").Merge(new JObject { ["ISFIRST"] = false, ["Phone"] = "0903000104" }); // past the first log-in
            using (var ward = PhoneApp.Start()) // Phường 1's officer does not see Phường 3's spam
                Assert.DoesNotContain("62 Quang Trung", Open(ward, 9, "canbophuong", "359746"));
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 9);
                Assert.Contains("[TinRacListView]", screen);
                Assert.Contains("[XuLyLaiView]", phone.Do("tap " + In(screen, "62 Quang Trung", "[icon-f2bd]")));
                phone.Do("type lý do xử lý lại = Không phải tin trùng");
                Assert.Contains("alert: Thông báo — Đã gửi thông tin thành công", phone.Do("tap Gửi"));
                Assert.DoesNotContain("62 Quang Trung", phone.Do("Đóng"));
                Assert.Equal(1, (int)Report(8)["TinhTrangID"]);
                Assert.True((bool)Report(8)["IsXuLyLai"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The spam list opens on the category it shows selected, the first.
        [Fact]
        public void SpamListOpensOnItsFirstCategory()
        {
            Report(4)["TinhTrangID"] = 6; // spam of the second category
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 9);
                Assert.Contains("62 Quang Trung", screen);
                Assert.DoesNotContain("3 Nguyễn Oanh", screen);
                Assert.Contains("3 Nguyễn Oanh", phone.Do("tap Hạ tầng đô thị"));
            }
        }

        // A citizen's feedback after handling is answered in its thread.
        [Fact]
        public void FeedbackAfterHandlingIsAnswered()
        {
            Report(4)["PhanAnh"] = Report(9)["PhanAnh"].DeepClone(); // feedback on a report of the second category
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 10);
                store.Remove("pushtokens", t => (string)t["Token"] == "phone-stand-in-push-token"); // as on a start already signed in
                Assert.Contains("[DanhSachView]", screen);
                Assert.DoesNotContain("3 Nguyễn Oanh", screen); // the first category is shown selected
                Assert.Contains("3 Nguyễn Oanh", phone.Do("tap Hạ tầng đô thị"));
                screen = phone.Do("tap Trật tự đô thị");
                Assert.Contains("[ChiTietPhanAnhView]", phone.Do("tap " + In(screen, "30 Phan Văn Trị", "image")));
                screen = phone.Do("tap TRẢ LỜI PHẢN ÁNH");
                Assert.Contains("Sau khi xử lý, buổi tối xe vẫn đậu chiếm lòng đường", screen);
                phone.Do("type Nội dung phản ánh = Phường sẽ kiểm tra lại vào buổi tối");
                screen = phone.Do("tap Gửi tin");
                Assert.Contains("toast: Đã gửi phản ánh", screen);
                Assert.Contains("Phường sẽ kiểm tra lại vào buổi tối", screen);
                var answer = (JObject)Report(9)["PhanAnh"].Last;
                Assert.Equal("lanhdao", (string)answer["NguoiPhanHoi"]);
                Assert.Equal("PASXL", (string)store.All("push").Last()["data"]["key"]);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Citizen feedback rule: an answer that no colleague can be pushed (no push token) is still shown as sent.
        [Fact]
        public void FeedbackAnswerWithNoPushTokenIsShownAsSent()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 10);
                store.Remove("pushtokens", t => true);
                phone.Do("tap " + In(screen, "30 Phan Văn Trị", "image"));
                phone.Do("tap TRẢ LỜI PHẢN ÁNH");
                phone.Do("type Nội dung phản ánh = Phường sẽ kiểm tra lại vào buổi tối");
                Assert.Contains("toast: Đã gửi phản ánh", phone.Do("tap Gửi tin"));
            }
        }

        // Post-enforcement rule: a picture of the album that can no longer be read is dropped, without a crash.
        [Fact]
        public void PostEnforcementReportWithAnAlbumPictureGone()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 5);
                phone.Do("tap " + In(screen, "18 Lê Đức Thọ", "[icon-f2bd]"));
                phone.Do("tap #2");
                phone.Do("Album");
                phone.Do("/nonexistent/anh1.jpg");
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The same rule on the record and on-the-spot screens.
        [Fact]
        public void RecordAndOnTheSpotWithAnAlbumPictureGone()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 3);
                phone.Do("tap " + In(screen, "25 Phan Văn Trị", "[icon-f2bd]"));
                phone.Do("tap Lập biên bản");
                phone.Do("tap icon-e412");
                phone.Do("Album");
                phone.Do("/nonexistent/anh1.jpg");
                screen = phone.Do("back");
                phone.Do("tap " + In(screen, "5 Lê Đức Thọ", "[icon-f2bd]"));
                phone.Do("tap Xử lý tại chỗ");
                phone.Do("tap icon-e412");
                phone.Do("Album");
                phone.Do("/nonexistent/anh1.jpg");
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The reports the user follows.
        [Fact]
        public void FollowedReports()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 11);
                Assert.Contains("[DanhSachQuanTamView]", screen);
                Assert.DoesNotContain("80 Quang Trung", screen);
                Assert.DoesNotContain("3 Nguyễn Oanh", screen); // of the second category; the first is shown selected
                Assert.Contains("3 Nguyễn Oanh", phone.Do("tap Hạ tầng đô thị"));
            }
        }

        // The side menu's statistics reports open as web pages.
        [Fact]
        public void StatisticsReportOpensItsWebPage()
        {
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("lanhdao", "482913");
                var screen = phone.Do("menu");
                screen = phone.Do("tap " + Regex.Match(screen, @"(#\d+) insert_chart \| Thống kê\n").Groups[1].Value);
                Assert.Contains("[ThongKeMainView]", screen);
                screen = phone.Do("tap Thống kê quyết định xử phạt");
                screen = phone.Do("tap " + Regex.Match(screen, @"(#\d+) keyboard_backspace \| Quyết định đã ban hành").Groups[1].Value);
                Assert.Contains("[WebView_ThongKeView]", screen);
                Assert.Contains("web: https://vptt.district.example/app.portal/SourceWeb/ThongKe/ThongKeQuyetDinh", screen);
                Assert.Contains("Quyết định xử phạt vi phạm hành chính | 2", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }
    }
}
