/*
 * Plain data record with no change notification. CongTrinhID, NgayXacMinh and NguoiXacMinhID are
 * non-nullable, so when unset they hold 0 or default(DateTime). PhuongID and DuongID are nullable
 * and stay null.
 */
using System;

namespace JalleVia.Models
{
    public class XacMinh
    {
        public long CongTrinhID { get; set; }
        public DateTime NgayXacMinh { get; set; }
        public long NguoiXacMinhID { get; set; }
        public string TenNguoiXacMinh { get; set; }
        public string NoiDungXacMinh { get; set; }
        public string FileXacMinh { get; set; }
        public string LoDatSo { get; set; }
        public string DienTich { get; set; }
        public long? PhuongID { get; set; }
        public string TenPhuong { get; set; }
        public long? DuongID { get; set; }
        public string TenDuong { get; set; }
    }
}
