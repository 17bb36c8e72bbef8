/*
 * Lists reminder items for the current user and a resource code given at navigation. Pages of
 * results are loaded into one ObservableListCollection as the view scrolls or a search runs.
 * initData is the single loader: while IsPhanTrang is true it requests page ItemThreshold, appends
 * the items and advances the page number, and a short page turns paging off. TimKiemCommand resets
 * the collection, the paging flag and the page number before loading, and
 * ItemThresholdReachedCommand loads the next page. Both commands return at once while IsBusy is
 * set.
 */
using JalleVia.Models;
using JalleVia.Models.Main;
using JalleVia.Services;
using Microsoft.AppCenter.Crashes;
using NugetNavigation;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.NhacViec
{
    class DanhSachNhacViecXLViewModel : ViewModelBase
    {
        /// <summary>
        /// Navigation parameter key that callers use to pass the resource code.
        /// </summary>
        public const string resourceCodeParam = "resourceCodeParam";

        private ObservableListCollection<DanhSachDonThuItem> _danhSach;
        public ObservableListCollection<DanhSachDonThuItem> DanhSach
        {
            get => _danhSach;
            set => SetProperty(ref _danhSach, value);
        }


        private string _keySearch;
        public string KeySearch
        {
            get => _keySearch;
            set => SetProperty(ref _keySearch, value);
        }
        /// <summary>
        /// Sent to the API as the page number, starting at 1. It is set to -1 once paging has
        /// ended.
        /// </summary>
        int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }

        string _resourceCode;
        public ICommand TimKiemCommand => new Command<string>(async (key) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            KeySearch = key;
            // A new collection plus IsPhanTrang true and ItemThreshold 1 makes initData start
            // again from page 1 with the new search text.
            DanhSach = new ObservableListCollection<DanhSachDonThuItem>();

            IsLoadingInit = true;
            IsPhanTrang = true;
            ItemThreshold = 1;
            await initData();
           
            IsBusy = false;
        });
        public ICommand ItemThresholdReachedCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            IsLoading = true;
            await initData();
           
            IsBusy = false;
        });

        public DanhSachNhacViecXLViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoadingInit = true;
            IsPhanTrang = true;
            DanhSach = new ObservableListCollection<DanhSachDonThuItem>();
        }

        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // The resource code is read only when the key is present. Otherwise the field keeps
            // any earlier value, or null on first use.
            if (parameters.ContainsKey(resourceCodeParam))
            {
                _resourceCode = parameters[resourceCodeParam] as string;
            }


            // Loading is queued on the UI thread without awaiting, so navigation completes before
            // data arrives.
            Device.BeginInvokeOnMainThread(async () =>
            {
                IsBusy = true;
                await initData();
                IsBusy = false;
            });
            base.OnNavigationAsync(parameters, navigationType);
        }


        private async Task initData()
        {
            try
            {
                IsHaveData = true;
                // If page 1 returns 10 items, ItemThreshold becomes 2 and IsPhanTrang stays true.
                // If page 2 then returns 4, they are appended, ItemThreshold becomes 3 and
                // IsPhanTrang turns false, so the next call takes the else branch.
                if (IsPhanTrang)
                {
                    var data = await App._connectAPI.gethongtinnhacviecbycode(App._appSetting.UserName, KeySearch, _resourceCode, ItemThreshold);
                    if (data?.Count > 0)
                    {
                        foreach (var item in data)
                            DanhSach.Add(item);
                        ItemThreshold++;
                    }
                    IsPhanTrang = data?.Count >= 10 ? true : false;
                    IsHaveData = DanhSach?.Count > 0 ? true : false;
                }
                else
                {
                    // Once paging has ended, later calls make no request and only set
                    // ItemThreshold to -1. A search resets it to 1.
                    ItemThreshold = -1;
                }

                IsLoadingInit = false;
                IsLoading = false;
            }
            catch (Exception e)
            {
                // On failure paging is turned off, so later threshold events make no request until
                // a new search resets the state.
                IsLoading = false;
                IsPhanTrang = false;
                IsHaveData = false;
                IsLoadingInit = false;
                Crashes.TrackError(e);
                Debugger.Break();
            }
        }
    }
}
