/*
 * Asynchronous contract of seven operations, each taking its own parameter type. Each returns a
 * nullable bool, so callers must handle null as well as true and false.
 */
using System.Threading.Tasks;
using ShareXayDung.Models;

namespace ShareXayDung.Interfaces
{
    public interface IXuLyPhanAnhVPXDDb
    {
        Task<bool?> XuLy_PhanAnhVPXD_LapBienBan(XuLy_PhanAnhVPXD_LapBienBan_Param param);
        Task<bool?> XuLy_PhanAnhVPXD_XuLyTaiCho(XuLy_PhanAnhVPXD_XuLyTaiCho_Param param);
        Task<bool?> XuLy_PhanAnhVPXD_TinRac(XuLy_PhanAnhVPXD_TinRac_Param param);
        Task<bool?> XuLy_PhanAnhVPXD_LapQuyetDinh(XuLy_PhanAnhVPXD_LapQuyetDinh_Param param);
        Task<bool?> XuLy_PhanAnhVPXD_PhanHoi(XuLy_PhanAnhVPXD_PhanHoi_Param param);

        Task<bool?> XuLy_PhanAnhVPXD_ChuyenBienBan(XuLy_PhanAnhVPXD_ChuyenBienBan_Param param);

        Task<bool?> XuLy_PhanAnhVPXD_ThiHanhQuyetDinh(XuLy_PhanAnhVPXD_ThiHanhQuyetDinh_Param param);
        
    }
}
