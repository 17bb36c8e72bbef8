/*
 * Paged search request that does not derive from DefaultParam and leaves every filter optional:
 * nullable IDs and dates, nullable UserID and DonViID, and string codes.
 */
using System;

namespace ShareXayDung.Models
{
    public class PhanAnhVPXD_TraCuu_Param
    {
        public string KeySearch { get; set; }

        public string MaLoaiViPham { get; set; }

        /// <summary>
        /// TinhTrangID is a string here, unlike the int TinhTrangID in other models.
        /// </summary>
        public string TinhTrangID { get; set; }

        /// <summary>
        /// 1: đã xử lý, 2 chưa xử lý, 3 quá hạn
        /// </summary>
        public string LoaiXuLy { get; set; }

        public long? DuongID { get; set; }

        public long? PhuongXaID { get; set; }

        public string MaPhuong { get; set; }

        public long? QuanHuyenID { get; set; }

        public string MaQuan { get; set; }

        /// <summary>
        /// TuNgay and DenNgay are independent nullable bounds, so either can be given alone.
        /// </summary>
        public DateTime? TuNgay { get; set; }

        public DateTime? DenNgay { get; set; }

        public string MaDonVi { get; set; }

        public int? UserID { get; set; }

        public int? DonViID { get; set; }

        public int PageNum { get; set; }

        public int PageSize { get; set; }
    }
}
