/*
 * Holds one file's TenFile, Loai and Url together with its integer FileID and GiayPhepID.
 */
namespace ShareXayDung.Models
{
    public class FileGiayPhep
    {
        public int FileID { get; set; }

        public int GiayPhepID { get; set; }

        public string TenFile { get; set; }

        public string Loai { get; set; }

        public string Url { get; set; }
    }
}
