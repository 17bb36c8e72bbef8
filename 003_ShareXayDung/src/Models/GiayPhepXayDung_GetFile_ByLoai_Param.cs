/*
 * Request selecting files of one long GiayPhepID, filtered by the LoaiFile string.
 */
namespace ShareXayDung.Models
{
    public class GiayPhepXayDung_GetFile_ByLoai_Param : DefaultParam
    {
        public string LoaiFile { get; set; }

        public long GiayPhepID { get; set; }
    }
}
