/*
 * Plain data holder with public settable properties and no behaviour. The ID and the date are
 * nullable, so a row can come without them, and every text property may be null.
 */
using System;

namespace JalleVia.Models
{
    public class DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result
    {
        public string HoSoID { get; set; }
        public string TenDonViThietKe { get; set; }
        /// <summary>
        /// Nullable here, while both DVC_DonViThietKe result classes declare DonViThietKeID as a
        /// non-null long.
        /// </summary>
        public Nullable<long> DonViThietKeID { get; set; }
        public string MaLinhVuc { get; set; }
        public string TenLinhVuc { get; set; }
        public string MaThuTuc { get; set; }
        public string TenThuTuc { get; set; }
        public Nullable<System.DateTime> NgayNopHS { get; set; }
        public string TenChuDat { get; set; }
        public string DiaChiChuDat { get; set; }
        public string SoDTChuDat { get; set; }
    }
}
