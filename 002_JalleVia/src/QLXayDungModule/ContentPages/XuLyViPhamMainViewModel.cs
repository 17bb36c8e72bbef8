/*
 * Turns a menu key into a navigation. ChonMenuCommand switches on the key, builds the target's
 * NavigationParameters either inline or through OpenDanhSach, and awaits
 * NavigationService.NavigateToAsync, with IsBusy set around the whole step. The two permit-list
 * keys share one branch. The processing, decision, search and spam keys all open
 * DanhSachTraCuuViewModel and differ only in screen kind, title and isXuLy flag.
 */
using NugetNavigation;
using QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD;
using QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet;
using QLXayDungModule.Models;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages
{
    /// <summary>
    /// The construction-violation menu: each item opens its list, handed the screen it is
    /// (LoaiScreenGiayPhepXD, LoaiScreenXuLy) and its title.
    /// </summary>
    class XuLyViPhamMainViewModel : MainViewModelBase
    {
        public XuLyViPhamMainViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>
        /// The expression-bodied getter creates a new Command each time the property is read.
        /// </summary>
        public ICommand ChonMenuCommand => new Command<string>(async (menu) =>
        {
            // A tap that arrives while an earlier navigation is still being awaited returns here
            // and does nothing.
            if (IsBusy) return;
            IsBusy = true;
            var parameters = new NavigationParameters();
            // A key that matches no case navigates nowhere; the command only resets IsBusy.
            switch (menu)
            {
                case "DanhSachKiemTra":
                case "DanhSachGiayPhepXD":
                    // isKiemTra chooses all three parameters. For example, "DanhSachGiayPhepXD"
                    // gives CapNhatCongTrinh, the title "Cập nhật thông tin công trình" and false
                    // for ISKIEMTRACONGTRINH_PARAM.
                    bool isKiemTra = menu == "DanhSachKiemTra";
                    parameters.Add(DanhSachGiayPhepXDViewModel.LOAISCREENGIAYPHEPXD_PARAM, isKiemTra ? LoaiScreenGiayPhepXD.KiemTra : LoaiScreenGiayPhepXD.CapNhatCongTrinh);
                    parameters.Add(DanhSachGiayPhepXDViewModel.TITLE_PARAM, isKiemTra ? "Kiểm tra" : "Cập nhật thông tin công trình");
                    parameters.Add(DanhSachGiayPhepXDViewModel.ISKIEMTRACONGTRINH_PARAM, isKiemTra);
                    await NavigationService.NavigateToAsync(typeof(DanhSachGiayPhepXDViewModel), parameters);
                    break;
                case "DanhSachXuLy":
                    await OpenDanhSach(LoaiScreenXuLy.XuLy, "Xử lý", true);
                    break;
                case "DanhSachLapQuyetDinh":
                    await OpenDanhSach(LoaiScreenXuLy.LapQuyetDinh, "Quyết định", true);
                    break;
                case "DanhSachThiHanhQuyetDinh":
                    // The decision-enforcement list is given only a refresh flag, with no screen
                    // kind or title.
                    parameters.Add(DanhSachThiHanhQuyetDinhViewModel.REFRESHPAGE_PARAM, true);
                    await NavigationService.NavigateToAsync(typeof(DanhSachThiHanhQuyetDinhViewModel), parameters);
                    break;
                case "DanhSachTraCuu":
                    await OpenDanhSach(LoaiScreenXuLy.TraCuu, "Tra cứu", false);
                    break;
                case "DanhSachTinRac":
                    await OpenDanhSach(LoaiScreenXuLy.TinRac, "Tin rác", false);
                    break;
                case "LichSuCongTrinh":
                    // The history list opens with the empty parameter set created above.
                    await NavigationService.NavigateToAsync(typeof(LichSuCongTrinhViewModel), parameters);
                    break;
            }
            // The reset comes after the awaited navigation finishes, so the guard covers the whole
            // navigation.
            IsBusy = false;
        });

        /// <summary>
        /// Builds its own parameter set and returns the navigation task for the caller to await.
        /// isXuLy is true for XuLy and LapQuyetDinh and false for TraCuu and TinRac.
        /// </summary>
        System.Threading.Tasks.Task OpenDanhSach(LoaiScreenXuLy screen, string title, bool isXuLy)
        {
            var parameters = new NavigationParameters();
            parameters.Add(DanhSachTraCuuViewModel.LOAISCREENXULY_PARAM, screen);
            parameters.Add(DanhSachTraCuuViewModel.TITLE_PARAM, title);
            parameters.Add(DanhSachTraCuuViewModel.ISXULY_PARAM, isXuLy);
            return NavigationService.NavigateToAsync(typeof(DanhSachTraCuuViewModel), parameters);
        }
    }
}
