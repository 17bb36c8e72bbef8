using JalleVia.CustomLayout.CustomCell.Partial;
using JalleVia.Interfaces;
using JalleVia.Models.Chats;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatNhomCaNhan : Controls.KeyboardResizingAwareContentPage
    {
        int _lastItemAppearedIdx;
        const int _animationTime = 30;
        public ChatNhomCaNhan()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }
        #region Methods

        void SubcribeMessages()
        {
            MessagingCenter.Subscribe<ListMessageDetail>(this, "scrollTobottom_Room", item =>
            {
                ScrollBottomLV(item);
            });

            MessagingCenter.Subscribe<ListMessageDetail>(this, "messageNew_Room", (item) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // While the badge is shown the user is scrolled up, so a new message only
                    // bumps the counter and pulses the badge instead of scrolling.
                    if (showScroll.IsVisible)
                    {
                        // Parses the badge text; this relies on every reset writing "0" and the
                        // label starting at "0" in XAML.
                        int numberMessage = int.Parse(txtNumber.Text);
                        txtNumber.Text = (numberMessage + 1).ToString();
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



        protected override void OnAppearing()
        {
            base.OnAppearing();
            // As ChatingPrivatedView does: the view model scrolls this page's list.
            if (BindingContext is ViewModels.Chats.ChatNhomCaNhanViewModel viewModel)
                viewModel.GoBottom = new Command<ListMessageDetail>(ScrollBottomLV);

            // Subscribing on every appearance is paired with the unsubscribes in OnDisappearing,
            // so handlers are not registered twice.
            SubcribeMessages();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<ListMessageDetail>(this, "scrollTobottom_Room");
            MessagingCenter.Unsubscribe<ListMessageDetail>(this, "messageNew_Room");
        }

        void ScrollBottomLV(ListMessageDetail item)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // A null item is ignored rather than passed to ScrollTo.
                if (item != null)
                {
                    LvViewChat.ScrollTo(item, ScrollToPosition.End, false);
                }

            });
        }

        /// <summary>
        /// Shows the jump-to-bottom badge once an item more than 13 rows above the end appears, and
        /// hides it and resets the counter when one of the last two rows appears.
        /// </summary>
        private void LvViewChat_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            ListMessageDetail currentItem = (ListMessageDetail)e.Item;
            // As ChatingPrivatedView does: a row's tap and long press go to the view model.
            var model = BindingContext as ViewModels.Chats.ChatNhomCaNhanViewModel;
            currentItem.TestCommand = new Command(() => model?.ItemTappedCommand.Execute(currentItem));
            currentItem.LongCommand = new Command(() => model?.ShowSelectMore.Execute(currentItem));
            if (LvViewChat?.ItemsSource != null)
            {
                var listMessage = ((IEnumerable<ListMessageDetail>)LvViewChat.ItemsSource).ToList();
                // The 13-row threshold is computed first for the comparison below, then the field
                // is overwritten with the current index, so the previous value is never read.
                _lastItemAppearedIdx = listMessage.Count - 13;
                int indexCurrentItem = listMessage.IndexOf(currentItem);
                if (indexCurrentItem < _lastItemAppearedIdx)
                {
                    showScroll.IsVisible = true;
                }
                else if (indexCurrentItem == listMessage.Count - 1 || indexCurrentItem == listMessage.Count - 2)
                {
                    showScroll.IsVisible = false;
                    txtNumber.IsVisible = false;
                    txtNumber.Text = "0";

                }
                _lastItemAppearedIdx = indexCurrentItem;
            }



        }

        void click_Chonfile(object sender, System.EventArgs e)
        {
            // Toggles the file panel on each choose-file tap.
            mdl_taptin.IsVisible = (!mdl_taptin.IsVisible) ? true : false;
        }

        void click_HideModalFile(object sender, System.EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }

        void GoScrollBottom(object sender, System.EventArgs e)
        {
            // Assumes ItemsSource is bound; with an empty list the scroll is skipped but the badge
            // is still cleared.
            var listmesaage = ((IEnumerable<ListMessageDetail>)LvViewChat.ItemsSource).ToList();
            if (listmesaage?.Count > 0)
            {
                LvViewChat.ScrollTo(listmesaage[listmesaage.Count - 1], ScrollToPosition.End, false);
            }
            showScroll.IsVisible = false;
            txtNumber.IsVisible = false;
            txtNumber.Text = "0";



        }

        void LvViewChat_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            mdl_taptin.IsVisible = false;
            DependencyService.Get<IHideKeyboard>().OnHide(true);
        }

        void Hide_KeyBoard(object sender, System.EventArgs e)

        {
            mdl_taptin.IsVisible = false;
            DependencyService.Get<IHideKeyboard>().OnHide(true);
        }

        void ChatInputBarView_EntryFocus(object sender, System.EventArgs e)
        {
            // Focusing the input jumps to the newest message and clears the badge.
            GoScrollBottom(sender, e);
        }
        #endregion
    }
}
