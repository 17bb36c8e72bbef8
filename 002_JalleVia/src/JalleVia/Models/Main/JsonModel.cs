using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using SQLite;
namespace JalleVia.Models.Main
{
    /// <summary>
    /// Summary counts for reports (PA) and reports still not satisfied (PACHL), split into in-time
    /// (ConHan) and overdue (QuaHan). Tong_PA and Tong_PACHL are stored as given and are not
    /// computed from the split counts here.
    /// </summary>
    public class ObjectThongKePhanAnh
    {
        public int Key { get; set; }
        public int ConHan_PA { get; set; }
        public int QuaHan_PA { get; set; }
        public int ConHan_PACHL { get; set; }
        public int QuaHan_PACHL { get; set; }
        public int Tong_PA { get; set; }
        public int Tong_PACHL { get; set; }
        public List<VPTT.ThongKeViPham_TheoUser> PhanhAnhTheoUser { get; set; }
        public VPTT.ThongKePhanAnh_Model PhanhAnhChuaHaiLong { get; set; }
    }
    #region Màn hình trang chuá»§
    /// <summary>
    /// One tile on the home screen. Key is the SQLite primary key, so saving a second row with the
    /// same module key replaces the cached tile instead of adding a new one.
    /// </summary>
    public class HoSoCongViecModel
    {
        [PrimaryKey]
        public string Key { get; set; }
        public string TenModule { get; set; }
        /// <summary>
        /// Lưu mã icon trong Fontsawesome classicon
        /// VPHD - Hồ sơ xử lý - fa-building-o
        /// DHND - Đề nghị của người dân - fa-vcard-o
        /// VPDT - Vận động thu tiền - fa-credit-card
        /// MC - Một cửa - fa-file
        /// VPTT - Văn phòng thường trực - fa-user
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// In-time count. It is kept next to QuaHan and Tong exactly as received, and nothing here
        /// checks that ConHan plus QuaHan equals Tong.
        /// </summary>
        public int ConHan { get; set; }
        /// <summary>
        /// Quá hạn
        /// </summary>
        public int QuaHan { get; set; }
        public int Tong { get; set; }
    }
    #endregion
    #region Báo cáo thống kê
    /// <summary>
    /// Cached enterprise totals. The ID is AutoIncrement, so each insert adds a new row, and
    /// earlier rows with the same LoaiThongKe are not replaced.
    /// </summary>
    public class ThongKeDN_Tong
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string LoaiThongKe { get; set; }
        /// <summary>
        /// Every total is nullable, so a missing figure stays null and is not read as zero.
        /// Formatting code has to handle null.
        /// </summary>
        public int? TongSoTN { get; set; }
        public double? TongVonTN { get; set; }
        public int? TongSoNN { get; set; }
        public double? TongVonNN { get; set; }
        public int? TongSoNN_Von { get; set; }
        public double? TongVonNN_Von { get; set; }
        // Cập nhật dữ liệu theo ngày
        public string NgayCapNhat { get; set; }
    }
    /// <summary>
    /// Comparison of one statistic type with the previous year. It is not a table: it has no
    /// primary key attribute.
    /// </summary>
    public class ThongKeDN_Model
    {
        public string LoaiThongKe { get; set; }
        /// <summary>
        /// Counts are long here, while ThongKeDN_Tong uses int. Copying between the two needs a
        /// cast that can overflow.
        /// </summary>
        public long? TongSo { get; set; }
        public long? TongSoNamTruoc { get; set; }
        public double? TongVon { get; set; }
        public double? TongVonNamTruoc { get; set; }
        /// <summary>
        /// The ratio fields are passed through as received. No percentage is derived from the
        /// totals in this class.
        /// </summary>
        public double? TyLeSoLuong { get; set; }
        public double? TyLeVon { get; set; }
        public double? TyTrongSl { get; set; }
    }

    /// <summary>
    /// Dashboard block cached in SQLite and bound to the UI. Each setter goes through SetProperty,
    /// so bound views refresh when a value is assigned. MaLoaiChucNang is the key, so there is one
    /// row per function code.
    /// </summary>
    public class MainSQLiteModelObj : ObservableProperty
    {
        private int _conHan;
        private int _quaHan;
        private int _sapDenHan;
        private int _tong;
        private string _ghiChu;
        private string _extend;
        private int _tongGV;
        private int _conHanGV;
        private int _quaHanGV;

        /// <summary>
        /// TCT_CONGVIEC - Báo cáo thành phần
        /// TCT_NHACNHO - Báo cáo thành phần
        /// VPDT - Báo cáo thành phần
        /// HTCV - Báo cáo thành phần
        /// DENGHI - Biểu đồ tròn
        /// PHANANH - Biểu đồ tròn
        /// MOTCUA - Biểu đồ tròn
        /// TOANTHANHPHO - Biểu đồ tròn
        /// </summary>
        [PrimaryKey]
        public string MaLoaiChucNang { get; set; }
        /// <summary>
        /// Đến hạn
        /// </summary>
        public int ConHan
        {
            get { return _conHan; }
            set { SetProperty(ref _conHan, value); }
        }
        /// <summary>
        /// Quá hạn
        /// </summary>
        public int QuaHan
        {
            get { return _quaHan; }
            set { SetProperty(ref _quaHan, value); }
        }
        /// <summary>
        /// Sắp đến hạn
        /// </summary>
        public int SapDenHan
        {
            get { return _sapDenHan; }
            set { SetProperty(ref _sapDenHan, value); }
        }
        /// <summary>
        /// Tổng
        /// </summary>
        public int Tong
        {
            get { return _tong; }
            set { SetProperty(ref _tong, value); }
        }
        /// <summary>
        /// Ghi chú
        /// </summary>
        public string GhiChu
        {
            get { return _ghiChu; }
            set { SetProperty(ref _ghiChu, value); }
        }
        /// <summary>
        /// Đánh dấu xem có sử dụng dữ liệu đang xem không
        /// HTCV                :   Bước tiếp theo là
        /// THEODOI             :   Hiển thị dữ liệu từ thời điểm hiển thị HHtml hay load dữ liệu 1 lần mọi lúc
        /// DENGHI_THANGAN      :   Nếu True thì bind dữ liệu DashBoard_ThangAn - 5 ngày gần nhất
        /// PHANANH_THANGAN     :   Nếu True thì bind dữ liệu DashBoard_ThangAn - 5 ngày gần nhất
        /// </summary>
        public string Extend
        {
            get { return _extend; }
            set { SetProperty(ref _extend, value); }
        }
        /// <summary>
        /// The GV counts are kept next to the main counts with the same in-time, overdue and total
        /// meaning, and nothing links them.
        /// </summary>
        public int TongGV
        {
            get { return _tongGV; }
            set { SetProperty(ref _tongGV, value); }
        }
        public int ConHanGV
        {
            get { return _conHanGV; }
            set { SetProperty(ref _conHanGV, value); }
        }
        public int QuaHanGV
        {
            get { return _quaHanGV; }
            set { SetProperty(ref _quaHanGV, value); }
        }
    }
    /// <summary>
    /// One chart. TongHaiLong and LuotDanhGia are display strings, so any arithmetic has to parse
    /// them first.
    /// </summary>
    public class BieuDoObj
    {
        public string KeyChart { get; set; }
        public ObservableCollection<ChartDataModel> Chart_1 { get; set; }
        public string TongHaiLong { get; set; }
        public string LuotDanhGia { get; set; }
        public string LoaiChart { get; set; }
    }
    /// <summary>
    /// Pairs two satisfaction charts with the table rows shown under them.
    /// </summary>
    public class DanhGiaHaiLongObj
    {
        public string Key { get; set; }
        public string TenLoaiChart { get; set; }
        public BieuDoObj chartHaiLong_1 { get; set; }
        public BieuDoObj chartHaiLong_2 { get; set; }
        public List<ListHaiLong> lstHaiLongShow { get; set; }
    }
    /// <summary>
    /// The lowercase member names match the JSON keys, so renaming them changes deserialization
    /// unless a JsonProperty attribute is added.
    /// </summary>
    public class ListLoai
    {
        public int id { get; set; }
        public string tenLoaiTK { get; set; }
        /// <summary>
        /// Typed as object, so whatever JSON value arrives (string, null) is kept as is.
        /// </summary>
        public object url { get; set; }
        /// <summary>
        /// Links a type to its group through ListGroupLoai.id.
        /// </summary>
        public int parentID { get; set; }
        public int thuTu { get; set; }
    }
    /// <summary>
    /// Group of report types. IsVisible raises change notification so the group can be expanded or
    /// collapsed in the list.
    /// </summary>
    public class ListGroupLoai : ObservableProperty
    {
        private bool _isVisible;
        public int id { get; set; }
        public string tenLoaiTK { get; set; }
        public int thuTu { get; set; }

        public List<ListLoai> listLoai { get; set; }
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value); }
        }
    }
    /// <summary>
    /// Lưu 1 cột dữ liệu màn hình dashboard tin nóng
    /// </summary>
    public class ViPhamDashSQLiteModel
    {
        /// <summary>
        /// The primary key is the violation type id, so caching a type id that already exists
        /// overwrites its column.
        /// </summary>
        [PrimaryKey]
        /// <summary>
        /// Mã danh sách vi phạm
        /// </summary>
        public long IDLoaiPA { get; set; }
        public string TenLoaiPA { get; set; }
        /// <summary>
        /// Nullable counts: a type with no data keeps null rather than 0.
        /// </summary>
        public int? QuaHan { get; set; }
        public int? ConHan { get; set; }
        public int? DangXL { get; set; }
        /// <summary>
        /// Lưu mã icon trong Fontsawesome classicon
        /// PTH dieu 14 NNVP dồn ứ - fa-money - NNVP
        /// PTH Điều 15 Nguồn nước - Tỷ lệ che phủ - fa-forumbee-o - Nguồn nước
        /// PTH Điều 16 Phương pháp thu gom - fa-trash - PPTG
        /// PTH Điều 17 Phương pháp lưu chứa - fa-mixcloud - PPLC
        /// PTH Điều 18 Phương pháp vận chuyển - fa-level-up - PPVC
        /// PTH Điều 19 Phương pháp xử lý - fa-fort-awesome - PPXL
        /// PTH Điều 20 Nhân sự, phương tiện thu gom, xe 00h - fa-user - NS
        /// </summary>
        public string Icon { get; set; }
    }

    /// <summary>
    /// Bindable row that merges the fields of MucDoHaiLong and DanhSachHaiLong so one object can
    /// feed both the summary and the ranking list.
    /// </summary>
    public class DanhGiaHaiLong : ObservableProperty
    {
        /// <summary>
        /// Stored as double even though it is a count, to match MucDoHaiLong.
        /// </summary>
        private double _SoLuotDanhGia;
        private double _HaiLong;
        private int _SLHL;
        /// <summary>
        /// The TL fields are preformatted ratio strings. The matching SL fields hold the counts.
        /// </summary>
        private string _TLHL;
        private int _SLKHL;
        private string _TLKHL;
        private string _key;

        private int _stt;
        private string _TenDonVi;
        private int _SL;
        private string _Tyle;

        public double SoLuotDanhGia
        {
            get { return _SoLuotDanhGia; }
            set { SetProperty(ref _SoLuotDanhGia, value); }
        }
        public double HaiLong
        {
            get { return _HaiLong; }
            set { SetProperty(ref _HaiLong, value); }
        }
        public int SLHL
        {
            get { return _SLHL; }
            set { SetProperty(ref _SLHL, value); }
        }
        public string TLHL
        {
            get { return _TLHL; }
            set { SetProperty(ref _TLHL, value); }
        }
        public int SLKHL
        {
            get { return _SLKHL; }
            set { SetProperty(ref _SLKHL, value); }
        }
        public string TLKHL
        {
            get { return _TLKHL; }
            set { SetProperty(ref _TLKHL, value); }
        }
        public string key
        {
            get { return _key; }
            set { SetProperty(ref _key, value); }
        }
        public int stt
        {
            get { return _stt; }
            set { SetProperty(ref _stt, value); }
        }
        public string TenDonVi
        {
            get { return _TenDonVi; }
            set { SetProperty(ref _TenDonVi, value); }
        }
        public int SL
        {
            get { return _SL; }
            set { SetProperty(ref _SL, value); }
        }
        public string Tyle
        {
            get { return _Tyle; }
            set { SetProperty(ref _Tyle, value); }
        }
    }
    /// <summary>
    /// Bindable form of ListHaiLong for the per-unit ranking.
    /// </summary>
    public class DanhSachHaiLong : ObservableProperty
    {
        private int _stt;
        private string _TenDonVi;
        private int _SL;
        private string _Tyle;
        public int stt
        {
            get { return _stt; }
            set { SetProperty(ref _stt, value); }
        }
        public string TenDonVi
        {
            get { return _TenDonVi; }
            set { SetProperty(ref _TenDonVi, value); }
        }
        public int SL
        {
            get { return _SL; }
            set { SetProperty(ref _SL, value); }
        }
        public string Tyle
        {
            get { return _Tyle; }
            set { SetProperty(ref _Tyle, value); }
        }
    }
    /// <summary>
    /// Cached satisfaction summary with one row per key (primary key), so a new fetch for the same
    /// key replaces the old one.
    /// </summary>
    public class MucDoHaiLong
    {
        [PrimaryKey]
        public string key { get; set; }
        public double SoLuotDanhGia { get; set; }
        public double HaiLong { get; set; }
        public int SLHL { get; set; }
        public string TLHL { get; set; }
        public int SLKHL { get; set; }
        public string TLKHL { get; set; }
    }
    /// <summary>
    /// Same fields as MucDoHaiLong without key and totals, so it is not stored as a table.
    /// </summary>
    public class MucDoHaiLongQuanPhuong
    {
        public int SLHL { get; set; }
        public string TLHL { get; set; }
        public int SLKHL { get; set; }
        public string TLKHL { get; set; }
    }
    public class ListHaiLong
    {
        public int stt { get; set; }
        public string TenDonVi { get; set; }
        public int SL { get; set; }
        public string Tyle { get; set; }
    }
    /// <summary>
    /// Grouped list source. Key becomes the group header, and the items are copied once in the
    /// constructor.
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }
        /// <summary>
        /// Refers to the same Items collection, so later Add or Remove calls on the group show up
        /// through DanhBas too.
        /// </summary>
        public new System.Collections.Generic.IEnumerable<T> DanhBas { get; private set; }

        public Grouping(K key, System.Collections.Generic.IEnumerable<T> items)
        {
            Key = key;
            // Enumerates items once, so a null sequence throws here. An empty one gives an empty
            // group.
            foreach (var item in items)
                Items.Add(item);
            DanhBas = Items;
        }
    }
    #endregion
    #region Lịch công tác
    /// <summary>
    /// The total arrives as a string and is not parsed here.
    /// </summary>
    public class LichCongTacModel
    {
        public string Total { get; set; }
        public List<ListSchedule> ListSchedule { get; set; }
    }
    public class ListSchedule
    {
        public long Id { get; set; }
        public string Nguoichutri { get; set; }
        public string Tendangnhap { get; set; }
        public List<Dsthanhphanthamdu> Dsthanhphanthamdu { get; set; }
        /// <summary>
        /// Plain-text form of the attendees. It is separate from the structured Dsthanhphanthamdu
        /// list and is not kept in sync with it.
        /// </summary>
        public string Thanhphanthamdu { get; set; }
        public long UserId { get; set; }
        public string Noidung { get; set; }
        public string Phongban { get; set; }
        public DateTime? Ngayhop { get; set; }
        public string Giohop { get; set; }
        public string Diadiem { get; set; }
        public long PhongbanId { get; set; }
        /// <summary>
        /// Group header text in dd/MM/yyyy form, for example 05/03/2024. A schedule without a date
        /// gives an empty header.
        /// </summary>
        public string NameSort => Ngayhop?.ToString("dd/MM/yyyy").ToUpper() ?? string.Empty;
    }

    public class Dsthanhphanthamdu
    {
        public int id { get; set; }
        public string fullName { get; set; }
        public string email { get; set; }
        public string tendonvi { get; set; }
        public string chucvu { get; set; }
        public int donviId { get; set; }
        public string tendangnhap { get; set; }
    }
    #endregion
    #region Tin bài phát thanh
    /// <summary>
    /// One day in the week picker. Only IsActive notifies, so changes to DayOfWeek, Date or
    /// IsDateNow after binding are not shown.
    /// </summary>
    public class NgayTrongTuan : ObservableProperty
    {
        private bool _isActive;
        public int DayOfWeek { get; set; }
        public DateTime Date { get; set; }
        public bool IsDateNow { get; set; }
        public bool IsActive
        {
            get { return _isActive; }
            set { SetProperty(ref _isActive, value); }
        }
    }
    #endregion
    #region Tin nóng đơn vị
    /// <summary>
    /// Tin nóng đơn vị - Danh sách đơn vị
    /// </summary>
    public class List_TinNongDonVi : ObservableProperty
    {
        /// <summary>
        /// Sắp xếp dữ liệu nhanh hơn sử dụng
        /// </summary>
        [PrimaryKey]
        public int index { get; set; }
        /// <summary>
        ///   _DangXuLy.00 - _DangXuLy.20 - _DangXuLy.40 - _DangXuLy.60 - _DangXuLy.80
        ///   Dùng vẽ phần tiêu đề của từng nhóm dữ liệu
        /// </summary>
        public string dangXuLyCode { get; set; }
        /// <summary>
        /// Unit id is long here, while TinNongList_Param sends it as a string.
        /// </summary>
        public long donViId { get; set; }
        public string tenDonVi { get; set; }
        /// <summary>
        /// Count of reports being handled. The header text comes from dangXuLyCode, not from this
        /// number.
        /// </summary>
        public int dangXuLy { get; set; }
        /// <summary>
        /// PhanHoi
        /// Vi phạm
        /// Kiến nghị
        /// </summary>
        public string loai { get; set; }
    }
    /// <summary>
    /// Per-band total. DangXuLyCode is the primary key, so each band code is stored once, and
    /// DangXuLy is a string so the text can be shown directly.
    /// </summary>
    public class TinNongDonVi_Tong : ObservableProperty
    {
        private string _dangXuLy;
        /// <summary>
        ///   _DangXuLy.00 - _DangXuLy.20 - _DangXuLy.40 - _DangXuLy.60 - _DangXuLy.80
        ///   Dùng vẽ phần tiêu đề của từng nhóm dữ liệu
        /// </summary>
        [PrimaryKey]
        public string DangXuLyCode { get; set; }
        public long DonViId { get; set; }
        public string TenDonVi { get; set; }
        public string DangXuLy
        {
            get { return _dangXuLy; }
            set { SetProperty(ref _dangXuLy, value); }
        }
    }
    public class TinNongList_Param
    {
        /// <summary>
        /// Đơn vị 0 là lấy tất cả các đơn vị
        /// </summary>
        public string donViId { get; set; }
        /// <summary>
        /// Loại tin = PhanHoi, Vi pham, Kien nghi. Nếu để rỗng trả về tất cả các loại
        /// </summary>
        public string loaiXL { get; set; }
        /// <summary>
        /// Paging is left to the server, and no range is enforced here.
        /// </summary>
        public int page { get; set; }
        public int pageSize { get; set; }
    }
    #endregion
    #region Module
    /// <summary>
    /// Mục đích phục vụ dynamic menu trái
    /// </summary>
    public class MenuLeftModel
    {
        /// <summary>
        /// Items are identified by ID. UrlPage is the navigation target used when the menu item is
        /// chosen.
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// Tên chức năng
        /// </summary>
        public string TenChucNang { get; set; }
        /// <summary>
        /// Icon hiển thị trên giao diện
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// Địa chỉ trang được liên kết
        /// </summary>
        public Type UrlPage { get; set; }
    }
    public class TestBase64
    {
        public string fileID { get; set; }
        public string loaiFile { get; set; }
        public int UserID { get; set; }
        public int DonViID { get; set; }
    }
    /// <summary>
    /// The file content arrives in bytes as a base64 string and has to be decoded before use.
    /// </summary>
    public class Base64Recive
    {
        public string fileName { get; set; }
        public string bytes { get; set; }
    }
    #endregion
    #region Thiết lập module
    /// <summary>
    /// Thiết lập hiển thị module
    /// </summary>
    public class SettingModuleModel : ObservableProperty
    {
        /// <summary>
        /// Table of module layout settings. ID is the primary key, and ViTri gives the display
        /// order.
        /// </summary>
        private bool _use;
        [PrimaryKey]
        public int ID { get; set; }
        /// <summary>
        /// Mã key của module
        /// </summary>
        public string KeyModule { get; set; }
        public string TenModule { get; set; }
        /// <summary>
        /// Null user and unit ids allow a setting that is not bound to one user or unit.
        /// </summary>
        public int? UserId { get; set; }
        public int? DonViId { get; set; }
        /// <summary>
        /// Param is stored as raw text for the module to read.
        /// </summary>
        public string Param { get; set; }
        public int ViTri { get; set; }
        public bool Used
        {
            get { return _use; }
            // This setter raises PropertyChanged on every assignment, even when the value does not
            // change, unlike the SetProperty setters.
            set
            {
                _use = value;
                OnPropertyChanged(nameof(Used));
            }
        }
    }
    #endregion
    #region File image - Video
    /// <summary>
    /// Lưu thông tin media chụp mới nhất
    /// </summary>
    public class ThongTinMediaModel
    {
        /// <summary>
        /// GPS position and dimensions of the latest capture. Duration is meaningful only for
        /// video.
        /// </summary>
        public double Long { get; set; }
        public double Lat { get; set; }
        public double Width { get; set; }
        public double Length { get; set; }
        public TimeSpan Duration { get; set; }
        public DateTime CreateDate { get; set; }
    }
    #endregion
    #region Giải quyết hồ sơ công việc
    public class TimKiemHoSoModel
    {
        /// <summary>
        /// Nullable total, so the absence of a count differs from zero results.
        /// </summary>
        public int? TongSoDong { get; set; }
        public List<DanhSachHoSoMotCua> DanhSachHoSoMotCua { get; set; }
    }
    #endregion
    #region danh sách văn bản
    public class TimKiemVanBanModel
    {
        public int Total { get; set; }
        public List<ListDocument> ListDocument { get; set; }
    }
    /// <summary>
    /// Document row in a list. NoiDungRutGon, IsSeeMore and IsText drive the expand or collapse of
    /// the summary.
    /// </summary>
    public class ListDocument : ObservableProperty
    {
        private string _noiDungRutGon;
        private bool _isSeeMore;
        private string _isText;
        public long Id { get; set; }
        public string Type { get; set; }
        public string Subject { get; set; }
        public string DocType { get; set; }
        public string PubOrgName { get; set; }
        public string DocTypeId { get; set; }
        public string DocNum { get; set; }
        public DateTime? DocDate { get; set; }
        public string AttachFiles { get; set; }
        /// <summary>
        /// The lowercase type and member names match the JSON shape of the attachment list.
        /// </summary>
        public List<attachFileEntryDTOS> attachFileEntryDTOS { get; set; }
        public string ProcessList { get; set; }
        public DateTime? ReceiveDate { get; set; }
        public string NoiDungRutGon
        {
            get { return _noiDungRutGon; }
            set { SetProperty(ref _noiDungRutGon, value); }
        }
        public bool IsSeeMore
        {
            get { return _isSeeMore; }
            set { SetProperty(ref _isSeeMore, value); }
        }
        public string IsText
        {
            get { return _isText; }
            // Raises notification on every set, even when the same text is assigned again.
            set
            {
                _isText = value;
                OnPropertyChanged(nameof(IsText));
            }
        }
        /// <summary>
        /// Plain property without notification, so changing it after binding does not resize the
        /// row.
        /// </summary>
        public double ListHeight { get; set; }
    }

    #endregion
}
