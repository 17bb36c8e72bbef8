/*
 * Shows a file list over the page when a template tap event supplies file names, and hides it on a
 * close tap, scaling the list in or out over 250 ms.
 */
using System;
using System.Collections.Generic;
using QLXayDungModule.CommonsView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietCongTrinhDaCapPhepView : ContentPage
    {
        public ChiTietCongTrinhDaCapPhepView()
        {
            InitializeComponent();
        }

        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            // The source is set before the list is shown so it is already filled when the
            // animation starts.
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        bool isShowFiles = false;
        private async void OnAnimationViewFilesState(bool isShow)
        {
            // Repeated requests for the current state are skipped; the flag changes only after the
            // await, so a call made mid-animation still runs.
            if (isShowFiles == isShow)
                return;
            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                // The hide path is the reverse of the show path: the list shrinks first and only
                // then is hidden, so the shrink animation stays visible.
                await _lstFile.ScaleTo(0, 250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }
    }
}
