using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    /// <summary>
    /// Report search row grouped into stages: record, on-site handling, reply, junk handling,
    /// record transfer and decision. Each stage's fields are empty until it happens.
    /// </summary>
    public class PhanAnhVPXD_TraCuu_Result
    {
        // Thông tin cơ bản Phản ánh
        public int STT { get; set; }

        public long ID { get; set; }

        /// <summary>
        /// QuyetDinhID is null until a decision exists.
        /// </summary>
        public long? QuyetDinhID { get; set; }

        public long GiayPhepXayDungID { get; set; }

        public string ViTri { get; set; }

        public string NoiDungPhanAnh { get; set; }

        public string ThongTinNguoiPhanAnh { get; set; }
        
        /// <summary>
        /// ThoiGianPhanAnh is non-nullable and reads DateTime.MinValue if missing.
        /// </summary>
        public DateTime ThoiGianPhanAnh { get; set; }

        public string MaLoaiViPham { get; set; }

        public string TenLoaiViPham { get; set; }

        public string UrlFilePhanAnh { get; set; }

        // Thông tin xử lý
        // Biên bản: DangXuLy
        // Thông tin Biên bản
        public int TinhTrangID { get; set; }

        public string TenTinhTrang { get; set; }

        public string SoBB { get; set; }

        /// <summary>
        /// SufixSoBB goes with SoBB to form the full record number.
        /// </summary>
        public string SufixSoBB { get; set; }

        public string NoiDungXuLyBB { get; set; }

        public string NguoiXuLyBB { get; set; }

        /// <summary>
        /// The stage dates are nullable, so null marks a stage not yet reached.
        /// </summary>
        public DateTime? NgayLapBB { get; set; }

        public string FileBB { get; set; }

        // Thông tin Xử lý tại chỗ
        public string NoiDungXLTaiCho { get; set; }

        public string NguoiXLTaiCho { get; set; }

        public DateTime? NgayXLTaiCho { get; set; }

        public string FileXLTaiCho { get; set; }

        // Thông tin Phản hồi
        public string NoiDungPhanHoi { get; set; }

        public string NguoiPhanHoi { get; set; }

        public DateTime? NgayPhanHoi { get; set; }

        // Xử lý tin rác
        public string NoiDungXLTinRac { get; set; }

        public string NguoiXLTinRac { get; set; }

        public DateTime? NgayXLTinRac { get; set; }

        // Thông tin chuyển Biên bản
        public string NoiDungChuyenBB { get; set; }

        public string NguoiChuyenBB { get; set; }

        public DateTime? NgayChuyenBB { get; set; }
        // Thông tin Lập quyết định
        public DateTime? NgayLapQuyetDinh { get; set; }

        public string SoQD { get; set; }

        /// <summary>
        /// SufixSoQD completes SoQD in the same way.
        /// </summary>
        public string SufixSoQD { get; set; }

        public string NoiDungXuLyQD { get; set; }

        public DateTime? NgayLapQD { get; set; }

        /// <summary>
        /// 1: Tiến hành xây dựng. 2: Phá dỡ nhà. 3: ...
        /// </summary>
        public string LoaiQD { get; set; }

        public string FileQD { get; set; }

        /// <summary>
        /// DonViXuLyID is non-nullable here, so an unassigned unit reads 0.
        /// </summary>
        public int DonViXuLyID { get; set; }

        // Thông tin ảnh list
        public List<string> ListURLFilePhanAnh { get; set; }
    }
}
