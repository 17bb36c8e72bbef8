/*
 * Image cell for incoming chat messages that turns taps into calls on the tapped message's own
 * commands. Each handler takes the ListMessageDetail passed as the tap parameter, may stamp a
 * MessageType code on it, then hands it to its TestCommand or, for long taps, LongCommand.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.Models.Chats;

namespace JalleVia.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatIncomingViewCell_Img : ViewCell
    {
        public ChatIncomingViewCell_Img()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards the message with its current MessageType untouched; an exception from the cast
        /// or command triggers a debugger break instead of propagating.
        /// </summary>
        private void eventClick(object sender, EventArgs e)
        {
            try
            {
                var item = ((TappedEventArgs)e)?.Parameter as ListMessageDetail;
                if (item != null)
                {
                    item.TestCommand.Execute(item);
                }
            }
            catch (System.Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
        /// <summary>
        /// Unlike eventClick there is no try block, so a failing cast or command throws to the
        /// caller.
        /// </summary>
        private void EventViewer(System.Object sender, System.EventArgs e)
        {
            var item = ((TappedEventArgs)e)?.Parameter as ListMessageDetail;
            if (item != null)
            {
                item.MessageType = "5";    //set messageType 5 to TappedCommand
                item.TestCommand.Execute(item);
            }
        }
        public Command TappedViewCell_Image
        {
            get
            {
                // Each read of this property builds a new Command instance.
                return new Command<ListMessageDetail>((item) =>
                {
                    if (item != null)
                    {
                        item.MessageType = "1";    //set messageType 1 to TappedCommand
                        item.TestCommand.Execute(item);
                    }

                });
            }
        }
        public Command TappedLongViewCell_Image
        {
            get
            {
                return new Command<ListMessageDetail>((item) =>
                {
                    if (item != null)
                    {
                        item.MessageType = "1";    //set messageType 1 to TappedCommand
                    }
                    // The null-conditional call makes a null parameter a no-op.
                    item?.LongCommand.Execute(item);
                });
            }
        }

    }
}
