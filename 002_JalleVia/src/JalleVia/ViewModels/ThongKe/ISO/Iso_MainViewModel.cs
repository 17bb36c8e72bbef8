/*
 * Shows ISO statistics as a list of entries with summed ConHan and QuaHan totals, reached in one
 * of two ways chosen by the navigation parameters. With maLinhVuc it first shows the SQLite copy
 * through LocalLoad. When online, it then fetches fresh data with ISOMethod, replaces the stored
 * copy and calls LocalLoad again without a further sync. With maLoai it fetches straight from the
 * API in TheoTenMethod and skips the local store. Tapping an entry's counts opens Iso_List with
 * the entry's LoaiHoSoId and a CH or QH kind.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.ISO.ThuTuc;
using JalleVia.Services.Connect;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace JalleVia.ViewModels.ThongKe.ISO
{
    class Iso_MainViewModel : ViewModelBase
    {
        /// <summary>
        /// The local store for the list: written only by ISOMethod and read only by LocalLoad.
        /// </summary>
        private IThuTucSQL _thuTucSQL;
        /// <summary>
        /// Kept from navigation so the online refresh in ISOMethod asks for the same value.
        /// </summary>
        private string _maLV;
        public Iso_MainViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings, IThuTucSQL thuTucSQL) : base(navigationService, common, appSettings)
        {            
            IsLoadShimmer = true;
            _thuTucSQL = thuTucSQL;
        }

        private ObservableCollection<ThongKeTheoLVIso> _dsLVIso;
        public ObservableCollection<ThongKeTheoLVIso> DsLVIso
        {
            get
            {
                return _dsLVIso;
            }
            set
            {
                SetProperty(ref _dsLVIso, value);
            }
        }

        private int _tongConHan;
        public int TongConHan
        {
            get { return _tongConHan; }
            set { SetProperty(ref _tongConHan, value); }
        }
        private int _tongQuaHan;
        public int TongQuaHan
        {
            get { return _tongQuaHan; }
            set { SetProperty(ref _tongQuaHan, value); }
        }

        private string _tenTitle;
        public string TenTitle
        {
            get { return _tenTitle; }
            set { SetProperty(ref _tenTitle, value); }
        }

        #region Thống kê hồ sơ có/quá hạn
        public Command GoDsHsIso_LoaiCH
        {
            get
            {
                return new Command<ThongKeTheoLVIso>(async obj =>
                {
                    // IsBusy blocks double taps while navigation is awaited. The two commands
                    // differ only in the loaiTK value, which Iso_List stores and sends with every
                    // page request.
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var param = new NavigationParameters();
                    param.Add("loaiHoSo", obj.LoaiHoSoId);
                    param.Add("loaiTK", "CH");
                    await NavigationService.NavigateAsync(new Uri("/Iso_List", UriKind.Relative), param);
                    IsBusy = false;
                });
            }
        }
        public Command GoDsHsIso_LoaiQH
        {
            get
            {
                return new Command<ThongKeTheoLVIso>(async obj =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var param = new NavigationParameters();
                    param.Add("loaiHoSo", obj.LoaiHoSoId);
                    param.Add("loaiTK", "QH");
                    await NavigationService.NavigateAsync(new Uri("/Iso_List", UriKind.Relative), param);
                    IsBusy = false;
                });
            }
        }

        #endregion

        #region Navigation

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

        public Command ItemTappedCommand
        {
            get
            {
                // The maLoai key is read by OnNavigatedTo below, which loads through TheoTenMethod
                // instead of the local store.
                return new Command<ThongKeTheoLVIso>(async (loai) =>
                {
                    var param = new NavigationParameters();
                    param.Add("maLoai", loai.MaLoaiHoSo);
                    await NavigationService.NavigateAsync(new Uri("/Iso_Main", UriKind.Relative), param);
                });
            }
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Both keys are checked independently, so parameters carrying both run both loads.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                if (parameters.ContainsKey("maLinhVuc"))
                {
                    TenTitle = (string)parameters["tenLinhVuc"];
                    _maLV = (string)parameters["maLinhVuc"];
                    LocalLoad(true);
                }

                if (parameters.ContainsKey("maLoai"))
                {
                    TheoTenMethod(((Object)parameters["maLoai"]).ToString());
                }
            }
        }

        private async void LocalLoad(bool isSync)
        {
            IsHaveData = false;
            var cache = await _thuTucSQL.GetListData();
            if (cache?.Count > 0)
            {
                DsLVIso = new ObservableCollection<ThongKeTheoLVIso>(cache);

                // Totals are reset before summing so the second LocalLoad after a sync does not
                // add onto the first. For example, cached entries with ConHan 3 and 5 give
                // TongConHan 8 on every pass.
                TongConHan = 0;
                TongQuaHan = 0;
                foreach (var item in cache)
                {
                    TongConHan += item.ConHan;
                    TongQuaHan += item.QuaHan;
                }
            }
            // When the cache is empty, DsLVIso keeps whatever it held before, so this reflects the
            // last list shown, or false if none has been shown.
            IsHaveData = DsLVIso?.Count > 0 ? true : false;
            // Passing isSync false is what stops the reload started by ISOMethod from syncing
            // again.
            if (isSync && await _common.CheckInternet())
            {
                ISOMethod(_maLV);
            }
            // ISOMethod is not awaited, so the shimmer goes off as soon as the cached rows are
            // shown, before the network result arrives.
            IsLoadShimmer = false;
        }

        private async void ISOMethod(string malv)
        {
            try
            {
                var data = await _connectAPI.DsLvIso(malv, null, null);
                // A null or empty response leaves the stored copy untouched; otherwise that copy
                // is deleted, rewritten whole and then shown again.
                if (data?.Count > 0)
                {
                    await _thuTucSQL.DeleteData();
                    await _thuTucSQL.InsertData(data);
                    LocalLoad(false);
                }
            }
            catch (Exception ex)
            {
                IsLoadShimmer = false;

                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

        private async void TheoTenMethod(string maloai)
        {
            try
            {
                IsHaveData = false;
                var data = await _connectAPI.DsLvIso(null, maloai, null);
                // When the API returns null, IsHaveData stays false and the list and totals keep
                // their earlier values.
                if (data != null)
                {                
                    DsLVIso = new ObservableCollection<ThongKeTheoLVIso>(data);
                    // Unlike LocalLoad, this adds to the current totals without resetting them
                    // first.
                    foreach (var item in data)
                    {
                        TongConHan += item.ConHan;
                        TongQuaHan += item.QuaHan;
                    }

                    IsHaveData = DsLVIso.Count > 0 ? true : false;

                }
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                IsLoadShimmer = false;

                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
