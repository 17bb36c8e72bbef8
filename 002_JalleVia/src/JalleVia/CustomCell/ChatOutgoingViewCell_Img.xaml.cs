/*
 * Handles taps on an outgoing image chat cell. The tap handlers and commands read a
 * ListMessageDetail from the gesture, set its MessageType code and run that item's own command.
 * The delete option instead broadcasts the message id through MessagingCenter, choosing the
 * message by the current page's class name.
 */
using JalleVia.Converters;
using JalleVia.Models.Chats;
using System;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NugetNavigation;

using FFImageLoading.Cache;
using FFImageLoading.Transformations;
using JalleVia.Converters;



namespace JalleVia.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatOutgoingViewCell_Img : ViewCell
    {
        readonly INavigation navigation;
        public ChatOutgoingViewCell_Img(INavigation navigation)
        {
            this.navigation = navigation;
        }
        /// <summary>
        /// Builds the XAML-defined controls.
        /// </summary>
        public ChatOutgoingViewCell_Img()
        {
            InitializeComponent();
        }

        void eventClick(object sender, EventArgs e)
        {
            try
            {

                // The cast to TappedEventArgs throws for other event args and lands in the catch
                // below. A non-ListMessageDetail parameter becomes null and does nothing.
                var messageID = ((TappedEventArgs)e).Parameter as ListMessageDetail;
                if (messageID != null)
                {
                    messageID.TestCommand.Execute(messageID);
                }
            }
            catch (Exception)
            {
                // Breaks into an attached debugger; the exception is not rethrown.
                Debugger.Break();
            }

        }

        void OptionImage(object sender, EventArgs e)
        {
            // Throws if the parameter is null, since nothing catches it here.
            string MessageID = ((TappedEventArgs)e).Parameter.ToString();
            if (MessageID != "0")
            {
                var currentens = NugetNavigation.PageUtilities.GetCurrentPage(Xamarin.Forms.Application.Current.MainPage).ToString();
                // Keeps the text after the last dot, e.g. "A.B.ChatCongViec" becomes
                // "ChatCongViec".
                var currentPage = currentens.Substring(currentens.LastIndexOf(".") + 1);
                // A page not matching any of the three names sends nothing.
                if (currentPage == AppPages.ChatingPrivatedView.ToString()) MessagingCenter.Send<string>(MessageID, AppMessages.Ms_Delete.ToString());
                else if (currentPage == AppPages.ChatNhomCaNhan.ToString()) MessagingCenter.Send<string>(MessageID, AppMessages.Ms_Delete_Room.ToString());
                else if (currentPage == AppPages.ChatCongViec.ToString()) MessagingCenter.Send<string>(MessageID, AppMessages.Ms_Delete_CV.ToString());
            }
        }

        void EventViewer(object sender, EventArgs e)
        {
            var messageID = ((TappedEventArgs)e).Parameter as ListMessageDetail;
            // The type is set before Execute so the command sees "5".
            if (messageID != null) messageID.MessageType = "5";
            if (messageID != null) messageID.TestCommand.Execute(messageID);
        }

        public Xamarin.Forms.Command TappedViewCell_Image
        {
            get
            {
                // Each read of the property builds a new Command instance.
                return new Command<ListMessageDetail>((item) =>
                {
                    if (item != null) item.MessageType = "1"; /* image*/
                    if (item != null)  item.TestCommand.Execute(item);
                });
            }
        }

        public Xamarin.Forms.Command TappedLongViewCell_Image
        {
            get
            {
                return new Command<ListMessageDetail>((item) =>
                {
                    if (item != null) item.MessageType = "1"; /* image*/

                    // A null item is skipped here as well.
                    item?.LongCommand.Execute(item);
                });
            }
        }

    }
}
