/*
 * Declares the data shapes of the processed-dossier statistics: time-range choices, a dossier list
 * with its count, on-time and overdue rates, and totals per level, field and unit. Several counts
 * and rates are carried as strings, so callers display or parse them as text; only ThongKeIsoTong
 * has a setter that runs code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JalleVia.Models;

namespace JalleVia.Models.ThongKeHSDaXuLy
{
    // The shapes of the results the services return and of the parameters sent to them, with the
    // members their callers read and write (the service stand-in answers in these shapes).
    public class DM_ThoiGianHSXL
    {
        /// <summary>
        /// Nullable, so a range may be marked default, marked not default, or left unset.
        /// </summary>
        public bool? isDefault { get; set; }
        /// <summary>
        /// Both bounds are nullable, so a range can lack a start or an end.
        /// </summary>
        public DateTime? NgayBatDau { get; set; }
        public DateTime? NgayKetThuc { get; set; }
        public string TenThoiGian { get; set; }
    }

    /// <summary>A page of dossiers with their total.</summary>
    public class MapHoSo
    {
        /// <summary>
        /// tongSo is a separate count, so it can exceed the number of entries in this list when the
        /// list holds one page.
        /// </summary>
        public List<ThongKeIsoList> danhSachHoSoMotCua { get; set; }
        public int tongSo { get; set; }
    }

    public class ThongKeHoSo_DungHan
    {
        public string phantramDungHan { get; set; }
    }

    public class ThongKeHoSo_List
    {
        public string cap { get; set; }
        public long donViId { get; set; }
        public long linhVucId { get; set; }
        public string SoLuongHoSo { get; set; }
        public string tenLinhVuc { get; set; }
        public string TiLe { get; set; }
    }

    public class ThongKeHoSo_Tong
    {
        /// <summary>
        /// Two separate parts, either of which is null until assigned.
        /// </summary>
        public ThongKeHoSo_DungHan DungHan { get; set; }
        public ThongKeHoSo_TreHan TreHan { get; set; }
    }

    public class ThongKeHoSo_TreHan
    {
        public string cap { get; set; }
        public long donViId { get; set; }
        public long linhVucId { get; set; }
        public string phantramQuaHan { get; set; }
        public string soLuongDaGQQH { get; set; }
        public string tenLinhVuc { get; set; }
    }

    public class ThongKeIsoList
    {
        public string diaChiThuongTru { get; set; }
        public long hoSoMotCuaId { get; set; }
        public string ngayHenTra { get; set; }
        public string ngayNhan { get; set; }
        public string nguoiXuLy { get; set; }
        public string soBienNhan { get; set; }
        public string tenLoaiHoSo { get; set; }
        public string tenNguoiGui { get; set; }
        public string tinhTrang { get; set; }
    }

    public class ThongKeIsoTong : ObservableProperty
    {
        public string cap { get; set; }
        public long conHan { get; set; }
        public long donViId { get; set; }
        public long linhVucId { get; set; }
        public long loaiHoSoId { get; set; }
        public long quaHan { get; set; }
        private string _tenCap;
        /// <summary>
        /// tenCap alone goes through SetProperty; every other member is a plain auto-property whose
        /// setter runs no code.
        /// </summary>
        public string tenCap { get => _tenCap; set => SetProperty(ref _tenCap, value); }
        public string tenDonVi { get; set; }
        public string tenLinhVuc { get; set; }
        public string tenLoaiHoSo { get; set; }
        public long tongSo { get; set; }
    }
}
