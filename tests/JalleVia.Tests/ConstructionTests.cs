/*
 * Runs the app's construction-violation menu end to end: each test starts a phone, opens one entry
 * of the "Xử lý xây dựng" menu, acts on its screens, then checks both what the screen shows and
 * the rows the services keep in the shared store. Report adds a report at its own house number on
 * Phan Văn Trị in a given state, AsWardOfficer switches to another user mid-test, and Handle picks
 * a report's handling choice. Because the class is in the xUnit "app" collection, its tests share
 * one ServicesFixture and do not run in parallel with the collection's other tests, so rows one
 * test inserts stay visible to the tests that follow. Each test therefore uses house numbers no
 * other test uses (201, 211 to 214, 221, 231), so a row can be found by its address.
 */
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
    // Construction-violation handling from the side menu's "Xử lý xây dựng", from
    // the start. Reports handled here are the tests' own (added to the store); sites and permits are the seed's.
    [Collection("app")]
    public class ConstructionTests
    {
        /// <summary>
        /// The services' in-memory store, shared by every test in the collection; tests read and
        /// write it directly to set up rows and to check what a screen's save kept.
        /// </summary>
        readonly Store store;

        /// <summary>
        /// xUnit passes in the collection's fixture, so every test class in the "app" collection
        /// sees the same server and store.
        /// </summary>
        public ConstructionTests(ServicesFixture services) { store = services.Server.Store; }

        /// <summary>A report at its own address (SoNha on Phan Văn Trị, Phường 3) in that state, made now; from state 2 on, with its record.</summary>
        JObject Report(string soNha, int state) => store.Insert("qlxd_reports", new JObject(state < 2 ? new JProperty[0] : new[]
        {
            new JProperty("SoBB", soNha), new JProperty("SufixSoBB", "BB-XD"), new JProperty("NguoiXuLyBB", "Trần Văn Bình"),
            new JProperty("NgayLapBB", DateTime.Now.ToString(Store.DateFormat)), new JProperty("NoiDungXuLyBB", "Biên bản số " + soNha),
        })
        {
            // A permit ID of 0 ties the report to no permit, and MaPhuong "26882" is the code the
            // tests pair with Phường 3 (also asserted for an inspection there). Below state 2 the
            // object starts with no properties; from state 2 on it starts with the five record
            // fields, so Report("221", 2) gets SoBB "221", suffix BB-XD and the text "Biên bản số
            // 221". Either way the initializer then adds these fields, and the test later reads
            // the row's ID back as a long.
            ["GiayPhepXayDungID"] = 0, ["ChuDauTu"] = "Hộ số " + soNha, ["SoNha"] = soNha, ["DuongID"] = 4, ["TenDuong"] = "Phan Văn Trị",
            ["MaPhuong"] = "26882", ["TenPhuong"] = "Phường 3", ["MaQuan"] = "785", ["TenQuan"] = "Huyện Mẫu",
            ["DiaChi"] = soNha + " Phan Văn Trị, Phường 3, Huyện Mẫu", ["ViTri"] = soNha + " Phan Văn Trị, Phường 3",
            ["NoiDungPhanAnh"] = "Phản ánh công trình số " + soNha, ["ThongTinNguoiPhanAnh"] = "Ẩn danh",
            ["ThoiGianPhanAnh"] = DateTime.Now.ToString(Store.DateFormat), ["LoaiViPhamID"] = 2, ["MaLoaiViPham"] = "XDSP",
            ["TenLoaiViPham"] = "Xây dựng sai phép", ["UrlFilePhanAnh"] = "Upload/PhanAnh/pa_3001.jpg@", ["TinhTrangID"] = state,
        }, "ID");

        /// <summary>Logs in and opens the entry of the construction menu (1 inspect ... 8 spam list).</summary>
        static string Open(PhoneApp phone, int entry)
        {
            // Reaches the construction menu through the repairs tests' helper and fails right
            // there if the main view does not appear, rather than at a later tap.
            Assert.Contains("[XuLyViPhamMainView]", RepairsTests.Open(phone, "Xử lý xây dựng", null));
            // Entries are tapped by their on-screen number; the tests rely on this order: 1
            // inspect, 2 handle reports, 3 decisions, 4 enforcement, 5 start dates, 6 lookup, 7
            // site history, 8 spam.
            return phone.Do("tap #" + entry);
        }

        /// <summary>Logs out and opens the construction menu's entry as the ward officer of Phường 1 (canbophuong, past the first log-in).</summary>
        string AsWardOfficer(PhoneApp phone, int entry)
        {
            // The user row is edited before logging in, so the log-in below already sees it as
            // past its first log-in, with a phone number.
            var user = store.Find("users", "UserName", "canbophuong");
            user["ISFIRST"] = false; // as after its first log-in, which gave its phone
            user["Phone"] = "0903000104";
            // Logs the current user out through the side menu before logging in again, so the same
            // phone keeps running and its crash count covers both users.
            phone.Do("menu");
            phone.Do("tap Đăng xuất");
            phone.Do("Không");
            phone.LogIn("canbophuong", "359746");
            phone.Do("menu");
            phone.Do("tap Xử lý xây dựng");
            // The same menu entry is reopened as the new user, so a test can compare what each
            // user's list shows.
            return phone.Do("tap #" + entry);
        }

        /// <summary>Opens a report's handling choices and picks one: 0 record, 1 reply, 2 on the spot, 3 transfer, 4 spam.</summary>
        static string Handle(PhoneApp phone, string row, int choice)
        {
            var screen = phone.Do("tap " + In(phone.WaitFor(row), row, "[Xử lý]"));
            // Each handling choice is a line holding only an image button; Multiline lets ^ and $
            // match per line, and choice indexes them in screen order, so 0 to 4 map to record,
            // reply, on the spot, transfer and spam.
            var images = Regex.Matches(screen, @"^(#\d+) \[image\]$", RegexOptions.Multiline);
            return phone.Do("tap " + images[choice].Groups[1].Value);
        }

        // A site is inspected against its permit (its last inspection shown) with a photo; the inspection is kept and counted on its row.
        [Fact]
        public void SiteIsInspectedAgainstItsPermit()
        {
            using (var phone = PhoneApp.Start())
            {
                Open(phone, 1);
                // Inspections of permit 1003 are counted before the new one is saved, so the check
                // below does not depend on how many other tests inspected it; the row opened is
                // 98/GPXD, whose inspections are kept under that permit ID.
                var before = store.Where("qlxd_inspections", "GiayPhepXayDungID", 1003).Count;
                var screen = phone.Do("tap Đang xây dựng");
                screen = phone.Do("tap " + In(phone.WaitFor("98/GPXD"), "98/GPXD", "[Xử lý]"));
                Assert.Contains("[KiemTraCongTrinhView]", screen);
                Assert.Contains("Chủ đầu tư: Ngô Thị Hạnh", screen);
                // The last inspection's inspector is shown in parentheses after a dash.
                Assert.Contains(" - Phạm Minh Đức)", screen);
                phone.Do("type Số biên bản = 31");
                phone.Do("type Kí hiệu = BB-KT");
                phone.Do("type Nội dung kiểm tra = Đang xây tầng 3, đúng giấy phép");
                phone.Photo("Đính kèm ảnh chụp");
                screen = phone.Do("tap Cập nhật");
                Assert.Contains("toast: Lưu thành công", screen);
                var kept = store.Where("qlxd_inspections", "GiayPhepXayDungID", 1003);
                Assert.Equal(before + 1, kept.Count);
                // FileBB may be absent, and the null-coalescing keeps Contains from throwing; the
                // saved row must hold both the typed text and a .jpg file.
                Assert.Contains(kept, i => (string)i["NoiDungXuLyBB"] == "Đang xây tầng 3, đúng giấy phép" && ((string)i["FileBB"] ?? "").Contains(".jpg"));
                // The row's counter must show the new total; with two inspections before, the test
                // waits for "Số lượt kiểm tra: 3".
                Assert.Contains("Số lượt kiểm tra: " + (before + 1), phone.WaitFor("Số lượt kiểm tra: " + (before + 1)));
                AsWardOfficer(phone, 1); // a ward officer's permits are its ward's
                phone.Do("tap Đang xây dựng");
                // The scroll output is added so the check covers rows below the first screen as
                // well.
                Assert.DoesNotContain("98/GPXD", phone.WaitFor("125/GPXD") + phone.Do("scroll"));
                Assert.Contains("140/GPXD", phone.Screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A site without a permit is inspected at its address once the record's number, sign and a photo are given.
        [Fact]
        public void UnpermittedInspectionNeedsRecordAndPhoto()
        {
            using (var phone = PhoneApp.Start())
            {
                Open(phone, 1);
                var screen = phone.Do("tap Kiểm tra không phép");
                // Opens the last image button on the tab, the one that gives an empty form, as the
                // blank Chủ đầu tư entry confirms.
                screen = phone.Do("tap " + Regex.Matches(screen, @"^(#\d+) \[image\]$", RegexOptions.Multiline).Cast<Match>().Last().Groups[1].Value);
                Assert.Contains("entry (Chủ đầu tư): _", screen);
                phone.Do("type Chủ đầu tư = Hồ Văn Tâm");
                phone.Do("type Số nhà = 58");
                phone.Do("pick phuong = Phường 3");
                phone.Do("pick duong = Phan Văn Trị");
                phone.Do("type Số thửa = 12");
                phone.Do("type Số tờ = 30");
                phone.Do("type Diện tích = 80");
                phone.Do("type Nội dung kiểm tra = Xây thêm tầng không phép");
                // Each save reports only the first missing field, in this order: record number,
                // then sign, then a file, so the test fills one at a time and checks each message.
                Assert.Contains("toast: Chưa nhập số biên bản", phone.Do("tap Cập nhật"));
                phone.Do("type Số biên bản = 32");
                Assert.Contains("toast: Chưa nhập kí hiệu", phone.Do("tap Cập nhật"));
                phone.Do("type Kí hiệu = BB-KT");
                Assert.Contains("toast: Vui lòng đính kèm thêm tập tin", phone.Do("tap Cập nhật"));
                phone.Photo("Đính kèm ảnh chụp");
                Assert.Contains("toast: Lưu thành công", phone.Do("tap Cập nhật"));
                // Single throws if no row, or more than one, has this investor, so the name must
                // be used by no other inspection in the store.
                var kept = store.All("qlxd_inspections").Single(i => (string)i["ChuDauTu"] == "Hồ Văn Tâm");
                Assert.Equal("XDKP", (string)kept["MaLoaiViPham"]);
                Assert.Equal("26882", (string)kept["MaPhuong"]);
                Assert.Contains("58 Phan Văn Trị, Phường 3", phone.WaitFor("58 Phan Văn Trị"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The update list holds the sites not yet finished; a permit's start and completion dates are kept as picked (day first) and the site leaves the list.
        [Fact]
        public void StartDateIsUpdated()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 5);
                // A site that has started but not finished stays in the list, so 140/GPXD must
                // show beside 131/GPXD.
                Assert.Contains("140/GPXD", phone.WaitFor("131/GPXD")); // a site under way, whose completion is still to come
                screen = phone.Do("tap " + In(phone.WaitFor("131/GPXD"), "131/GPXD", "[Xử lý]"));
                Assert.Contains("[CapNhatCongTrinhView]", screen);
                // Saving with no date picked is refused.
                Assert.Contains("toast: Chưa chọn ngày", phone.Do("tap Cập nhật"));
                // Dates are picked day first; 05/12/2026 read month first would be 12 May, so the
                // assertions on 5 and 10 December tell the two readings apart.
                phone.Do("pick date = 05/12/2026");
                phone.Do("pick date#2 = 10/12/2026");
                screen = phone.Do("tap Cập nhật");
                Assert.Contains("toast: Lưu thành công", screen);
                // Permit 1002 is the one shown as 131/GPXD; both its dates are read back through
                // Store.Date.
                Assert.Equal(new DateTime(2026, 12, 5), Store.Date(store.Find("qlxd_permits", "ID", 1002)["NgayKhoiCong"]));
                Assert.Equal(new DateTime(2026, 12, 10), Store.Date(store.Find("qlxd_permits", "ID", 1002)["NgayHoanThanh"]));
                // Once both dates are set the site is finished and the list shown after saving no
                // longer holds it.
                Assert.DoesNotContain("131/GPXD", phone.WaitFor("[DanhSachGiayPhepXDView]"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A permitted site opens on the map with the device and the site; one without a permit opens directions.
        [Fact]
        public void SiteOnMapAndDirections()
        {
            using (var phone = PhoneApp.Start())
            {
                Open(phone, 1);
                phone.Do("tap Đang xây dựng");
                var screen = phone.Do("tap " + In(phone.WaitFor("125/GPXD"), "125/GPXD", "[Bản đồ]"));
                Assert.Contains("[MapXayDungView]", screen);
                // The site's pin is named by its violation kind and index; the device's pin is
                // "pin -1".
                screen = phone.WaitFor("pin XDSP_0");
                Assert.Contains("pin -1", screen);
                phone.Do("back");
                screen = phone.Do("tap Kiểm tra không phép");
                screen = phone.Do("tap " + In(phone.WaitFor("9 Quang Trung"), "9 Quang Trung", "[Bản đồ]"));
                // A site without a permit has no map view; directions open in Google Maps from the
                // device's position to the address built from house number, street and ward.
                Assert.Contains("launch: http://maps.google.com/?saddr=", screen);
                Assert.Contains("&daddr=9+Quang Trung+Phường 1", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A new report gets its record drawn up (its type shown as chosen) with a photo, and is then in the decision list.
        [Fact]
        public void ReportGetsItsRecord()
        {
            // State 1 is a new report, so it appears in the list of reports to handle.
            var report = Report("201", 1);
            using (var phone = PhoneApp.Start())
            {
                Open(phone, 2);
                var screen = Handle(phone, "201 Phan Văn Trị", 0);
                Assert.Contains("[LapBienBanView]", screen);
                // The chosen type, Sai phép, follows the unselected "Không vi phạm" button,
                // matching the report's XDSP kind.
                Assert.Contains("[Không vi phạm]\nSai phép\n", screen);
                phone.Do("type Số biên bản = 41");
                phone.Do("type Kí hiệu = BB-XD");
                phone.Do("type Nội dung biên bản = Xây vượt tầng");
                // The check for the inspecting members runs after number, sign and content are
                // filled.
                Assert.Contains("toast: Chưa nhập thành phần kiểm tra", phone.Do("tap Cập nhật"));
                phone.Do("type Thành phần kiểm tra = Trần Văn Bình");
                phone.Photo("Đính kèm ảnh chụp");
                screen = phone.Do("tap Cập nhật");
                Assert.Contains("toast: Lưu thành công", screen);
                // A record moves the report to state 2 and overwrites its record number with the
                // typed 41.
                Assert.Equal(2, (int)report["TinhTrangID"]);
                Assert.Equal("41", (string)report["SoBB"]);
                // After saving, the list reopens without the recorded report.
                Assert.DoesNotContain("201 Phan Văn Trị", phone.WaitFor("[DanhSachTraCuuView]"));
                phone.Do("back");
                // Entry 3 lists recorded reports, showing the record as number and suffix,
                // 41/BB-XD.
                Assert.Contains("Số BB: 41/BB-XD", phone.Do("tap #3") + phone.WaitFor("201 Phan Văn Trị"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A reply, an on-the-spot handling, a transfer of the record and a spam mark each need their text and move the report.
        [Fact]
        public void OtherHandlingsMoveTheReport()
        {
            // All four reports start in state 1 and each gets a different handling below.
            var reports = new[] { Report("211", 1), Report("212", 1), Report("213", 1), Report("214", 1) };
            using (var phone = PhoneApp.Start())
            {
                Open(phone, 2);
                var screen = Handle(phone, "211 Phan Văn Trị", 1);
                Assert.Contains("[PhanHoiView]", screen);
                Assert.Contains("toast: Chưa nhập nội dung", phone.Do("tap Cập nhật"));
                phone.Do("type Nội dung xử lý = Đã nhắc chủ công trình");
                Assert.Contains("toast: Lưu thành công", phone.Do("tap Cập nhật"));

                Assert.Contains("[XuLyTaiChoView]", Handle(phone, "212 Phan Văn Trị", 2));
                phone.Do("type Nội dung xử lý = Buộc dọn vật liệu tại chỗ");
                Assert.Contains("toast: Lưu thành công", phone.Do("tap Cập nhật"));

                screen = Handle(phone, "213 Phan Văn Trị", 3);
                Assert.Contains("[ChuyenBienBanView]", screen);
                phone.Do("type Nội dung xử lý = Chuyển phường xử lý");
                // A transfer needs a target unit as well as its text.
                Assert.Contains("toast: Chưa chọn đơn vị", phone.Do("tap Cập nhật"));
                phone.Do("pick donVi = Phường 1");
                Assert.Contains("toast: Lưu thành công", phone.Do("tap Cập nhật"));

                Assert.Contains("[TinRacView]", Handle(phone, "214 Phan Văn Trị", 4));
                phone.Do("type Nội dung xử lý = Tin trùng");
                Assert.Contains("toast: Lưu thành công", phone.Do("tap Cập nhật"));

                // The states follow the reports' order: reply 6, on the spot 5, transfer 7, spam
                // 9.
                Assert.Equal(new[] { 6, 5, 7, 9 }, reports.Select(r => (int)r["TinhTrangID"]));
                Assert.Equal("Đã nhắc chủ công trình", (string)reports[0]["NoiDungPhanHoi"]);
                Assert.Equal("Tin trùng", (string)reports[3]["NoiDungXLTinRac"]);
                // The report was transferred to Phường 1, so Phường 1's ward officer sees it among
                // the reports to handle, with the transfer text and its state.
                AsWardOfficer(phone, 2); // the unit it was transferred to handles it
                Assert.Contains("Chuyển phường xử lý | Đã chuyển biên bản", phone.WaitFor("213 Phan Văn Trị"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A decision is added to a recorded report and issued; the report then waits for its enforcement.
        [Fact]
        public void PenaltyDecisionIsIssued()
        {
            // State 2 carries a record, so the report is listed under decisions.
            var report = Report("221", 2);
            using (var phone = PhoneApp.Start())
            {
                Open(phone, 3);
                var screen = phone.Do("tap " + In(phone.WaitFor("221 Phan Văn Trị"), "221 Phan Văn Trị", "[Xử lý]"));
                screen = phone.Do("tap Lập quyết định");
                Assert.Contains("[LapQuyetDinhView]", screen);
                // Saving with no decision added is refused, and adding one without a type is
                // refused too.
                Assert.Contains("toast: Vui lòng thêm quyết định!", phone.Do("tap Cập nhật"));
                Assert.Contains("toast: Vui lòng chọn loại quyết định", phone.Do("tap Thêm quyết định"));
                phone.Do("pick Chọn loại quyết định = Đình chỉ thi công"); // added by mistake, deleted below while 61 is edited
                phone.Do("type Số = 60");
                phone.Do("type Kí hiệu = QĐ-ĐC");
                phone.Do("type Nội dung = Đình chỉ");
                phone.Photo("Đính kèm ảnh chụp");
                phone.Do("tap Thêm quyết định");
                phone.Do("pick Chọn loại quyết định = Xử phạt vi phạm hành chính");
                phone.Do("type Số = 61");
                phone.Do("type Kí hiệu = QĐ-XPHC");
                phone.Do("type Nội dung = Phạt 30 triệu đồng");
                phone.Do("pick date = " + DateTime.Today.AddDays(-2).ToString("dd/MM/yyyy"));
                phone.Photo("Đính kèm ảnh chụp");
                Assert.Contains("Số QĐ: 61/QĐ-XPHC", phone.Do("tap Thêm quyết định"));
                // Taps the button right after the 61 line, which opens it for editing.
                phone.Do("tap " + Regex.Match(phone.Screen, @"61/QĐ-XPHC\n(#\d+) ").Groups[1].Value);
                // Skips 60's image and taps the button after it, deleting decision 60 while 61 is
                // being edited.
                phone.Do("tap " + Regex.Match(phone.Screen, @"60/QĐ-ĐC\n#\d+ \[image\]\n(#\d+) ").Groups[1].Value);
                phone.Do("type Nội dung = Phạt 35 triệu đồng");
                Assert.Contains("[Thêm quyết định]", phone.Do("tap Lưu")); // the form is left for a new one
                Assert.Contains("toast: Lưu thành công", phone.Do("tap Cập nhật"));
                // Issuing moves the report to state 3, and Single proves the deleted decision 60
                // was not kept.
                Assert.Equal(3, (int)report["TinhTrangID"]);
                var decision = store.Where("qlxd_decisions", "PhanAnhID", (long)report["ID"]).Single();
                Assert.Equal("61", (string)decision["SoQD"]);
                Assert.Equal("Phạt 35 triệu đồng", (string)decision["NoiDungXuLyQD"]); // the edit is kept
                Assert.Equal(DateTime.Today.AddDays(-2), Store.Date(decision["NgayLapQD"])); // the day picked
                phone.Do("back");
                // Entry 4 lists decisions waiting for enforcement, where the report now appears.
                Assert.Contains("Quyết định số 61", phone.Do("tap #4") + phone.WaitFor("221 Phan Văn Trị"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The enforcement of a decision is recorded with its text and a photo.
        [Fact]
        public void EnforcementIsRecorded()
        {
            // State 3 with a linked decision puts the report in the enforcement list; PhanAnhID
            // ties the decision to the report's ID.
            var report = Report("231", 3);
            var decision = store.Insert("qlxd_decisions", new JObject
            {
                ["PhanAnhID"] = report["ID"], ["SoQD"] = "71", ["SufixSoQD"] = "QĐ-XPHC", ["LoaiQD"] = "Xử phạt vi phạm hành chính",
                ["NoiDungXuLyQD"] = "Buộc tháo dỡ phần sai phép", ["NgayLapQD"] = DateTime.Now.AddDays(-2).ToString(Store.DateFormat),
                ["FileQD"] = "Upload/QuyetDinh/qd_71.pdf@",
            }, "QuyetDinhID");
            using (var phone = PhoneApp.Start())
            {
                Open(phone, 4);
                var screen = phone.Do("tap " + In(phone.WaitFor("231 Phan Văn Trị"), "231 Phan Văn Trị", "[Xử lý]"));
                Assert.Contains("[ThiHanhQuyetDinhView]", screen);
                // The decision's number is shown with its suffix.
                Assert.Contains("Số QĐ: 71/QĐ-XPHC", screen);
                // Content is checked before the file, so each is refused in turn.
                Assert.Contains("toast: Chưa nhập nội dung", phone.Do("tap Cập nhật"));
                phone.Do("type Nội dung = Đã tháo dỡ xong");
                Assert.Contains("toast: Vui lòng đính kèm thêm tập tin", phone.Do("tap Cập nhật"));
                phone.Photo("Đính kèm ảnh chụp");
                Assert.Contains("toast: Lưu thành công", phone.Do("tap Cập nhật"));
                // Enforcement moves the report to state 4 and stamps the decision with an
                // enforcement date and text.
                Assert.Equal(4, (int)report["TinhTrangID"]);
                Assert.NotNull(Store.Date(decision["NgayThiHanhQD"]));
                Assert.Equal("Đã tháo dỡ xong", (string)decision["NoiDungThiHanhQD"]);
                // The enforced report leaves the list shown after saving.
                Assert.DoesNotContain("231 Phan Văn Trị", phone.WaitFor("[DanhSachThiHanhQuyetDinhView]"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The lookup's filter is cleared; it finds reports by address and opens one's detail; the spam list holds the spam.
        [Fact]
        public void LookUpAndSpamList()
        {
            using (var phone = PhoneApp.Start())
            {
                Open(phone, 6);
                // Filtering by the new-report state and the Sai phép kind hides 77 Phan Văn Trị.
                phone.Do("tap Lọc");
                phone.Do("tap Mới phản ánh");
                phone.Do("tap Sai phép");
                Assert.DoesNotContain("77 Phan Văn Trị", phone.Do("tap Lọc dữ liệu"));
                Assert.Contains("77 Phan Văn Trị", phone.Do("tap Xóa lọc")); // the status and kind chosen are cleared too
                // Typing alone does not search; the enter below runs it.
                phone.Do("type timKiem = Quang Trung");
                var screen = phone.Do("enter timKiem");
                Assert.Contains("9 Quang Trung, Phường 1", screen);
                Assert.DoesNotContain("Lê Đức Thọ", screen);
                screen = phone.Do("tap " + In(screen, "9 Quang Trung", "[Chi tiết]"));
                Assert.Contains("[ChiTietPhanAnhVPXDView]", screen);
                // The detail shows the decisions linked to the report.
                Assert.Contains("Quyết định số 21/QĐ-XPHC", screen);
                // Two backs leave the detail and the lookup, reaching the menu, where #8 is the
                // spam list.
                phone.Do("back");
                phone.Do("back");
                screen = phone.Do("tap #8");
                Assert.Contains("== Tin rác", screen);
                Assert.Contains("Thử nghiệm gửi phản ánh", phone.WaitFor("Thử nghiệm gửi phản ánh"));
                // Reports not marked as spam stay out of the spam list.
                Assert.DoesNotContain("Xây tường bao lấn hẻm", phone.Screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A permitted site's history lists its reports; a site without a permit, found on its tab, lists its inspections.
        [Fact]
        public void SiteHistory()
        {
            using (var phone = PhoneApp.Start())
            {
                var screen = Open(phone, 7);
                Assert.Contains("[LichSuCongTrinhView]", screen);
                // The icon-f375 button is found by its icon rather than a fixed number, since the
                // numbers shift with the screen.
                screen = phone.Do("tap " + Regex.Match(screen, @"(#\d+) \[icon-f375\]").Groups[1].Value);
                screen = phone.Do("tap " + In(phone.WaitFor("125/GPXD"), "125/GPXD", "icon-e88eSố lượt phản ánh"));
                Assert.Contains("[LichSuPhanAnhView]", screen);
                Assert.Contains("Lần phản ánh thứ 1", phone.WaitFor("Thi công ban đêm"));
                phone.Do("back");
                // Sites without a permit are on a separate tab, listed by address, and their row
                // opens inspections instead of reports.
                screen = phone.Do("tap Không phép");
                screen = phone.Do("tap " + Regex.Match(screen, @"(#\d+) \[icon-f375\]").Groups[1].Value);
                screen = phone.Do("tap " + In(phone.WaitFor("77 Phan Văn Trị"), "77 Phan Văn Trị", "icon-e88eSố lượt kiểm tra"));
                Assert.Contains("[LichSuKiemTraView]", screen);
                Assert.Contains("Lần kiểm tra thứ 1", phone.WaitFor("Lần kiểm tra thứ 1"));
                Assert.Equal(0, phone.Crashes);
            }
        }
    }
}
