/*
 * Declares the data shapes of the violation-report feature: the outgoing report and processing
 * request, violation categories and types, search and detail records, message entries, and
 * counters. Classes deriving from ObservableProperty route only some members (colours, selection
 * flags, image links and a few record fields) through SetProperty; the rest are plain
 * auto-properties. The same id is typed differently across classes, LoaiViPhamID being a string,
 * an int or a long, so values copied between them need converting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JalleVia.Models;
using Xamarin.Forms;

namespace JalleVia.Models.VPTT
{
    // The shapes of the results the services return and of the parameters sent to them, with the
    // members their callers read and write (the service stand-in answers in these shapes).
    public class BaoCaoViPhamModel
    {
        /// <summary>
        /// The report as sent: who reported it and how to reach them; where it happened (street and
        /// ward ids, house number, GPS coordinates, free-text location); which violation type and
        /// what happened, with up to three image links in URL1 to URL3.
        /// </summary>
        public string DienThoaiNguoiPhanAnh { get; set; }
        public int DuongID { get; set; }
        public string EmailNguoiPhanAnh { get; set; }
        /// <summary>
        /// Latitude and longitude as doubles in degrees; both read 0 when no position was set.
        /// </summary>
        public double GPS_lat { get; set; }
        public double GPS_lng { get; set; }
        public string Imei { get; set; }
        public string LoaiPADT { get; set; }
        public string LoaiViPhamID { get; set; }
        public string NguoiPhanAnh { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public int PhuongID { get; set; }
        public string SoNha { get; set; }
        public string TenDuong { get; set; }
        public string TenLoaiViPham { get; set; }
        public string TenPhuong { get; set; }
        public string URL1 { get; set; }
        public string URL2 { get; set; }
        public string URL3 { get; set; }
        public string ViTriLocation { get; set; }
    }

    public class DMLoaiPA : ObservableProperty
    {
        /// <summary>
        /// BackColor, a Xamarin.Forms Color, and IsActive are the only members set through
        /// SetProperty; ID, MaLoai and TenLoai are plain values.
        /// </summary>
        private Color _backColor;
        public Color BackColor { get => _backColor; set => SetProperty(ref _backColor, value); }
        public long ID { get; set; }
        private bool _isActive;
        public bool IsActive { get => _isActive; set => SetProperty(ref _isActive, value); }
        public string MaLoai { get; set; }
        public string TenLoai { get; set; }
    }

    public class GeoLocationRecive
    {
        /// <summary>
        /// Nullable: a ward entry may come without a chosen street, while MaPhuong is a plain int
        /// that reads 0 when not set.
        /// </summary>
        public int? ChonDuongID { get; set; }
        public int MaPhuong { get; set; }
    }

    public class GeoLocationReciveClass
    {
        /// <summary>
        /// An ObservableCollection, which raises collection-change events as entries are added or
        /// removed.
        /// </summary>
        public ObservableCollection<GeoLocationRecive> ListDuongPhuong { get; set; }
    }

    public class HanXuLyObject
    {
        public int ConHan { get; set; }
        public int QuaHan { get; set; }
    }

    public class ListLoaiViPham : ObservableProperty
    {
        /// <summary>
        /// Color is a string here while ColorTextHanhVi is a Xamarin.Forms Color, so the two are
        /// set and bound differently; Color, ColorTextHanhVi, Icon and IsSelected go through
        /// SetProperty, and the type fields stay plain.
        /// </summary>
        private string _color;
        public string Color { get => _color; set => SetProperty(ref _color, value); }
        private Color _colorTextHanhVi;
        public Color ColorTextHanhVi { get => _colorTextHanhVi; set => SetProperty(ref _colorTextHanhVi, value); }
        private string _icon;
        public string Icon { get => _icon; set => SetProperty(ref _icon, value); }
        private bool _isSelected;
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
        public string LoaiPA { get; set; }
        public int LoaiViPhamID { get; set; }
        public string TenLoaiViPham { get; set; }
    }

    public class ListTraCuuViPham : ObservableProperty
    {
        /// <summary>
        /// In this search-result record only CheckSoBB, CheckSoQD and URL1 to URL3 go through
        /// SetProperty; the rest are plain auto-properties.
        /// </summary>
        private bool _checkSoBB;
        public bool CheckSoBB { get => _checkSoBB; set => SetProperty(ref _checkSoBB, value); }
        private bool _checkSoQD;
        public bool CheckSoQD { get => _checkSoQD; set => SetProperty(ref _checkSoQD, value); }
        public string FileBB { get; set; }
        public string FileQD { get; set; }
        public bool IsXuLyLai { get; set; }
        public long LoaiViPhamID { get; set; }
        public string MaLoaiViPham { get; set; }
        /// <summary>
        /// NgayLapBB, NgayLapQD and the three ThoiGian times are nullable and stay null when no
        /// date is given.
        /// </summary>
        public DateTime? NgayLapBB { get; set; }
        public DateTime? NgayLapQD { get; set; }
        public string NguoiChuyen { get; set; }
        public string NguoiPhanHoi { get; set; }
        public string NoiDungBaoCaoSauXL { get; set; }
        public string NoiDungChuyen { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public string NoiDungPhanHoi { get; set; }
        public string SoBB { get; set; }
        public string SoQD { get; set; }
        public string TenLoaiViPham { get; set; }
        public string TenNguoiBaoCao { get; set; }
        public string TenTinhTrang { get; set; }
        public DateTime? ThoiGianChuyen { get; set; }
        public DateTime? ThoiGianPhanAnh { get; set; }
        public DateTime? ThoiGianPhanHoi { get; set; }
        /// <summary>
        /// A nullable long here, while ViPhamDetail.TinhTrangID is a plain int; copying from this
        /// class to that one needs a null check and a narrowing cast.
        /// </summary>
        public long? TinhTrangID { get; set; }
        private string _uRL1;
        public string URL1 { get => _uRL1; set => SetProperty(ref _uRL1, value); }
        private string _uRL2;
        public string URL2 { get => _uRL2; set => SetProperty(ref _uRL2, value); }
        private string _uRL3;
        public string URL3 { get => _uRL3; set => SetProperty(ref _uRL3, value); }
        public string URLBaoCaoSauXL { get; set; }
        public long? ViPhamID { get; set; }
        public string ViTri { get; set; }
    }

    public class LoaiPhanAnhDoThi
    {
        /// <summary>
        /// A plain id and name pair with a long id, as is LoaiQuyetDinh below.
        /// </summary>
        public long LoaiViPhamID { get; set; }
        public string TenLoaiViPham { get; set; }
    }

    public class LoaiQuyetDinh
    {
        public long ID { get; set; }
        public string Ten { get; set; }
    }

    public class PhanAnhClass
    {
        /// <summary>
        /// hoso and Vipham share the type ViPhamDetail, so one shape serves both parts; Phananh is
        /// an ObservableCollection of PhananhViPham entries.
        /// </summary>
        public ViPhamDetail hoso { get; set; }
        public ObservableCollection<PhananhViPham> Phananh { get; set; }
        public ViPhamDetail Vipham { get; set; }
    }

    public class PhanAnhSXL
    {
        /// <summary>
        /// Holds PhananhViPham entries and PhanAnhTraVe token and id pairs as two separate lists;
        /// neither class refers to the other.
        /// </summary>
        public List<PhananhViPham> PhanAnhList { get; set; }
        public List<PhanAnhTraVe> PhanAnhToken { get; set; }
    }

    public class PhanAnhTraVe
    {
        public string Token { get; set; }
        /// <summary>
        /// Nullable, so a token can come without a violation id.
        /// </summary>
        public long? ViPhamID { get; set; }
    }

    public class PhanAnhViPhamTong
    {
    }

    public class PhananhViPham : ObservableProperty
    {
        /// <summary>
        /// Color, ColorText, ColorTextTime, GridColunm, Margin and Side go through SetProperty; the
        /// content fields NgayPhanAnh, NoiDung, NguoiPhanHoi, TenNguoiPhanAnh and ThongTinLienLac
        /// are plain.
        /// </summary>
        private Color _color;
        public Color Color { get => _color; set => SetProperty(ref _color, value); }
        private Color _colorText;
        public Color ColorText { get => _colorText; set => SetProperty(ref _colorText, value); }
        private Color _colorTextTime;
        public Color ColorTextTime { get => _colorTextTime; set => SetProperty(ref _colorTextTime, value); }
        private int _gridColunm;
        public int GridColunm { get => _gridColunm; set => SetProperty(ref _gridColunm, value); }
        public DateTime? NgayPhanAnh { get; set; }
        public string NoiDung { get; set; }
        /// <summary>
        /// Held as text rather than as a Thickness value.
        /// </summary>
        private string _margin;
        public string Margin { get => _margin; set => SetProperty(ref _margin, value); }
        public string NguoiPhanHoi { get; set; }
        private string _side;
        public string Side { get => _side; set => SetProperty(ref _side, value); }
        public string TenNguoiPhanAnh { get; set; }
        public string ThongTinLienLac { get; set; }
    }

    public class QuanTamTraVe
    {
        public bool IsQuanTam { get; set; }
    }

    public class SauKhiGuiBaoCao
    {
        public string ThongBao { get; set; }
    }

    public class ThongKeTheoLoaiVP
    {
        public long LoaiViPhamID { get; set; }
        /// <summary>
        /// SoLoaiViPham is an int count per violation type, keyed by a long LoaiViPhamID.
        /// </summary>
        public int SoLoaiViPham { get; set; }
        public string TenLoaiViPham { get; set; }
    }

    public class ThongKeXuLy
    {
        /// <summary>
        /// Ten int counters, each set on its own and 0 until set; the class derives none of them
        /// from the others.
        /// </summary>
        public int BaoCao { get; set; }
        public int BienBan { get; set; }
        public int ChuaQD { get; set; }
        public int DangXL { get; set; }
        public int DaQD { get; set; }
        public int Nhan { get; set; }
        public int SoDangXuLy { get; set; }
        public int SoDaXuLy { get; set; }
        public int SoLuotTruyCap { get; set; }
        public int Ton { get; set; }
    }

    public class ViPhamDetail : ObservableProperty
    {
        /// <summary>
        /// Only NgayLapBB, SoBB and URL1 to URL3 go through SetProperty; the other members are
        /// plain auto-properties, so SoBB runs SetProperty on set but SoQD does not.
        /// </summary>
        public string DienThoaiNguoiPhanAnh { get; set; }
        public string FileBB { get; set; }
        public string FileQD { get; set; }
        public long LoaiViPhamID { get; set; }
        public DateTime? NgayBaoCaoSauXL { get; set; }
        private DateTime? _ngayLapBB;
        public DateTime? NgayLapBB { get => _ngayLapBB; set => SetProperty(ref _ngayLapBB, value); }
        public DateTime? NgayLapQD { get; set; }
        public string NguoiChuyen { get; set; }
        public string NguoiPhanHoi { get; set; }
        public string NoiDungBaoCaoSauXL { get; set; }
        public string NoiDungChuyen { get; set; }
        public string NoiDungChuyenQuyetDinh { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public string NoiDungPhanHoi { get; set; }
        public string NoiDungXuLy { get; set; }
        public long phanAnhHoSoID { get; set; }
        public long PhuongID { get; set; }
        public bool QuanTam { get; set; }
        private string _soBB;
        public string SoBB { get => _soBB; set => SetProperty(ref _soBB, value); }
        public string SoQD { get; set; }
        public string TenChuViPham { get; set; }
        public string TenLinhVuc { get; set; }
        public string TenLoaiViPham { get; set; }
        public string TenNguoiBaoCao { get; set; }
        public string TenTinhTrang { get; set; }
        public DateTime? ThoiGianChuyen { get; set; }
        public DateTime? ThoiGianPhanAnh { get; set; }
        public DateTime? ThoiGianPhanHoi { get; set; }
        public int TinhTrangID { get; set; }
        private string _uRL1;
        public string URL1 { get => _uRL1; set => SetProperty(ref _uRL1, value); }
        private string _uRL2;
        public string URL2 { get => _uRL2; set => SetProperty(ref _uRL2, value); }
        private string _uRL3;
        public string URL3 { get => _uRL3; set => SetProperty(ref _uRL3, value); }
        public string URLBaoCaoSauXL { get; set; }
        /// <summary>
        /// ViPhamID is nullable, while phanAnhHoSoID is a plain long that reads 0 when unset.
        /// </summary>
        public long? ViPhamID { get; set; }
        public string ViTri { get; set; }
    }

    public class XuLyBaoCao
    {
        /// <summary>
        /// A request shape of three strings, NoiDung, Token and ViTri, each null until assigned.
        /// </summary>
        public string NoiDung { get; set; }
        public string Token { get; set; }
        public string ViTri { get; set; }
    }
}
