/*
 * Shows per-procedure statistics for one linhVucID, using a cache-then-refresh flow. InitData
 * reads the rows last stored through IIso_ThuTucSQL, sorts them, totals them and shows them. It
 * then starts IsoOnService(0), which fetches fresh rows from the server. That refresh replaces the
 * list, rewrites the cache and stamps the update time in App._appSetting. CapNhatCommand runs the
 * same refresh with check 1, so the loading overlay is hidden and a toast appears. IsoOnService
 * sets and clears IsBusy itself, so row taps are ignored while any refresh runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NugetNavigation;
using JalleVia.Commons;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.ThongKe;
using System;

namespace JalleVia.ViewModels.Dashboard.Iso
{
    class Iso_ListByLinhVucViewModel : ViewModelBase
    {
        /// <summary>
        /// Update stamp shown to the user; loaded from App._appSetting in the constructor and
        /// replaced after every server refresh, including one that returns null.
        /// </summary>
        private string _ngayCapNhat;
        private string phongBanID;
        /// <summary>
        /// linhVucID is the filter sent to ThongKeDSThuTuc_ISO.
        /// </summary>
        private string linhVucID;
        /// <summary>
        /// Totals over all rows, recomputed from scratch on each load.
        /// </summary>
        private int _quaHanTong = 0;
        private int _conHanTong = 0;
        /// <summary>
        /// IsoOnService reads Count on this list, so InitData assigns an empty list before anything
        /// can reach that check.
        /// </summary>
        private List<ThongKeIso_ThuTuc> _tkIso_DonVi;
        private IIso_ThuTucSQL Iso_ThuTucSQL;

        /// <summary>
        /// Created directly rather than injected; used for the loading overlay and the sync toast.
        /// </summary>
        JalleVia.Commons.ICommon _common = new JalleVia.Commons.Common();
        public Iso_ListByLinhVucViewModel(INavigationService navigationService, IIso_ThuTucSQL _DonViSQL) : base(navigationService)
        {
            // The page starts in the loading state with no data until InitData ends.
            IsLoadingInit = true;
            IsHaveData = false;
            Iso_ThuTucSQL = _DonViSQL;
            NgayCapNhat = App._appSetting.NgayCapNhat_Iso_ThuTuc;
        }

        //======================================================================
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                phongBanID = parameters["phongBanID"]?.ToString();
                linhVucID = parameters["linhVucID"]?.ToString();
                // async void and not awaited, so navigation completes before the cache is read.
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Property Binding

        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }
        public int QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }
        public int ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }
        public List<ThongKeIso_ThuTuc> TKIso_DonVi
        {
            get { return _tkIso_DonVi; }
            set { SetProperty(ref _tkIso_DonVi, value); }
        }
        

        #endregion

        #region click button
        /// <summary>
        /// IsoOnService is async void and is not awaited; IsBusy and the loading overlay are cleared
        /// by IsoOnService itself when the refresh ends.
        /// </summary>
        public Xamarin.Forms.Command CapNhatCommand =>
            new Xamarin.Forms.Command(() =>
            {
                if (IsBusy) { return; }
                IsBusy = true;
                _common.ShowLoading("Đang xử lý");
                IsoOnService(1);
                
            });

        public Xamarin.Forms.Command GoDanhSach_CH =>
            new Xamarin.Forms.Command<ThongKeIso_ThuTuc>(async (ThongKeIso_ThuTuc obj) =>
            {
                if (IsBusy) { return; }
                IsBusy = true;
                // A null obj or a row with conHan 0 only releases IsBusy. Otherwise loaiHoSoId
                // goes to Iso_ListViewModel as "thuTucHanhChinhID" with type "CH".
                if (obj?.conHan > 0)
                {
                    var _a = new NavigationParameters();
                    _a.Add("thuTucHanhChinhID", obj.loaiHoSoId);
                    _a.Add("type", "CH");
                    await NavigationService.NavigateToAsync(typeof(Iso_ListViewModel), _a);
                }
                IsBusy = false;
            });



        public Xamarin.Forms.Command GoDanhSach_QH =>
            new Xamarin.Forms.Command<ThongKeIso_ThuTuc>(async (ThongKeIso_ThuTuc obj) =>
            {
                if (IsBusy) { return; }
                IsBusy = true;
                // Same path as GoDanhSach_CH, but gated on quaHan and sent with type "QH".
                if (obj?.quaHan > 0)
                {
                    var _a = new NavigationParameters();
                    _a.Add("thuTucHanhChinhID", obj.loaiHoSoId);
                    _a.Add("type", "QH");
                    await NavigationService.NavigateToAsync(typeof(Iso_ListViewModel), _a);
                }
                IsBusy = false;
            });

        #endregion
        //============================================================================================
        #region Function
        private async void InitData()
        {
            // Assigned before the try, so TKIso_DonVi is non-null even if the cache read throws.
            TKIso_DonVi = new List<ThongKeIso_ThuTuc>();
            try
            {
                IsLoadingInit = true; IsHaveData = false;
                int qh = 0; int ch = 0;
                var data_Local = await Iso_ThuTucSQL.GetListData();
                if (data_Local != null)
                {
                    // Rows with the most quaHan come first, and ties are ordered by conHan
                    // ascending. For example (quaHan 2, conHan 5), (2, 1) and (0, 9) become (2,
                    // 1), (2, 5), (0, 9).
                    TKIso_DonVi = data_Local.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                    // The sums run over the unsorted source, which holds the same rows, so the
                    // totals match the list.
                    foreach (var dse in data_Local)
                    {
                        ch += dse.conHan;
                        qh += dse.quaHan;

                    }
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // Totals are assigned outside the null check, so a missing cache shows 0 and 0.
                QuaHanTong = qh;
                ConHanTong = ch;
                NgayCapNhat = App._appSetting.NgayCapNhat_Iso_ThuTuc;
                IsLoadingInit = false;
                // Starts the server refresh with check 0, so no toast appears and the cached
                // figures stay on screen until it finishes.
                IsoOnService(0);

            }
            catch (Exception ex)
            {
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }
        private async void IsoOnService(int check = 0)
        {
            // IsBusy is set here because the call from InitData does not pass through a command
            // guard.
            IsBusy = true;
            try
            {
                // The full-page loading state is used only when nothing is on screen; otherwise
                // the cached rows stay visible during the request.
                if (TKIso_DonVi.Count == 0)
                {
                    IsLoadingInit = true;
                    IsHaveData = false;
                }
                var data_Srv = await App._connectAPI.ThongKeDSThuTuc_ISO(linhVucID);
                if (data_Srv != null)
                {
                    int qh = 0; int ch = 0;
                    TKIso_DonVi = data_Srv.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                    foreach (var dse in data_Srv)
                    {
                        ch += dse.conHan;
                        qh += dse.quaHan;

                    }
                    // The cache is cleared and refilled with data_Srv, so the next InitData shows
                    // exactly this response.
                    await Iso_ThuTucSQL.DeleteData();
                    await Iso_ThuTucSQL.InsertData(data_Srv);
                    QuaHanTong = qh;
                    ConHanTong = ch;

                    IsHaveData = true;
                }
                else
                {
                    // A null server response empties both the list and the cache, so the next open
                    // also starts with no rows.
                    IsHaveData = false;
                    TKIso_DonVi = new List<ThongKeIso_ThuTuc>();
                    await Iso_ThuTucSQL.DeleteData();
                }
                // The stamp is formatted with the invariant culture, so "HH:mm dd/MM/yyyy" does
                // not change with the device locale. It is written even when the response was
                // null.
                var dayNow = DateTime.Now.ToString("HH:mm dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                App._appSetting.NgayCapNhat_Iso_ThuTuc = dayNow;
                NgayCapNhat = dayNow;
                IsLoadingInit = false;
                // Only the command path shows the overlay, so only check 1 hides it and shows the
                // toast.
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
                IsBusy = false;

            }
            catch (Exception ex)
            {
                // On an exception the overlay is hidden whatever check was, and the list and
                // totals keep their earlier values.
                IsBusy = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
                _common.HideLoading();
            }
        }
        #endregion

    }
}
