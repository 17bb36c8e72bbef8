/*
 * Loads per-unit statistics from the API for the unit id passed as "DonViID" on forward
 * navigation, then sums each row's ChuaThucHien_ConHan and ChuaThucHien_HetHan into ConHanTong and
 * QuaHanTong. GetData is the only loader, called from navigation and from CapNhatCommand, and it
 * sets the totals, the refresh time, ListNhiemVu and IsHaveData that the page binds to. Tapping a
 * row's count opens NhiemVuListViewModel for that row's DonViID and the matching LoaiThongKe, but
 * only when that count is above zero.
 */
using JalleVia.Commons;
using NugetNavigation;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.ChiTieu;
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.NhiemVu
{
    public class NhiemVuListByDonViViewModel : ViewModelBase
    {
        ICommon _common;

        private ObservableCollection<ListNhiemVu_Main> _listNhiemVu;

        private string donviID;
        /// <summary>
        /// Sum of ChuaThucHien_HetHan over the returned rows; it keeps its previous value when a
        /// load returns no rows.
        /// </summary>
        private long _quaHanTong;

        public long QuaHanTong
        {
            get => _quaHanTong;
            set => SetProperty(ref _quaHanTong, value);
        }
        private long _conHanTong;

        public long ConHanTong
        {
            get => _conHanTong;
            set => SetProperty(ref _conHanTong, value);
        }

        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }



        public ObservableCollection<ListNhiemVu_Main> ListNhiemVu
        {
            get => _listNhiemVu;
            set => SetProperty(ref _listNhiemVu, value);
        }
        public NhiemVuListByDonViViewModel(NugetNavigation.INavigationService navigationService,
            ICommon common) : base(navigationService)
        {
            // Starts in the loading state; GetData clears IsLoading when its fetch ends, whether
            // it succeeds or throws.
            IsLoading = true;
            _common = common;
        }

        public override Task OnNavigationAsync(NugetNavigation.INavigationParameters parameters, NugetNavigation.NavigationType navigationType)
        {
            if (navigationType == NugetNavigation.NavigationType.Forward)
            {
                // Without the key, donviID keeps its previous value (null on first use) and is
                // still sent to the API.
                if (parameters.ContainsKey("DonViID"))
                    donviID = parameters["DonViID"]?.ToString();
                GetData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Command Cập nhật dữ - Click FrameReload
        /// </summary>
        public Command CapNhatCommand
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                _common.ShowLoading("Đang xử lý");
                // GetData is async void, so it returns at its first await and IsBusy is cleared
                // here while the fetch is still running; the loader shown above is hidden by
                // GetData.
                GetData();
                IsBusy = false;
            });
        }

        private async void GetData()
        {
            try
            {
                var data = await App._connectAPI.ThongKeNhiemViTheoDonVi(donviID);
                // A null or empty result only clears IsHaveData; the totals, NgayCapNhat and
                // ListNhiemVu keep what the last successful load set.
                if (data?.Count > 0)
                {
                    long quaHan = 0, conHan = 0;
                    // Example: rows with ChuaThucHien_ConHan 3 and 5 and ChuaThucHien_HetHan 1 and
                    // 0 give ConHanTong 8 and QuaHanTong 1.
                    foreach (var item in data)
                    {
                        conHan += item.ChuaThucHien_ConHan;
                        quaHan += item.ChuaThucHien_HetHan;
                    }
                    QuaHanTong = quaHan;
                    ConHanTong = conHan;

                    // 24-hour time then day/month/year; the invariant culture keeps the slashes
                    // literal whatever the device culture is.
                    var now = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                    NgayCapNhat = now;
                    ListNhiemVu = new ObservableCollection<ListNhiemVu_Main>(data);
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                _common.HideLoading();
                IsLoading = false;
            }
            catch (Exception ex)
            {
                IsLoading = false;
                _common.HideLoading();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Command Vào Chi tiết Nhiệm vụ
        /// </summary>
        public Command GoDanhSach_CH
        {
            get
            {
                return new Command<ListNhiemVu_Main>(async (ListNhiemVu_Main obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    // A null item or a zero count leaves the page as it is; the row's DonViID, the
                    // statistic name and isCapDonVi "0" are sent as the list filter.
                    if (obj?.ChuaThucHien_ConHan > 0)
                    {
                        NugetNavigation.NavigationParameters param = new NugetNavigation.NavigationParameters();
                        param.Add("LoaiThongKe", "ChuaThucHien_ConHan");
                        param.Add("DonViID", obj.DonViID);
                        param.Add("isCapDonVi", "0");

                        await NavigationService.NavigateToAsync(typeof(NhiemVuListViewModel), param);
                    }
                    IsBusy = false;
                });
            }
        }
        public Command GoDanhSach_QH
        {
            get
            {
                return new Command<ListNhiemVu_Main>(async (ListNhiemVu_Main obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    // Same as GoDanhSach_CH but for ChuaThucHien_HetHan, which is also sent as
                    // LoaiThongKe.
                    if (obj?.ChuaThucHien_HetHan > 0)
                    {
                        NugetNavigation.NavigationParameters param = new NugetNavigation.NavigationParameters();
                        param.Add("LoaiThongKe", "ChuaThucHien_HetHan");
                        param.Add("DonViID", obj.DonViID);
                        param.Add("isCapDonVi", "0");
                        await NavigationService.NavigateToAsync(typeof(NhiemVuListViewModel), param);
                    }
                    IsBusy = false;
                });
            }
        }
    }
}
