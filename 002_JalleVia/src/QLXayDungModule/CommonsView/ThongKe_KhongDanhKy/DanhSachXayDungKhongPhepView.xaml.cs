/*
 * Code-behind for a page with a toggleable search panel and a file-list overlay that grows and
 * shrinks with a 250 ms scale animation. Tapping a file item hands its list of strings to the
 * overlay and opens it, and the close tap shrinks it away.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KhongDanhKy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachXayDungKhongPhepView : ContentPage
    {
        #region FIELDS / PROPERTIES
        /// <summary>
        /// Whether the overlay was last left shown; it is set only after an animation finishes.
        /// </summary>
        private bool isShowFiles;
        #endregion
        public DanhSachXayDungKhongPhepView()
        {
            InitializeComponent();
        }

        private void ShowSearch_Clicked(object sender, EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }
        private void CancelSearch_Clicked(object sender, EventArgs e)
        {
            // Toggles the panel, exactly as ShowSearch_Clicked does, rather than always hiding it.
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }
        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }
        private async void OnAnimationViewFilesState(bool isShow)
        {
            // Repeated requests for the current state are ignored.
            if (isShowFiles == isShow)
            {
                return;
            }

            if (isShow)
            {
                // Both views become visible before growing so the animation can be seen.
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                // Shrinks first and hides afterwards so the closing animation plays.
                await _lstFile.ScaleTo(0, 250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }
    }
}
