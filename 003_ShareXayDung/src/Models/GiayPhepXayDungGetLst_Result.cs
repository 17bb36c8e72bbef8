/*
 * Property-only row for one GiayPhep record in a list: identity, dates, issuing unit, two
 * coordinate pairs, file lists, address parts, several area figures and counters.
 */
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    public class GiayPhepXayDungGetLst_Result
    {
        public long ID { get; set; }

        public long IDDongBo { get; set; }

        public string SoGiayPhep { get; set; }

        public string ChuDauTu { get; set; }

        /// <summary>
        /// Dates are nullable so a missing date stays null; the numeric fields below are not, and
        /// read zero when absent.
        /// </summary>
        public DateTime? NgayCap { get; set; }

        public DateTime? NgayKhoiCong { get; set; }

        public DateTime? NgayHoanThanh { get; set; }

        public long DonViCapID { get; set; }

        public string MaDonViCap { get; set; }

        public string TenDonViCap { get; set; }

        /// <summary>
        /// GPS_Lat and GPS_Lng are double here, unlike the string coordinates in EntityModel.
        /// </summary>
        public double GPS_Lat { get; set; }

        public double GPS_Lng { get; set; }

        /// <summary>
        /// VN2000_X and VN2000_Y hold a second coordinate pair kept apart from the GPS values;
        /// nothing here converts between them.
        /// </summary>
        public double VN2000_X { get; set; }

        public double VN2000_Y { get; set; }

        public string TenLoaiCongTrinh { get; set; }

        /// <summary>
        /// List properties are not initialised, so they stay null until assigned.
        /// </summary>
        public List<string> LstFileGiayPhep { get; set; }

        public List<string> LstFileBanVe { get; set; }

        public string SoNha { get; set; }

        public long DuongID { get; set; }

        public string MaDuong { get; set; }

        public string TenDuong { get; set; }

        public long PhuongID { get; set; }

        public string MaPhuong { get; set; }

        public string TenPhuong { get; set; }

        public long QuanID { get; set; }

        public string MaQuan { get; set; }

        public string TenQuan { get; set; }

        public string DiaChi { get; set; }

        public string Polygon { get; set; }

        public double Dientich { get; set; }

        public double DienTichXayDung { get; set; }

        public double DienTichDat { get; set; }

        public double DienTichGPS { get; set; }

        public string SoTo { get; set; }

        public string SoThua { get; set; }

        public int SoLuotKiemTra { get; set; }

        public int SoLuotPhanAnh { get; set; }

        public string ThongTinKiemTraLast { get; set; }
    }
}
