/*
 * Plain menu entry. Navigation stores a Type, not an instance, so whoever reads it has to create
 * the target.
 */
using System;

namespace JalleVia.Models.VPTT
{
    public class ListChucNangVPTT
    {
        public int ID { get; set; }
        public string UrlImage { get; set; }
        public string Ten { get; set; }
        public string Detail { get; set; }
        public Type Navigation { get; set; }
    }
}
