/*
 * Page that toggles a search panel and shows a file-list overlay when an item template reports a
 * tap with a list of file names. Showing and hiding the overlay are animated, and a flag records
 * its current state.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachViPhamSaiPhepView : ContentPage
    {
        /// <summary>
        /// Starts false, so the overlay is treated as hidden until the first show request
        /// completes.
        /// </summary>
        bool isShowFiles;
        public DanhSachViPhamSaiPhepView()
        {
            InitializeComponent();
        }
        void ShowSearch_Clicked(System.Object sender, System.EventArgs e)
        {
            this._searchView.IsVisible = !this._searchView.IsVisible;
        }        
        void CancelSearch_Clicked(System.Object sender, System.EventArgs e)
        {
            // This flips visibility instead of setting it to false, so it shows the panel again if
            // it is already hidden.
            this._searchView.IsVisible = !this._searchView.IsVisible;
        }
        void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }
        void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }
        async void OnAnimationViewFilesState(bool isShow)
        {
            // Repeated requests are ignored, but the flag changes only after the await, so a
            // second same-direction call during the animation still runs.
            if (isShowFiles == isShow)
                return;

            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1);
            }
            else
            {
                // The list shrinks before anything is hidden so the animation stays visible; the
                // container is hidden last.
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }

    }
}
