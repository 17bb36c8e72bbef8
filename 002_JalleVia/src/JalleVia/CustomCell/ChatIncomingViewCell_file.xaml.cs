/*
 * Routes taps on an incoming file-message cell to commands on that message's ListMessageDetail.
 * Tap handlers take the item from TappedEventArgs.Parameter, while the bindable command properties
 * receive it as their parameter; each path stamps MessageType before delegating to TestCommand or
 * LongCommand.
 */
using JalleVia.Models.Chats;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatIncomingViewCell_file : ViewCell
    {
        public ChatIncomingViewCell_file()
        {
            InitializeComponent();
        }

        private void OnDownloadDocument(object sender, EventArgs e)
        {
            try
            {
                // A null or non-ListMessageDetail parameter yields null and does nothing; a
                // non-TappedEventArgs cast throws and lands in the catch.
                var m = (((Xamarin.Forms.TappedEventArgs)e).Parameter as ListMessageDetail);
                if (m != null)
                {
                    m.TestCommand.Execute(m);
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }

        }
        private void EventViewer(object sender, EventArgs e)
        {
            var m = (((Xamarin.Forms.TappedEventArgs)e).Parameter as ListMessageDetail);
            if (m != null)
            {
                // MessageType is overwritten on the shared item itself, so the change persists
                // after TestCommand runs.
                m.MessageType = "5";
                m.TestCommand.Execute(m);
            }

        }
        public Command TappedViewCell_File
        {
            get
            {
                // Each read of the property builds a new Command instance.
                return new Command<ListMessageDetail>((item) =>
                {
                    if (item != null)
                    {
                        item.MessageType = "4";
                        item.TestCommand.Execute(item);
                    }
                });
            }
        }

        public Command TappedLongViewCell_File
        {
            get
            {
                return new Command<ListMessageDetail>((item) =>
                {
                    if (item != null)
                    {
                        item.MessageType = "4";
                    }
                    // With a null item, the null-conditional skips LongCommand entirely.
                    item?.LongCommand.Execute(item);
                });
            }
        }



    }
}
