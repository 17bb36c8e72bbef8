/*
 * Shows the detail of one violation record and lets the user follow or unfollow it, view its
 * images and open its attached files. OnNavigatedTo loads the record once per new navigation
 * through InItData, which turns its three relative URLs into full ones with Url_Web. The follow
 * and media commands then work from the loaded ChiTiet_VPTT. Following broadcasts the record id
 * under _itemViPham through MessagingCenter. Both viewers open Modal_ViewMedia with a list of full
 * links and a start position.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.VPTT;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace JalleVia.ViewModels.ThongKe.ViPham
{
    public class ViPham_ChiTietViewModel : ViewModelBase
    {
        private bool _isPAHS;
        public bool IsPAHS
        {
            get { return _isPAHS; }
            set { SetProperty(ref _isPAHS, value); }
        }

        private ViPhamDetail _chitiet_VPTT;
        public ViPhamDetail ChiTiet_VPTT
        {
            get { return _chitiet_VPTT; }
            set { SetProperty(ref _chitiet_VPTT, value); }
        }

        private bool _isQuanTam;
        public bool IsQuanTam
        {
            get { return _isQuanTam; }
            set { SetProperty(ref _isQuanTam, value); }
        }

        public ViPham_ChiTietViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
              : base(navigationService, common, appSettings)
        {
            // The shimmer starts on and is turned off when InItData finishes or fails.
            IsLoadShimmer = true;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // The parameter is cast to string, so the sender must pass the id as text.
                InItData((string)parameters["ViPhamID"]);
            }
        }

        private async void InItData(string viPhamID)
        {
            try
            {
                // Set true before the request so the empty state doesn't show during loading; it
                // ends false only when no record has loaded.
                IsHaveData = true;
                // The API returns a list and only its first entry is used; a null or empty result
                // leaves ChiTiet_VPTT unchanged.
                var data = (await _connectAPI.ChiTietViPham(viPhamID, _appSetting.UserName))?.FirstOrDefault();
                if (data != null)
                {
                    // Only non-empty URLs get the Url_Web prefix, so empty ones stay empty and are
                    // later skipped by XemMediaCommand. For example, a stored path 'img/a.jpg'
                    // becomes Url_Web followed by 'img/a.jpg'.
                    data.URL1 = !string.IsNullOrEmpty(data.URL1) ? _connectAPI.Url_Web + data.URL1 : data.URL1;
                    data.URL2 = !string.IsNullOrEmpty(data.URL2) ? _connectAPI.Url_Web + data.URL2 : data.URL2;
                    data.URL3 = !string.IsNullOrEmpty(data.URL3) ? _connectAPI.Url_Web + data.URL3 : data.URL3;
                    
                    // IsQuanTam is held separately so QuanTamCommnand can update it without
                    // replacing ChiTiet_VPTT.
                    IsQuanTam = data.QuanTam;
                    ChiTiet_VPTT = data;
                }

                IsHaveData = ChiTiet_VPTT == null ? false : true;
                IsLoadShimmer = false;

            }
            catch (Exception ex)
            {
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

        public Command GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                   
                    await NavigationService.GoBackToRootAsync();
                    IsBusy = false;
                });
            }
        }

        public Command QuanTamCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    // IsBusy stops overlapping toggle requests; it is reset after the request and
                    // in the catch.
                    IsBusy = true;
                    try
                    {
                    // This needs a loaded ChiTiet_VPTT; if none has loaded, the null access is
                    // caught below.
                    var obj = await _connectAPI.ViPhamQuanTam(ChiTiet_VPTT.ViPhamID.ToString(), _appSetting.UserID.ToString(), _appSetting.DonViID.ToString());
                    if (obj != null)
                    {
                        // The id string is the message sender and _itemViPham is the message name,
                        // so subscribers receive the id of the record that changed.
                        MessagingCenter.Send<string>(ChiTiet_VPTT.ViPhamID.ToString(), "_itemViPham");
                        // Takes the state the server returned; an empty result keeps the current
                        // value.
                        IsQuanTam = obj.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
                    }
                    IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        Crashes.TrackError(ex);
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }

        public Command XemMediaCommand
        {
            get
            {
                return new Command<object>(async (url) =>
                {
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;

                        var param = new NavigationParameters();
                        // Vitri and Url are read from the tapped item as members of a dynamic
                        // object; pos may be null.
                        var pos = (int?)_common.GetValObjDy(url, "Vitri");
                        var link = (string)_common.GetValObjDy(url, "Url");
                        // Non-empty links are kept in URL1, URL2, URL3 order, so an empty slot
                        // moves the later links down by one place in the list.
                        List<string> temp = new List<string>();
                        if (!string.IsNullOrEmpty(ChiTiet_VPTT?.URL1))
                        {
                            temp.Add(ChiTiet_VPTT?.URL1);
                        }
                        if (!string.IsNullOrEmpty(ChiTiet_VPTT?.URL2))
                        {
                            temp.Add(ChiTiet_VPTT?.URL2);
                        }
                        if (!string.IsNullOrEmpty(ChiTiet_VPTT?.URL3))
                        {
                            temp.Add(ChiTiet_VPTT?.URL3);
                        }
                        param.Add("ImgURL", temp);
                        param.Add("Loai", "Link");
                        param.Add("Pos", pos);
                        await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative), param);
                        IsBusy = false;

                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        Crashes.TrackError(ex);
                        System.Diagnostics.Debugger.Break();
                    }

                });
            }
        }

        public Command XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    
                    var param = new NavigationParameters();
                    
                    List<string> temp = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        foreach (var item in tep.Split('@'))
                        {
                            if(!string.IsNullOrEmpty(item))
                            {
                                temp.Add(_connectAPI.Url_Web + item);
                            }    
                        }
                    }
                    param.Add("ImgURL", temp);
                    param.Add("Loai", "Link");
                    // Position 0 opens the viewer at the first file.
                    param.Add("Pos", 0);
                    await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative), param);
                    IsBusy = false;

                });
            }
        }
    }
}
