/*
 * Asynchronous contract in which each method takes a single filter object and returns a list of
 * one model type. GetListLoaiQuyetDinh, GetListDonVi and GetListTinhTrang share DanhMucParam,
 * while the other methods each take their own parameter type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ShareXayDung.Models;

namespace ShareXayDung.Interfaces
{
    public interface IDanhMucDb
    {
        Task<List<DM_LoaiQuyetDinh>> GetListLoaiQuyetDinh(DanhMucParam param);
        Task<List<DM_DonVi>> GetListDonVi(DanhMucParam param);
        Task<List<DM_Duong>> GetListDuong(DM_DuongParam param);
        Task<List<DM_PhuongXa>> GetListPhuongXa(DM_PhuongXaParam param);
        Task<List<DM_QuanHuyen>> GetListQuanHuyen(DM_QuanHuyenParam param);
        Task<List<DM_TinhTrang>> GetListTinhTrang(DanhMucParam param);
        Task<List<DanhMucLyDoResult>> GET_DM_LYDO(DanhMucLyDoParam param);
    }
}
