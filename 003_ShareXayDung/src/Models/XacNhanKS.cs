/*
 * Two request-parameter classes, both extending ParamModelBase and adding fields without any
 * behaviour of their own.
 */
using System;
using ShareXayDung.Enums;

namespace ShareXayDung.Models
{
    public class XacNhanParam : ParamModelBase
    {
        public int ID { get; set; }

        public string NoiDungSuaChua { get; set; }

        public int PhanLoaiLyDo { get; set; }

        public string TenLyDo { get; set; }

        public string NoiDungKhongDongY { get; set; }

        public string ListFile { get; set; }

        public string MaTinhTrang { get; set; }

        /// <summary>
        /// MaTinhTrang and EMaTinhTrang are set separately; EMaTinhTrang stays null unless
        /// assigned, and nothing here keeps it consistent with the string.
        /// </summary>
        public TinhTrangEnum? EMaTinhTrang { get; set; }

        public long NguoiTao { get; set; }

        public string TenCanBo { get; set; }

        public string TenChucVu { get; set; }

        public string YkienLanhDao { get; set; }

        public bool LanhDaoDuyet { get; set; }

        public bool IsWeb { get; set; }

        public string UserNames { get; set; }
    
        public string UserNameNguoiNop { get; set; }
        public string MaChucNang { get; set; }

        /// <summary>
        /// HangMucjson, like ListFile, is a single string, and this class does not parse it.
        /// </summary>
        public string HangMucjson { get; set; }

        public string NguoiHenKiemTra { get; set; }

        public string NoiDungHenKiemTra { get; set; }

        public DateTime? NgayHenKiemTra { get; set; }



    }
    /// <summary>
    /// ThamDinh defaults to false and HangMucSuaChuaID to 0 when a caller omits them.
    /// </summary>
    public class ParamHangMucUpd : ParamModelBase
    {
        public int HangMucSuaChuaID { get; set; }
        public string NoiDungThamDinh { get; set; }

        public bool ThamDinh { get; set; }
    }
}
