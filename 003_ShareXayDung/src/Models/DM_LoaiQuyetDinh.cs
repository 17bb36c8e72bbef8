/*
 * Property-only record with an int LoaiQuyetDinhID plus MaLoaiQuyetDinh and TenLoaiQuyetDinh
 * strings.
 */
namespace ShareXayDung.Models
{
    public class DM_LoaiQuyetDinh
    {
        public int LoaiQuyetDinhID { get; set; }

        public string MaLoaiQuyetDinh { get; set; }

        public string TenLoaiQuyetDinh { get; set; }
    }
}
