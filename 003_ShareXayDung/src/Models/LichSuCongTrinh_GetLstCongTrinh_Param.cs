/*
 * Paged search request; PhuongXaID and QuanHuyenID are nullable so either filter can be left null,
 * while PageNum and PageSize read zero when unset.
 */
namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetLstCongTrinh_Param : DefaultParam
    {
        public string KeySearch { get; set; }

        public long? PhuongXaID { get; set; }

        public long? QuanHuyenID { get; set; }

        public bool IsKiemTraView { get; set; }

        public int PageNum { get; set; }

        public int PageSize { get; set; }
    }
}
