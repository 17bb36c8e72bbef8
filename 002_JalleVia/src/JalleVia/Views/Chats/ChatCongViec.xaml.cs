/*
 * Code-behind for a chat page that keeps the message list scrolled to the newest entry, shows a
 * scroll-down button with a count of unseen messages, and toggles the file and detail panels. Each
 * time the page appears, it hands the view model a GoBottom command and subscribes to two
 * MessagingCenter messages. OnDisappearing removes those subscriptions. As rows appear,
 * ItemAppearing routes each row's tap and long press to the view model and decides whether the
 * scroll-down button shows. The new-message handler either bumps the button's counter or scrolls,
 * depending on that button's visibility.
 */
using System;
using System.Linq;
using JalleVia.Controls;
using JalleVia.Interfaces;
using JalleVia.Models.Chats;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace JalleVia.Views.Chats
{
	public partial class ChatCongViec : KeyboardResizingAwareContentPage
    {
        private int _lastItemAppearedIdx;
        /// <summary>
        /// ScaleTo takes milliseconds, so each pulse of the scroll button is two 30 ms steps.
        /// </summary>
        private const int _animationTime = 30;
        public ChatCongViec()
		{
			InitializeComponent ();
            // On iOS, this keeps content out of the notch and home-indicator areas.
            On<iOS>().SetUseSafeArea(true);
        }

        void FunShowHide(object sender, FocusEventArgs e)
        {
            frameShowHide.IsVisible = false;
        }

        private void SubcribeMessages()
        {
            MessagingCenter.Subscribe<ListMessageDetail>(this, "scrollTobottom_CV", (item) =>
            {
                ScrollBottomLV(item);
            });

            //// messagecenter chat push moi
            MessagingCenter.Subscribe<ListMessageDetail>(this, "messageNew_CV", (item) =>
            {

                // UI controls are touched only on the main thread. A visible scroll button means
                // the user is reading older messages, so the counter rises and pulses instead of
                // the list jumping.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (showScroll.IsVisible)
                    {
                        // int.Parse relies on txtNumber.Text holding a number, which the resets to
                        // "0" keep true.
                        var text = int.Parse(txtNumber.Text);
                        txtNumber.Text = (text + 1).ToString();
                        txtNumber.IsVisible = true;
                        await showScroll.ScaleTo(1.2, _animationTime);
                        await showScroll.ScaleTo(1, _animationTime);
                    }
                    else
                    {

                        ScrollBottomLV(item);
                    }
                });
            });
        }

        void FnShowHideDetail(object sender, EventArgs e)
        {
            frameShowHide.IsVisible = !frameShowHide.IsVisible;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // As ChatingPrivatedView does: the view model scrolls this page's list.
            if (BindingContext is ViewModels.Chats.ChatCongViecViewModel viewModel)
                viewModel.GoBottom = new Command<ListMessageDetail>(ScrollBottomLV);
            // Subscribing here and unsubscribing in OnDisappearing means the handlers only run
            // while the page is on screen.
            SubcribeMessages();
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<ListMessageDetail>(this, "scrollTobottom_CV");
            MessagingCenter.Unsubscribe<ListMessageDetail>(this, "messageNew_CV");
        }

        void ScrollBottomLV(ListMessageDetail item)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (item != null)
                {
                    // A null item is ignored. The item is placed at the top of the view with no
                    // animation.
                    LvViewChat.ScrollTo(item, ScrollToPosition.Start, false);
                }
            });

        }

        void LvViewChat_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = (ListMessageDetail)e.Item;
            // As ChatingPrivatedView does: a row's tap and long press go to the view model.
            var model = BindingContext as ViewModels.Chats.ChatCongViecViewModel;
            // The commands are rebuilt each time a row appears. If the binding context is not the
            // expected view model, they do nothing.
            item.TestCommand = new Command(() => model?.ItemTappedCommand.Execute(item));
            item.LongCommand = new Command(() => model?.ShowSelectMore.Execute(item));
            if (LvViewChat?.ItemsSource != null)
            {
                var listItem = LvViewChat.ItemsSource.Cast<ListMessageDetail>().ToList();
                // With 50 items the threshold is 37: a row at index 20 shows the button, index 48
                // or 49 hides it and resets the counter, and index 40 leaves it as is.
                _lastItemAppearedIdx = listItem.Count - 13; // 13 item last
                
                int index = listItem.IndexOf(item);
                if (index < _lastItemAppearedIdx)
                {
                    showScroll.IsVisible = true;
                }
                else if (index == listItem.Count - 1 || index == listItem.Count - 2)
                {
                    showScroll.IsVisible = false;
                    txtNumber.IsVisible = false;
                    txtNumber.Text = "0";
                }
                _lastItemAppearedIdx = index;

            }
        }

        void click_Chonfile(object sender, EventArgs e)
        {
            // Each panel flips relative to its own current state, so the two are not kept in step.
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
            frameShowHide.IsVisible = !frameShowHide.IsVisible;
        }

        void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
            frameShowHide.IsVisible = false;
        }

        void GoScrollBottom(object sender, EventArgs e)
        {
            var listItem = LvViewChat.ItemsSource?.Cast<ListMessageDetail>().ToList();
            if (listItem?.Count > 0)
            {
                // Scrolls to the last item, which is the newest message.
                LvViewChat.ScrollTo(listItem[listItem.Count - 1], ScrollToPosition.Start, false);// chinh sua lai danh sach tin nhan moi nhat
            }
            showScroll.IsVisible = false;
            txtNumber.IsVisible = false;
            txtNumber.Text = "0";
        }

        void LvViewChat_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            mdl_taptin.IsVisible = false;
            // The keyboard is hidden through a platform service resolved from DependencyService.
            DependencyService.Get<IHideKeyboard>().OnHide(true);
        }

        void Hide_KeyBoard(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
            DependencyService.Get<IHideKeyboard>().OnHide(true);
        }

        void ChatInputBarView_EntryFocus(object sender, EventArgs e)
        {
            // Focusing the input bar jumps to the newest message and clears the unseen count.
            GoScrollBottom(sender, e);
        }
    }
}
