/*
 * Plain holder of three strings, with no logic or change notification.
 */
using Xamarin.Forms;

namespace JalleVia.Models
{
    public class ThongTinCongTrinh_TokenModel
    {
        public string userName { get; set; }
        public string token { get; set; }
        public string thongBao { get; set; }
    }
}
