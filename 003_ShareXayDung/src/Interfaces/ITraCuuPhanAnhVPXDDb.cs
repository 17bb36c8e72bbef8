/*
 * Asynchronous lookup contract in which four methods return PhanAnhVPXD_TraCuu_Result lists, so
 * rows from different filters share one shape. ChiTietPhanAnh returns a single detail object for a
 * long ID.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ShareXayDung.Models;

namespace ShareXayDung.Interfaces
{
    public interface ITraCuuPhanAnhVPXDDb
    {
        /// <summary>
        /// This method and TraCuuPhanAnh take the same parameter type and return the same row type.
        /// </summary>
        Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_TraCuuTinhTrangQuyetDinh(PhanAnhVPXD_TraCuu_Param param);
        Task<List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>> PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID(PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Param param);
        Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID(PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID_Param param);
        Task<List<PhanAnhVPXD_TraCuu_Result>> TraCuuPhanAnh(PhanAnhVPXD_TraCuu_Param param);
        Task<List<PhanAnhVPXD_TraCuu_Result>> PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG(PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG_Param param);
        Task<List<QLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh_Result>> QLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh(QLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh_Param param);
        /// <summary>
        /// This is the only member here that takes a bare long instead of a parameter object.
        /// </summary>
        Task<PhanAnhVPXD_ChiTiet_Result> ChiTietPhanAnh(long viPhamID);
    }
}
