/*
 * Plain data holder with public settable properties and no behaviour. It repeats the fields of
 * DVC_DonViThietKe_LstChuaDuyet_Result, with the date text named NgayDKStr, and adds four nullable
 * counters.
 */
using System;

namespace JalleVia.Models
{
    public class DVC_DonViThietKe_LstDaDuyet_Result
    {
        public long DonViThietKeID { get; set; }
        public string TenDonViThietKe { get; set; }
        public string SoChungNhan { get; set; }
        public string UserName { get; set; }
        public string SoDT { get; set; }
        public string Email { get; set; }
        public bool IsShow { get; set; }
        public string DiaChi { get; set; }
        public string File_DKKinhDoanh { get; set; }
        public string File_DKNangLuc { get; set; }
        public Nullable<System.DateTime> NgayDK { get; set; }
        public string NgayDKStr { get; set; }
        public Nullable<long> TinhTrangID { get; set; }
        /// <summary>
        /// All four counters are nullable ints, so a missing value stays null rather than becoming
        /// 0. Callers must handle null before they add or compare them.
        /// </summary>
        public Nullable<int> SoLuotDK { get; set; }
        public Nullable<int> SoNhacNho { get; set; }
        public Nullable<int> SoLanDat { get; set; }
        public Nullable<int> TongSoLan { get; set; }
    }
}
