/*
 * Property-only row holding a file's Url, its TenFile string and a long FileID.
 */
namespace ShareXayDung.Models
{
    public class GiayPhepXayDung_GetFile_ByLoai_Result
    {
        public string Url { get; set; }

        public string TenFile { get; set; }

        public long FileID { get; set; }
    }
}
