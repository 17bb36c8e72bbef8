/*
 * Report model pairing one IntTong summary with a list of IntTheoDonVi rows. Both row types carry
 * Id, TenDonVi, IntConHan and IntQuaHan. IntTong adds Tong, and IntTheoDonVi adds Stt and
 * IntTheoDonViId. No totals are computed here.
 */
using System.Collections.Generic;

namespace JalleVia.Models.VPTT
{
    public class ThongKePhanAnh_Model
    {
        public long Id { get; set; }
        public IntTong IntTong { get; set; }
        public List<IntTheoDonVi> IntTheoDonVi { get; set; }
    }
    public class IntTheoDonVi
    {
        public long Id { get; set; }
        public long Stt { get; set; }
        public long IntTheoDonViId { get; set; }
        public string TenDonVi { get; set; }
        public long IntConHan { get; set; }
        public long IntQuaHan { get; set; }
    }
    public class IntTong
    {
        public long Id { get; set; }
        public long Tong { get; set; }
        public string TenDonVi { get; set; }
        public long IntConHan { get; set; }
        public long IntQuaHan { get; set; }
    }
}
