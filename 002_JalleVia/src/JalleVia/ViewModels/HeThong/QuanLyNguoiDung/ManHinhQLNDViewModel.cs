/*
 * Registers a fixed catalogue of screens through ManHinhHelper.LuuManHinh as soon as the view
 * model is constructed. Each entry pairs the text form of a ManHinhQLND member with a Vietnamese
 * label, the type name of the view it opens, and an EnumCauHinhManHinh group. Every new instance
 * saves the whole list again, in the same order.
 */
using Acr.UserDialogs;
using JalleVia.Helpers.Services;
using JalleVia.Models.HeThong.QuanLyNguoiDung;
using JalleVia.Views.Dashboard;
using JalleVia.Views.DoanhNghiep.NguoiBan;
using JalleVia.Views.HeThong;
using JalleVia.Views.HeThong.QuanLyNguoiDung;
using ShareXayDung.Models.Original.HeThong.HeThongLayDuLieu;
using ShareXayDung.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;

namespace JalleVia.ViewModels.HeThong.QuanLyNguoiDung
{
    public class ManHinhQLNDViewModel : BaseViewModel
    {
        /// <summary>
        /// InitCommand runs first but sets nothing, so loading does not depend on any command being
        /// ready.
        /// </summary>
        public ManHinhQLNDViewModel()
        {
            InitCommand();

            LoadDanhSachManHinh();
        }

        private void InitCommand()
        {

        }

        #region Khởi tạo hàm load dữ liệu
        private void LoadDanhSachManHinh()
        {
            // Entries are grouped by EnumCauHinhManHinh: HeThong, UBND, CanBo, TapVu, GiamDoc,
            // NhanVien. The two NhanVien entries share the same Key and label and differ only in
            // ViewName. T_ThoiTheNguoiDan appears under both UBND and NhanVien. So neither Key nor
            // ViewName alone picks out one entry in this list.
            List<ManHinhModel> _lstDanhSachNguoiDung = new List<ManHinhModel>
            {
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.QuanLyDanhSachNguoiDung}", Value = "Quản lý danh sách người dùng", ViewName = nameof(QuanLyDanhSachNguoiDung_TreeView), CauHinh = EnumCauHinhManHinh.HeThong},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.QuanLyBaoCao}", Value = "Quản lý báo cáo", ViewName = nameof(QuanLyDanhSachBaoCao_TreeView), CauHinh = EnumCauHinhManHinh.HeThong},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.QuanLyBanHang}", Value = "Quản lý bán hàng", ViewName = nameof(BanHang_LSuView), CauHinh = EnumCauHinhManHinh.HeThong},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.QuanLyGopY}", Value = "Quản lý góp ý", ViewName = nameof(QuanLyGopY_ListView), CauHinh = EnumCauHinhManHinh.HeThong},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.QuanLyTuoiNguoiDung}", Value = "Quản lý tuổi người dân", ViewName = nameof(QuanLyTuoiDoTuoi_ListView), CauHinh = EnumCauHinhManHinh.HeThong},

                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.TrangChuDashBoard}", Value = "Trang chủ UBND", ViewName = nameof(UyBanNhanDan_DashboardCongVan), CauHinh = EnumCauHinhManHinh.UBND},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.QuanLyCauHinhManHinhFull}", Value = "Quản lý cấu hình full man hình", ViewName = nameof(ManHinhChoFull), CauHinh = EnumCauHinhManHinh.UBND},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.NoiDungVanBanBaiViet}", Value = "Nội dung văn bản bài viết", ViewName = nameof(T_ThoiTheNguoiDan), CauHinh = EnumCauHinhManHinh.UBND},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.NhapLieu}", Value = "Nhập liệu", ViewName = nameof(ChoCap_ListView), CauHinh = EnumCauHinhManHinh.UBND},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.TheoDoiGoogleMap}", Value = "Theo dõi google map", ViewName = nameof(NgungKinhDoanh_ListView), CauHinh = EnumCauHinhManHinh.UBND},

                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.TrangChuDashBoardCanBo}", Value = "Trang chủ cán bộ", ViewName = nameof(CanBoTapVu_DashboardCongVan), CauHinh = EnumCauHinhManHinh.CanBo},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.TiepDanCanBo}", Value = "Tiếp dân", ViewName = nameof(Task_TapVu_QuanLy_ListView), CauHinh = EnumCauHinhManHinh.CanBo},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.PhoiHopCanBo}", Value = "Phối hợp", ViewName = nameof(CanBoTapVu_ListView), CauHinh = EnumCauHinhManHinh.CanBo},

                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.TrangChuDashBoardTapVu}", Value = "Trang chủ tạp vụ", ViewName = nameof(Cum_DashboardCongVan), CauHinh = EnumCauHinhManHinh.TapVu},

                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.TrangChuDashBoardGiamDoc}", Value = "Trang chủ giám đốc", ViewName = nameof(BGD_DashboardCongVan), CauHinh = EnumCauHinhManHinh.GiamDoc},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.VanBanGiamDoc}", Value = "Văn bản giám đốc", ViewName = nameof(BGD_ListView), CauHinh = EnumCauHinhManHinh.GiamDoc},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.GiaoViecGiamDoc}", Value = "Giao việc giám đốc", ViewName = nameof(BGD_DashboardGiaoViec), CauHinh = EnumCauHinhManHinh.GiamDoc},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.TapVuGiamDoc}", Value = "Tạp vụ giám đốc", ViewName = nameof(BGD_DashboardTapVu), CauHinh = EnumCauHinhManHinh.GiamDoc},

                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.BanHangNhanVien}", Value = "Bán hàng", ViewName = nameof(T_ThoiTheNguoiDan), CauHinh = EnumCauHinhManHinh.NhanVien},
                new ManHinhModel(){ Key = $"{Models.HeThong.QuanLyNguoiDung.ManHinhQLND.BanHangNhanVien}", Value = "Bán hàng", ViewName = nameof(BanHang_DoanhNghiepBrowerView), CauHinh = EnumCauHinhManHinh.NhanVien},


            };

            // Name is filled only where it is still null after the initializers, which set no
            // Name. For example, the first entry gets "QuanLyDanhSachNguoiDung_TreeViewViewName".
            // Running this before the loop means each model is saved with a Name.
            _lstDanhSachNguoiDung.ForEach(x => x.Name ??= $"{x.ViewName}ViewName");
            foreach (ManHinhModel _nd in _lstDanhSachNguoiDung)
            {
                // One save call per entry, in list order, including both entries that share a Key.
                ManHinhHelper.LuuManHinh(_nd);
            }
        }
        #endregion
    }
}
