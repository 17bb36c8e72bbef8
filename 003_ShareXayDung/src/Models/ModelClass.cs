using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    /// <summary>
    /// Model này để hiển thị chi tiết giấy phép. Chứa cả thông tin quyết định
    /// </summary>
    public class PhanAnhVPXD_ChiTiet_Result
    {
        /// <summary>
        /// ID của phản ánh
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// ID of the building permit this report is tied to; the same key is used to list all
        /// reports under one permit.
        /// </summary>
        public long GiayPhepXayDungID { get; set; }
        /// <summary>
        /// Số giấy phép
        /// </summary>
        public string SoGiayPhep { get; set; }
        /// <summary>
        /// Ngày cấp giấy phép
        /// </summary>
        public DateTime? NgayCap { get; set; }
        /// <summary>
        /// Tên chủ đầu tư
        /// </summary>
        public string ChuDauTu { get; set; }
        /// <summary>
        /// Full address text; SoNha, ToKhom, street, ward and district are also carried as separate
        /// fields.
        /// </summary>
        public string DiaChi { get; set; }
        /// <summary>
        /// Số nhà xây dựng
        /// </summary>
        public string SoNha { get; set; }
        /// <summary>
        /// Số tổ
        /// </summary>
        public string ToKhom { get; set; }
        /// <summary>
        /// ID của Đường
        /// </summary>
        public long DuongID { get; set; }
        /// <summary>
        /// Tên Đường
        /// </summary>
        public string TenDuong { get; set; }
        /// <summary>
        /// Mã phường
        /// </summary>
        public string MaPhuong { get; set; }
        /// <summary>
        /// Tên phường
        /// </summary>
        public string TenPhuong { get; set; }
        /// <summary>
        /// Mã quận
        /// </summary>
        public string MaQuan { get; set; }
        /// <summary>
        /// Tên quận
        /// </summary>
        public string TenQuan { get; set; }
        /// <summary>
        /// Free-text location, kept apart from the GPS_Lat and GPS_Lng coordinates.
        /// </summary>
        public string ViTri { get; set; }
        /// <summary>
        /// Tọa độ GPS Vĩ độ
        /// </summary>
        public double GPS_Lat { get; set; }
        /// <summary>
        /// Tọa độ GPS Kinh độ
        /// </summary>
        public double GPS_Lng { get; set; }
        /// <summary>
        /// Nội dung phản ánh
        /// </summary>
        public string NoiDungPhanAnh { get; set; }
        /// <summary>
        /// Reporter details are held as a single string, not as separate fields.
        /// </summary>
        public string ThongTinNguoiPhanAnh { get; set; }
        /// <summary>
        /// Thời gian phản ánh
        /// </summary>
        public DateTime ThoiGianPhanAnh { get; set; }
        /// <summary>
        /// ID của loại Vi phạm
        /// </summary>
        public int LoaiViPhamID { get; set; }
        /// <summary>
        /// Mã Loại vi phạm
        /// </summary>
        public string MaLoaiViPham { get; set; }
        /// <summary>
        /// Tên loại vi phạm
        /// </summary>
        public string TenLoaiViPham { get; set; }
        /// <summary>
        /// URL tập tin phản ánh
        /// </summary>
        public string UrlFilePhanAnh { get; set; }
        /// <summary>
        /// ID tình trạng phản ánh
        /// </summary>
        public int TinhTrangID { get; set; }
        /// <summary>
        /// Tên tình trạng phản ánh
        /// </summary>
        public string TenTinhTrang { get; set; }
        /// <summary>
        /// Số biên bản xử lý
        /// </summary>
        public string SoBB { get; set; }
        /// <summary>
        /// Suffix of the record number; SoBB alone does not give the full number.
        /// </summary>
        public string SufixSoBB { get; set; }
        /// <summary>
        /// Nội dung xử lý
        /// </summary>
        public string NoiDungXuLyBB { get; set; }
        /// <summary>
        /// Người xử lý
        /// </summary>
        public string NguoiXuLyBB { get; set; }
        /// <summary>
        /// Ngày lập biên bản
        /// </summary>
        public DateTime? NgayLapBB { get; set; }
        /// <summary>
        /// Attached file of the record; the plural list of report files is ListURLFilePhanAnh.
        /// </summary>
        public string FileBB { get; set; }
        /// <summary>
        /// On-the-spot handling: content, handler, date and file. The date is nullable, so it stays
        /// null until this step happens.
        /// </summary>
        public string NoiDungXLTaiCho { get; set; }
        public string NguoiXLTaiCho { get; set; }
        public DateTime? NgayXLTaiCho { get; set; }
        public string FileXLTaiCho { get; set; }
        /// <summary>
        /// Reply to the reporter; NgayPhanHoi is null until a reply is recorded.
        /// </summary>
        public string NoiDungPhanHoi { get; set; }
        public string NguoiPhanHoi { get; set; }
        public DateTime? NgayPhanHoi { get; set; }
        /// <summary>
        /// Handling of a report treated as spam (TinRac); the date is null when the report was not
        /// handled this way.
        /// </summary>
        public string NoiDungXLTinRac { get; set; }
        public string NguoiXLTinRac { get; set; }
        public DateTime? NgayXLTinRac { get; set; }
        /// <summary>
        /// Nội dung biên bản
        /// </summary>
        public string NoiDungChuyenBB { get; set; }
        /// <summary>
        /// Người chuyển biên bản
        /// </summary>
        public string NguoiChuyenBB { get; set; }
        /// <summary>
        /// Ngày chuyển biên bản
        /// </summary>
        public DateTime? NgayChuyenBB { get; set; }
        /// <summary>
        /// Mã đơn vị xử lý
        /// </summary>
        public int DonViXuLyID { get; set; }
        /// <summary>
        /// Danh sách tập tin phản ánh
        /// </summary>
        public List<string> ListURLFilePhanAnh { get; set; }
        /// <summary>
        /// Danh sách thông tin Quyết định theo Phản ánh
        /// </summary>
        public List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result> ListThongTinQuyetDinh { get; set; }
    }
    /// <summary>
    /// Tham số đầu vào để lấy thông tin Quyết định theo Phản ánh
    /// </summary>
    public class PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Param : DefaultParam
    {
        /// <summary>
        /// ID của phản ánh
        /// </summary>
        public long PhanAnhID { get; set; }
    }
    /// <summary>
    /// Lấy danh sách phản ánh theo giấy phép
    /// </summary>
    public class PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID_Param : DefaultParam
    {
        /// <summary>
        /// ID giấy phép
        /// </summary>
        public long GiayPhepXayDungID { get; set; }
    }
    /// <summary>
    /// One decision linked to a report. ListThongTinQuyetDinh holds these, so a report can carry
    /// zero or more decisions.
    /// </summary>
    public class PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result
    {
        /// <summary>
        /// Display helpers: position of the item in the list and whether a separator line is drawn
        /// under it.
        /// </summary>
        public int IndexItem { get; set; }
        public bool IsLineBottom { get; set; }
        public long PhanAnhID { get; set; }
        /// <summary>
        /// ID của quyết định
        /// </summary>
        public long QuyetDinhID { get; set; }
        /// <summary>
        /// Số quyết định
        /// </summary>
        public string SoQD { get; set; }
        /// <summary>
        /// Suffix of the decision number, stored apart from SoQD.
        /// </summary>
        public string SufixSoQD { get; set; }
        /// <summary>
        /// Nội dung xử lý
        /// </summary>
        public string NoiDungXuLyQD { get; set; }
        /// <summary>
        /// Ngày lập quyết định
        /// </summary>
        public DateTime NgayLapQD { get; set; }
        /// <summary>
        /// Tên tập tin Quyết định
        /// </summary>
        public string FileQD { get; set; }
        /// <summary>
        /// Loại quyết định
        /// </summary>
        public string LoaiQD { get; set; }
        /// <summary>
        /// Ngày thi hành quyết định
        /// </summary>
        public DateTime? NgayThiHanhQD { get; set; }
        /// <summary>
        /// Tên tập tin thi hành Quyết định
        /// </summary>
        public string FileThiHanhQD { get; set; }
        /// <summary>
        /// Nội dung thi hành quyết định
        /// </summary>
        public string NoiDungThiHanhQD { get; set; }
        /// <summary>
        /// Danh sách tập tin thi hành quyết định
        /// </summary>
        public List<TapTinModel> ListFileThiHanhQDs { get; set; }
        /// <summary>
        /// Danh sách tập tin Quyết định
        /// </summary>
        public List<TapTinModel> ListFileQDs { get; set; }
    }
    /// <summary>
    /// One attached file: display name and URL.
    /// </summary>
    public class TapTinModel
    {
        public string NameFile { get; set; }
        public string UrlFile { get; set; }
    }
    /// <summary>
    /// Lấy danh sách phản ánh theo địa chỉ QLKP_VIPHAMXAYDUNG
    /// </summary>
    public class PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG_Param : DefaultParam
    {
        /// <summary>
        /// Số nhà
        /// </summary>
        public string SoNha { get; set; }
        /// <summary>
        /// ID đường
        /// </summary>
        public long DuongID { get; set; }
        /// <summary>
        /// Tên đường
        /// </summary>
        public string TenDuong { get; set; }
        /// <summary>
        /// Mã Phường/Xã (Ward_Cd) 
        /// </summary>
        public string MaPhuong { get; set; }
        /// <summary>
        /// Tên Phường/Xã (Ward_Cd) 
        /// </summary>
        public string TenPhuong { get; set; }
        /// <summary>
        /// Mã Quận/Huyện (District_Cd) 
        /// </summary>
        public string MaQuan { get; set; }
        /// <summary>
        /// Tên Quận/Huyện (District_Cd) 
        /// </summary>
        public string TenQuan { get; set; }

    }
}
