/*
 * Shows a popup that plays one media file through the shared CrossMediaManager player. A play
 * button hides while the file plays and comes back when the item finishes. The constructor passes
 * the url and local flag to VideoAlfrescoPopupViewModel, which resolves the file. The page itself
 * only wires the player events and stops playback when it is hidden.
 */
using JalleVia.Dependencys;
using JalleVia.Interfaces;
using MediaManager;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using NugetNavigation;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using QLXayDungModule.ContentPages.PopupPages;

namespace QLXayDungModule.ContentPages.PopupPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoAlfrescoPopup : PopupPage
    {
        public VideoAlfrescoPopup(INavigationService navigationService, string url = null, bool islocal = false)
        {
            InitializeComponent();

            BindingContext = new VideoAlfrescoPopupViewModel(navigationService, url, islocal);
            CrossMediaManager.Current.MediaItemFinished += Current_MediaItemFinished;
        }

        private async void Current_MediaItemFinished(object sender, MediaManager.Media.MediaItemEventArgs e)
        {
            btnPlay.IsVisible = true;
            await CrossMediaManager.Current.Stop();
        }

        private async void btnPlay_Clicked(object sender, EventArgs e)
        {
            btnPlay.IsVisible = false;
            await CrossMediaManager.Current.Play();
        }

        protected override void OnDisappearing()
        {
            // CrossMediaManager.Current is shared, so removing the handler here keeps later
            // playback elsewhere from toggling this page's button. Stop is started but not
            // awaited.
            CrossMediaManager.Current.MediaItemFinished -= Current_MediaItemFinished;
            CrossMediaManager.Current.Stop();
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removing before adding leaves exactly one subscription, whether the handler is still
            // attached from the constructor or was removed by an earlier OnDisappearing.
            CrossMediaManager.Current.MediaItemFinished -= Current_MediaItemFinished;
            CrossMediaManager.Current.MediaItemFinished += Current_MediaItemFinished;
        }
    }
}
