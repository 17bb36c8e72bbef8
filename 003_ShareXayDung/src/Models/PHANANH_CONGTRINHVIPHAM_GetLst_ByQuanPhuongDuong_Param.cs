/*
 * Holds a paged request and its row: the request filters by KeySearch and by DuongID, PhuongXaID
 * and QuanHuyenID, and each row returns those IDs with codes, names and coordinates.
 */
namespace ShareXayDung.Models
{
    public class PHANANH_CONGTRINHVIPHAM_GetLst_ByQuanPhuongDuong_Param : DefaultParam
    {
        public string KeySearch { get; set; }

        /// <summary>
        /// Filter IDs are non-nullable longs, so an unset filter arrives as zero rather than null.
        /// </summary>
        public long DuongID { get; set; }

        public long PhuongXaID { get; set; }

        public long QuanHuyenID { get; set; }

        public int PageNum { get; set; }

        public int PageSize { get; set; }
    }

    public class PHANANH_CONGTRINHVIPHAM_GetLst_ByQuanPhuongDuong_Result
    {
        public long ID { get; set; }

        public string SoNha { get; set; }

        public string ToKhom { get; set; }

        public long DuongID { get; set; }

        public string TenDuong { get; set; }

        public long PhuongXaID { get; set; }

        public string MaPhuongXa { get; set; }

        public string TenPhuongXa { get; set; }

        public long QuanHuyenID { get; set; }

        public string MaQuanHuyen { get; set; }

        public string TenQuanHuyen { get; set; }

        /// <summary>
        /// Coordinates are doubles, matching GiayPhepXayDungGetLst_Result.
        /// </summary>
        public double GPS_Lat { get; set; }

        public double GPS_Lng { get; set; }
    }
}
