/*
 * Holds a paged request and its row; the request has the same fields as the
 * PHANANH_CONGTRINHVIPHAM request, and each row, keyed by ViPhamID, gives location IDs, codes,
 * names, a DiaChiVP string and two counts.
 */
namespace ShareXayDung.Models
{
    public class QLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh_Param : DefaultParam
    {
        public string KeySearch { get; set; }

        /// <summary>
        /// Non-nullable filter IDs arrive as zero when unset.
        /// </summary>
        public long DuongID { get; set; }

        public long PhuongXaID { get; set; }

        public long QuanHuyenID { get; set; }

        public int PageNum { get; set; }

        public int PageSize { get; set; }
    }

    public class QLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh_Result
    {
        /// <summary>
        /// ViPhamID is a long here, whereas EntityModel holds it as int?.
        /// </summary>
        public long ViPhamID { get; set; }

        public string SoNha { get; set; }

        public long DuongID { get; set; }

        public string TenDuong { get; set; }

        public long PhuongXaID { get; set; }

        public string MaPhuongXa { get; set; }

        public string TenPhuongXa { get; set; }

        public long QuanHuyenID { get; set; }

        public string MaQuanHuyen { get; set; }

        public string TenQuanHuyen { get; set; }

        public string DiaChiVP { get; set; }

        public int SoLuotPhanAnh { get; set; }

        public int SoLuotKiemTra { get; set; }
    }
}
