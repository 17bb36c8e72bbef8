/*
 * Code-behind for a page that toggles a search panel and a file list overlay. A template event
 * loads file names into _lstFile and scales it in, a close tap scales it out, and isShowFiles
 * makes repeat requests do nothing.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListCTCapPhepView : ContentPage
    {
        public ListCTCapPhepView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Whether the file overlay is shown; set only after an animation finishes.
        /// </summary>
        private bool isShowFiles;


        private void ShowSearch_Clicked(object sender, EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        private void CancelSearch_Clicked(object sender, EventArgs e)
        {
            // Flips visibility rather than forcing it off, as ShowSearch_Clicked does.
            _searchView.IsVisible = !_searchView.IsVisible;
        }
        #region List File



        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        /// <summary>
        /// Showing makes both views visible before scaling up so the animation can be seen, while
        /// hiding scales to 0 before collapsing them.
        /// </summary>
        private async void OnAnimationViewFilesState(bool isShow)
        {
            if (isShowFiles == isShow)
            {
                return;
            }

            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1);
            }
            else
            {
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }


            isShowFiles = isShow;
        }
        #endregion

    }
}
