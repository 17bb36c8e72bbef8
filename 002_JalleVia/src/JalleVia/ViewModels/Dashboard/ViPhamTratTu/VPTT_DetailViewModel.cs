/*
 * Loads one record for the ViPhamID passed on first navigation, prefixes its relative media paths
 * with the web base URL, and exposes it, with its IsQuanTam flag, for binding. The commands work
 * on that loaded record: QuanTamCommnand sends the record, user and unit IDs to the server and
 * takes the flag it returns, while XemMediaCommand and XemTapTin build a URL list and open the
 * media modal with it. Each command checks IsBusy first, so a second tap while one is running is
 * ignored.
 */
using JalleVia.Models.VPTT;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using JalleVia.ViewModels;
using JalleVia.Models.Chats;
using JalleVia.Models.Main;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Commons.Settings;
using Xamarin.Forms.Internals;
using JalleVia.ViewModels.Modal;
using JalleVia.Views.Modal;

namespace JalleVia.ViewModels.Dashboard.ViPhamTratTu
{
    class VPTT_DetailViewModel : ViewModelBase
    {
        private ViPhamDetail _chitiet_VPTT;
        /// <summary>
        /// Set only after a non-null fetch, so it stays null when the fetch returns null or throws;
        /// XemMediaCommand reads it through ?. and then builds an empty list.
        /// </summary>
        public ViPhamDetail ChiTiet_VPTT
        {
            get { return _chitiet_VPTT; }
            set
            {
                SetProperty(ref _chitiet_VPTT, value);
            }
        }


        private bool _isQuanTam;
        /// <summary>
        /// Kept apart from ChiTiet_VPTT.QuanTam: QuanTamCommnand changes only this flag, and the
        /// loaded record's QuanTam keeps the value it had when fetched.
        /// </summary>
        public bool IsQuanTam
        {
            get { return _isQuanTam; }
            set
            {
                SetProperty(ref _isQuanTam, value);
            }
        }

        public VPTT_DetailViewModel(INavigationService navigationService)
        : base(navigationService)
        {

        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a new navigation loads the record; other navigation types keep what is already
            // shown.
            if (navigationType == NavigationType.New)
            {
                // The cast expects ViPhamID as a string, which is how VPTT_ListViewModel.GoChiTiet
                // passes it.
                InItData((string)parameters["ViPhamID"]);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Runs without being awaited, so OnNavigationAsync returns before the record arrives;
        /// IsLoadingInit covers that gap.
        /// </summary>
        private async void InItData(string viPhamID)
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;

                var _ChiTiet = await App._connectAPI.ThongKeViPhamTratTu_ChiTiet(viPhamID);

                if (_ChiTiet != null)
                {
                    // A relative path p becomes Url_Web + p. Null or empty paths are left as they
                    // are so the media commands can skip them.
                    if (!string.IsNullOrEmpty(_ChiTiet.URL1))
                    {
                        _ChiTiet.URL1 = App._connectAPI.Url_Web + _ChiTiet.URL1;
                    }

                    if (!string.IsNullOrEmpty(_ChiTiet.URL2))
                    {
                        _ChiTiet.URL2 = App._connectAPI.Url_Web + _ChiTiet.URL2;
                    }

                    if (!string.IsNullOrEmpty(_ChiTiet.URL3))
                    {
                        _ChiTiet.URL3 = App._connectAPI.Url_Web + _ChiTiet.URL3;
                    }

                    IsQuanTam = _ChiTiet.QuanTam;

 
                    ChiTiet_VPTT = _ChiTiet;
                }
                // If the fetch returned null, ChiTiet_VPTT keeps its earlier value, which is null
                // on a first load, so IsHaveData becomes false.
                IsHaveData = ChiTiet_VPTT != null ? true : false;

                IsLoadingInit = false;
            }
            catch (Exception ex)
            {

            }
        }


        public ICommand GoHomeCommand
        {
            get
            {
                // Each read of the property builds a new Command; IsBusy, not the instance, is
                // what blocks repeat taps.
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    await NavigationService.NavigateBackToMainPageAsync();

                    IsBusy = false;
                });
            }
        }

        public ICommand QuanTamCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    try
                    {
                        // Sends the record ID with the current user and unit IDs; the reply is a
                        // list whose first element carries the new flag.
                        var _response = await App._connectAPI.ViPhamQuanTam(_chitiet_VPTT.ViPhamID.ToString(), App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());

                        if (_response != null)
                        {
                            // A null reply or an empty list keeps the current flag, because of the
                            // ?. and ?? fallback.
                            IsQuanTam = _response.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
                        }
                    }
                    catch (Exception ex)
                    {
                    }

                    // Placed after the try/catch so IsBusy is cleared even when the call throws.
                    IsBusy = false;
                });
            }
        }

        public ICommand XemMediaCommand
        {
            get
            {
                return new Command<object>(async (object url) =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }

                        IsBusy = true;

                        NavigationParameters navParam = new NavigationParameters();
                        // The tapped item is read through GetValObjDy; its Vitri value is passed
                        // on as Pos, the index the modal opens at within the list built below.
                        int? _Pos = (int?)App._common.GetValObjDy(url, "Vitri");
                        string _URL = (string)App._common.GetValObjDy(url, "Url");

                        // The order is URL1, URL2, URL3 with empty entries skipped, so indexes
                        // shift: if URL1 is empty, URL2 sits at index 0.
                        List<string> lstUrl = new List<string>();
                        if (!string.IsNullOrEmpty(ChiTiet_VPTT?.URL1))
                        {
                            lstUrl.Add(ChiTiet_VPTT?.URL1);
                        }
                        if (!string.IsNullOrEmpty(ChiTiet_VPTT?.URL2))
                        {
                            lstUrl.Add(ChiTiet_VPTT?.URL2);
                        }
                        if (!string.IsNullOrEmpty(ChiTiet_VPTT?.URL3))
                        {
                            lstUrl.Add(ChiTiet_VPTT?.URL3);
                        }

                        navParam.Add("ImgURL", lstUrl);
                        navParam.Add("Loai", "Link");
                        navParam.Add("Pos", _Pos);

                        // IsBusy stays set until the modal navigation finishes, which blocks other
                        // commands meanwhile.
                        await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), navParam);

                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }

        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (string tep) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    NavigationParameters navParam = new NavigationParameters();

                    List<string> lstUrl = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        string[] arrTep = tep.Split('@');

                        foreach (var temp in arrTep)
                        {
                            if (!string.IsNullOrEmpty(temp))
                            {
                                lstUrl.Add(App._connectAPI.Url_Web + temp);
                            }
                        }
                    }

                    navParam.Add("ImgURL", lstUrl);
                    navParam.Add("Loai", "Link");
                    // Opens at the first file in the list.
                    navParam.Add("Pos", 0);

                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), navParam);

                    IsBusy = false;
                });
            }
        }
    }

}
