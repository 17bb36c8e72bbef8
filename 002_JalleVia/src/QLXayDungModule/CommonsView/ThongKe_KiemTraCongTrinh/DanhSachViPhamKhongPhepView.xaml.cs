/*
 * Page with a toggled search panel and a file-list overlay. A template tap hands a list of file
 * strings to _lstFile and opens the overlay with a scale animation, and a close tap shrinks and
 * hides it. The isShowFiles flag records which state the overlay is in.
 */
using QLXayDungModule.CommonsView;
using QLXayDungModule.Controls;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachViPhamKhongPhepView : ContentPage
    {
        public DanhSachViPhamKhongPhepView()
        {
            InitializeComponent();
        }
        private void ShowSearch_Clicked(object sender, System.EventArgs e)
        {
            // Flips the current value, so repeated taps alternate between shown and hidden.
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        private void CancelSearch_Clicked(object sender, System.EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }
        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            // The source is set before opening, so the list is filled when it scales up.
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, System.EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        private bool isShowFiles = false;
        private async void OnAnimationViewFilesState(bool isShow)
        {
            // Returns early when already in the requested state, so the animation does not rerun.
            if (isShowFiles == isShow) return;

            if (isShow)
            {
                // Both views are made visible first, so the scale-up to 1 can be seen.
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1);
            }
            else
            {
                // The shrink finishes before the views are hidden, so it stays visible.
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            // Set only after the await, so a call during the animation still sees the old state.
            isShowFiles = isShow;
        }
    }
}
