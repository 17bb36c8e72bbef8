/*
 * Renders an outgoing file message in a chat list. Tap handlers take the ListMessageDetail from
 * the tap parameter, set its MessageType and run that item's own TestCommand or LongCommand.
 * OptionImage sends a delete request for a message id through MessagingCenter, using a message
 * name chosen by the current page type.
 */
using JalleVia.Models.Chats;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NugetNavigation;

namespace JalleVia.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatOutgoingViewCell_file : ViewCell
    {
        public ChatOutgoingViewCell_file()
        {
            InitializeComponent();
        }

        #region Download Document
        /// <summary>
        /// Each read of this property builds a new Command. It sets MessageType to "4" before
        /// running TestCommand, so the command sees that type.
        /// </summary>
        public Command TappedViewCell_File => new Command<ListMessageDetail>((item) =>
        {
            if (item == null) return;
            item.MessageType = "4";
            item?.TestCommand.Execute(item);
        });

        void OnDownloadDocument(object sender, EventArgs e)
        {
            try
            {
                // A non-TappedEventArgs argument makes this cast throw; the catch breaks into the
                // debugger and does not rethrow.
                var item = ((TappedEventArgs)e)?.Parameter as ListMessageDetail;
                if (item != null)
                {
                    item.TestCommand.Execute(item);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
        /// <summary>
        /// Works like TappedViewCell_File but runs LongCommand instead of TestCommand.
        /// </summary>
        public Command TappedLongViewCell_File => new Command<ListMessageDetail>((item) =>
        {
            if (item == null) return;
            item.MessageType = "4";

            item?.LongCommand.Execute(item);
        });
        void EventViewer(object sender, EventArgs e)
        {
            var item = ((TappedEventArgs)e)?.Parameter as ListMessageDetail;

            if (item != null)
            {
                // Unlike the download path's "4", this sets "5" before running the same
                // TestCommand.
                item.MessageType = "5";
                item.TestCommand.Execute(item);
            }
        }



        #endregion
        #region Option Image
        void OptionImage(object sender, EventArgs e)
        {
            var item = ((TappedEventArgs)e)?.Parameter;
            // The parameter's string form is used as the message id; "0" sends nothing.
            string messageId = item.ToString();
            if (messageId != "0")
            {
                string pageName = PageUtilities.GetCurrentPage(Application.Current.MainPage).ToString();
                // Keeps the text after the last dot, so "A.B.ChatCongViec" gives "ChatCongViec". A
                // page name matching no branch sends nothing.
                string pageType = pageName.Substring(pageName.LastIndexOf(".") + 1);
                if (pageType == "ChatingPrivatedView")
                {
                    MessagingCenter.Send(messageId, "Ms_Delete");
                }
                else if (pageType == "ChatNhomCaNhan")
                {
                    MessagingCenter.Send(messageId, "Ms_Delete_Room");
                }
                else if (pageType == "ChatCongViec")
                {
                    MessagingCenter.Send(messageId, "Ms_Delete_CV");
                }

            }
        }
        #endregion
    }
}
