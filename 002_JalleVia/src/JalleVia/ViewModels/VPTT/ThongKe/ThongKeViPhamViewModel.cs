/*
 * Drives the violation statistics page: a date range that defaults to the last 90 days, an
 * optional ward, a summary for that filter and a cumulative summary. On navigation it starts the
 * ward list, the filtered summary and the cumulative summary as async void calls that are not
 * awaited. ThongKeCommnad reruns the filtered summary with the current dates and ward.
 * GoThongKeLoaiCommnand opens ThongKeTheoLoaiViewModel for one status, passing the dates both as
 * dd/MM/yyyy for display and as yyyy-MM-dd for queries.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JalleVia.Models;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.VPTT;
using JalleVia.Views.VPTT;
using NugetNavigation;
using Xamarin.Forms;


namespace JalleVia.ViewModels.VPTT.ThongKe
{
    public class ThongKeViPhamViewModel : ViewModelBase
    {
        public ThongKeViPhamViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // Only the date part is kept, so the range runs from midnight 90 days ago to midnight
            // today.
            TuNgay = DateTime.Now.Date.AddDays(-90);
            DenNgay = DateTime.Now.Date;
        }
        private DateTime? _tuNgay;
        public DateTime? TuNgay
        {
            get { return _tuNgay; }
            set
            {
                SetProperty(ref _tuNgay, value);
            }
        }

        private DateTime? _denNgay;
        public DateTime? DenNgay
        {
            get { return _denNgay; }
            set
            {
                SetProperty(ref _denNgay, value);
            }
        }
        public Command ThongKeCommnad
        {
            get
            {
                return new Command(() =>
                {
                    GetThongKe();
                });
            }
        }
        public Command GoThongKeLoaiCommnand
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    GoThongKeLoai(loai);
                });
            }
        }
        public Command XoaNgay
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    
                    // "TN" clears the start date. Any other value resets the end date to today
                    // instead of clearing it, so XoaNgay never leaves DenNgay null.
                    if (loai == "TN")
                    {
                        TuNgay = null;
                    }
                    else
                    {
                        DenNgay = DateTime.Now.Date;
                    }
                    
                });
            }
        }

        private async void GoThongKeLoai(string loai)
        {
            try
            {
               
                var parameter = new NavigationParameters();
                // The ward code becomes "" when no ward is picked, while GetThongKe passes null in
                // that same case.
                parameter.Add("MaPhuong", PhuongItem?.MaPhuong == null ? "" : PhuongItem?.MaPhuong);
                // A cleared TuNgay goes through as null, as GetThongKe sends it, for no start date.
                parameter.Add("TuNgay",TuNgay?.ToString("dd/MM/yyyy"));
                // DenNgay.Value throws if DenNgay is null. The catch below only logs the error,
                // and no navigation happens.
                parameter.Add("DenNgay", DenNgay.Value.Date.ToString("dd/MM/yyyy"));
                parameter.Add("TuNgayUTC", TuNgay?.ToString("yyyy-MM-dd"));
                parameter.Add("DenNgayUTC", DenNgay.Value.ToString("yyyy-MM-dd"));
                // Each known status is passed as TinhTrang with its own title. An unknown loai
                // adds neither, so ThongKeTheoLoaiViewModel finds no "TinhTrang" and loads
                // nothing.
                if (loai == "Nhan")
                {
                    parameter.Add("TinhTrang", loai);
                    parameter.Add("Title", "Thống kê vi phạm tiếp nhận từ ngày");
                }
                else if (loai == "Ton")
                {
                    parameter.Add("TinhTrang", loai);
                    parameter.Add("Title", "Thống kê vi phạm tồn từ ngày");
                }
                else if (loai == "BienBan")
                {
                    parameter.Add("TinhTrang", loai);
                    parameter.Add("Title", "Thống kê vi phạm đã lập biên bản từ ngày");
                }
                else if (loai == "BaoCao")
                {
                    parameter.Add("TinhTrang", loai);
                    parameter.Add("Title", "Thống kê vi phạm đã báo cáo từ ngày");
                }
                
                else if (loai == "DangXL")
                {
                    parameter.Add("TinhTrang", loai);
                    parameter.Add("Title", "Thống kê vi phạm đang xử lý từ ngày");
                }

                else if (loai == "ChuaQD")
                {
                    parameter.Add("TinhTrang", loai);
                    parameter.Add("Title", "Thống kê vi phạm chưa ra quyết định từ ngày");
                }
                
                else if (loai == "DaQD")
                {
                    parameter.Add("TinhTrang", loai);
                    parameter.Add("Title", "Thống kê vi phạm đã ra quyết định từ ngày");
                }
             
                await NavigationService.NavigateToAsync<ThongKeTheoLoaiViewModel>(parameter);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value); }
        }

        private ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            set
            {
                SetProperty(ref _phuongItem, value);

            }
        }

        /// <summary>
        /// A null result keeps the previous DmPhuongs.
        /// </summary>
        private async void GetPhuong()
        {
            try
            {
                var resultDMP = await App._connectAPI.GetDMPhuong_To();
                if (resultDMP != null)
                {
                    DmPhuongs = resultDMP;
                }
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
            }
        }

        private ThongKeXuLy _thongkeXL;
        public ThongKeXuLy ThongKeXL
        {
            get { return _thongkeXL; }
            set { SetProperty(ref _thongkeXL, value); }
        }

        private ThongKeXuLy _thongkeLK;
        public ThongKeXuLy ThongKeLK
        {
            get => _thongkeLK;
            set => SetProperty(ref _thongkeLK, value);
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // None of the three calls is awaited. They run at the same time, and each sets its own
            // property when it finishes.
            GetPhuong();
            GetThongKe();
            ThongKe_LuyKe();
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private bool _activityIndicator;
        public bool ActivityIndicator
        {
            get { return _activityIndicator; }
            set
            {
                SetProperty(ref _activityIndicator, value);

            }
        }

        private async void GetThongKe()
        {
            try
            {
                // ActivityIndicator covers only this filtered summary, not the ward list or the
                // cumulative summary.
                ActivityIndicator = true;
                // A cleared TuNgay or an unpicked ward is sent as null.
                var result = await App._connectAPI.GetThongKeViPham(TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd"), PhuongItem?.MaPhuong);
                if (result!=null)
                {
                    // Only the first row of the result is used, and an empty list sets ThongKeXL
                    // to null.
                    ThongKeXL = result?.FirstOrDefault();
                }

                ActivityIndicator = false;
            }
            catch (Exception ex)
            {
                ActivityIndicator = false;
                Console.WriteLine(ex);
            }
        }
        private async void ThongKe_LuyKe()
        {
            try
            {
                // GetThongKeLuyKe takes no arguments, so the cumulative figures do not change with
                // the dates or the ward.
                var result = await App._connectAPI.GetThongKeLuyKe();
                if (result!=null)
                {
                    ThongKeLK = result;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
