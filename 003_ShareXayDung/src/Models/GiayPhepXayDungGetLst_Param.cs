/*
 * Paged, filtered list request over DefaultParam; PageNum and PageSize are plain ints with no
 * defaults, so unset values arrive as zero.
 */
namespace ShareXayDung.Models
{
    public class GiayPhepXayDungGetLst_Param : DefaultParam
    {
        public long PhuongXaID { get; set; }

        public long QuanHuyenID { get; set; }

        public bool IsUpdateCongTrinh { get; set; }

        public string RoleNameXayDung { get; set; }

        public int PageNum { get; set; }

        public int PageSize { get; set; }

        public string KeySearch { get; set; }

        public string LoaiKiemTra { get; set; }
    }
}
