/*
 * Shows ISO statistics per row from a local SQLite store behind IHoSoSQL and refreshes that store
 * from the server. Each arrival on the page calls LoadLocal(true), which fills the list and the
 * two totals from the stored rows and then, when the device is online, starts GetDsThongKeUser.
 * That method replaces the stored rows with the server list and calls LoadLocal(false), so the
 * screen is rebuilt from the store without starting another sync.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.ISO.HoSo;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.ThongKe.ISO
{
    public class Iso_ByUserViewModel : ViewModelBase
    {
        private IHoSoSQL _hoSoSQL;
        #region -- Public properties --
        ObservableCollection<DSThongKeIso> _danhSachIso;
        public ObservableCollection<DSThongKeIso> DanhSachIso
        {
            get => _danhSachIso;
            set => SetProperty(ref _danhSachIso, value);
        }
        /// <summary>
        /// Sum of ConHan over every row of the last non-empty local read; TongQuaHan below sums
        /// QuaHan the same way.
        /// </summary>
        int _tongConHan;

        public int TongConHan
        {
            get => _tongConHan;
            set => SetProperty(ref _tongConHan, value);
        }
        int _tongQuaHan;
        public int TongQuaHan
        {
            get => _tongQuaHan;
            set => SetProperty(ref _tongQuaHan, value);
        }

        /// <summary>
        /// Filled only at the end of GetDsThongKeUser, from the stored setting, so it shows the
        /// last successful update even when this request failed or returned nothing.
        /// </summary>
        string _ngayCapNhat;

        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }

        string _tenTitle;

        public string TenTitle
        {
            get => _tenTitle;
            set => SetProperty(ref _tenTitle, value);
        }
        #endregion
        #region --Command--
        public Command GoDsThongKeIso
        {
            get
            {
                return new Command<DSThongKeIso>(async (loai) =>
                {
                    // Taps are ignored while a navigation is running, so a double tap does not
                    // push the page twice.
                    if(IsBusy)
                        return;
                    IsBusy = true;
                    var navigationParams = new NavigationParameters();
                    navigationParams.Add("maLinhVuc", loai.MaLinhVuc);
                    navigationParams.Add("tenLinhVuc", loai.TenLinhVuc);
                    await NavigationService.NavigateAsync(new Uri("/Iso_Main", UriKind.Relative), navigationParams);
                    IsBusy = false;
                });
            }
        }

        public Command GoBackRoot
        {
            get
            {
                return new Command(async () =>
                {
                    await NavigationService.GoBackToRootAsync();
                });
            }
        }
        #endregion
        #region --Override---
        public Iso_ByUserViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings, IHoSoSQL hoSoSQL)
            : base(navigationService, common, appSettings)
        {
            IsLoadShimmer = true;
            _hoSoSQL = hoSoSQL;
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // There is no navigation-mode check here, so coming back to this page also rereads the
            // store and syncs again.
            LoadLocal(true);
        }
        #endregion
        #region function

        async void LoadLocal(bool IsSync)
        {
            var result = await _hoSoSQL.GetListData();
            // A null or empty read leaves the previous list, totals and IsHaveData unchanged.
            if (result?.Count > 0)
            {
                DanhSachIso = new ObservableCollection<DSThongKeIso>(result);
                // The totals are reset before summing so that repeated loads do not add up; rows
                // with ConHan 3 and 5 give TongConHan 8.
                TongConHan = 0;
                TongQuaHan = 0;
                foreach (var item in result)
                {
                    TongConHan += item.ConHan;
                    TongQuaHan += item.QuaHan;
                }
                IsHaveData = DanhSachIso.Count > 0;
            }
            if (IsSync && await _common.CheckInternet())
            {
                // This call is not awaited, so the shimmer below turns off once the local read
                // ends, while the server call may still be running.
                GetDsThongKeUser();
            }
            IsLoadShimmer = false;
        }

        async void GetDsThongKeUser()
        {
            // IsHaveData follows the cached rows still on screen when the server returns nothing.
            IsHaveData = DanhSachIso?.Count > 0;
            try
            {
                var data = await _connectAPI.DSThongKeISO(null, null);
                // The store is cleared only when the server returned rows, so an empty or failed
                // response keeps the old data.
                if (data?.Count > 0)
                {
                    await _hoSoSQL.DeleteData();
                    await _hoSoSQL.InsertData(data);
                    _appSetting.NgayCapNhat_ISO = DateTime.Now.ToString("HH:mm - dd/MM/yyyy");
                    LoadLocal(false);
                }
            }
            catch (Exception)
            {
            }
            NgayCapNhat = _appSetting.NgayCapNhat_ISO;
        }
        #endregion
    }
}
