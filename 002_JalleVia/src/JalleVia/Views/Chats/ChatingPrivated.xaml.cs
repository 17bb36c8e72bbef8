/*
 * Code-behind for a private chat page. It keeps the message list pinned to the newest message
 * unless the user has scrolled back. In that case it shows a jump-to-bottom button with a count of
 * unseen messages. The "scrollTobottom" and "messageNew" MessagingCenter handlers are registered
 * in OnAppearing and removed in OnDisappearing, so they act only while the page is shown.
 * LvViewChat_ItemAppearing decides whether the user is near the end, and that choice controls
 * whether a new message scrolls the list or bumps the counter.
 */
using JalleVia.CustomLayout.CustomCell;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using PanCardView;
using JalleVia.Models.Chats;
using JalleVia.Dependencys;
using CarouselView.FormsPlugin.Abstractions;
using System.Linq;
using JalleVia.Controls;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatingPrivated : JalleVia.Controls.KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// Only read inside LvViewChat_ItemAppearing, where it is recomputed from the list count
        /// before each comparison.
        /// </summary>
        private int _lastItemAppearedIdx = 0;
        const int _animationTime = 30;
       
        public  ChatingPrivated()
        {
            InitializeComponent();
      
            // Keeps content inside the iOS safe area.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }
        void SubcribeToSlideUpMenuMessages()
        {
            MessagingCenter.Subscribe<ListMessageDetail>(this, "scrollTobottom", (item) =>
            {
                ScrollBottomLV(item);
            });
            MessagingCenter.Subscribe<ListMessageDetail>(this, "messageNew", (item) =>
            {
                Device.BeginInvokeOnMainThread(async () => {
                    // A visible jump button means the user has scrolled back, so the message is
                    // counted instead of scrolled to. The two ScaleTo calls pulse the button for
                    // 30 ms each.
                    if (showScroll.IsVisible)
                    {
                        // Parses the counter text, which the reset paths set back to "0".
                        var num = Int32.Parse(txtNumber.Text);
                        txtNumber.Text = (num + 1).ToString();
                        txtNumber.IsVisible = true;
                        await showScroll.ScaleTo(1.2, ChatingPrivated._animationTime);
                        await showScroll.ScaleTo(1, ChatingPrivated._animationTime);
                    }
                    else
                    {
                        ScrollBottomLV(item);
                    }
                   
                });
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Paired with the Unsubscribe calls in OnDisappearing, so each visit registers the
            // handlers once.
            SubcribeToSlideUpMenuMessages();
         
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<ListMessageDetail>(this, "scrollTobottom");
            MessagingCenter.Unsubscribe<ListMessageDetail>(this, "messageNew");
        }

        void ScrollBottomLV(ListMessageDetail item)
        {
            Device.BeginInvokeOnMainThread(() => {
                if (item != null)
                {
                    LvViewChat.ScrollTo(item, ScrollToPosition.End, false);
                }
                
            });
        }

      
        void LvViewChat_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            var item = (ListMessageDetail)e.Item;
            if (LvViewChat?.ItemsSource!=null)
            {
                var listItems = ((IEnumerable<ListMessageDetail>)LvViewChat.ItemsSource).ToList();
                // Example with 50 items: the threshold is 37. An item at index 30 shows the
                // button. Index 47 or above (the last three) hides it and resets the counter.
                // Indices 37 to 46 change nothing.
                _lastItemAppearedIdx = listItems.Count-13;
                var index = listItems.IndexOf(item);
                if (index < _lastItemAppearedIdx)
                {
                    showScroll.IsVisible = true;
                   
                }
                else if (index >= (listItems.Count - 3))
                {
                    showScroll.IsVisible = false;
                    txtNumber.IsVisible = false;
                    txtNumber.Text = "0";
                }
                _lastItemAppearedIdx = index;

            }
        }

        void click_Chonfile(System.Object sender, System.EventArgs e)
        {
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }

        void click_HideModalFile(System.Object sender, System.EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }
        void GoScrollBottom(System.Object sender, System.EventArgs e)
        {
            // Scrolls to the last item when there is one, then clears the button and counter
            // either way.
            var listItems = ((IEnumerable<ListMessageDetail>)LvViewChat.ItemsSource).ToList();
            if (listItems?.Count > 0)
            {
                LvViewChat.ScrollTo(listItems[listItems.Count-1], ScrollToPosition.End, false);
            }

            showScroll.IsVisible = false;
            txtNumber.IsVisible = false;
            txtNumber.Text = "0";

        }
        void LvViewChat_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            mdl_taptin.IsVisible = false;
            // Hides the keyboard through a platform-specific service.
            DependencyService.Get<IHideKeyboard>().OnHide(true);
        }

        void Hide_KeyBoard(System.Object sender, System.EventArgs e)
        {
            mdl_taptin.IsVisible = false;
            DependencyService.Get<IHideKeyboard>().OnHide(true);
        }

        void ChatInputBarView_EntryFocus(System.Object sender, System.EventArgs e)
        {
            // Focusing the input jumps to the newest message and clears the unseen count.
            GoScrollBottom(sender, e);
        }
    }
}
