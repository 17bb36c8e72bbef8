/*
 * GuiPhanAnh returns a long, which is the same type the get and delete methods take as viPhamID.
 */
using System.Threading.Tasks;
using ShareXayDung.Models;

namespace ShareXayDung.Interfaces
{
    public interface IPhanAnhVPXD_NguoiDanDb
    {
        Task<long> GuiPhanAnh(PhanAnhVPXD_Insert_Param param);
        Task<PhanAnh_ViPhamXayDung> GetPhanAnhXDByID(long viPhamID);
        Task<bool> DeletePhanAnhXD(long viPhamID);
    }
}
