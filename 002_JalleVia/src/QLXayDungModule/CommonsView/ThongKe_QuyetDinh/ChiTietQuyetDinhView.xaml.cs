/*
 * Shows and hides an overlay list of files on a detail page. A tap handler passes in a list of
 * file strings and opens the overlay with a scale-up animation, and a close tap shrinks and hides
 * it again.
 */
using QLXayDungModule.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChiTietQuyetDinhView : ContentPage
	{
        /// <summary>
        /// Set only after an animation finishes, so a request made mid-animation is not skipped.
        /// </summary>
        bool isShowFiles;
		public ChiTietQuyetDinhView()
		{
			InitializeComponent ();
            
        }

        #region BB FILES
        private void Template_CongTrinh_TapXemFile(object sender, System.Collections.Generic.List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }
        private void TappedCloseXuLy_TappedView(object sender, System.EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }
        private async void OnAnimationViewFilesState(bool isShow)
        {
            // Ignores a request that matches the current state, such as a second open tap while
            // the list is showing.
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
                // Scales down before hiding so the shrink stays visible.
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }
        #endregion
    }    
}
