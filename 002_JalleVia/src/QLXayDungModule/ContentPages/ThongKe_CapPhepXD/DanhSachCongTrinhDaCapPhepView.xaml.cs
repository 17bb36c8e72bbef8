/*
 * Code-behind for a page that toggles a search panel and shows an animated file-list overlay when
 * an item template reports its files. The isShowFiles flag records the overlay state so that
 * repeated show or hide requests do nothing.
 */
using System;
using System.Collections.Generic;
using QLXayDungModule.CommonsView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachCongTrinhDaCapPhepView : ContentPage
    {
        /// <summary>
        /// False by default, so the overlay starts out hidden.
        /// </summary>
        bool isShowFiles;
        public DanhSachCongTrinhDaCapPhepView()
        {
            this.InitializeComponent();
        }

        void ShowSearch_Clicked(object sender, System.EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        void CancelSearch_Clicked(object sender, System.EventArgs e)
        {
            // This toggles just as the show handler does, rather than forcing the panel hidden.
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            // The list from the tapped item replaces the overlay's source before it animates in.
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        private async void OnAnimationViewFilesState(bool isShow)
        {
            // Skips the request when the overlay is already in that state.
            if (isShowFiles == isShow)
                return;


            if (isShow)
            {
                // The containers are made visible before scaling to 1, so the 250 ms growth can be
                // seen.
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                // When hiding, the order is reversed: shrink to 0 first, then hide.
                await _lstFile.ScaleTo(0, 250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }
    }
}
