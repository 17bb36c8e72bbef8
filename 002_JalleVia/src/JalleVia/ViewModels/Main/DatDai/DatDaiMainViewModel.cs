/*
 * A view model for a summary of DatDai fields, where each row carries inProcessOnTime and
 * inProcessLate counts and the screen also shows their totals. InitData first shows what the local
 * SQLite store (DatDai_Linhvuc) holds, then calls DatDaiOnService to fetch fresh rows from
 * _connectAPI.ThongKeDatDaiMain. On success, DatDaiOnService replaces the stored rows, recomputes
 * the totals and the ordering, and saves the refresh time to app settings. CapNhatCommand runs the
 * same refresh on demand behind a loading overlay. Tapping a row's on-time or late count opens the
 * list page with that field's code and the matching static code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.DatDai;
using JalleVia.Models.SQLite.DatDai;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.DatDai
{
    class DatDaiMainViewModel: ViewModelBase
    {
        /// <summary>
        /// The sum of inProcessLate over all rows currently shown.
        /// </summary>
        int _quaHanTong;
        public int QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }

        /// <summary>
        /// The sum of inProcessOnTime over all rows currently shown.
        /// </summary>
        int _conHanTong;
        public int ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }

        /// <summary>
        /// Rows are sorted by late count descending, then by on-time count ascending.
        /// </summary>
        List<Chilrden_Main> _listDatDai;
        public List<Chilrden_Main> ListDatDai
        {
            get { return _listDatDai; }
            set { SetProperty(ref _listDatDai, value); }
        }

        /// <summary>
        /// The last refresh time as text in the form "HH:mm dd/MM/yyyy", also kept in app settings.
        /// </summary>
        string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        /// <summary>
        /// The local store, used as a cache that is read at start and overwritten after each
        /// successful fetch.
        /// </summary>
        IDatDai_Linhvuc _sqlite;

        public DatDaiMainViewModel(INavigationService navigationService,
            ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            IsLoadingInit = true;
            IsHaveData = false;
            _sqlite = new DatDai_Linhvuc();
            IsLoadShimmer = true;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                InitData();
            }
        }

        public Command GoDanhSach_CH
        {
            get
            {
                return new Command<Chilrden_Main>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // A null row or a count of zero skips navigation, because a lifted comparison
                    // with null is false. IsBusy is still cleared afterwards.
                    if ((obj?.inProcessOnTime) > 0)
                    {
                        NavigationParameters param = new NavigationParameters
                        {
                            { "fieldCode", obj.fieldCode},
                            { "staticCode", obj.inProcessOnTimeCode}
                        };
                        // staticCode carries inProcessOnTimeCode, which the list page passes on to
                        // ThongKeDatDaiDS.
                        await NavigationService.NavigateAsync("/DatDaiList", param);
                    }
                    IsBusy = false;
                });
            }
        }
        public Command GoDanhSach_QH
        {
            get
            {
                return new Command<Chilrden_Main>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Same as the on-time command, but it uses the late count and
                    // inProcessLateCode.
                    if ((obj?.inProcessLate) > 0)
                    {
                        NavigationParameters param = new NavigationParameters
                        {
                            { "fieldCode", obj.fieldCode},
                            { "staticCode", obj.inProcessLateCode}
                        };
                        await NavigationService.NavigateAsync("/DatDaiList", param);
                    }
                    IsBusy = false;
                });
            }
        }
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
                    // DatDaiOnService is async void and is not awaited; the refresh hides loading
                    // and clears IsBusy when it finishes.
                    DatDaiOnService(true);
                });
            }
        }
        public Command GoBackRoot
        {
            get
            {
                return new Command(async () =>
                {
                    // Unlike the other commands here, this one has no IsBusy guard.
                    await NavigationService.GoBackToRootAsync();
                });
            }
        }

        async void InitData()
        {
            try
            {
                int quahan = 0;
                int conhan = 0;

                // The cache is read first, so stored figures appear before the network call
                // returns.
                var data = await _sqlite.GetListData();
                if (data != null && data.Count > 0)
                {
                    // For example, rows A (late 3, on time 5), B (late 3, on time 2) and C (late
                    // 0, on time 9) are ordered B, A, C.
                    ListDatDai = data.OrderByDescending(x => x.inProcessLate).ThenBy(x => x.inProcessOnTime).ToList();
                    foreach (var item in data)
                    {
                        conhan += item.inProcessOnTime;
                        quahan += item.inProcessLate;
                    }
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }

                // Both totals stay at 0 when the cache is empty.
                QuaHanTong = quahan;
                ConHanTong = conhan;

                // Shows when the last successful refresh happened, read from settings.
                NgayCapNhat = _appSetting.NgayCapNhat_DatDai;
                IsLoadShimmer = false;

                // Not awaited, so the refresh runs in the background. capNhat stays false here, so
                // IsBusy is left alone.
                DatDaiOnService();
            }
            catch (Exception e)
            {
                IsHaveData = false;
                IsLoadShimmer = false;
                Crashes.TrackError(e);
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// capNhat is true only when called from CapNhatCommand. The finally block then clears the
        /// IsBusy flag that the command set.
        /// </summary>
        async void DatDaiOnService(bool capNhat = false)
        {
            try
            {
                var data = await _connectAPI.ThongKeDatDaiMain();

                // A null response keeps the cached rows, totals and time on screen.
                if (data != null)
                {
                    // The stored rows are deleted and the new ones inserted inside a Task.Run, so
                    // the cache holds only the latest response.
                    await Task.Run(async () =>
                    {
                        await _sqlite.DeleteData();
                        await _sqlite.InsertData(data);
                    });

                    int quahan = 0;
                    int conhan = 0;

                    foreach (var item in data)
                    {
                        conhan += item.inProcessOnTime;
                        quahan += item.inProcessLate;
                    }

                    ListDatDai = data.OrderByDescending(x => x.inProcessLate).ThenBy(x => x.inProcessOnTime).ToList();
                    QuaHanTong = quahan;
                    ConHanTong = conhan;
                    IsHaveData = true;

                    // Formatted with the invariant culture so the saved text does not depend on
                    // the device locale.
                    var datetime = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                    _appSetting.NgayCapNhat_DatDai = datetime;
                    NgayCapNhat = datetime;
                }
                // Hides the overlay shown by CapNhatCommand, whether or not data came back.
                _common.HideLoading();
            }
            catch (Exception e)
            {
                _common.HideLoading();
                Crashes.TrackError(e);
                System.Diagnostics.Debugger.Break();
            }
            finally
            {
                // Runs after success and after failure alike, so a manual refresh always frees the
                // command again.
                if (capNhat)
                {
                    IsBusy = false;
                }
            }
        }
    }
}
