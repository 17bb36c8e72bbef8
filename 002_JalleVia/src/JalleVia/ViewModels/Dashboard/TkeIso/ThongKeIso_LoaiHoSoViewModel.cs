/*
 * Shows ISO dossier totals per dossier type for one unit, field and level. On the first navigation
 * it stores the three filters. InitHub then fetches the per-type counts, sums the in-time and
 * overdue numbers into two totals and sorts the rows. Tapping a row's in-time or overdue count
 * opens ThongKeIso_ListViewModel with the same filters, plus the type id and the status code "CH"
 * or "QH". CapNhatCommand runs the fetch again with a loading overlay and a result toast. The page
 * uses its own ConnectServices instance rather than the app-wide client.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.HttpConnect;
using JalleVia.Models.ThongKeHSDaXuLy;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.TkeIso
{
    class ThongKeIso_LoaiHoSoViewModel : ViewModelBase
    {
        IAppSettings _appSetting;
        ICommon _common;
        ConnectServices _connectAPI;

        string keyCap;
        string phongBanID;
        string linhVucID;

        #region Danh Sách Thống Kê Iso
        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        private long _quaHanTong;
        public long QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }
        private long _conHanTong;
        public long ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }

        private List<ThongKeIsoTong> _listHoSo;


        public List<ThongKeIsoTong> ListHoSo
        {
            get { return _listHoSo; }
            set { SetProperty(ref _listHoSo, value); }
        }

        #endregion
        public ThongKeIso_LoaiHoSoViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
            : base(navigationService)
        {
            // The page starts in the loading state with no data, so it shows a spinner until
            // InitHub finishes. If the navigation has no "cap", it stays in that state.
            IsLoadingInit = true;
            IsHaveData = false;
            _appSetting = appSettings;
            _common = common;
            _connectAPI = new ConnectServices();
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Initial)
            {
                // Only the presence of "cap" is checked. donViID and linhVuc are then converted
                // with .ToString() directly.
                if (parameters.ContainsKey("cap"))
                {
                    keyCap = parameters["cap"].ToString();
                    phongBanID = parameters["donViID"].ToString();
                    linhVucID = parameters["linhVuc"].ToString();
                    InitHub();
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #region Command Item
        /// <summary>
        /// Opens the list of in-time dossiers for the tapped type. A null row or a count of 0 makes
        /// obj?.conHan &gt; 0 false, so only IsBusy toggles.
        /// </summary>
        public Command GoDanhSach_CH
        {
            get
            {
                return new Command<ThongKeIsoTong>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    if (obj?.conHan > 0)
                    {
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("donViID", phongBanID);
                        parameters.Add("cap", keyCap);
                        parameters.Add("linhVuc", linhVucID);
                        parameters.Add("loaiHoSo", obj.loaiHoSoId);
                        // The status code and obj.loaiHoSoId become the loaiTK and loaiHoSo
                        // filters that the list page reads.
                        parameters.Add("loaiTK", "CH");
                        await NavigationService.NavigateToAsync<ThongKeIso_ListViewModel>(parameters);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Same as GoDanhSach_CH, but it is gated on the overdue count and sends the status code
        /// "QH".
        /// </summary>
        public Command GoDanhSach_QH
        {
            get
            {
                return new Command<ThongKeIsoTong>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    if (obj?.quaHan > 0)
                    {
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("donViID", phongBanID);
                        parameters.Add("cap", keyCap);
                        parameters.Add("linhVuc", linhVucID);
                        parameters.Add("loaiHoSo", obj.loaiHoSoId);
                        parameters.Add("loaiTK", "QH");
                        await NavigationService.NavigateToAsync<ThongKeIso_ListViewModel>(parameters);
                    }
                    IsBusy = false;
                });
            }
        }
        #endregion
        #region CapNhat
        public Command CapNhatCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    _common.ShowLoading("Đang xử lý");
                    // InitHub is not awaited, so IsBusy is cleared as soon as the request starts.
                    // Passing 1 makes InitHub hide the overlay and show a toast once it finishes
                    // or fails.
                    InitHub(1);
                    IsBusy = false;
                });
            }
        }
        #endregion
        /// <summary>
        /// A check of 0 is the silent first load. A check of 1 is a manual refresh that ends with a
        /// success or failure toast.
        /// </summary>
        async void InitHub(int check = 0)
        {
            try
            {
                var Listfeild = await _connectAPI.ThongKeIsotheocap_loaihoso(phongBanID, linhVucID, keyCap);
                long tongconHan = 0;
                long tongQuaHan = 0;
                // The totals are long sums over all rows. For example, rows with conHan 2 and 5
                // give ConHanTong 7.
                foreach (var item in Listfeild)
                {
                    tongconHan += item.conHan;
                    tongQuaHan += item.quaHan;
                }

                // Most overdue rows come first, and ties put fewer in-time dossiers first. For
                // example, rows (quaHan 3, conHan 5), (3, 1) and (7, 0) come out as (7, 0), (3,
                // 1), (3, 5).
                ListHoSo = Listfeild.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                QuaHanTong = tongQuaHan;
                ConHanTong = tongconHan;
                IsHaveData = true;
                // Time of this successful fetch, formatted with the device's current culture.
                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy");
                IsLoadingInit = false;

                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3, "", "");
                }
            }
            catch
            (Exception ex)
            {
                // On failure the previous rows, totals and IsHaveData are kept, and only the
                // spinner stops.
                IsLoadingInit = false;
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đồng bộ dữ liệu không thành công.", 3000, 3, "", "");
                }
            }

        }


    }
}
