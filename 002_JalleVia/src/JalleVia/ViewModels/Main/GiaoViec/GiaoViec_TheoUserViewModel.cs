/*
 * Shows task totals broken down for one person chosen on the main screen, fetched straight from
 * the server. OnNavigatedTo takes userID and tinhTrang from the navigation parameters and calls
 * InitData, which requests the list for that person and the current unit filtered by tinhTrang,
 * sorts it most-overdue first and sums QuaHanTong and ConHanTong. CapNhatCommand repeats the
 * fetch, and the two row commands open the task list for a row with its ID, unit flag and
 * assigner.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.GiaoViec;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.GiaoViec
{
    public class GiaoViec_TheoUserViewModel : ViewModelBase
    {
        private IGiaoViecSQL _giaoViecSQL;
        private int _quaHanTong;
        private int _conHanTong;
        private List<App_ThongKe_CTNV_Tong_Result> _tKGiaoViec;
        private string _ngayCapNhat;
        #region Binding
        public int QuaHanTong
        {
            get => _quaHanTong;
            set => SetProperty(ref _quaHanTong, value);
        }

        public int ConHanTong
        {
            get => _conHanTong;
            set => SetProperty(ref _conHanTong, value);
        }

        public List<App_ThongKe_CTNV_Tong_Result> TKGiaoViec
        {
            get => _tKGiaoViec;
            set => SetProperty(ref _tKGiaoViec, value);
        }

        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }
        #endregion

        /// <summary>
        /// Defaults for a visit without a userID parameter; OnNavigatedTo overwrites them only when
        /// that key is present, so a back navigation without it keeps the earlier person and
        /// filter.
        /// </summary>
        private string userIDTK = "0";
        private string tinhTrang = "";
        public GiaoViec_TheoUserViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings, IGiaoViecSQL giaoViecSQL) : base(navigationService, common, appSettings)
        {
            _giaoViecSQL = giaoViecSQL;
            // The shimmer placeholder stays until the first InitData finishes or fails.
            IsLoadShimmer = true;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.GetNavigationMode() == NavigationMode.Back || parameters.GetNavigationMode() == NavigationMode.New)
            {
                if (parameters.ContainsKey("userID"))
                {
                    userIDTK = parameters["userID"].ToString();
                    // tinhTrang is "ch" or "qh" as sent by the main screen's row commands and goes
                    // unchanged to the server query.
                    tinhTrang = parameters["tinhTrang"].ToString();
                }
                InitData();
            }
        }
        public Command GoDanhSach_CH
        {
            get
            {
                return new Command<App_ThongKe_CTNV_Tong_Result>(async (App_ThongKe_CTNV_Tong_Result obj) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    // Only rows with in-time items open the list; LoaiTK "ch" selects them, and
                    // the userID parameter carries the row's ID.
                    if (obj?.ConHan > 0)
                    {
                        var p = new NavigationParameters();
                        p.Add("LoaiTK", "ch");
                        p.Add("userID", obj.ID);
                        p.Add("isDonVi", obj.IsDonVi);
                        p.Add("nguoiGiaoID", obj.NguoiGiaoID);
                        await NavigationService.NavigateAsync("/GiaoViecList", p);
                    }

                    IsBusy = false;
                });
            }
        }

        public Command GoDanhSach_QH
        {
            get
            {
                return new Command<App_ThongKe_CTNV_Tong_Result>(async (App_ThongKe_CTNV_Tong_Result obj) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    // Overdue counterpart of GoDanhSach_CH, sending LoaiTK "qh".
                    if (obj?.QuaHan > 0)
                    {
                        var p = new NavigationParameters();
                        p.Add("LoaiTK", "qh");
                        p.Add("userID", obj.ID);
                        p.Add("isDonVi", obj.IsDonVi);
                        p.Add("nguoiGiaoID", obj.NguoiGiaoID);
                        await NavigationService.NavigateAsync("/GiaoViecList", p);
                    }

                    IsBusy = false;
                });
            }
        }

        public ICommand CapNhatCommand
        {
            get
            {
                // Refresh here just reruns InitData, whose HideLoading closes the overlay opened
                // on this line.
                return new Command(() =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    _common.ShowLoading("Đang xử lý");
                    InitData();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Example: rows with QuaHan 3 and 1 and ConHan 0 and 2 give QuaHanTong 4 and ConHanTong 2,
        /// with the QuaHan 3 row listed first.
        /// </summary>
        async void InitData()
        {
            try
            {
                IsHaveData = false;
                int qh = 0;
                int ch = 0;
                List<App_ThongKe_CTNV_Tong_Result> data = await _connectAPI.ThongKe_PCGiaoViec_TheoUser(userIDTK, _appSetting.DonViID.ToString(), tinhTrang);
                if (data?.Count > 0)
                {
                    TKGiaoViec = data.OrderByDescending(x => x.QuaHan).ThenBy(x => x.ConHan).ToList();
                    foreach (var item in data)
                    {
                        ch += item.ConHan;
                        qh += item.QuaHan;
                    }
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                QuaHanTong = qh;
                ConHanTong = ch;
                NgayCapNhat = _appSetting.NgayCapNhat_ChiDao;
                // The shown update time is the moment this fetch completed, in 24-hour time then
                // day/month/year.
                var ngaycapnhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                NgayCapNhat = ngaycapnhat;
                IsLoadShimmer = false;
                _common.HideLoading();
            }
            catch (Exception)
            {
                // Shimmer and overlay are cleared on failure too so the screen does not stay in
                // its loading state.
                IsHaveData = false;
                IsLoadShimmer = false;
                _common.HideLoading();
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
