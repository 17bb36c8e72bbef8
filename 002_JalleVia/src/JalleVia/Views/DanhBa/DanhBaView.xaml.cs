/*
 * Code-behind for a Xamarin.Forms page that builds its XAML layout and, on iOS, makes a tapped
 * grid's list cell recompute its size.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using FFImageLoading.Transformations;
using JalleVia.Extensions;
using Rg.Plugins.Popup.Services;
using JalleVia.CustomRenderers;

namespace JalleVia.Views.DanhBa
{
    public partial class DanhBaView : ContentPage
    {
        #region helpter
        public DanhBaView()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Only iOS gets the resize call; the tapped Grid must sit exactly two parents below a
            // ViewCell for the cast to succeed.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ((sender as Grid).Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }

        #endregion
    }
}
