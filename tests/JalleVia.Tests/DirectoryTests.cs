using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Services;
using Xunit;

namespace JalleVia.Tests
{
    // The staff directory, search and weekly schedule tabs, and a record's attachments, from the start.
    [Collection("app")]
    public class DirectoryTests
    {
        readonly Store store;

        public DirectoryTests(ServicesFixture services) { store = services.Server.Store; }

        /// <summary>Starts the app and logs in with the user's activation code; the dashboard is on top.</summary>
        static PhoneApp LogIn(string user = "lanhdao", string code = "482913")
        {
            var phone = PhoneApp.Start();
            Assert.Contains("[Dashboard_MainView]", phone.LogIn(user, code));
            return phone;
        }

        /// <summary>Opens the directory's unit/position filter, ticks the items (a tab's name switches tabs) and applies it.</summary>
        static string Filter(PhoneApp phone, params string[] taps)
        {
            phone.Do("tap icon-e6a2");
            foreach (var tap in taps) phone.Do("tap " + tap);
            return phone.Do("tap Đồng ý");
        }

        // The directory narrowed to a unit, then to a position in it; a contact's call and mail.
        [Fact]
        public void DirectoryFiltersByUnitAndPositionAndReachesAContact()
        {
            using (var phone = LogIn())
            {
                phone.Do("tap DanhBaView");
                var screen = phone.WaitFor("Võ Thị Hoa");
                Assert.Contains("-- L --", screen);
                screen = Filter(phone, "Phòng Quản lý đô thị");
                Assert.Contains("Lê Thị Cúc", screen);
                Assert.Contains("Phạm Minh Đức", screen);
                Assert.DoesNotContain("Trần Văn Bình", screen);
                screen = Filter(phone, "Chức vụ", "Chuyên viên");
                Assert.DoesNotContain("Lê Thị Cúc", screen);
                Assert.Contains("Phạm Minh Đức | local_phone | 0903000103", screen);
                phone.Do("tap Phạm Minh Đức");
                Assert.Contains("open: tel:0903000103", phone.Do("tap ic_phone_primary.png"));
                Assert.Contains("open: sms:0903000103", phone.Do("tap ic_sms_primary.png"));
                Assert.Contains("open: mailto:duc.pm@district.example", phone.Do("tap ic_mail_primary.png"));
                screen = phone.Do("tap ic_TraoDoi_primary.png");
                Assert.Contains("[ChatingPrivatedView]", screen);
                Assert.Contains("Phạm Minh Đức", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The directory's search: accents and case are ignored, no match shows the empty notice, an empty search brings all back.
        [Fact]
        public void DirectorySearchIgnoresAccentsAndCase()
        {
            using (var phone = LogIn())
            {
                phone.Do("tap DanhBaView");
                phone.WaitFor("Võ Thị Hoa");
                phone.Do("type inputTimKiem = DUC");
                var screen = phone.Do("tap icon-f375");
                Assert.Contains("Phạm Minh Đức", screen);
                Assert.DoesNotContain("Lê Thị Cúc", screen);
                phone.Do("type inputTimKiem = Nguyễn");
                Assert.Contains("Không tìm thấy kết quả", phone.Do("tap icon-f375"));
                phone.Do("tap icon-f2c0");
                screen = phone.Do("tap icon-f375");
                Assert.DoesNotContain("Không tìm thấy kết quả", screen);
                Assert.Equal(4, new[] { "Lê Thị Cúc", "Phạm Minh Đức", "Trần Văn Bình", "Võ Thị Hoa" }.Count(screen.Contains));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The directory's filter: positions run over the whole directory when the chosen units hold nobody; a unit alone that
        // holds nobody empties the list; no choice left shows everyone.
        [Fact]
        public void DirectoryFilterFallsBackToTheWholeDirectoryForPositions()
        {
            using (var phone = LogIn())
            {
                phone.Do("tap DanhBaView");
                phone.WaitFor("Võ Thị Hoa");
                var screen = Filter(phone, "UBND Phường 3", "Chức vụ", "Chuyên viên");
                Assert.Contains("Phạm Minh Đức", screen);
                Assert.Contains("Võ Thị Hoa", screen);
                Assert.DoesNotContain("Lê Thị Cúc", screen);
                Assert.Contains("Không tìm thấy kết quả", Filter(phone, "Chức vụ", "Chuyên viên"));
                screen = Filter(phone, "UBND Phường 3");
                Assert.Contains("Trần Văn Bình", screen);
                Assert.Contains("Lê Thị Cúc", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // An empty search is refused; documents and dossiers are found by a word; a document's attachment opens.
        [Fact]
        public void SearchFindsDocumentsAndDossiersByAWord()
        {
            using (var phone = LogIn())
            {
                phone.Do("tap TimKiemView");
                Assert.Contains("toast: Vui lòng nhập nội dung tìm kiếm.", phone.Do("tap icon-f375"));
                phone.Do("type inputTimKiem = trật tự");
                var screen = phone.Do("tap icon-f375");
                Assert.Contains("512/QLĐT | Công văn đôn đốc xử lý vi phạm trật tự đô thị | Loại văn bản: Công văn", screen);
                Assert.Contains("125/QĐ-UBND", screen);
                Assert.DoesNotContain("88/TB-UBND", screen);
                var size = store.GetFile("Upload/VanBan/CV-512-QLDT.pdf").Length;
                Assert.Contains("document: TK_VB_CV-512-QLDT.pdf (" + size + " bytes)", phone.Do("tap CV-512-QLDT.pdf"));
                phone.Do("tap Hồ sơ");
                phone.Do("type inputTimKiem = xay dung");
                screen = phone.Do("tap icon-f375");
                Assert.Contains("HS-0007 | Giấy phép xây dựng | Bùi Văn Sơn, 40 Dương Quảng Hàm, Phường 1", screen);
                Assert.Contains("HS-0001", screen);
                Assert.DoesNotContain("HS-0003", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The search's lists: 20 results a page, the next page on scrolling; no result shows the empty notice; an attachment
        // the services cannot give back is reported.
        [Fact]
        public void SearchPagesItsResultsAndReportsAFailedDownload()
        {
            Enumerable.Range(1, 23).Select(i => store.Insert("documents", new JObject
            {
                ["docId"] = 900 + i, ["docNum"] = i + "/TB-PL", ["subject"] = "Thông báo phân luồng giao thông số " + i, ["docType"] = "Thông báo",
                ["pubOrgName"] = "UBND Quận", ["docDate"] = DateTime.Today.AddDays(-i).ToString(Store.DateFormat),
                ["attachFileEntryDTOS"] = new JArray(new JObject { ["fileentryid"] = 9900 + i, ["title"] = "TB-PL-" + i + ".pdf", ["path"] = "Upload/VanBan/none.pdf" }),
            })).ToList();
            using (var phone = LogIn())
            {
                phone.Do("tap TimKiemView");
                phone.Do("type inputTimKiem = phân luồng");
                var screen = phone.Do("tap icon-f375");
                Assert.Contains("20/TB-PL", screen);
                Assert.DoesNotContain("21/TB-PL", screen);
                Assert.Contains("23/TB-PL", phone.Do("scroll"));
                Assert.Contains("toast: Tải không thành công", phone.Do("tap TB-PL-1.pdf"));
                phone.Do("type inputTimKiem = không có văn bản này");
                Assert.Contains("Không tìm thấy kết quả", phone.Do("tap icon-f375"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The user's week by day (later days left out), then the committee's.
        [Fact]
        public void ScheduleShowsTheWeekByDay()
        {
            using (var phone = LogIn())
            {
                var screen = phone.Do("tap Lịch công tác");
                Assert.Contains("-- " + DateTime.Today.ToString("dd/MM/yyyy") + " --", screen);
                Assert.Contains("08:00 | Giao ban công tác trật tự đô thị | person Trần Văn Bình | location_on Phòng họp số 1", screen);
                Assert.Contains("-- " + DateTime.Today.AddDays(1).ToString("dd/MM/yyyy") + " --", screen);
                Assert.DoesNotContain("Sơ kết công tác quý", screen);
                Assert.DoesNotContain("Họp rà soát hồ sơ cấp phép xây dựng", screen);
                Assert.Contains("10:00 | Họp rà soát hồ sơ cấp phép xây dựng", phone.Do("tap Ủy ban"));
                Assert.Equal(0, phone.Crashes);
            }
        }

        // The schedule's tab: a week with nothing shows the empty notice; the tab reloads each time it is shown again.
        [Fact]
        public void ScheduleReloadsEachTimeItIsShown()
        {
            using (var phone = LogIn("chuyenvien", "615208"))
            {
                Assert.Contains("Không tìm thấy kết quả", phone.Do("tap Lịch công tác"));
                store.Insert("schedules", new JObject
                {
                    ["nguoiDung"] = "chuyenvien", ["ngayhop"] = DateTime.Today.AddDays(2).ToString(Store.DateFormat), ["giohop"] = "15:00",
                    ["noidung"] = "Kiểm tra hồ sơ tồn đọng", ["diadiem"] = "Phòng Quản lý đô thị",
                }, "lichId");
                phone.Do("tap Trang chủ");
                var screen = phone.Do("tap Lịch công tác");
                Assert.Contains("15:00 | Kiểm tra hồ sơ tồn đọng", screen);
                Assert.DoesNotContain("Không tìm thấy kết quả", screen);
                Assert.Equal(0, phone.Crashes);
            }
        }

        // A followed report's photo and video open in the media viewer (saved, shared), its record file in the
        // document viewer.
        [Fact]
        public void AttachmentsOfARecordOpenInTheViewers()
        {
            store.Insert("violations", JObject.FromObject(new
            {
                ViPhamID = 0, Nhom = "HTDT", LoaiPAID = 2, TenLoaiViPham = "Hư hỏng hạ tầng", NoiDung = "Vỉa hè bị sụt lún", DiaChi = "77 Phan Huy Ích",
                MaPhuong = "26882", DonViID = 4, NgayPhanAnh = DateTime.Today.AddDays(-1).ToString(Store.DateFormat), HanXuLy = DateTime.Today.AddDays(2).ToString(Store.DateFormat),
                LoaiViPhamID = 4, DuongID = 22, TinhTrangID = 2, URL1 = "Upload/Images/hientruong.jpg", URL2 = "Upload/Videos/hientruong.mp4", NguoiQuanTam = new[] { 101 },
                SoBB = "5/BB-P03", NgayLapBB = DateTime.Today.ToString(Store.DateFormat), NoiDungXuLy = "Lập biên bản yêu cầu sửa vỉa hè", TenChuViPham = "Ban quản lý dự án",
                FileBB = "Upload/Files/bienban.pdf@Upload/Images/bb4.jpg@",
            }), "ViPhamID");
            using (var phone = LogIn())
            {
                phone.Do("menu");
                phone.Do("tap Xử lý phản ánh");
                phone.Do("tap Danh sách vi phạm quan tâm");
                phone.Do("tap Hạ tầng đô thị"); // the list opens on the first category; the report is of the second
                Assert.Contains("[ChiTietViPhamView]", phone.Do("tap hientruong.jpg"));
                Assert.Contains("== 1/2  [Modal_ViewMediaView]", phone.Do("tap hientruong.jpg"));
                Assert.Contains("share: 1/2: https://vptt.district.example/app.portal/SourceWeb/Upload/Images/hientruong.jpg", phone.Do("tap ic_share_white.png"));
                Assert.Contains("toast: Đã lưu tập tin", phone.Do("tap ic_download_white.png"));
                phone.Do("back");
                Assert.Contains("== 2/2  [Modal_ViewMediaView]", phone.Do("tap VideoClip.png"));
                Assert.Contains("SourceWeb/Upload/Videos/hientruong.mp4", phone.Do("tap ic_share_white.png"));
                phone.Do("back");
                Assert.Contains("bienban.pdf", phone.Do("tap Số biên bản"));
                var size = store.GetFile("Upload/Files/bienban.pdf").Length;
                Assert.Matches(@"document: Media_\d+\.pdf \(" + size + " bytes\\)", phone.Do("tap Mở tệp"));
                Assert.Equal(0, phone.Crashes);
            }
        }
    }
}
