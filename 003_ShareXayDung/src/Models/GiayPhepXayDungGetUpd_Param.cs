/*
 * Update request naming one GiayPhepXayDungID with two nullable dates, so either date can be left
 * null.
 */
using System;

namespace ShareXayDung.Models
{
    public class GiayPhepXayDungGetUpd_Param : DefaultParam
    {
        public long GiayPhepXayDungID { get; set; }

        public DateTime? NgayHoanThanh { get; set; }

        public DateTime? NgayKhoiCong { get; set; }
    }
}
