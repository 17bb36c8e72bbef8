/*
 * Code-behind for a page with a right-side modal menu and a filter panel that slides in and out.
 * Taps on the page's controls set the `isShowFilter` flag and call one async routine that animates
 * the `frameThuTuc` frame to match it. Opening the menu hides the filter views at once, and
 * `OnAppearing` starts the page with them hidden.
 */
using JalleVia.CustomRenderers;
using JalleVia.Helpers;
using JalleVia.ViewModels;
using JalleVia.NORVOVANAppBC;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using FFImageLoading.Forms;
using FFImageLoading;
using Realms;
using Shared.Controls;
using Shared.Utils;
using System;
using System.Reactive;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JalleVia.Views.ThanhPhanChung.ThanhPhanDanhSachPhanAnh;
using Acr.UserDialogs;
using static JalleVia.Views.ThanhPhanChung.TableVatTuView;
using Xamarin.Essentials;
using Plugin.Connectivity;
using Akavache;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatLichSuView : ContentPage
    {
        /// <summary>
        /// Target state for the filter panel, read by `OnAnimationViewFilterState` to pick whether
        /// to slide in or out.
        /// </summary>
        bool isShowFilter = false;
        public ChatLichSuView()
        {
            InitializeComponent();
        }
        void GoOptionMenu(object sender, EventArgs e)
        {
            // Hides the filter views without animating them and without changing `isShowFilter`.
            this.ModalRight.IsVisible = !this.ModalRight.IsVisible;
            this.stackContainFilter.IsVisible = false;
            this.frameThuTuc.IsVisible = false;
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            isShowFilter = false;
            OnAnimationViewFilterState();
        }
        /// <summary>
        /// Runs as `async void`, so callers do not wait for the slide to finish.
        /// </summary>
        async void OnAnimationViewFilterState(uint timeHidden = 500)
        {
            // The frame slides between offset 0 and `height - 100`; for a 600-unit container it
            // rests 500 units down before sliding in.
            var height = this.stackContainFilter.Height;
            if (isShowFilter)
            {
                this.frameThuTuc.IsVisible = true;
                // A duration of 0 places the frame at the lower offset before the container shows,
                // so it slides up instead of flashing at the top.
                await frameThuTuc.TranslateTo(0, height - 100, 0);
                this.stackContainFilter.IsVisible = true;
                await frameThuTuc.TranslateTo(0, 0, timeHidden, Easing.SinIn);
            }
            else
            {
                await frameThuTuc.TranslateTo(0, height - 100, timeHidden, Easing.SinOut);
                // Both views are hidden only after the slide finishes.
                this.stackContainFilter.IsVisible = false;
                this.frameThuTuc.IsVisible = false;
            }
        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            isShowFilter = !isShowFilter;
            OnAnimationViewFilterState();
            this.ModalRight.IsVisible = false;
        }
        void ClosedModal(object sender, EventArgs e)
        {
            this.ModalRight.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.stackContainFilter.IsVisible = false;
            this.frameThuTuc.IsVisible = false;
        }
    }
}
