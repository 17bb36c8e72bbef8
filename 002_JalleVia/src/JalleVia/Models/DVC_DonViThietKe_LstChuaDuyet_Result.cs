/*
 * Plain data holder with public settable properties and no behaviour. It has the same first eleven
 * properties as DVC_DonViThietKe_LstDaDuyet_Result, but it has no counters.
 */
using System;

namespace JalleVia.Models
{
    public class DVC_DonViThietKe_LstChuaDuyet_Result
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
        /// <summary>
        /// Nothing keeps this text in step with NgayDK, so whoever fills the object sets both. The
        /// other result class spells it NgayDKStr, so shared code can't use one property name for
        /// both.
        /// </summary>
        public string NgayDK_str { get; set; }
        public Nullable<long> TinhTrangID { get; set; }
    }
}
