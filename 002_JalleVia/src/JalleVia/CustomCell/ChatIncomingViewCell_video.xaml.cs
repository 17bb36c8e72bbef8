/*
 * A list cell for an incoming video chat message that turns taps into calls on the tapped
 * message's own commands. Each handler reads the message from the tap, sets its MessageType code
 * in most cases, then runs the message's TestCommand, or its LongCommand for a long press.
 */
using JalleVia.Models.Chats;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatIncomingViewCell_video : ViewCell
    {
        public ChatIncomingViewCell_video()
        {
            InitializeComponent();
        }
        private void eventClick(object sender, EventArgs e)
        {
            try
            {
                // The message comes from the tap gesture's parameter; anything not a
                // ListMessageDetail yields null, so nothing runs.
                ListMessageDetail item = (e as TappedEventArgs)?.Parameter as ListMessageDetail;
                if (item != null)
                    item.TestCommand.Execute(item);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
            }
        }


        void EventViewer(object sender, EventArgs e)
        {
            ListMessageDetail item = (e as TappedEventArgs)?.Parameter as ListMessageDetail;
            if (item == null)
                return;
            // MessageType is overwritten before the command runs, so TestCommand sees the new
            // code.
            item.MessageType = "5";
            if (item != null)
                item.TestCommand.Execute(item);
        }
        public Command TappedViewCell_Video
        {
            // Each read of this property builds a new Command instance.
            get => new Command<ListMessageDetail>(item =>
            {
                if (item == null)
                    return;
                item.MessageType = "2";
                if (item != null)
                    item.TestCommand.Execute(item);
            });
        }
        public Command TappedLongViewCell_Video
        {
            get => new Command<ListMessageDetail>(item =>
            {
                if (item == null)
                    return;
                item.MessageType = "2";
                // Same code as the plain tap, but it goes to LongCommand instead of TestCommand.
                item?.LongCommand.Execute(item);
            });
        }
    }
}
