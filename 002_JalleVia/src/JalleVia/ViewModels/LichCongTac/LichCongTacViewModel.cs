/*
 * Loads the work schedule for a window running from today to seven days ahead and exposes it as
 * collections grouped by day for binding. Activation through IsActive and a schedule-type choice
 * through ChonLoaiLich both call InitLichCongTac. InitLichCongTac clears the list, calls the API,
 * reformats each entry and then groups the entries. A load counter lets only the newest call write
 * its results, so a slow older load cannot overwrite a newer one. IsLoading and IsHaveData are set
 * when a load starts and settled when it ends.
 */
using JalleVia.Commons;
using JalleVia.Models;
using JalleVia.Models.Main;
using NugetNavigation;
using NugetNavigation.Mvvm.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace JalleVia.ViewModels.LichCongTac
{
    class LichCongTacViewModel : ViewModelBase, IActiveAware
    {

        #region Active

        private bool _isActive;
        public event EventHandler IsActiveChanged;
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // The callback goes through SetProperty, so setting IsActive is what triggers the
                // event and a possible reload.
                SetProperty(ref _isActive, value, () => RaiseIsActiveChanged());
            }
        }
        protected virtual void RaiseIsActiveChanged()
        {
            IsActiveChanged?.Invoke(this, EventArgs.Empty);
            // Only activation reloads; becoming inactive just raises the event.
            if (IsActive)
            {
                IsLoading = true;
                IsHaveData = true;
                InitLichCongTac();
            }
        }


        private ObservableCollection<Grouping<string, LichCongTac_Service>> _listLichCongTac;
        public ObservableCollection<Grouping<string, LichCongTac_Service>> ListLichCongTac { get { return _listLichCongTac; } set { SetProperty(ref _listLichCongTac, value); } }
        #endregion

        public string LoaiLich { get { return _loaiLich; } set { SetProperty(ref _loaiLich, value); } }
        /// <summary>
        /// Defaults to "1", the value for which InitLichCongTac sends the stored user name instead
        /// of an empty string.
        /// </summary>
        private string _loaiLich = "1";
        /// <summary>
        /// Incremented by every InitLichCongTac call; a call whose captured number no longer
        /// matches after its await drops its results.
        /// </summary>
        private int _loadVersion;

        public LichCongTacViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// async void: callers get control back at the first await, so they cannot wait for the
        /// load or catch its errors.
        /// </summary>
        async void InitLichCongTac()
        {
            var version = ++_loadVersion;
            try
            {
                IsLoading = true;
                IsHaveData = true;
                ListLichCongTac = new ObservableCollection<Grouping<string, LichCongTac_Service>>();
                var date = DateTime.Now;
                // Subtracting a negative seven-day span adds seven days, so date1 is today and
                // date2 is today plus seven, both formatted as yyyy-MM-dd.
                TimeSpan span = new TimeSpan(-7, 0, 0, 0);
                var date1 = date.ToString("yyyy-MM-dd");
                var date2 = date.Subtract(span).ToString("yyyy-MM-dd");
                var username = LoaiLich == "1" ? App._appSetting.UserName : "";
                List<LichCongTac_Service> kq = await App._connectAPI.InitLichCongTac(date1, date2, username);
                // A newer call started while this one awaited; returning here leaves that call's
                // list and flags untouched.
                if (version != _loadVersion)
                {
                    return;
                }
                if (kq != null && kq.Count > 0)
                {
                    foreach (var item in kq)
                    {
                        if (!string.IsNullOrEmpty(item?.ngayhop))
                        {
                            // ParseExact turns the API's yyyy-MM-dd into dd/MM/yyyy for the group
                            // header; a value in any other format throws and ends in the catch.
                            DateTime Date = DateTime.ParseExact(item.ngayhop, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                            item.ngayhopStr = Date.ToString("dd/MM/yyyy");
                        }
                        if (!string.IsNullOrEmpty(item.thanhphanthamdu))
                        {
                            // Only lists longer than 20 characters are cut: a 25-character list
                            // shows its first 20 characters plus "... " and the see-more text,
                            // while shorter lists show whole with empty link text.
                            if (item.thanhphanthamdu.Length > 20)
                            {
                                item.ThanhPhanThamDuRutGon = item.thanhphanthamdu.Substring(0, 20) + "... ";
                                item.TextXemThem = "xem thêm";
                            }
                            else
                            {
                                item.ThanhPhanThamDuRutGon = item.thanhphanthamdu;
                                item.TextXemThem = "";
                            }
                        }
                    }
                    // yyyy-MM-dd strings sort chronologically, and GroupBy keeps first-appearance
                    // order, so the day groups come out in date order; each day's entries are then
                    // sorted by giohop.
                    var groupedByDay = kq.OrderBy(obj => obj.ngayhop).GroupBy(obj => obj.ngayhopStr).Select(listLich => new Grouping<string, LichCongTac_Service>(listLich.Key, listLich.OrderBy(x => x.giohop)));
                    ListLichCongTac = new ObservableCollection<Grouping<string, LichCongTac_Service>>(groupedByDay);
                }
                if (ListLichCongTac == null || ListLichCongTac.Count == 0)
                {
                    IsHaveData = false;
                }
                IsLoading = false;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                // A stale call that failed must not clear flags that a newer load now owns.
                if (version != _loadVersion)
                {
                    return;
                }
                IsHaveData = false;
                IsLoading = false;
            }
        }

        public DelegateCommand<string> ChonLoaiLich => new DelegateCommand<string>((string loai) =>
        {
            if (IsBusy)
            {
                return;
            }
            // InitLichCongTac returns at its first await, so IsBusy spans only the synchronous
            // start; overlapping loads are sorted out by the version counter.
            IsBusy = true;
            LoaiLich = loai;
            InitLichCongTac();
            IsBusy = false;
        });
    }
}
