/*
 * Code-behind for a page with a collapsible violation section and a pop-up file list; the
 * template's file tap loads the list and the close tap hides it, both through one animation method
 * that tracks whether the list is shown.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThiHanhQuyetDinhView : ContentPage
    {
        /// <summary>
        /// isShowFiles starts false and isShowViPham starts true, so the first title tap hides the
        /// violation section.
        /// </summary>
        bool isShowFiles, isShowViPham = true;
        public ThiHanhQuyetDinhView()
        {
            InitializeComponent();
        }

        void TitleThongTinViPham_Tapped(System.Object sender, System.EventArgs e)
        {
            // The flag flips first; true shows the section and turns the icon to 45 degrees over
            // 250 ms.
            isShowViPham = !isShowViPham;
            if (isShowViPham)
            {
                viphamview.IsVisible = true;
                lblIconViPham.RotateTo(45, 250);
            }
            else
            {
                viphamview.IsVisible = false;
                lblIconViPham.RotateTo(0, 250);
            }
        }

        void Template_CongTrinh_TapXemFile(System.Object sender, List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        void TappedCloseXuLy_TappedView(System.Object sender, System.EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }
        async void OnAnimationViewFilesState(bool isShow)
        {
            // A request for the state already shown does nothing.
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
                // The list shrinks before it is hidden so the animation can be seen.
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            // The new state is stored only after the animation finishes.
            isShowFiles = isShow;
        }
    }
}
