/*
 * Defines a request and its row: the request adds a PhanLoaiLyDo-typed PhanLoai to ParamModelBase,
 * while the result carries PhanLoai back as a plain string.
 */
namespace ShareXayDung.Models
{
    public class DanhMucLyDoParam : ParamModelBase
    {
        public PhanLoaiLyDo PhanLoai { get; set; }
    }

    public class DanhMucLyDoResult
    {
        public int ID { get; set; }

        public string TenLyDo { get; set; }

        public bool IsDongY { get; set; }

        public string PhanLoai { get; set; }
    }
}
