using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Services;
using Xunit;
using static JalleVia.Tests.PhoneApp;
using static JalleVia.Tests.RepairsTests;

namespace JalleVia.Tests
{
    // The construction-oversight dashboard of the side menu's "Thống kê xây
    // dựng", by role, and the lists its figures open, from the start. Figures are counted from the
    // records that construction-violation handling works on.
    [Collection("app")]
    public class ConstructionStatsTests
    {
        readonly Store store;

        public ConstructionStatsTests(ServicesFixture services) { store = services.Server.Store; }

        /// <summary>Logs in as the user and opens the dashboard.</summary>
        static string Dashboard(PhoneApp phone, string user = "lanhdao", string code = "482913")
        {
            phone.LogIn(user, code);
            phone.Do("menu");
            Assert.Contains("[DashboardMainView]", phone.Do("tap Thống kê xây dựng"));
            return phone.WaitFor("Đã cấp phép:");
        }

        /// <summary>The number of the n-th button whose text starts so, and its figure.</summary>
        static (string Tap, int Figure) Button(string screen, string text, int n = 0)
        {
            var m = Regex.Matches(screen, @"(#\d+) \[" + Regex.Escape(text) + @": (\d+)\]")[n];
            return (m.Groups[1].Value, int.Parse(m.Groups[2].Value));
        }

        // Each role sees its sections: QH reminders, sites not yet inspected and the units' tables; TP no
        // reminders; PX its ward's figures without the units' tables.
        [Fact]
        public void DashboardFollowsTheRole()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Dashboard(phone);
                Assert.Contains("Nhắc việc", screen);
                Assert.Contains("[Công trình chưa kiểm tra: ", screen);
                Assert.Contains("[Giám sát theo đơn vị]", screen);
                Assert.Contains("[Đã cấp phép: 5]", screen);
                Assert.Contains("UBND Phường 3", screen);
                Assert.DoesNotContain("Không tìm thấy kết quả!", screen); // under the units' tables
                Assert.Equal(0, phone.Crashes);
            }
            using (var phone = PhoneApp.Start())
            {
                var screen = Dashboard(phone, "thanhpho", "274051");
                Assert.DoesNotContain("Nhắc việc", screen);
                Assert.DoesNotContain("Công trình chưa kiểm tra", screen);
                Assert.Contains("[Giám sát theo đơn vị]", screen);
                Assert.Contains("UBND Phường 3", screen);
            }
            // A ward officer of Phường 3 for this test only (the units' member counts stay the seed's).
            store.Insert("users", new JObject
            {
                ["UserID"] = 191, ["User_PortalID"] = 2191, ["UserName"] = "canbophuong3", ["FullName"] = "Lý Văn Ba", ["Phone"] = "0903000191",
                ["Code"] = "640213", ["ISFIRST"] = false, ["DonViID"] = 4, ["PhongBanID"] = 41, ["ChucVuID"] = 3, ["RoleName"] = "",
                ["RoleNameXayDung"] = "PX", ["TenChucVu"] = "Cán bộ xây dựng", ["UrlImage"] = "",
            });
            using (var phone = PhoneApp.Start())
            {
                var screen = Dashboard(phone, "canbophuong3", "640213");
                Assert.Contains("Nhắc việc", screen);
                Assert.DoesNotContain("Công trình chưa kiểm tra", screen);
                Assert.Contains("[Đã cấp phép: 2]", screen);
                Assert.DoesNotContain("UBND Phường 1", screen);
                store.Remove("tokens", t => true); // as on a start already signed in, with a token the services no longer keep
                Assert.Matches(@"Quyết định chưa thi hành\n#\d+ \[0\]", phone.Do("tap Cập nhật"));
                Assert.Contains("[XuLyViPhamMainView]", phone.Do("menu") + phone.Do("tap Xử lý xây dựng"));
                Assert.DoesNotContain("Phường 1", phone.Do("tap Tra cứu") + phone.WaitFor("Lê Đức Thọ, Phường 3"));
            }
        }

        // An inspection of a site not yet inspected moves the dashboard's figures.
        [Fact]
        public void InspectionMovesTheFigures()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Dashboard(phone);
                var notInspected = Button(screen, "Công trình chưa kiểm tra").Figure;
                var inspected = Button(screen, "Đã kiểm tra").Figure;
                phone.Do("menu");
                phone.Do("tap Xử lý xây dựng");
                phone.Do("tap #1");
                phone.Do("tap Đang xây dựng");
                phone.Do("tap " + In(phone.WaitFor("140/GPXD"), "140/GPXD", "[Xử lý]"));
                phone.Do("type Số biên bản = 81");
                phone.Do("type Kí hiệu = BB-KT");
                phone.Do("type Nội dung kiểm tra = Đổ móng đúng giấy phép");
                phone.Do("tap Đính kèm ảnh chụp");
                phone.Do("Chụp hình");
                Assert.Contains("toast: Lưu thành công", phone.Do("tap Cập nhật"));
                phone.Do("menu");
                phone.Do("tap Thống kê xây dựng");
                screen = phone.WaitFor("[Công trình chưa kiểm tra: " + (notInspected - 1) + "]");
                Assert.Equal(inspected + 1, Button(screen, "Đã kiểm tra").Figure);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The permits figure opens the permits, and a permit its inspections.
        [Fact]
        public void PermitsOpenTheirInspections()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = phone.Do("tap " + Button(Dashboard(phone), "Đã cấp phép").Tap);
                Assert.Contains("[DanhSachCongTrinhDaCapPhepView]", screen);
                screen = phone.Do("tap " + In(phone.WaitFor("125/GPXD"), "125/GPXD", "icon-e88eSố lượt kiểm tra"));
                Assert.Contains("[LichSuKiemTraView]", screen);
                Assert.Contains("Lần kiểm tra thứ 1", phone.WaitFor("Lần kiểm tra thứ 1"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The inspected violations by kind: without a permit (by address, to its inspections) and against one;
        // each figure counts the sites its list holds.
        [Fact]
        public void ViolationsByKind()
        {
            foreach (var (permit, soNha, kind) in new[] { (0, "77", "XDKP"), (1003, "12", "XDSP") }) // a second violation found at a site
                store.Insert("qlxd_inspections", new JObject { ["ViPhamID"] = 0, ["GiayPhepXayDungID"] = permit, ["MaLoaiViPham"] = kind, ["SoNha"] = soNha,
                    ["DuongID"] = permit == 0 ? 4 : 3, ["MaPhuong"] = "26882", ["NgayKiemTra"] = DateTime.Now.ToString(Store.DateFormat), ["IsViPham"] = true }, "ThongTinKiemTraID");
            using (var phone = PhoneApp.Start())
            {
                var dashboard = Dashboard(phone);
                var screen = phone.Do("tap " + Button(dashboard, "Xây dựng không phép").Tap);
                Assert.Contains("[DanhSachViPhamKhongPhepView]", screen);
                Assert.Equal(Button(dashboard, "Xây dựng không phép").Figure, Regex.Matches(phone.WaitFor("77 Phan Văn Trị"), "Số lượt kiểm tra").Count);
                screen = phone.Do("tap " + In(phone.WaitFor("77 Phan Văn Trị"), "77 Phan Văn Trị", "Số lượt kiểm tra"));
                Assert.Contains("[LichSuKiemTraView]", screen);
                Assert.Contains("Vi phạm", phone.WaitFor("Lần kiểm tra thứ 1"));
                phone.Do("back");
                phone.Do("back");
                screen = phone.Do("tap " + Button(phone.Screen, "Xây dựng sai phép").Tap);
                Assert.Contains("[DanhSachViPhamSaiPhepView]", screen);
                Assert.Equal(Button(dashboard, "Xây dựng sai phép").Figure, Regex.Matches(phone.WaitFor("98/GPXD"), "Số lượt kiểm tra").Count);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The unregistered building (sites without a permit) opens a site's inspections by its address.
        [Fact]
        public void UnpermittedBuildingOpensItsInspections()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = phone.Do("tap " + Button(Dashboard(phone), "Xây dựng không phép", 1).Tap);
                Assert.Contains("[DanhSachXayDungKhongPhepView]", screen);
                screen = phone.Do("tap " + In(phone.WaitFor("77 Phan Văn Trị"), "77 Phan Văn Trị", "Số lượt kiểm tra"));
                Assert.Contains("[LichSuKiemTraView]", screen);
                Assert.Contains("Lần kiểm tra thứ 1", phone.WaitFor("Lần kiểm tra thứ 1"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // Decisions carried out and not yet, each list with its own.
        [Fact]
        public void DecisionsCarriedOutAndNot()
        {
            using (var phone = PhoneApp.Start())
            {
                var dashboard = Dashboard(phone);
                var screen = phone.Do("tap " + Button(dashboard, "Đã thực hiện").Tap);
                Assert.Contains("[DanhSachQuyetDinhView]", screen);
                screen = phone.WaitFor("18/QĐ-XPHC");
                Assert.Contains("Thi hành: ", screen);
                Assert.DoesNotContain("21/QĐ-XPHC", screen);
                phone.Do("back");
                screen = phone.Do("tap " + Button(phone.Screen, "Chưa thực hiện").Tap);
                Assert.Contains("21/QĐ-XPHC", phone.WaitFor("21/QĐ-XPHC"));
                Assert.DoesNotContain("18/QĐ-XPHC", phone.Screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A reminder's count opens its reports, and a report its detail.
        [Fact]
        public void ReminderOpensReportDetail()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Dashboard(phone);
                var inTime = Regex.Match(screen, @"Phản ánh chưa xử lý\n#\d+ \[\d+\]\n(#\d+) \[(\d+)\]");
                Assert.True(int.Parse(inTime.Groups[2].Value) > 0);
                screen = phone.Do("tap " + inTime.Groups[1].Value);
                Assert.Contains("[Lst_ThongKe_PhanAnhView]", screen);
                screen = phone.WaitFor("12 Lê Đức Thọ");
                screen = phone.Do("tap " + In(screen, "12 Lê Đức Thọ", "[Chi tiết]"));
                Assert.Contains("[ChiTietPhanAnhVPXDView]", screen);
                Assert.Contains("Công trình đổ thêm sàn tầng 4", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The sites not yet inspected, and the units' supervision figures.
        [Fact]
        public void NotInspectedSitesAndUnits()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = phone.Do("tap " + Button(Dashboard(phone), "Công trình chưa kiểm tra").Tap);
                Assert.Contains("[ChuaKiemTraListView]", screen);
                Assert.Contains("131/GPXD | Bùi Văn Giang", phone.WaitFor("131/GPXD"));
                Assert.DoesNotContain("125/GPXD", phone.Screen);
                phone.Do("back");
                screen = phone.Do("tap Giám sát theo đơn vị");
                Assert.Contains("[GiamSatTheoDonViView]", screen);
                Assert.Contains("UBND Phường 1 | Đã cấp phép duyệt | 3", phone.WaitFor("UBND Phường 1"));
                Assert.Equal(0, phone.Crashes);
            }
        }
    }
}
