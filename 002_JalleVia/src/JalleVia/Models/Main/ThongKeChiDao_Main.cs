/*
 * Defines the records behind the statistics screens. Three of them are SQLite table rows keyed by
 * [PrimaryKey]: ThongKeChiDao_Main, DSThongKeIso and ThongKeTheoLVIso, stored by ChiDao_DonViSQL,
 * HoSoSQL and ThuTucSQL, each in its own table. ISODienTu and ThongKeChiDao are bindable summaries
 * whose long properties go through SetProperty. The rest are plain shapes for record lists and
 * their step history.
 */
using SQLite;
using System.Collections.Generic;

namespace JalleVia.Models.Main
{
    /// <summary>
    /// The primary key allows one row per noiPhatHanhId, so inserting a second row with the same id
    /// fails.
    /// </summary>
    public class ThongKeChiDao_Main: ObservableProperty
    {
        [PrimaryKey]
        public long noiPhatHanhId { get; set; }
        public string tenPhongBan { get; set; }
        public string chuaXuLyDungHanCode { get; set; }
        public string chuaXuLyTreHanCode { get; set; }
        public int chuaXuLyTreHan { get; set; }
        public int chuaXuLyDungHan { get; set; }
    }

    /// <summary>
    /// Three bindable long values; each setter goes through SetProperty, the same pattern
    /// ThongKeChiDao uses.
    /// </summary>
    public class ISODienTu : ObservableProperty
    {
        private long _conHan;
        public long ConHan
        {
            get { return _conHan; }
            set { SetProperty(ref _conHan, value); }
        }

        private long _quaHan;
        public long QuaHan
        {
            get { return _quaHan; }
            set { SetProperty(ref _quaHan, value); }
        }

        private long _tongSo;
        public long TongSo
        {
            get { return _tongSo; }
            set { SetProperty(ref _tongSo, value); }
        }
    }

    /// <summary>
    /// Row of the table HoSoSQL manages. LinhVucId is the key, but HoSoSQL filters on MaLinhVuc,
    /// which the schema does not make unique, so one filter can match several rows.
    /// </summary>
    public class DSThongKeIso
    {
        [PrimaryKey]
        public int LinhVucId { get; set; }
        public string MaLinhVuc { get; set; }
        public string TenLinhVuc { get; set; }
        public int QuaHan { get; set; }
        public int TongSo { get; set; }
        public int ConHan { get; set; }      
    }

    /// <summary>
    /// Row of the table ThuTucSQL manages; it is keyed by LoaiHoSoId, while lookups there filter on
    /// the non-key MaLoaiHoSo.
    /// </summary>
    public class ThongKeTheoLVIso
    {
        [PrimaryKey]
        public int LoaiHoSoId { get; set; }
        public string MaLoaiHoSo { get; set; }
        public string TenloaiHoSo { get; set; }
        public int QuaHan { get; set; }
        public int TongSo { get; set; }
        public int ConHan { get; set; }
    }

    /// <summary>
    /// Pairs a list of DanhSachHoSoMotCua with TongSoDong; nothing here ties that number to the
    /// list's Count.
    /// </summary>
    public class LoaiHsIso
    {
        public int TongSoDong { get; set; }
        public List<DanhSachHoSoMotCua> DanhSachHoSoMotCua { get; set; }
    }

    /// <summary>
    /// Has nearly the same fields as ChiTietIso, but here SoNgayXuLyConLai and SoNgayHoSoConLai are
    /// double? and the two ids are int?. ChiTietIso uses long? for all four and adds ngayNhanView
    /// and ngayHenTraView. Dates are strings, not DateTime.
    /// </summary>
    public class DanhSachHoSoMotCua
    {
        public string TenLinhVuc { get; set; }
        public string TinhTrang { get; set; }
        public string SoBienNhan { get; set; }
        public string NgayNhan { get; set; }
        public string DiaChi { get; set; }
        public string NguoiXuLy { get; set; }
        public string NgayHenTra { get; set; }
        public List<DanhSachQuaTrinh> DanhSachQuaTrinh { get; set; }
        public double? SoNgayXuLyConLai { get; set; }
        public double? SoNgayHoSoConLai { get; set; }
        public string TenNguoiGui { get; set; }
        public string TenLoaiHoSo { get; set; }
        public string DiaChiThuongTru { get; set; }
        public int? NguoiXuLyId { get; set; }
        public string DiaChiTamTru { get; set; }
        public int? HoSoMotCuaId { get; set; }
        public string nguoiNopView { get; set; }
    }

    public class ChiTietIso
    {
        public string TenLinhVuc { get; set; }
        public string TinhTrang { get; set; }
        public string SoBienNhan { get; set; }
        public string NgayNhan { get; set; }
        public string DiaChi { get; set; }
        public string NguoiXuLy { get; set; }
        public string NgayHenTra { get; set; }
        public List<DanhSachQuaTrinh> DanhSachQuaTrinh { get; set; }
        public long? SoNgayXuLyConLai { get; set; }
        public long? SoNgayHoSoConLai { get; set; }
        public string TenNguoiGui { get; set; }
        public string TenLoaiHoSo { get; set; }
        public string DiaChiThuongTru { get; set; }
        public long? NguoiXuLyId { get; set; }
        public string DiaChiTamTru { get; set; }
        public long? HoSoMotCuaId { get; set; }
        public string nguoiNopView { get; set; }
        public string ngayNhanView { get; set; }
        public string ngayHenTraView { get; set; }
    }

    /// <summary>
    /// One entry of a record's step list; dates are held as strings, with NgayNhanDeSort kept
    /// separately as a long?.
    /// </summary>
    public class DanhSachQuaTrinh
    {
        public string NgayXuLy { get; set; }
        public long? SoNgayXuLy { get; set; }
        public string TenBuoc { get; set; }
        public string NguoiXuLy { get; set; }
        public long? NgayNhanDeSort { get; set; }
        public string NgayNhanXuLy { get; set; }
        public string TenBuocHienThi { get; set; }
        public string ThoiGianThucHien { get; set; }
        public long? NguoiXuLyId { get; set; }
        public string TenDangNhap { get; set; }
        public string SoNgayConLai { get; set; }
    }

    /// <summary>
    /// Bindable long totals with no [PrimaryKey], unlike ThongKeChiDao_Main.
    /// </summary>
    public class ThongKeChiDao: ObservableProperty
    {
        public long Tong { get {return _tong; }
            set { SetProperty(ref _tong, value); }
        }
        private long _tong;

        public long ConHan { get { return _conHan;}
            set { SetProperty(ref _conHan, value); }
        }
        private long _conHan;

        public long QuaHan
        {
            get { return _quaHan; }
            set { SetProperty(ref _quaHan, value); }
        }

        private long _quaHan;

    }
}
