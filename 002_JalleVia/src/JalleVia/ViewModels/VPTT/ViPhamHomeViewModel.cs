/*
 * Builds the fixed menu of the violation-handling home screen and opens the screen tied to
 * whichever entry is tapped. The constructor fills ChucNangViPtt once with eleven entries. Each
 * entry carries the view model type to open. SelectChucNangCommand passes the tapped entry's
 * Navigation type to the navigation service and uses IsBusy to ignore taps while a navigation is
 * still pending.
 */
using System;
using NugetNavigation;
using Xamarin.Forms;
using JalleVia.ViewModels.VPTT.BaoCaoViPham;
using JalleVia.Models.VPTT;
using System.Collections.ObjectModel;
using JalleVia.ViewModels.VPTT.XuLy;
using JalleVia.ViewModels.VPTT.ThongKe;
using JalleVia.ViewModels.VPTT.TraCuu;
using JalleVia.Interfaces;
using JalleVia.Views.VPTT.XuLy;
using JalleVia.ViewModels.VPTT.QuyetDinh;
using JalleVia.ViewModels.VPTT.PhanAnh;
using Plugin.Clipboard;

namespace JalleVia.ViewModels.VPTT
{
    public class ViPhamHomeViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing list for the menu; replacing it through the property raises change notification
        /// so a bound list view picks up the new collection.
        /// </summary>
        private ObservableCollection<ListChucNangVPTT> _chucNangViPtt;

        public ObservableCollection<ListChucNangVPTT> ChucNangViPtt
        {
            get => _chucNangViPtt;
            set => SetProperty(ref _chucNangViPtt, value);
        }

        #region Select Action
        /// <summary>
        /// Each read of this property builds a new Command. The parameter is the tapped menu entry.
        /// A tap that arrives while an earlier NavigateToAsync is still awaited returns at once,
        /// because IsBusy is already true, so one tap opens one screen.
        /// </summary>
        public Command SelectChucNangCommand => new Command<ListChucNangVPTT>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // Navigation holds a view model Type rather than a page, and the navigation service
            // resolves what to show from it.
            await NavigationService.NavigateToAsync(obj.Navigation);
            IsBusy = false;
        });
        #endregion

        /// <summary>
        /// The menu is filled synchronously here, so bindings already see all entries when the page
        /// first appears.
        /// </summary>
        public ViPhamHomeViewModel(INavigationService navigationService) : base(navigationService)
        {
            ListChucNang();
        }

        void ListChucNang()
        {
            // Each entry pairs a title Ten, a Detail line, an icon glyph string UrlImage and the
            // view model type to open. IDs run from 1 to 11 in display order. Adding an entry only
            // needs a new element here with a distinct ID.
            ChucNangViPtt = new ObservableCollection<ListChucNangVPTT>
                    {
                        new ListChucNangVPTT { ID = 1, UrlImage = "\uE895", Ten = "Phản ánh và xử lý vi phạm", Detail = "Gửi phản ánh (chụp hình/quay phim, nội dung vi phạm) và xử lý", Navigation = typeof(ViPhamAddViewModel)},
                        new ListChucNangVPTT { ID = 2, UrlImage = "\uE002", Ten = "Xem nội dung đã gửi", Detail = "Xem các tin và kết quả xử lý của tôi", Navigation = typeof(ViPhamDaGuiViewModel) },
                        new ListChucNangVPTT { ID = 3, UrlImage = "\uE90E", Ten = "Xử lý", Detail = "Xử lý (nhắc nhở/ phạt tại chỗ, lập biên bản, …) các phản ánh", Navigation = typeof(DanhSachXuLyViewModel) },
                        new ListChucNangVPTT { ID = 4, UrlImage = "\uE877", Ten = "Quyết định xử phạt", Detail = "Cập nhật thông tin quyết định xử phạt đã ban hành" , Navigation = typeof(DanhSachQuyetDinhViewModel) },
                        new ListChucNangVPTT { ID = 5, UrlImage = "\uE889", Ten = "Kiểm tra khắc phục sau xử lý", Detail = "Cập nhật thông tin hiện trường kết quả thực thi quyết định xử phạt", Navigation = typeof(BaoCaoSauXuLyViewModel) },
                        new ListChucNangVPTT { ID = 6, UrlImage = "\uE8B6", Ten = "Tra cứu", Detail = "Tra cứu các phản ánh đã được xử lý trên địa bàn", Navigation = typeof(TraCuuViPhamViewModel) },
                        new ListChucNangVPTT { ID = 7, UrlImage = "\uE01D", Ten = "Thống kê tình hình xử phạt", Detail = "Thống kê tình hình nhận, xử lý và ban hành quyết định xử phạt", Navigation = typeof(ThongKeViPhamViewModel) },
                        new ListChucNangVPTT { ID = 8, UrlImage = "\uE8E5", Ten = "Thống kê tình hình xử lý", Detail = "Thống kê tình hình nhận, xử lý (nhắc nhở/ phạt tại chỗ, lập biên bản)", Navigation = typeof(ThongKeTinhHinhXuLyViewModel) },
                        new ListChucNangVPTT { ID = 9, UrlImage = "\uE16C", Ten = "Tin rác, tin lặp", Detail = "Danh sách các tin rác, tin lặp", Navigation = typeof(TinRacListViewModel) },
                        new ListChucNangVPTT { ID = 10, UrlImage = "\uE7F7", Ten = "Tin phản ánh sau xử lý", Detail = "Các nội dung phản ánh chưa hài lòng từ kết quả xử lý", Navigation = typeof(DanhSachViewModel) },
                        new ListChucNangVPTT { ID = 11, UrlImage = "\uE8D0", Ten = "Danh sách vi phạm quan tâm", Detail = "Các nội dung phản ánh được quan tâm", Navigation = typeof(DanhSachQuanTamViewModel) },
                    };
        }
    }
}
