/*
 * Code-behind for a chat list cell that shows an outgoing video message. Taps are passed on to
 * commands carried by the bound ListMessageDetail item. The viewer tap and both bindable commands
 * first set the item's MessageType ("5" or "2"), then call its TestCommand or LongCommand with
 * that same item. The option tap instead broadcasts the tap parameter's text through
 * MessagingCenter, using a message name chosen from the current page's type name.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.Models.Chats;
using JalleVia.Utilities;
using NugetNavigation;


namespace JalleVia.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatOutgoingViewCell_video : ViewCell
    {
        public ChatOutgoingViewCell_video()
        {
            InitializeComponent();
        }
        /// <summary>
        /// When Event Clicked
        /// </summary>
        void eventClick(object sender, EventArgs e)
        {
            try
            {
                // A null parameter, or one that is not a ListMessageDetail, yields null and
                // nothing runs; an exception from the cast or the command is logged rather than
                // rethrown.
                var result = ((TappedEventArgs)e)?.Parameter as ListMessageDetail;
                result?.TestCommand.Execute(result);
            }
            catch (Exception y)
            {
                Helpers.DebugErr(y);
            }
        }
        /// <summary>
        /// Option Image Send
        /// </summary>
        void OptionImage(object sender, EventArgs e)
        {
            string msg = (((TappedEventArgs)e).Parameter).ToString();
            // A parameter of "0" sends no message.
            if (msg != "0")
            {
                string pageName = (PageUtilities.GetCurrentPage(Application.Current.MainPage)).ToString();
                // Keeps the text after the last dot, so "JalleVia.Views.ChatCongViec" becomes
                // "ChatCongViec"; with no dot, LastIndexOf gives -1 and the whole name is kept.
                // Names matching none of the three branches send nothing.
                var ss = pageName.Substring(pageName.LastIndexOf(".") + 1);
                if (ss == "ChatingPrivatedView")
                {
                    MessagingCenter.Send<string>(msg, "Ms_Delete");
                }
                else if (ss == "ChatNhomCaNhan")
                {
                    MessagingCenter.Send<string>(msg, "Ms_Delete_Room");
                }
                else if (ss == "ChatCongViec")
                {
                    MessagingCenter.Send<string>(msg, "Ms_Delete_CV");
                }

            }
        }
        /// <summary>
        /// Viewer count tapped
        /// </summary>
        void EventViewer(object sender, EventArgs e)
        {
            var result = ((TappedEventArgs)e)?.Parameter as ListMessageDetail;
            if (result != null)
            {
                // Set before Execute, so TestCommand receives the item already marked "5".
                result.MessageType = "5";
            }
            result?.TestCommand.Execute(result);
        }
        /// <summary>
        /// Binding Command
        /// </summary>
        public Command TappedViewCell_Video
        {
            get
            {
                // Each read of this property builds a new Command.
                return new Command<ListMessageDetail>(item =>
                {
                    if (item != null)
                    {
                        item.MessageType = "2";
                        item.TestCommand.Execute(item);
                    }
                });
            }
        }
        /// <summary>
        /// Long Tap View cell
        /// </summary>
        public Command TappedLongViewCell_Video
        {
            get
            {
                return new Command<ListMessageDetail>(item =>
                {
                    if (item != null)
                    {
                        item.MessageType = "2";
                    }
                    // With a null item, neither the assignment nor LongCommand runs.
                    item?.LongCommand.Execute(item);
                });
            }
        }
    }
}
