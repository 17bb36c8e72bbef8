/*
 * Code-behind for a page that shows or hides a media list row and a cancel modal. Three string
 * messages resize the row, show or hide the list, and close the modal, while two handlers open or
 * close the modal directly.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalleVia.Commons;
using JalleVia.Models;
using Newtonsoft.Json;
using JalleVia.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using FFImageLoading.Forms;
using Plugin.Media.Abstractions;
using JalleVia.Dependencys;

using Realms;
using JalleVia.CustomRenderers;

namespace JalleVia.Views.VPTT.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapBienBanView : ContentPage
    {
        /// <summary>
        /// Used only to hide the keyboard whenever the cancel modal closes.
        /// </summary>
        IDependency idepen;
        public LapBienBanView()
        {
            InitializeComponent();
            idepen = new Dependency();

            // The list row is fixed at 80 while media is shown, and returns to Auto when the list
            // is hidden.
            MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", loai =>
            {
                r_hinhanh.Height = 80;
                listmedia.IsVisible = true;
            });
            MessagingCenter.Subscribe<string>(this, "NullMedia", loai =>
            {
                listmedia.IsVisible = false;
                r_hinhanh.Height = GridLength.Auto;
            });

            // Closes the modal the same way CloseModal_Tapped does, so a message from elsewhere
            // can dismiss it.
            MessagingCenter.Subscribe<string>(this, "HuyBB", huy =>
            {
                modalhuybb.IsVisible = false;
                idepen.HideKeyboard().OnHide(true);
            });

        }
        /// <summary>
        /// Only opens the modal; closing happens through CloseModal_Tapped or the "HuyBB" message.
        /// </summary>
        private void HuyBB_Clicked(object sender, EventArgs e)
        {
            modalhuybb.IsVisible = true;
        }
        private void CloseModal_Tapped(object sender, EventArgs e)
        {
            modalhuybb.IsVisible = false;
            idepen.HideKeyboard().OnHide(true);
        }
    }
}
