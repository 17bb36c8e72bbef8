/*
 * Shows DatDai totals grouped by field, reading a local SQLite cache first and then refreshing it
 * from the API. OnNavigationAsync starts InitData on forward navigation. InitData fills
 * ListDatDai, the two totals and the stored refresh time from the cache, then calls
 * DatDaiOnService. When online, DatDaiOnService fetches fresh rows, replaces the cache, recomputes
 * the same values, saves the totals through ISettingSQLite and stamps a new refresh time.
 * CapNhatCommand runs the same refresh with check 1. GoDanhSach_CH and GoDanhSach_QH open
 * DatDaiListViewModel for one field.
 */
using JalleVia.Commons;
using JalleVia.Models.DatDai;
using JalleVia.Models.SQLite.DatDai;
using JalleVia.Models.SQLite.SettingModule;
using NugetNavigation;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.DatDai
{
    class DatDaiMainViewModel : ViewModelBase
    {
        #region Khai bao bien
        ISettingSQLite _settingSQLite;
        /// <summary>
        /// Local cache of the per-field rows, created in the constructor rather than injected.
        /// </summary>
        IDatDai_Linhvuc _sqlite;
        ICommon _common;

        private int _quaHanTong, _conHanTong;
        private List<Chilrden_Main> _listDatDai;
        private string _ngayCapNhat;

        /// <summary>
        /// QuaHanTong sums inProcessLate and ConHanTong sums inProcessOnTime over every field row.
        /// </summary>
        public int QuaHanTong { get => _quaHanTong; set => SetProperty(ref _quaHanTong, value); }
        public int ConHanTong { get => _conHanTong; set => SetProperty(ref _conHanTong, value); }
        public List<Chilrden_Main> ListDatDai { get => _listDatDai; set => SetProperty(ref _listDatDai, value); }
        public string NgayCapNhat { get => _ngayCapNhat; set => SetProperty(ref _ngayCapNhat, value); }

        #endregion

        #region Khởi tạo
        public DatDaiMainViewModel(INavigationService navigationService, ICommon common, ISettingSQLite settingSQLite) : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = false;
            _sqlite = new DatDai_Linhvuc();
            _common = common;
            _settingSQLite = settingSQLite;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType = NavigationType.Forward)
        {
            if (navigationType == NavigationType.Forward)
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region Events
        /// <summary>
        /// Opens the list for the field with inProcessOnTimeCode as staticCode. A null item or a
        /// zero count does nothing. GoDanhSach_QH does the same with inProcessLate and
        /// inProcessLateCode.
        /// </summary>
        public Command GoDanhSach_CH => new Command<Chilrden_Main>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            if (obj?.inProcessOnTime > 0)
            {
                var _navigationParams = new NavigationParameters();
                _navigationParams.Add("fieldCode", obj.fieldCode);
                _navigationParams.Add("staticCode", obj.inProcessOnTimeCode);
                await NavigationService.NavigateToAsync<DatDaiListViewModel>(_navigationParams);
            }

            IsBusy = false;
        });
        public Command GoDanhSach_QH => new Command<Chilrden_Main>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            if (obj?.inProcessLate > 0)
            {
                var _navigationParams = new NavigationParameters();
                _navigationParams.Add("fieldCode", obj.fieldCode);
                _navigationParams.Add("staticCode", obj.inProcessLateCode);
                await NavigationService.NavigateToAsync<DatDaiListViewModel>(_navigationParams);
            }

            IsBusy = false;
        });
        public Command CapNhatCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            // DatDaiOnService is not awaited, so IsBusy clears right away. The loading overlay is
            // hidden inside it when check is 1 (including with no network) or an error is caught.
            DatDaiOnService(1);

            IsBusy = false;
        });

        #endregion

        #region Init data
        private async void InitData()
        {
            try
            {
                // Starting from an empty list keeps ListDatDai non-null, so DatDaiOnService can
                // tell an empty cache from a filled one.
                ListDatDai = new List<Chilrden_Main>();
                int qh = 0, ch = 0;
                var _danhsach = await _sqlite.GetListData();
                if (_danhsach != null)
                {
                    if (_danhsach.Count > 0)
                    {
                        // Fields with the most late items come first, and ties go to the smaller
                        // on-time count. For rows (late 2, on time 5), (late 2, on time 1) and
                        // (late 4, on time 0), the order is late 4, then late 2 with on time 1,
                        // then late 2 with on time 5.
                        ListDatDai = _danhsach.OrderByDescending(x => x.inProcessLate)
                                        .ThenBy(x=>x.inProcessOnTime).ToList();
                        foreach (var item in _danhsach)
                        {
                            ch += item.inProcessOnTime;
                            qh += item.inProcessLate;
                        }
                        IsHaveData = true;
                    }
                    else
                    {
                        IsHaveData = false;
                    }
                }
                else
                {
                    IsHaveData = false;
                }
                QuaHanTong = qh;
                ConHanTong = ch;
                // The time shown is the one saved by the last completed DatDaiOnService, not the
                // current time.
                NgayCapNhat = App._appSetting.NgayCapNhat_DatDai;
                IsLoadingInit = false;
                // The online refresh starts only after the cached values are on screen, and it is
                // not awaited.
                DatDaiOnService();
            }
            catch (Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        private async void DatDaiOnService(int check = 0)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                if (check == 1)
                {
                    _common.HideLoading();
                }
                _common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return;
            }
            try
            {
                // The full-page loader appears only when the cache gave nothing to show, so cached
                // rows stay visible during a refresh.
                if (ListDatDai?.Count == 0)
                {
                    IsLoadingInit = true;
                    IsHaveData = false;
                }
                var data = await App._connectAPI.ThongKeDatDaiMain();

                if (data != null)
                {
                    // The old cache is deleted before the new rows are inserted, on a background
                    // task. Both steps finish before the totals are recomputed.
                    await Task.Run(async () =>
                    {
                        await _sqlite.DeleteData();
                        await _sqlite.InsertData(data);
                    });
                    int qh = 0, ch = 0;
                    foreach (var item in data)
                    {
                        ch += item.inProcessOnTime;
                        qh += item.inProcessLate;
                    }
                    ListDatDai = data.OrderByDescending(x => x.inProcessLate)
                                        .ThenBy(x => x.inProcessOnTime).ToList();
                    QuaHanTong = qh;
                    ConHanTong = ch;                    
                    IsHaveData = true;
                    // tong is the sum of the two totals. With qh 3 and ch 7, the settings row for
                    // the current user under HSDD gets late 3, total 10 and on time 7.
                    int tong = qh + ch;
                    await _settingSQLite.UpdateTong(App._appSetting.UserName, "HSDD", "Hồ sơ đất đai", qh, tong, ch);
                }
                else
                {
                    // A null API result counts as no data: the cache is emptied and the empty
                    // state is shown. The refresh time is still updated below.
                    await _sqlite.DeleteData();
                    ListDatDai = new List<Chilrden_Main>();
                    IsHaveData = false;
                }

                // The new refresh time is saved in app settings so the next InitData can show it.
                var ngayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                App._appSetting.NgayCapNhat_DatDai = ngayCapNhat;
                NgayCapNhat = ngayCapNhat;
                IsLoadingInit = false;

                if(check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
            }
            catch (Exception)
            {
                // A failed refresh leaves the values already on screen and clears IsBusy, the
                // loader and the overlay.
                IsBusy = false;
                IsLoadingInit = false;
                _common.HideLoading();
                Debugger.Break();
            }
        }
        #endregion
    }
}
