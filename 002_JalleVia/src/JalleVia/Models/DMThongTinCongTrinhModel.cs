/*
 * Data models for one record, its history entries, a search filter and an attachment group.
 * DMThongTinCongTrinhModel mixes plain auto-properties with properties written through the
 * inherited SetProperty. ThongTinCongTrinhDetailModel pairs one such record with a list of
 * DanhSachQuaTrinhModel entries. Files are carried as lists of Camera_FilePicker, and FileDinhKen
 * sets its HeightItem from whether ListTapTin holds any items. No class here validates values or
 * ties an id to its matching name, so each id and name are set independently.
 */
using System;
using System.Collections.Generic;

namespace JalleVia.Models
{
    /// <summary>
    /// Most fields are nullable, so a missing value stays null rather than 0. CongTrinhID is a
    /// plain long and reads 0 when unset.
    /// </summary>
    public class DMThongTinCongTrinhModel : ObservableProperty
    {
        public long CongTrinhID { get; set; }
        /// <summary>
        /// Only TenNguoiGui, LoDatSo, TenNguoiHenXacMinh, NoiDungXacMinh, LstFileXacMinh, the
        /// TT-prefixed strings and the two IsShowItemFile flags go through SetProperty. Writes to
        /// any other property call nothing on the base class.
        /// </summary>
        private string _TenNguoiGui;
        public string TenNguoiGui { get { return _TenNguoiGui; } set { SetProperty(ref _TenNguoiGui, value); } }
        public string soCMND { get; set; }
        public string SdtNguoiGui { get; set; }
        public string DiaChiNguoiGui { get; set; }
        public string ImeiNguoiGui { get; set; }
        public string HienTrang { get; set; }
        private string _LoDatSo;
        public string LoDatSo { get { return _LoDatSo; } set { SetProperty(ref _LoDatSo, value); } }
        /// <summary>
        /// DienTich and SoLoDat are strings, while DienTichTang1, TongDienTichSan and ChieuCao are
        /// double?, so the first two stay as text with no parsing here.
        /// </summary>
        public string DienTich { get; set; }
        public string SoLoDat { get; set; }
        public long? DuongID { get; set; }
        public string TenDuong { get; set; }
        public long? PhuongXaID { get; set; }
        public string TenPhuongXa { get; set; }
        public string NoiDungDeNghi { get; set; }
        public long? LoaiCongTrinhID { get; set; }
        public string TenLoaiCongTrinh { get; set; }
        public int? CapCongTrinhID { get; set; }
        public string TenCapCongTrinh { get; set; }
        public double? DienTichTang1 { get; set; }
        public double? TongDienTichSan { get; set; }
        public double? ChieuCao { get; set; }
        public int? SoTan { get; set; }
        public long? ThoiGianDuKien { get; set; }
        public DateTime? NgayGui { get; set; }
        public string FileHTCT { get; set; }
        public string DonViThiCong { get; set; }
        public int? IDTinhTrang { get; set; }
        public string TenTinhTrang { get; set; }
        public long? NguoiXuLyID { get; set; }
        public string TenNguoiXuLy { get; set; }
        public long? DonViXuLy { get; set; }
        public long? NguoiHenXacMinhID { get; set; }
        private string _TenNguoiHenXacMinh;

        public string TenNguoiHenXacMinh
        {
            get { return _TenNguoiHenXacMinh; }
            set { SetProperty(ref _TenNguoiHenXacMinh, value); }
        }

        public DateTime? GioHenXacMinh { get; set; }
        public DateTime? NgayHenXacMinh { get; set; }
        public string NoiDungHenXacMinh { get; set; }
        public long? NguoiXacMinhID { get; set; }
        public string TenNguoiXacMinh { get; set; }
        public DateTime? NgayXacMinh { get; set; }
        private string _NoiDungXacMinh;
        public string NoiDungXacMinh { get { return _NoiDungXacMinh; } set { SetProperty(ref _NoiDungXacMinh, value); } }
        public string FileXacMinh { get; set; }
        public long? NguoiDuyetID { get; set; }
        public DateTime? NgayDuyet { get; set; }
        public string TenNguoiDuyet { get; set; }
        public bool? isDelete { get; set; }
        /// <summary>
        /// fileDinhKems is a plain auto-property, so replacing this list goes through no
        /// SetProperty call, unlike LstFileXacMinh.
        /// </summary>
        public List<Camera_FilePicker> fileDinhKems { get; set; }
        private List<Camera_FilePicker> _LstFileXacMinh;
        /// <summary>
        /// Only reassigning the whole list goes through SetProperty. Adding or removing items in
        /// the existing List never reaches this setter.
        /// </summary>
        public List<Camera_FilePicker> LstFileXacMinh
        {
            get { return _LstFileXacMinh; }
            set { SetProperty(ref _LstFileXacMinh, value); }
        }
        // thông tin cá nhân nguoi gui
        private string _TTNguoiGui;
        public string TTNguoiGui
        {
            get { return _TTNguoiGui; }
            set { SetProperty(ref _TTNguoiGui, value); }
        }
        //vi tri
        private string _TTVitri;
        public string TTVitri
        {
            get { return _TTVitri; }
            set { SetProperty(ref _TTVitri, value); }
        }
        //noi dung xác minh
        private string _TTNoidungXacMinh;
        public string TTNoidungXacMinh
        {
            get { return _TTNoidungXacMinh; }
            set { SetProperty(ref _TTNoidungXacMinh, value); }
        }
        //tt noi dung hen xac minh
        private string _TTNoidungHenXacMinh;
        public string TTNoidungHenXacMinh
        {
            get { return _TTNoidungHenXacMinh; }
            set { SetProperty(ref _TTNoidungHenXacMinh, value); }
        }
        /// <summary>
        /// These flags are independent, and nothing in this class sets them from the contents of
        /// the file lists.
        /// </summary>
        bool _isShowItemFile;
        public bool IsShowItemFile { get { return _isShowItemFile; }
            set { SetProperty(ref _isShowItemFile, value); }
        }
        bool _isShowItemFile_XM;
        public bool IsShowItemFile_XM
        {
            get { return _isShowItemFile_XM; }
            set { SetProperty(ref _isShowItemFile_XM, value); }
        }
    }
    /// <summary>
    /// Every field except QuaTrinhID is nullable. XuLyCuoi is a bool?, so it can be null as well as
    /// true or false.
    /// </summary>
    public class DanhSachQuaTrinhModel
    {
        public long QuaTrinhID { get; set; }
        public long? ID { get; set; }
        public long? TinhTrangID { get; set; }
        public string TenTinhTrang { get; set; }
        public long? NguoiChuyenID { get; set; }
        public string TenNguoiChuyen { get; set; }
        public long? NguoiNhanID { get; set; }
        public string TenNguoiNhan { get; set; }
        public DateTime? NgayChuyen { get; set; }
        public DateTime? HanXuLy { get; set; }
        public bool? XuLyCuoi { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string NoiDung { get; set; }
    }
    public class ThongTinCongTrinhDetailModel
    {
        public DMThongTinCongTrinhModel ChitietCongTrinh { get; set; }
        public List<DanhSachQuaTrinhModel> DanhSachQuaTrinh { get; set; }
    }
    /// <summary>
    /// In this search filter only TinhTrangID goes through SetProperty. PhuongXaID and DuongID are
    /// non-nullable and read 0 when unset, while the dates and paging values stay null.
    /// </summary>
    public class SearchAll_imei : ObservableProperty
    {
        public string imei { get; set; }
        public long? UserID { get; set; }
        /// <summary>
        /// The backing field is public, so a direct write to _TinhTrangID bypasses SetProperty.
        /// </summary>
        public int _TinhTrangID ;
        public int TinhTrangID { get { return _TinhTrangID; } set { SetProperty(ref _TinhTrangID, value); } }
        public int PhuongXaID { get; set; }
        public int DuongID { get; set; }
        public DateTime? TuNgay { get; set; }
        public DateTime? DenNgay { get; set; }
        public int? PageNum { get; set; }
        public int? PageSize { get; set; }
        public string Keyword { get; set; }
    }
    /// <summary>
    /// TenFile, HeightItem, IsUpload, ListTapTin and IsLoading go through SetProperty. _TenFile is
    /// public, so a direct write to it skips SetProperty.
    /// </summary>
    public class FileDinhKen : ObservableProperty
    {
        public int ID { get; set; }
        public string keyID { get; set; }
        public string _TenFile;
        public string TenFile { get { return _TenFile; } set { SetProperty(ref _TenFile, value); } }
        /// <summary>
        /// Starts at 80, the same height ListTapTin assigns for a null or empty list.
        /// </summary>
        private int _heightItem = 80;
        public int HeightItem { get { return _heightItem; } set { SetProperty(ref _heightItem, value); } }
        private bool _isUpload = false;
        public bool IsUpload
        {
            get { return _isUpload; }
            set { SetProperty(ref _isUpload, value); }
        }

        private List<Camera_FilePicker> _listTapTin;
        public List<Camera_FilePicker> ListTapTin
        {
            get { return _listTapTin; }
            set
            {
                SetProperty(ref _listTapTin, value);
                // Recomputed on each assignment from the backing field, read after SetProperty. A
                // list of 3 items gives 150, and null or an empty list gives 80. Later Add calls
                // on the same list do not rerun this.
                HeightItem = (_listTapTin != null && _listTapTin.Count > 0) ? 150 : 80;
            }
        }
        private bool _isLoading = false;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                SetProperty(ref _isLoading, value);
            }
        }
    }
}
