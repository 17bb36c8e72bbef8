/*
 * Same three fields as GiayPhepXayDung_GetFile_ByLoai_Result: Url, TenFile and a long FileID.
 */
namespace ShareXayDung.Models
{
    public class GIAYPHEPXAYDUNG_FILE_ByLoai_Result
    {
        public string Url { get; set; }

        public string TenFile { get; set; }

        public long FileID { get; set; }
    }
}
