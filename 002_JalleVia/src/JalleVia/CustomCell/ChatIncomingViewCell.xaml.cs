/*
 * Incoming chat message cell whose tap handlers act on the tapped ListMessageDetail. Reply and
 * long-press taps write a marker string into the item's MessageType, then run the item's own
 * TestCommand or LongCommand, so that command can read MessageType to tell which gesture fired. A
 * plain tap instead opens a URL taken from the message text.
 */
using System;
using JalleVia.Models.Chats;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatIncomingViewCell : ViewCell
    {
        public ChatIncomingViewCell()
        {
            InitializeComponent();
        }
        void EventViewer(System.Object sender, System.EventArgs e)
        {
            // A null e gives a null item, and the null checks below then skip both steps.
            var item = (ListMessageDetail)((TappedEventArgs)e)?.Parameter;
            if (item != null)
                item.MessageType = "5";
            item?.TestCommand.Execute(item);
        }
        public Command TappedViewCell
        {
            get
            {
                return new Command<ListMessageDetail>(item =>
                {
                    string check_url = App._common.checkURL(item.Message);
                    // The link is opened only when checkURL returns a non-empty string.
                    if (string.IsNullOrEmpty(check_url) == false)
                        Xamarin.Forms.Device.OpenUri(new Uri(check_url));
                });
            }
        }

        public Command TappedViewCell_reply
        {
            get
            {
                return new Command<ListMessageDetail>(item =>
                {
                    // This marker must be set before Execute, because the command reads it.
                    if (item != null)
                        item.MessageType = "scrollToMessage";
                    item?.TestCommand.Execute(item);
                });
            }
        }

        public Command TappedLongViewCell
        {
            get
            {
                return new Command<ListMessageDetail>(item =>
                {
                    // This uses the same "5" marker as EventViewer, but runs LongCommand instead
                    // of TestCommand.
                    if (item != null)
                        item.MessageType = "5";
                    item?.LongCommand.Execute(item);
                });
            }
        }
    }
}
