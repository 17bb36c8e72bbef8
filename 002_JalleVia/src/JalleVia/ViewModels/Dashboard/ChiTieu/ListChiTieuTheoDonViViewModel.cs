/*
 * Shows per-unit ChiTieu totals for one CapDonVi level and lets the user drill into one unit's
 * list. OnNavigationAsync stores CapDonVi and starts InitData, which fetches the rows, sums two
 * counters into page totals and stamps the refresh time. CapNhatCommand reruns the same load.
 * GoDanhSach_CH and GoDanhSach_QH open ChiTieuListViewModel for one unit, with LoaiThongKe set to
 * "Dat" or "KhongDat".
 */
using System;
using NugetNavigation;
using JalleVia.Commons;
using Xamarin.Forms;
using JalleVia.HttpConnect;
using System.Collections.ObjectModel;
using JalleVia.Models.ChiTieu;
using System.Globalization;
using System.Threading.Tasks;

namespace JalleVia.ViewModels.Dashboard.ChiTieu
{
    public class ListChiTieuTheoDonViViewModel : ViewModelBase
    {
        public ListChiTieuTheoDonViViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            IsLoading = true;
            IsHaveData = false;
            _common = common;
            // The API client is taken from the app-wide App._connectAPI at construction rather
            // than injected.
            _connectApi = App._connectAPI;
        }

        #region khai báo biến
        readonly ICommon _common;
        readonly ConnectServices _connectApi;
        private ObservableCollection<ListChiTieu_Main> _listChiTieu;
        private string _ngayCapNhat;
        long _quaHanTong, _conHanTong;
        public string NgayCapNhat { get => _ngayCapNhat; set => SetProperty(ref _ngayCapNhat, value); }
        public ObservableCollection<ListChiTieu_Main> ListChiTieu { get => _listChiTieu; set => SetProperty(ref _listChiTieu, value); }
        public long QuaHanTong { get => _quaHanTong; set => SetProperty(ref _quaHanTong, value); }
        public long ConHanTong { get => _conHanTong; set => SetProperty(ref _conHanTong, value); }
        #endregion


        #region InitData
        public string CapDonVi { get; private set; }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType = NavigationType.Forward)
        {
            if(navigationType == NavigationType.Forward)
            {
                if (parameters.ContainsKey("CapDonVi"))
                {
                    CapDonVi = parameters["CapDonVi"].ToString();
                    InitData();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private async void InitData()
        {
            try
            {
                // A null result makes data?.Count null, so the comparison is false and the empty
                // state is shown.
                var data = await _connectApi.ThongKeChiTieuTheoDonVi(CapDonVi);
                if (data?.Count > 0)
                {
                    // ConHanTong is the sum of Dat and QuaHanTong is the sum of KhongDat. For rows
                    // (Dat 3, KhongDat 1) and (Dat 2, KhongDat 0), ConHanTong becomes 5 and
                    // QuaHanTong becomes 1.
                    long qh = 0, ch = 0;
                    foreach (var item in data)
                    {
                        ch += item.Dat;
                        qh += item.KhongDat;
                    }
                    QuaHanTong = qh;
                    ConHanTong = ch;
                    ListChiTieu = new ObservableCollection<ListChiTieu_Main>(data);
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                var ngayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                NgayCapNhat = ngayCapNhat;
                IsLoading = false;
                _common.HideLoading();
            }
            catch (Exception)
            {
                // On any failure the previous list and totals stay, but the loading flags and the
                // overlay from CapNhatCommand are cleared.
                IsLoading = false;
                _common.HideLoading();
            }
        }
        #endregion

        #region Sự kiện
        public Command GoDanhSach_CH => new Command<ListChiTieu_Main>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // A null item, or one with zero Dat, only toggles IsBusy. Rows from this page always
            // pass isCapDonVi as "0".
            if (obj?.Dat > 0)
            {
                var _navigationParams = new NavigationParameters();
                _navigationParams.Add("LoaiThongKe", "Dat");
                _navigationParams.Add("DonViID", obj.DonViID);
                _navigationParams.Add("isCapDonVi", "0");
                await NavigationService.NavigateToAsync<ChiTieuListViewModel>(_navigationParams);
            }

            IsBusy = false;
        });
        public Command GoDanhSach_QH => new Command<ListChiTieu_Main>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            if (obj?.KhongDat > 0)
            {
                var _navigationParams = new NavigationParameters();
                _navigationParams.Add("LoaiThongKe", "KhongDat");
                _navigationParams.Add("DonViID", obj.DonViID);
                _navigationParams.Add("isCapDonVi", "0");
                await NavigationService.NavigateToAsync<ChiTieuListViewModel>(_navigationParams);
            }

            IsBusy = false;
        });
        public Command CapNhatCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // InitData is not awaited, so IsBusy clears before the reload ends and another tap can
            // start a second load. InitData hides this overlay on both success and failure.
            _common.ShowLoading("Đang xử lý");
            InitData();
            IsBusy = false;
        });

        #endregion

    }
}
