/*
 * Only NoiDungHenXacMinh goes through SetProperty. NgayHenXacMinh and both id fields are
 * non-nullable, so when unset they read default(DateTime) and 0. GioHenXacMinh is nullable and
 * stays null.
 */
using System;

namespace JalleVia.Models
{
    public class HenXacMinh: ObservableProperty
    {
        public long CongTrinhID { get; set; }
        public DateTime? GioHenXacMinh { get; set; }
        public DateTime NgayHenXacMinh { get; set; }
        public long NguoiHenXacMinhID { get; set; }
        public string TenNguoiHenXacMinh { get; set; }
        private String _NoiDungHenXacMinh;
        public String NoiDungHenXacMinh { get { return _NoiDungHenXacMinh; } set { SetProperty(ref _NoiDungHenXacMinh, value); } }
        public long NguoiNhanXacMinhID { get; set; }
        public string TenNguoiNhanXacMinh { get; set; }
    }
}
