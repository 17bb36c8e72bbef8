using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Services;
using Xunit;

namespace JalleVia.Tests
{
    // The home tiles' statistics, from the totals to a list and a record, from the start.
    [Collection("app")]
    public class StatsTests
    {
        readonly Server server;
        readonly Store store;

        public StatsTests(ServicesFixture services) { server = services.Server; store = server.Store; }

        static string Day(int days) => DateTime.Today.AddDays(days).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        /// <summary>Logs in as lanhdao (a district leader, who sees every unit) and opens the home page.</summary>
        static PhoneApp Home()
        {
            var phone = PhoneApp.Start();
            phone.LogIn("lanhdao", "482913");
            phone.WaitFor("Nhắc việc hôm nay");
            return phone;
        }

        /// <summary>Taps the k-th tappable (#N) that comes after the text on the screen and waits for the page.</summary>
        static string TapAfter(PhoneApp phone, string text, int k, string page)
        {
            var screen = phone.Screen;
            var at = screen.IndexOf(text, StringComparison.Ordinal);
            Assert.True(at >= 0, text + " is not on the screen:\n" + screen);
            phone.Do("tap " + Regex.Matches(screen.Substring(at + text.Length), @"#\d+")[k].Value);
            return phone.WaitFor("[" + page + "]");
        }

        /// <summary>Taps the last tappable (#N) of the first line with the text (a list row's detail button) and waits for the page.</summary>
        static string TapRowEnd(PhoneApp phone, string text, string page)
        {
            var line = phone.Screen.Split('\n').FirstOrDefault(l => l.Contains(text));
            Assert.True(line != null, text + " is not on the screen:\n" + phone.Screen);
            phone.Do("tap " + Regex.Matches(line, @"#\d+").Last().Value);
            return phone.WaitFor("[" + page + "]");
        }

        /// <summary>Taps the #N the pattern's group finds on the screen (a tile whose text stands twice) and waits for the page.</summary>
        static string TapMatch(PhoneApp phone, string pattern, string page)
        {
            phone.Do("tap #" + Regex.Match(phone.Screen, pattern).Groups[1].Value);
            return phone.WaitFor("[" + page + "]");
        }

        /// <summary>Whether the user follows the record (its NguoiQuanTam holds the user's id).</summary>
        static bool Follows(JObject record, int userId) => record["NguoiQuanTam"] is JArray users && users.Any(u => Store.Same(u, userId));

        /// <summary>Taps a home tile by its text and waits for its page.</summary>
        static string Tile(PhoneApp phone, string text, string page)
        {
            phone.Do("tap " + text);
            return phone.WaitFor("[" + page + "]");
        }

        // A unit's directives in time, then one directive with its attachment.
        [Fact]
        public void DirectivesOfAUnitOpenADirective()
        {
            using (var phone = Home())
            {
                Tile(phone, "Theo dõi chỉ đạo", "ChiDao_MainView");
                var list = TapAfter(phone, "Phòng Quản lý đô thị", 0, "ChiDao_ListView");
                Assert.Contains("Hạn xử lý: " + Day(10), list);
                Assert.DoesNotContain("98/KH-UBND", list);
                var detail = TapRowEnd(phone, "(Còn hạn )", "ChiDao_DetailView");
                Assert.Contains("Trích yếu: Kết luận về lập lại trật tự lòng đường, vỉa hè", detail);
                Assert.Contains("125-TB-UBND.pdf", detail);
                Assert.Matches(@"document: \S*125-TB-UBND\.pdf", phone.Do("tap 125-TB-UBND.pdf"));
                Assert.Contains("Lê Thị Cúc (Phòng Quản lý đô thị)", detail);
                phone.Do("back");
                server.Stop(); // the network is lost: the list's request fails
                Assert.Contains("Không tìm thấy kết quả", phone.Do("tap icon-f375"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Dossiers in hand by field, the field's procedures, the overdue ones, a dossier and its steps.
        [Fact]
        public void DossiersByFieldOpenAnOverdueDossier()
        {
            using (var phone = Home())
            {
                TapMatch(phone, @"#(\d+) \[Hồ sơ một cửa\]", "Iso_MainView");
                TapAfter(phone, "Xây dựng", 1, "Iso_ListByLinhVucView");
                var list = TapAfter(phone, "Giấy phép sửa chữa", 1, "Iso_ListView");
                Assert.Contains("HS-0008", list);
                Assert.Contains("Cao Thị Yến, 2 Lê Lợi, Phường 3", list);
                var detail = TapRowEnd(phone, "HS-0008", "Iso_DetailView");
                Assert.Contains("Lĩnh vực: Xây dựng", detail);
                Assert.Contains("Phạm Minh Đức (Quá hạn )", detail);
                Assert.Contains("Tên công việc: Xử lý hồ sơ", phone.Do("tap Quá trình"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Commune-level dossiers by receiving desk, field and type, down to the overdue dossier.
        [Fact]
        public void CommuneDossiersOpenByDeskFieldAndType()
        {
            using (var phone = Home())
            {
                var desks = Tile(phone, "Hồ sơ cấp Xã", "ThongKeTheoCapView");
                Assert.Contains("Bộ phận một cửa Phường 1", desks);
                TapAfter(phone, "Bộ phận một cửa Phường 3", 1, "ThongKeIso_LinhVucView");
                TapAfter(phone, "Hộ tịch", 1, "ThongKeIso_LoaiHoSoView");
                var list = TapAfter(phone, "Chứng thực", 1, "ThongKeIso_ListView");
                Assert.Contains("HS-0006", list);
                Assert.DoesNotContain("HS-0005", list);
                Assert.Contains("Hồ Thị Ngọc", TapRowEnd(phone, "HS-0006", "Iso_DetailView"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Last week's dossiers finished on time, by level, department, field and type, down to the dossier.
        [Fact]
        public void OnTimeDossiersOpenByLevelDownToTheDossier()
        {
            using (var phone = Home())
            {
                Assert.Matches(@"Hồ sơ cấp Xã\s+#\d+ 0\s+0\.00", TapAfter(phone, "Hồ sơ đã xử lý", 0, "ThongKeHoSoDaXuLyTheoCapView"));
                phone.Do("tap Hồ sơ cấp Huyện");
                phone.WaitFor("Phòng Quản lý đô thị");
                phone.Do("tap Phòng Quản lý đô thị");
                phone.WaitFor("[ThongKeHoSoDaXuLyTheoLinhVucView]");
                phone.Do("tap Xây dựng");
                Assert.Contains("Giấy phép xây dựng | #2 1 | #3 100.00", phone.WaitFor("[ThongKeHoSoDaXuLyTheoLoaiHoSoView]"));
                phone.Do("tap Giấy phép xây dựng");
                var list = phone.WaitFor("HS-0001");
                Assert.Contains("Lê Thị Cúc (Đã giải quyết đúng hạn )", list);
                Assert.DoesNotContain("HS-0002", list);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // On-time statistics from the menu: the three weeks' chart by field, then one field by week.
        [Fact]
        public void MenuChartOpensAFieldByWeek()
        {
            using (var phone = Home())
            {
                phone.Do("menu");
                if (phone.Do("tap Thống kê hồ sơ đã xử lý 3 tuần").Contains("menu: open")) phone.Do("menu");
                var chart = phone.WaitFor("[BieuDoThongKeHoSoDXLByLinhVucView]");
                Assert.Contains("Đất đai | 2 | 50.00", chart);
                phone.Do("tap Đất đai");
                var monday = DateTime.Today.AddDays(-7).AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
                var week = monday.ToString("dd/MM", CultureInfo.InvariantCulture) + " - " + monday.AddDays(6).ToString("dd/MM", CultureInfo.InvariantCulture);
                Assert.Contains(week + " | 2 | 50.00", phone.WaitFor(week + " |"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // On-time statistics, late path: the fields with late dossiers; a type's count there is its late count.
        [Fact]
        public void LateDossiersCountLateOnes()
        {
            using (var phone = Home())
            {
                TapAfter(phone, "Hồ sơ đã xử lý", 1, "HoSoDaXuLy_DanhSachView");
                phone.WaitFor("Đất đai");
                phone.Do("tap Xây dựng");
                var types = phone.WaitFor("[ThongKeHoSoDaXuLyTheoLoaiHoSoView]");
                Assert.Contains("Giấy phép xây dựng | #2 0 | #3 0.00", types);
                Assert.Contains("Giấy phép sửa chữa | #5 1 | #6 100.00", types);
                phone.Do("tap Giấy phép sửa chữa");
                Assert.Contains("Phạm Minh Đức (Đã giải quyết trễ hạn )", phone.WaitFor("HS-0002"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The urgent reports (the "Tin nóng" button, no filter), then the hotline's reports waiting for
        // a record in time, and one report.
        [Fact]
        public void HotlineReportsOpenAReport()
        {
            using (var phone = Home())
            {
                Assert.Contains("40 Dương Quảng Hàm", Tile(phone, "Tin nóng", "TinNong_ListView"));
                phone.Do("back");
                Assert.Contains("Đường dây nóng", Tile(phone, "Đường dây nóng", "DDNong_MainView"));
                var list = TapAfter(phone, "Quyết định", 0, "TinNong_ListView");
                Assert.Contains("40 Dương Quảng Hàm", list);
                var detail = TapRowEnd(phone, "40 Dương Quảng Hàm", "VPTT_DetailView");
                Assert.Contains("Nội dung phản ánh: Công trình xây dựng gây lún nhà bên cạnh", detail);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A ward's open reports, one report, and following it.
        [Fact]
        public void WardReportsOpenAndFollowAReport()
        {
            using (var phone = Home())
            {
                var totals = Tile(phone, "Trật tự đô thị", "VPTT_MainView");
                Assert.Contains("THỐNG KÊ THEO LOẠI VI PHẠM", totals);
                Assert.Contains("80 Quang Trung", TapAfter(phone, "UBND Phường 3", 0, "VPTT_ListView")); // a unit no user belongs to
                phone.Do("back");
                var list = TapAfter(phone, "UBND Phường 1", 0, "VPTT_ListView");
                Assert.Contains("25 Phan Văn Trị", list);
                Assert.DoesNotContain("60 Quang Trung", list);
                Assert.Contains("Quán cà phê bày bàn ghế ra vỉa hè", TapRowEnd(phone, "25 Phan Văn Trị", "VPTT_DetailView"));
                var followed = Follows(store.Find("violations", "ViPhamID", 1), 101);
                phone.Do("tap Quan tâm");
                Assert.NotEqual(followed, Follows(store.Find("violations", "ViPhamID", 1), 101));
                Assert.Equal(0, phone.Crashes);
            }
            // Phường 1's ward officer (past the first log-in) counts the ward's reports, as the lists the counts open.
            store.Find("users", "UserName", "canbophuong").Merge(new JObject { ["ISFIRST"] = false, ["Phone"] = "0903000104" });
            using (var phone = PhoneApp.Start())
            {
                phone.LogIn("canbophuong", "359746");
                Assert.Contains("Trật tự đô thị | Còn hạn: 2 | Quá hạn: 0", phone.WaitFor("Nhắc việc hôm nay")); // the two its handling list holds
                var totals = Tile(phone, "Trật tự đô thị", "VPTT_MainView");
                Assert.DoesNotContain("UBND Phường 3", totals);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Violation statistics rule: a report deleted after the list showed it opens with no details; following it then does not crash the app.
        [Fact]
        public void ReportDeletedMeanwhileIsFollowedWithoutACrash()
        {
            using (var phone = Home())
            {
                Tile(phone, "Trật tự đô thị", "VPTT_MainView");
                TapAfter(phone, "UBND Phường 3", 0, "VPTT_ListView");
                store.Remove("violations", v => Store.Same(v["ViPhamID"], 13));
                TapRowEnd(phone, "80 Quang Trung", "VPTT_DetailView");
                phone.Do("tap Quan tâm");
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Complaints about late dossiers by kind, the overdue ones, one complaint; following toggles.
        [Fact]
        public void LateDossierComplaintsOpenAndFollowOne()
        {
            using (var phone = Home())
            {
                Assert.Contains("Phản ánh hồ sơ trễ hạn | Còn hạn: 3 | Quá hạn: 2", phone.Screen); // as its page counts: spam left out
                Assert.Contains("Tổng cộng\n3\n2", Tile(phone, "Phản ánh hồ sơ trễ hạn", "PhanAnhHS_MainView"));
                var list = TapAfter(phone, "Yêu cầu bổ sung nhiều lần", 1, "PhanAnhHS_ListView");
                Assert.Contains("Hồ sơ đăng ký biến động bị yêu cầu bổ sung giấy tờ lần thứ ba", list);
                Assert.DoesNotContain("HS-0008", list);
                Assert.Contains("Lĩnh vực: Đất đai", TapRowEnd(phone, "Lĩnh vực: Đất đai", "PhanAnhHS_DetailView"));
                var followed = Follows(store.Find("dossiercomplaints", "PhanAnhHoSoID", 102), 101);
                phone.Do("tap Quan tâm");
                Assert.NotEqual(followed, Follows(store.Find("dossiercomplaints", "PhanAnhHoSoID", 102), 101));
                phone.Do("tap Quan tâm");
                Assert.Equal(followed, Follows(store.Find("dossiercomplaints", "PhanAnhHoSoID", 102), 101));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Land dossiers by kind, the overdue ones, a dossier and its steps.
        [Fact]
        public void LandDossiersOpenAnOverdueDossier()
        {
            using (var phone = Home())
            {
                Tile(phone, "Hồ sơ đất đai", "DatDaiMainView");
                var list = TapAfter(phone, "Cấp đổi giấy chứng nhận", 1, "DatDaiListView");
                Assert.Contains("Ông bà Đặng Thị Hạnh", list);
                var detail = TapRowEnd(phone, "Đang xử lý - quá hạn", "DatDaiDetailView");
                Assert.Contains(Day(-2), detail);
                Assert.Contains("Trần Văn Bình | access_time " + Day(-19) + " | Xử lý hồ sơ", phone.Do("tap Quá trình"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Complaints by department, the overdue ones searched, one complaint and its steps.
        [Fact]
        public void ComplaintsOpenAnOverdueComplaint()
        {
            using (var phone = Home())
            {
                TapMatch(phone, @"#(\d+) Khiếu nại tố cáo \| Còn hạn", "KhieuNaiToCao_MainView");
                var list = TapAfter(phone, "Thanh tra quận", 1, "KhieuNaiToCao_ListView");
                Assert.Contains("TC-0002", list);
                Assert.DoesNotContain("KN-0003", list);
                phone.Do("type inputTimKiem = bồi thường");
                Assert.Contains("Không tìm thấy kết quả!", phone.Do("tap icon-f375"));
                phone.Do("type inputTimKiem = nhận tiền");
                phone.Do("tap icon-f375");
                var detail = TapRowEnd(phone, "Chưa giải quyết - trễ hạn", "KhieuNaiToCao_DetailView");
                Assert.Contains("Nội dung: Tố cáo cán bộ phường nhận tiền", detail);
                Assert.Contains("Nội dung: Giải quyết đơn - Thanh tra quận", phone.Do("tap Quá trình"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // No complaint on the server: the department totals end their loading and show the empty state.
        [Fact]
        public void ComplaintsWithNoneShowNoResult()
        {
            using (var phone = Home())
            {
                store.Remove("complaints", x => true);
                TapMatch(phone, @"#(\d+) Khiếu nại tố cáo \| Còn hạn", "KhieuNaiToCao_MainView");
                var main = phone.WaitFor("Không tìm thấy kết quả!");
                Assert.Contains("Không tìm thấy kết quả!", main);
                Assert.DoesNotContain("(loading)", main);
            }
        }

        // Tasks by unit, a ward's tasks in time; a task's name is copied from its long-press sheet.
        [Fact]
        public void TasksByUnitOpenAWardsTasks()
        {
            using (var phone = Home())
            {
                Tile(phone, "Phân công nhiệm vụ", "NhiemVuListByDonViView");
                var list = TapAfter(phone, "UBND Phường 3", 0, "NhiemVuListView");
                Assert.Contains("Rà soát công trình xây dựng không phép", list);
                Assert.Contains("Thời gian báo cáo: " + Day(3), list);
                phone.Do("hold Rà soát công trình xây dựng không phép");
                Assert.Contains("clipboard: Rà soát công trình xây dựng không phép", phone.Do("tap Sao chép"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Commune targets by unit, a ward's targets not reached.
        [Fact]
        public void TargetsByUnitOpenTargetsNotReached()
        {
            using (var phone = Home())
            {
                Tile(phone, "Chỉ tiêu cấp xã", "ListChiTieuTheoDonViView");
                var list = TapAfter(phone, "UBND Phường 1", 1, "ChiTieuListView");
                Assert.Contains("Giảm điểm lấn chiếm vỉa hè | (ĐVT: điểm) | 20 | 12", list);
                Assert.DoesNotContain("Tuyến đường đạt chuẩn văn minh", list);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The satisfaction chart opens its web page for the land office's account, with its ratings counted.
        [Fact]
        public void SatisfactionChartOpensItsWebPage()
        {
            using (var phone = Home())
            {
                var page = Tile(phone, "Hài lòng trả kết quả đất đai", "WebView_ThongKeView");
                Assert.Contains("== Tỷ lệ đánh giá hài lòng trả kết quả", page);
                Assert.Contains("web: https://danhgiahailong.city.example/Admin/ThongKeDashboard/TyLeHaiLongTKQ?UserName=vpdk.demo_unit", page);
                Assert.Contains("vpdk.demo_unit | 1 | 1 | 0 | 100%", page);
                Assert.Equal(0, phone.Crashes);
            }
        }
    }
}
