/*
 * Request shape adding MaPhuongXa and MaQuanHuyen strings to the three DefaultParam fields.
 */
namespace ShareXayDung.Models
{
    public class DM_DuongParam : DefaultParam
    {
        public string MaPhuongXa { get; set; }

        public string MaQuanHuyen { get; set; }
    }
}
