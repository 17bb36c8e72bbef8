/*
 * Row for one QuyetDinh: a group of QD fields, a group of ThiHanhQD fields, and IndexItem and
 * IsLineBottom, which sit outside both groups.
 */
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    public class LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung_Result
    {
        public int IndexItem
        {
            get;
            set;
        }

        public bool IsLineBottom { get; set; }

        public long PhanAnhID { get; set; }

        public long QuyetDinhID { get; set; }

        // Thôn tin Quyết định
        public string SoQD { get; set; }

        public string SufixSoQD { get; set; }

        public string NoiDungXuLyQD { get; set; }

        /// <summary>
        /// NgayLapQD is non-nullable while NgayThiHanhQD is nullable, so a row can lack only the
        /// second date.
        /// </summary>
        public DateTime NgayLapQD { get; set; }

        public string FileQD { get; set; }

        public string LoaiQD { get; set; }

        // Thông tin thi hành quyết định
        public DateTime? NgayThiHanhQD { get; set; }

        public string FileThiHanhQD { get; set; }

        public List<string> ListFileThiHanhQDs { get; set; }

        public List<string> ListFileQDs { get; set; }
    }
}
