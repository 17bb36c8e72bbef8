using System;
using System.Collections.Generic;
using System.Linq;
using JalleVia.CustomCell.Partial;
using JalleVia.Interfaces;
using JalleVia.Models.Chats;
using JalleVia.ViewModels.Chats;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatingPrivatedView : CustomRenderers.KeyboardResizingAwareContentPage
    {
        ChatingPrivatedViewModel viewModel;
        int _lastItemAppearedIdx;
        private const int _animationTime = 30;

        public ChatingPrivatedView()
        {
            InitializeComponent();
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                viewModel = BindingContext as ChatingPrivatedViewModel;
                if (viewModel != null)
                {
                    // Reassigned on every appearance so the view model always scrolls this page
                    // instance's list.
                    viewModel.GoBottom = new Command<ListMessageDetail>((item =>
                    {
                        ScrollBottomLV(item);
                    }));
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        #region

        void ScrollBottomLV(ListMessageDetail item)
        {
            if (item != null)
            {
                // Received messages must not yank the view down while the user reads older ones:
                // they bump the badge and pulse the button instead. Sent messages always scroll to
                // the end.
                if (item.FlagReceiMessage == true)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (showScroll.IsVisible == true)
                        {

                            // txtNumber.Text is only ever set to numeric strings here and in the
                            // reset paths, so the parse relies on that.
                            int num = int.Parse(txtNumber.Text);
                            txtNumber.Text = (num + 1).ToString();
                            txtNumber.IsVisible = true;

                            await showScroll.ScaleTo(1.2, _animationTime);
                            await showScroll.ScaleTo(1.0, _animationTime);
                        }
                        else
                        {
                            LvViewChat.ScrollTo(item, ScrollToPosition.End, false);
                        }
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LvViewChat.ScrollTo(item, ScrollToPosition.End, false);
                    });
                }
            }
        }

        private void LvViewChat_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var row = (ListMessageDetail)e.Item;

            if (LvViewChat?.ItemsSource != null)
            {
                var items = ((IEnumerable<ListMessageDetail>)LvViewChat.ItemsSource).ToList();
                // Rows more than 13 above the end count as scrolled away from the newest message;
                // with 40 items, any index below 27 shows the jump button.
                _lastItemAppearedIdx = items.Count - 13;
                var index = items.IndexOf(row);

                if (index < _lastItemAppearedIdx)
                {
                    showScroll.IsVisible = true;
                }
                else if (index >= items.Count - 3)
                {
                    showScroll.IsVisible = false;
                    txtNumber.IsVisible = false;
                    txtNumber.Text = "0";

                }

                // This overwrites the threshold computed above; it is recomputed from the item
                // count on every appearance, so only the index stored here survives.
                _lastItemAppearedIdx = index;
            }

            
            // With RecycleElement, cells are reused, so the tap and long-press commands are
            // rebound to the current row each time it appears.
            row.TestCommand = new Command(() =>
            {
                viewModel?.ItemTappedCommand.Execute(row);
            });

            row.LongCommand = new Command(() =>
            {
                DependencyService.Get<IHideKeyboard>().OnHide(true);
                viewModel?.ShowSelectMore.Execute(row);
            });
        }

        private void click_Chonfile(object sender, EventArgs e)
        {
            OnAnimationView_TapTin();
        }
        private void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }

        void GoScrollBottom(System.Object sender, System.EventArgs e)
        {
            var items = ((IEnumerable<ListMessageDetail>)LvViewChat.ItemsSource).ToList();
            // Throws if the list is empty; the button only shows after rows have appeared.
            LvViewChat.ScrollTo(items[items.Count - 1], ScrollToPosition.End, false);
            showScroll.IsVisible = false;
            txtNumber.IsVisible = false;
            txtNumber.Text = "0";
        }


        #endregion

        private void LvViewChat_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            mdl_taptin.IsVisible = false;
            DependencyService.Get<IHideKeyboard>().OnHide(true);
        }

        private void Hide_KeyBoard(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
            DependencyService.Get<IHideKeyboard>().OnHide(true);
        }

        private async void OnAnimationView_TapTin(uint timeHidden = 250)
        {
            var width = mdl_Copy.Height;
            if (!mdl_taptin.IsVisible)
            {
                mdl_taptin.IsVisible = true;
                // Jumps the modal 300 below the overlay height with zero duration, then slides it
                // up; hiding reverses the slide before collapsing it.
                await mdl_taptin.TranslateTo(0, width - 300, 0);
                await mdl_taptin.TranslateTo(0, 0, timeHidden, Easing.SinIn);
            }
            else
            {
                await mdl_taptin.TranslateTo(0, width - 300, timeHidden, Easing.SinOut);
                mdl_taptin.IsVisible = false;
            }
        }
    }
}
