/*
 * Shows a file list panel when a template reports files to view, and hides it when the close area
 * is tapped, animating the list's scale over 250 ms.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietTTQuyetDinhView : ContentPage
    {
        /// <summary>
        /// Tracks whether the panel is currently shown, so repeated show or hide requests are
        /// ignored.
        /// </summary>
        private bool isShowFiles = false;
        public ChiTietTTQuyetDinhView()
        {
            InitializeComponent();
        }

        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            // If the panel is already open, this only swaps the list; the state check then skips
            // the animation.
            _lstFile.ListFileSource = e;

            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        async void OnAnimationViewFilesState(bool isShow)
        {
            if (isShowFiles == isShow)
                return;

            if (isShow == true)
            {
                // Made visible before scaling up so the growth can be seen.
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                // Shrinks first, then hides, so the closing animation stays visible.
                await _lstFile.ScaleTo(0, 250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }

            isShowFiles = isShow;
        }
    }
}
