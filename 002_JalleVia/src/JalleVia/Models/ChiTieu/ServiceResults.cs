using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalleVia.Models.ChiTieu
{
    // The shapes of the results the services return and of the parameters sent to them, with the
    // members their callers read and write (the service stand-in answers in these shapes).
    public class ListChiTieu
    {
        public string ChiTieuID { get; set; }
        public string SoGiao { get; set; }
        public string SoThucHien { get; set; }
        public string TenChiTieu { get; set; }
        public string TenDonViTinh { get; set; }
    }

    public class ListChiTieu_Main
    {
        public long Dat { get; set; }
        public long DonViID { get; set; }
        public long KhongDat { get; set; }
        public string TenDonVi { get; set; }
    }

    public class ListNhiemVu
    {
        public string FileName { get; set; }
        public string FileUrl { get; set; }
        public long ID { get; set; }
        public bool IsHoanThanh { get; set; }
        public string NgayNopBaoCao { get; set; }
        public string NoiDungPhanHoi { get; set; }
        public string NoiDungThucHien { get; set; }
        public string TenNhiemVu { get; set; }
        public string ThoiHanBaoCao { get; set; }
    }

    public class ListNhiemVu_Main
    {
        public long ChuaThucHien_ConHan { get; set; }
        public long ChuaThucHien_HetHan { get; set; }
        public long DonViID { get; set; }
        public string TenDonVi { get; set; }
    }
}
