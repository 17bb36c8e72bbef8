/*
 * Declares the records the services answer with and the parameters posted to them. Classes
 * deriving from ObservableProperty notify bound views only for members written through
 * SetProperty, and only when the new value differs; their plain auto-properties change without
 * notice, so a view sees those only when the item is rebound. DanhBaObject.UserId,
 * DashBoardModel.keyModule and ThongKeNhacViec.ID carry sqlite-net's PrimaryKey attribute, which
 * makes each the key of the table mapped from its class. Nothing here checks or converts values:
 * each member holds whatever the deserializer or a caller put there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JalleVia.Models;
using SQLite;

namespace JalleVia.Models.Main
{
    // The shapes of the results the services return and of the parameters sent to them, with the
    // members their callers read and write (the service stand-in answers in these shapes).
    public class App_Get_DGHL_Result : ObservableProperty
    {
        public string FullName { get; set; }
        public long ID { get; set; }
        public bool IsCanBo { get; set; }
        /// <summary>
        /// Nullable, so besides true and false a result can hold null; a reader testing it with ==
        /// true treats null as false.
        /// </summary>
        public bool? IsHaiLong { get; set; }
        private bool _isLoading;
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }
        private bool _isShow;
        public bool IsShow { get => _isShow; set => SetProperty(ref _isShow, value); }
        /// <summary>
        /// One string rather than a list, so any splitting into separate ids is left to whoever
        /// reads it.
        /// </summary>
        public string LstIDCanBo { get; set; }
        /// <summary>
        /// Assigning a new collection notifies through SetProperty; adds and removes on the held
        /// collection raise its own CollectionChanged instead, so both reach a bound list.
        /// </summary>
        private ObservableCollection<KetQuaDanhGia> _lstKQDanhGia;
        public ObservableCollection<KetQuaDanhGia> LstKQDanhGia { get => _lstKQDanhGia; set => SetProperty(ref _lstKQDanhGia, value); }
        public DateTime? NgayDanhGia { get; set; }
        public string SoBienNhan { get; set; }
        private string _urlImage;
        public string UrlImage { get => _urlImage; set => SetProperty(ref _urlImage, value); }
    }

    public class App_PAHS_Chuyen_Result
    {
        public string Token { get; set; }
    }

    public class App_ThongKe_CTNV_Tong_Result
    {
        public int ConHan { get; set; }
        public int ConHan_TT { get; set; }
        public string FullName { get; set; }
        public long ID { get; set; }
        public bool IsDonVi { get; set; }
        public long NguoiGiaoID { get; set; }
        public int QuaHan { get; set; }
        public int QuaHan_TT { get; set; }
        /// <summary>
        /// A string, unlike the int counts around it, so it is shown or parsed as received rather
        /// than summed.
        /// </summary>
        public string SapDenHan { get; set; }
        public int Tong_TT { get; set; }
        /// <summary>
        /// int here while ID and NguoiGiaoID are long, so a value above int.MaxValue
        /// (2,147,483,647) cannot be held in it.
        /// </summary>
        public int userID { get; set; }
    }

    public class App_ThongKe_GiaoViecByUserID_Result : ObservableProperty
    {
        /// <summary>
        /// Replacing the list notifies; adding to or removing from it does not, because
        /// List&lt;T&gt; raises no change events, so a view refreshes only when a new list is
        /// assigned.
        /// </summary>
        private List<ListFile> _attachFileBaoCao;
        public List<ListFile> attachFileBaoCao { get => _attachFileBaoCao; set => SetProperty(ref _attachFileBaoCao, value); }
        private List<ListFile> _attachFileEntrys;
        public List<ListFile> attachFileEntrys { get => _attachFileEntrys; set => SetProperty(ref _attachFileEntrys, value); }
        public long DonViThucHienID { get; set; }
        public string DuyetBaoCao { get; set; }
        public string FileBaoCao { get; set; }
        public string FileGiaoViec { get; set; }
        public long GiaoViecID { get; set; }
        public DateTime? HanXuLy { get; set; }
        /// <summary>
        /// Each of these flags notifies, so setting IsShow or IsXemThem on one item redraws only
        /// its bound row, without rebuilding the list.
        /// </summary>
        private bool _isHideButton;
        public bool IsHideButton { get => _isHideButton; set => SetProperty(ref _isHideButton, value); }
        private bool _isListFile;
        public bool IsListFile { get => _isListFile; set => SetProperty(ref _isListFile, value); }
        private bool _isListFileBaoCao;
        public bool IsListFileBaoCao { get => _isListFileBaoCao; set => SetProperty(ref _isListFileBaoCao, value); }
        private bool _isShow;
        public bool IsShow { get => _isShow; set => SetProperty(ref _isShow, value); }
        private bool _isShow_BC;
        public bool IsShow_BC { get => _isShow_BC; set => SetProperty(ref _isShow_BC, value); }
        private bool _isXemThem;
        public bool IsXemThem { get => _isXemThem; set => SetProperty(ref _isXemThem, value); }
        public DateTime? NgayBaoCao { get; set; }
        /// <summary>
        /// Not nullable, unlike HanXuLy and NgayBaoCao, so when nothing sets it it holds
        /// default(DateTime) instead of null.
        /// </summary>
        public DateTime NgayGiaoViec { get; set; }
        public int NguoiTheoDoiID { get; set; }
        public int NguoiThucHienID { get; set; }
        public string NoiDungBaoCao { get; set; }
        public string NoiDungGiaoViec { get; set; }
        public string NoiDungTraLai { get; set; }
        /// <summary>
        /// Notifies, unlike NoiDungGiaoViec, so it and TextXemThem can be rewritten after loading
        /// while NoiDungGiaoViec keeps the text as received.
        /// </summary>
        private string _noiDungRutGon;
        public string noiDungRutGon { get => _noiDungRutGon; set => SetProperty(ref _noiDungRutGon, value); }
        public string TenNguoiGiaoViec { get; set; }
        public string TenNguoiTheoDoi { get; set; }
        public string TenNguoiThucHien { get; set; }
        private string _textXemThem;
        public string TextXemThem { get => _textXemThem; set => SetProperty(ref _textXemThem, value); }
        public int TinhTrangID { get; set; }
        /// <summary>
        /// Both totals are strings, so they are displayed or parsed as received and are not added
        /// up here.
        /// </summary>
        public string totalCount { get; set; }
        public string totalCount_XuLy { get; set; }
    }

    public class AttachFile
    {
        public string tenTepTin { get; set; }
        public string url { get; set; }
    }

    public class ChartDataModel
    {
        /// <summary>
        /// The only constructor takes both values, so new ChartDataModel(label, 3) gives Value 3.0;
        /// there is no parameterless constructor to build an empty point.
        /// </summary>
        public ChartDataModel(string name, double value)
        {
            Name = name;
            Value = value;
        }
        public string Name { get; set; }
        public double Value { get; set; }
    }

    public class DanhBaObject : ObservableProperty
    {
        private string _avatar;
        public string Avatar { get => _avatar; set => SetProperty(ref _avatar, value); }
        /// <summary>
        /// ChucVuId and ChucVuID are two properties that differ only in case and type (long and
        /// long?); setting one leaves the other unchanged.
        /// </summary>
        public long ChucVuId { get; set; }
        public long? ChucVuID { get; set; }
        public long? DonViId { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Setting FullName raises PropertyChanged for FullName alone, so a binding on NameSort is
        /// not told and keeps its old letter until the item is rebound. NameSort takes the first
        /// character upper-cased: "an" gives "A", while null or "" gives "".
        /// </summary>
        private string _fullName;
        public string FullName { get => _fullName; set => SetProperty(ref _fullName, value); }
        public long Id { get; set; }
        public long idFlag { get; set; }
        private bool _isCreate;
        public bool isCreate { get => _isCreate; set => SetProperty(ref _isCreate, value); }
        private bool _isSelected;
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
        private bool _isVisible;
        public bool isVisible { get => _isVisible; set => SetProperty(ref _isVisible, value); }
        /// <summary>The directory lists group contacts under the first letter of their name.</summary>
        public string NameSort => string.IsNullOrEmpty(FullName) ? "" : FullName.Substring(0, 1).ToUpper();
        public long PhongBanId { get; set; }
        /// <summary>
        /// Sdt and SoDienThoai are separate strings; nothing here copies one into the other.
        /// </summary>
        public string Sdt { get; set; }
        public string SoDienThoai { get; set; }
        public string TenChucVu { get; set; }
        public string TenDonVi { get; set; }
        private string _tenPhongBan;
        public string TenPhongBan { get => _tenPhongBan; set => SetProperty(ref _tenPhongBan, value); }
        public string ThuTu { get; set; }
        private string _urlImage;
        public string UrlImage { get => _urlImage; set => SetProperty(ref _urlImage, value); }
        /// <summary>
        /// sqlite-net makes UserId the table key, so two stored rows cannot share one UserId.
        /// </summary>
        [PrimaryKey]
        public long UserId { get; set; }
        public string UserName { get; set; }
        public string UserPortal { get; set; }
    }

    public class DanhSachDonThuItem
    {
        public string maHoSo { get; set; }
        public string soBienNhan { get; set; }
        public string soBienNhanSapXep { get; set; }
        public string tenLoaiDon { get; set; }
        public string phongTiepNhan { get; set; }
        public string nguoiXuLy { get; set; }
        /// <summary>
        /// Dates arrive as strings, so ordering rows by them compares text unless they are parsed
        /// first; soBienNhanSapXep is likewise a plain string.
        /// </summary>
        public string ngayNhan { get; set; }
        public string ngayHenTra { get; set; }
        public string ngayHoanThanh { get; set; }
        public string tenTrangThai { get; set; }
        public string trichYeu { get; set; }
    }

    public class DanhSachHoSo
    {
        /// <summary>
        /// Each dossier carries its steps inline; the list stays null if nothing sets it.
        /// </summary>
        public List<QuaTrinhHoSo> danhSachQuaTrinh { get; set; }
        public string diaChiThuongTru { get; set; }
        public long hoSoMotCuaId { get; set; }
        public string ngayHenTra { get; set; }
        public string ngayNhan { get; set; }
        public string nguoiXuLy { get; set; }
        public string soBienNhan { get; set; }
        public string tenLinhVuc { get; set; }
        public string tenLoaiHoSo { get; set; }
        public string tenNguoiGui { get; set; }
        public string tinhTrang { get; set; }
    }

    public class DashBoardModel
    {
        public int ch { get; set; }
        public string donviID { get; set; }
        public int dxl { get; set; }
        /// <summary>
        /// Keyed by keyModule, so the table keeps one row per keyModule value; donviID is a string
        /// here, though other records hold DonViID values as long.
        /// </summary>
        [PrimaryKey]
        public string keyModule { get; set; }
        public string name { get; set; }
        public int qh { get; set; }
    }

    public class GiaoViec_Params : ObservableProperty
    {
        /// <summary>
        /// Nullable like NguoiThucHienID, so a request may leave either unset, while
        /// NguoiGiaoViecID and NguoiTheoDoiID always carry a number, 0 when not set.
        /// </summary>
        public long? DonViThucHienID { get; set; }
        public long GiaoViec_ParentID { get; set; }
        public long GiaoViecID { get; set; }
        /// <summary>
        /// Not nullable: every request carries this date, default(DateTime) if the caller never
        /// sets it.
        /// </summary>
        public DateTime HanXuLyGV { get; set; }
        public bool IsDuyet { get; set; }
        /// <summary>
        /// ListCB and TepTin are single strings; any list inside them is packed and unpacked by the
        /// caller.
        /// </summary>
        public string ListCB { get; set; }
        public int NguoiGiaoViecID { get; set; }
        public long NguoiTheoDoiID { get; set; }
        public long? NguoiThucHienID { get; set; }
        /// <summary>
        /// The only member that notifies, so an editor bound to it and this object stay in step on
        /// the content alone.
        /// </summary>
        private string _noiDungGiaoViec;
        public string NoiDungGiaoViec { get => _noiDungGiaoViec; set => SetProperty(ref _noiDungGiaoViec, value); }
        public string TenNguoiGiaoViec { get; set; }
        public string TenNguoiTheoDoi { get; set; }
        public string TenNguoiThucHien { get; set; }
        public string TepTin { get; set; }
    }

    public class GiaoViec_Token_Result
    {
        public long GiaoViecID { get; set; }
        public int Row_Inserted { get; set; }
        public string ThongBao { get; set; }
    }

    public class KetQuaDanhGia
    {
        /// <summary>
        /// One item of App_Get_DGHL_Result.LstKQDanhGia: two texts shown as received.
        /// </summary>
        public string TenCauHoi { get; set; }
        public string TenCauTraLoi { get; set; }
    }

    public class LichCongTac_Service : ObservableProperty
    {
        public string diadiem { get; set; }
        public string giohop { get; set; }
        /// <summary>
        /// ngayhop keeps the raw text; ngayhopStr, TextXemThem and ThanhPhanThamDuRutGon notify, so
        /// they can be rewritten after loading and the row updates in place.
        /// </summary>
        public string ngayhop { get; set; }
        private string _ngayhopStr;
        public string ngayhopStr { get => _ngayhopStr; set => SetProperty(ref _ngayhopStr, value); }
        public string noidung { get; set; }
        public string nguoichutri { get; set; }
        private string _textXemThem;
        public string TextXemThem { get => _textXemThem; set => SetProperty(ref _textXemThem, value); }
        public string thanhphanthamdu { get; set; }
        private string _thanhPhanThamDuRutGon;
        public string ThanhPhanThamDuRutGon { get => _thanhPhanThamDuRutGon; set => SetProperty(ref _thanhPhanThamDuRutGon, value); }
    }

    public class LichCT
    {
        /// <summary>
        /// total is carried apart from listSchedule, so nothing here ties it to listSchedule.Count.
        /// </summary>
        public int total { get; set; }
        public List<LichCongTac_Service> listSchedule { get; set; }
    }

    public class ListFile
    {
        /// <summary>
        /// name and path are the only members; the attachment lists of the task records hold items
        /// of this shape.
        /// </summary>
        public string name { get; set; }
        public string path { get; set; }
    }

    public class ListUser_DonVi_Result : ObservableProperty
    {
        private string _avatar;
        public string Avatar { get => _avatar; set => SetProperty(ref _avatar, value); }
        /// <summary>
        /// Both ids are nullable and IsDonVi is a separate flag, so a row may carry either id, both
        /// or neither.
        /// </summary>
        public long? DonViID { get; set; }
        public string FullName { get; set; }
        public bool IsDonVi { get; set; }
        private bool _isSelected;
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
        public string Loai { get; set; }
        public string TenDonVi { get; set; }
        public int? UserID { get; set; }
    }

    public class LstphanAnhVPByDonVi
    {
        public long DonViID { get; set; }
    }

    /// <summary>A page of complaints with their total.</summary>
    public class MapKNTC
    {
        public List<ThongKeKNTC> listStatisticDept { get; set; }
        /// <summary>
        /// Like LichCT.total, tongSo travels beside the list and need not equal
        /// listStatisticDept.Count.
        /// </summary>
        public int tongSo { get; set; }
    }

    public class NhacViecCD_Main
    {
        /// <summary>
        /// NhacViecCD_Main and TKCD_Main have the same members but are distinct types, so one
        /// cannot be passed where the other is expected without copying.
        /// </summary>
        public int conHan { get; set; }
        public string conHanCode { get; set; }
        public long donViId { get; set; }
        public int quaHan { get; set; }
        public string quaHanCode { get; set; }
        public string tenDonVi { get; set; }
    }

    public class NhacViecXLCaNhanModel : ObservableProperty
    {
        /// <summary>
        /// All three members notify, so counters bound to them update when reassigned; cd is an int
        /// while hsmc and kntc are strings shown as set.
        /// </summary>
        private int _cd;
        public int cd { get => _cd; set => SetProperty(ref _cd, value); }
        private string _hsmc;
        public string hsmc { get => _hsmc; set => SetProperty(ref _hsmc, value); }
        private string _kntc;
        public string kntc { get => _kntc; set => SetProperty(ref _kntc, value); }
    }

    public class NhacViec_KNTC_Tong
    {
        public int CGQ_TreHan { get; set; }
        public int CGQ_TrongHan { get; set; }
        public long loaiDonID { get; set; }
    }

    /// <summary>A step of a one-stop dossier's processing.</summary>
    public class QuaTrinhHoSo
    {
        public string ngayNhanXuLy { get; set; }
        public string nguoiXuLy { get; set; }
        /// <summary>
        /// Nullable, so a step can carry no day count; every other member is a string, dates
        /// included.
        /// </summary>
        public int? soNgayXuLy { get; set; }
        public string tenBuoc { get; set; }
        public string thoiGianThucHien { get; set; }
    }

    public class TKCD_Main
    {
        public int conHan { get; set; }
        public string conHanCode { get; set; }
        public long donViId { get; set; }
        public int quaHan { get; set; }
        public string quaHanCode { get; set; }
        public string tenDonVi { get; set; }
    }

    public class TK_KNTC_Tong
    {
        public int chuaXuLyDungHan { get; set; }
        public int chuaXuLyTreHan { get; set; }
        public long phongBanId { get; set; }
        public string tenPhongBan { get; set; }
    }

    /// <summary>A page of one-stop dossiers with their total.</summary>
    public class TimKiemHoSo
    {
        /// <summary>
        /// tongSo travels beside the page and need not equal danhSachHoSoMotCua.Count.
        /// </summary>
        public List<DanhSachHoSo> danhSachHoSoMotCua { get; set; }
        public int tongSo { get; set; }
    }

    public class ThongKeChiDao_List : ObservableProperty
    {
        public long chiDaoId { get; set; }
        public string hanXuLy { get; set; }
        public string ngayPhatHanh { get; set; }
        public long nhiemVuId { get; set; }
        /// <summary>
        /// noiDung and trichYeu notify and the rest do not, so only those two can be rewritten in
        /// place on a shown row.
        /// </summary>
        private string _noiDung;
        public string noiDung { get => _noiDung; set => SetProperty(ref _noiDung, value); }
        public string noiDungChiDao { get; set; }
        public string soKyHieuGoc { get; set; }
        public string tenDonViThucHien { get; set; }
        public string tenLinhVuc { get; set; }
        public string tenLoaiVanBan { get; set; }
        public string tenNguoiThucHien { get; set; }
        public string tenTinhTrang { get; set; }
        /// <summary>
        /// Each attachment has a tenTepTin and a url; the list stays null unless something sets it.
        /// </summary>
        public List<AttachFile> tepTinDinhKem { get; set; }
        private string _trichYeu;
        public string trichYeu { get => _trichYeu; set => SetProperty(ref _trichYeu, value); }
    }

    public class ThongKeIso_List
    {
    }

    public class ThongKeIso_ThuTuc
    {
        /// <summary>
        /// conHan and quaHan are int here, while ThongKeVPTT_LoaiViPham and TinNongTong hold their
        /// counts as long.
        /// </summary>
        public int conHan { get; set; }
        public long loaiHoSoId { get; set; }
        public int quaHan { get; set; }
        public string tenloaiHoSo { get; set; }
    }

    public class ThongKeIso_Tong
    {
        public int conHan { get; set; }
        public string maLinhVuc { get; set; }
        public long phongBanID { get; set; }
        public int quaHan { get; set; }
        public string tenLinhVuc { get; set; }
    }

    public class ThongKeKNTC
    {
        public string DonThuID { get; set; }
        public string HoTen { get; set; }
        public string NgayHenTra { get; set; }
        public string NgayHoanThanh { get; set; }
        public string NgayNhan { get; set; }
        public string PhongTiepNhan { get; set; }
        public string SoBienNhan { get; set; }
        public string TenLoaiDon { get; set; }
        public string TenTrangThai { get; set; }
        public string TrichYeu { get; set; }
    }

    public class ThongKeKNTC_Detail : ObservableProperty
    {
        /// <summary>
        /// The steps reuse ThongKeKNTC, the list-row shape, so a step has the same members as a
        /// complaint row; TrichYeu is the only member here that notifies.
        /// </summary>
        public string HoTen { get; set; }
        /// <summary>The complaint's steps, each with its dates, content and state.</summary>
        public List<ThongKeKNTC> listQuaTrinh { get; set; }
        public string NgayHenTra { get; set; }
        public string NgayHoanThanh { get; set; }
        public string NgayNhan { get; set; }
        public string SoBienNhan { get; set; }
        public string TenLoaiDon { get; set; }
        public string TenTrangThai { get; set; }
        private string _trichYeu;
        public string TrichYeu { get => _trichYeu; set => SetProperty(ref _trichYeu, value); }
    }

    public class ThongKeNVIso_Tong
    {
        public int ConHan { get; set; }
        public long linhVucID { get; set; }
        public int QuaHan { get; set; }
    }

    public class ThongTinNhacViecbyCodeModel
    {
        public int tongSo { get; set; }
        public List<DanhSachDonThuItem> danhSachDonThu { get; set; }
    }

    public class ThongKeNhacViec
    {
        /// <summary>
        /// Table key under sqlite-net; the date beside it is kept as text in NgayNhacNhoStr, so it
        /// is stored and ordered as a string.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }
        public string NgayNhacNhoStr { get; set; }
        public string NoiDung { get; set; }
        public string TieuDe { get; set; }
    }

    public class ThongKePhanAnhHoSo_List : ObservableProperty
    {
        public bool IsXuLyLai { get; set; }
        public long LinhVucID { get; set; }
        public string NguoiChuyen { get; set; }
        public string NoiDungChuyen { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public long PhanAnhHoSoID { get; set; }
        public string TenLinhVuc { get; set; }
        public string TenNguoiBaoCao { get; set; }
        public string TenTinhTrang { get; set; }
        public DateTime? ThoiGianChuyen { get; set; }
        public DateTime? ThoiGianPhanAnh { get; set; }
        /// <summary>
        /// Nullable, unlike LinhVucID and PhanAnhHoSoID, so a row may carry no TinhTrangID at all.
        /// </summary>
        public int? TinhTrangID { get; set; }
        /// <summary>
        /// URL1 to URL3 notify so they can be replaced after loading and the row redraws;
        /// URLBaoCaoSauXL does not.
        /// </summary>
        private string _uRL1;
        public string URL1 { get => _uRL1; set => SetProperty(ref _uRL1, value); }
        private string _uRL2;
        public string URL2 { get => _uRL2; set => SetProperty(ref _uRL2, value); }
        private string _uRL3;
        public string URL3 { get => _uRL3; set => SetProperty(ref _uRL3, value); }
        public string URLBaoCaoSauXL { get; set; }
        public string ViTri { get; set; }
    }

    public class ThongKePhanAnhHoSo_LoaiVP
    {
        public int ConhanBB { get; set; }
        public long LoaiViPhamID { get; set; }
        public int QuaHanBB { get; set; }
        public string TenLoaiViPham { get; set; }
    }

    public class ThongKeVPTT_DonVi
    {
        public int ConHan { get; set; }
        public string FullName { get; set; }
        public int QuaHan { get; set; }
        public string UserName { get; set; }
    }

    public class ThongKeVPTT_LoaiViPham
    {
        public long ConHanBb { get; set; }
        public long ConhanQd { get; set; }
        public long LoaiViPhamId { get; set; }
        public long QuaHanBb { get; set; }
        public long QuaHanQd { get; set; }
        public string TenLoaiViPham { get; set; }
    }

    public class ThongKeVPTT_TongHop
    {
        /// <summary>
        /// Both lists sit under one answer and are independent: nothing here links a DonVi row to a
        /// LoaiViPham row.
        /// </summary>
        public List<ThongKeVPTT_DonVi> DonVi { get; set; }
        public List<ThongKeVPTT_LoaiViPham> LoaiViPham { get; set; }
    }

    public class TinNongTong
    {
        /// <summary>
        /// Same members as ThongKeVPTT_LoaiViPham apart from the casing of the names, but a
        /// distinct type.
        /// </summary>
        public long ConhanBB { get; set; }
        public long ConhanQD { get; set; }
        public long LoaiViPhamID { get; set; }
        public long QuaHanBB { get; set; }
        public long QuaHanQD { get; set; }
        public string TenLoaiViPham { get; set; }
    }

    public class VP_DM_LinhVuc
    {
        public int LinhVucID { get; set; }
        public string TenLinhVuc { get; set; }
    }

    public class attachFileEntryDTOS
    {
        /// <summary>
        /// Both ids are strings here, so they are passed on as text rather than as numbers.
        /// </summary>
        public string companyid { get; set; }
        public string fileentryid { get; set; }
        public string title { get; set; }
    }

    public class listDocument
    {
        public string docNum { get; set; }
        public string subject { get; set; }
        public string docType { get; set; }
        public string pubOrgName { get; set; }
        /// <summary>
        /// docDate is a string, so it is shown as received; each document carries its attachments
        /// inline in attachFileEntryDTOS.
        /// </summary>
        public string docDate { get; set; }
        public List<attachFileEntryDTOS> attachFileEntryDTOS { get; set; }
    }

    // The envelope of the document search: the list sits under listDocument.
    public class TraCuuVanBan
    {
        public List<listDocument> listDocument { get; set; }
    }
}
