/*
 * Shows a file list panel with a scale animation when a template raises its view-file event with a
 * list of strings, and shrinks and hides it when the close area is tapped.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietTTCapPhepView : ContentPage
    {
        #region Attributes

        /// <summary>
        /// Records whether the file panel is shown, so repeated show or hide requests are ignored.
        /// </summary>
        private bool isShowFiles;

        #endregion  

        #region Contructor
        public ChiTietTTCapPhepView()
        {
            InitializeComponent();
        }
        #endregion  

        #region Methods

        #region ViewEvent
        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            // The list is set before the panel grows, so it appears already filled.
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }
        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }
        #endregion  

        private async void OnAnimationViewFilesState(bool isShow)
        {
            // A request for the current state returns at once, so a second close tap does nothing.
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
                // The shrink runs before the views are hidden so that it can be seen.
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            // Set only after the animation finishes, so a call made during it still sees the old
            // state.
            isShowFiles = isShow;
        }

        #endregion  
    }
}
