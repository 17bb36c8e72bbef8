/*
 * Shows the detail of one complaint record. On the first navigation it reads the record id and
 * loads the record through the app-wide API client. It then exposes the record through
 * ChiTiet_PhanAnhHoSo for binding, with IsLoadingInit and IsHaveData driving the spinner and the
 * empty state. QuanTamCommnand reuses the stored id to set the follow flag from the server's
 * reply. XemMediaCommand opens the record's attachment links in a media modal. The commands check
 * and set IsBusy, so a second tap while one is running is ignored.
 */
using JalleVia.Commons;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Modal;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.PhanAnhHoSo
{
    class PhanAnhHS_DetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null until InItData receives a non-null response, and IsHaveData is derived from
        /// whether it is set.
        /// </summary>
        private ViPhamDetail _chitiet_PhanAnhHoSo;

        /// <summary>
        /// Record id taken from the navigation parameters and kept so that QuanTamCommnand can send
        /// it to the server later.
        /// </summary>
        string hosoID;
        public PhanAnhHS_DetailViewModel(INavigationService navigationService)
           : base(navigationService)
        {
        }
        private bool _isQuanTam;

        /// <summary>
        /// Only QuanTamCommnand changes this flag, and it takes the value from the server's reply.
        /// </summary>
        public bool IsQuanTam
        {
            get { return _isQuanTam; }
            set { SetProperty(ref _isQuanTam, value); }
        }

        public ViPhamDetail ChiTiet_PhanAnhHoSo
        {
            get { return _chitiet_PhanAnhHoSo; }
            set { SetProperty(ref _chitiet_PhanAnhHoSo, value); }
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Initial)
            {
                // The record is loaded only on the initial navigation, so returning to this page
                // does not reload it. InItData is async void, so the load keeps running after this
                // method returns.
                hosoID = parameters["ViPhamID"].ToString();
                InItData(hosoID);
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        public Command QuanTamCommnand
        {
            get
            {
                // The getter builds a new Command on each read, so the IsBusy check is what keeps
                // a second request out while one is running.
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    //Động bộ
                    var reQ = await App._connectAPI.HoSoQuanTam(hosoID, App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
                    // A null reply leaves the flag unchanged.
                    if (reQ != null)
                    {
                        // FirstOrDefault on an empty result returns null, and then the current
                        // value is kept.
                        IsQuanTam = reQ.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Loads the record and turns its attachment paths into full links. IsHaveData is set to
        /// true before the request so the empty state is not shown while loading. Afterwards it
        /// reflects whether a record is held. On an exception any previously loaded record is kept
        /// and only the flags change.
        /// </summary>
        async void InItData(string viPhamID)
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                var wd = await App._connectAPI.ThongKePhanAnhHoSo_ChiTiet(viPhamID);
                if (wd != null)
                {
                    // Each non-empty URL field gets the web base put in front of it. For example,
                    // a path "/files/a.jpg" becomes Url_Web followed by "/files/a.jpg". Empty
                    // fields stay empty, so XemMediaCommand skips them.
                    if (!string.IsNullOrEmpty(wd.hoso.URL1))
                    {
                        wd.hoso.URL1 = App._connectAPI.Url_Web + wd.hoso.URL1;
                    }
                    if (!string.IsNullOrEmpty(wd.hoso.URL2))
                    {
                        wd.hoso.URL2 = App._connectAPI.Url_Web + wd.hoso.URL2;
                    }

                    if (!string.IsNullOrEmpty(wd.hoso.URL3))
                    {
                        wd.hoso.URL3 = App._connectAPI.Url_Web + wd.hoso.URL3;
                    }

                    ChiTiet_PhanAnhHoSo = wd.hoso;
                }
                IsHaveData = ChiTiet_PhanAnhHoSo == null ? false : true;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                IsHaveData = ChiTiet_PhanAnhHoSo == null ? false : true;
                IsLoadingInit = false;
            }
        }

        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }


        /// <summary>
        /// Opens the media modal. It passes the record's non-empty links in URL1, URL2, URL3 order
        /// under "ImgURL", and the tapped item's Vitri value under "Pos" as the start position.
        /// </summary>
        public ICommand XemMediaCommand
        {
            get
            {
                return new Command<object>(async (item) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    var parameters = new NavigationParameters();
                    var VT = (int?)App._common.GetValObjDy(item, "Vitri");
                    var URLSelect = (string)App._common.GetValObjDy(item, "Url");

                    // Built fresh on each tap from the current record, so a record that has not
                    // loaded yet gives an empty list.
                    var UrlModal_01 = new List<string>();

                    if (!string.IsNullOrEmpty(ChiTiet_PhanAnhHoSo?.URL1))
                    {
                        UrlModal_01.Add(ChiTiet_PhanAnhHoSo?.URL1);
                    }
                    if (!string.IsNullOrEmpty(ChiTiet_PhanAnhHoSo?.URL2))
                    {
                        UrlModal_01.Add(ChiTiet_PhanAnhHoSo?.URL2);
                    }
                    if (!string.IsNullOrEmpty(ChiTiet_PhanAnhHoSo?.URL3))
                    {
                        UrlModal_01.Add(ChiTiet_PhanAnhHoSo?.URL3);
                    }
                    parameters.Add("ImgURL", UrlModal_01);
                    parameters.Add("Loai", "Link");
                    parameters.Add("Pos", VT);
                    await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(parameters);
                    IsBusy = false;

                });
            }
        }
    }
}
