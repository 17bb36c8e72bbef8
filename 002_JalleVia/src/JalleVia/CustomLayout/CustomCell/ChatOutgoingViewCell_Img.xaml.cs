/*
 * Turns taps on an outgoing chat image cell into MessagingCenter messages that carry the tapped
 * element's parameter as a string. The image-name and option handlers read the type name of the
 * current Prism page and pick a message key for the private, room or work chat page; on any other
 * page they send nothing. The viewer handler sends one fixed key whatever the page.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatOutgoingViewCell_Img : ViewCell
    {
        readonly INavigation navigation;
        public ChatOutgoingViewCell_Img(INavigation navigation)
        {
            this.navigation = navigation;
        }
        public ChatOutgoingViewCell_Img()
        {
            InitializeComponent();
        }

        private void OnImageNameTapped(object sender, EventArgs e)
        {
            try
            {
                // The cast throws if the event was not a tap, and the empty catch below then drops
                // the tap without sending anything.
                object parameter = ((TappedEventArgs)e).Parameter;
                string currentPage = Prism.Common.PageUtilities.GetCurrentPage(Application.Current.MainPage).ToString();
                // Keeps the text after the last dot, so "X.Views.ChatCongViec" gives
                // "ChatCongViec"; a name with no dot stays whole because -1 + 1 is 0.
                string page = currentPage.Substring((currentPage.LastIndexOf(".") + 1));
                if (page == "ChatingPrivated")
                {
                    MessagingCenter.Send(parameter.ToString(), "showImage");
                }
                else if (page == "ChatNhomCaNhan")
                {
                    MessagingCenter.Send(parameter.ToString(), "showImage_Room");
                }
                else if (page == "ChatCongViec")
                {
                    MessagingCenter.Send(parameter.ToString(), "showImage_CV");
                }
            }
            catch (Exception)
            {

            }
        }

        void OptionImage(object sender, EventArgs e)
        {
            var messageId = ((TappedEventArgs)e).Parameter.ToString();
            // An id of "0" sends no delete message.
            if (messageId != "0")
            {
                string currentPage = Prism.Common.PageUtilities.GetCurrentPage(Application.Current.MainPage).ToString();
                string page = currentPage.Substring((currentPage.LastIndexOf(".") + 1));
                if (page == "ChatingPrivated")
                {
                    MessagingCenter.Send(messageId, "Ms_Delete");
                }
                else if (page == "ChatNhomCaNhan")
                {
                    MessagingCenter.Send(messageId, "Ms_Delete_Room");
                }
                else if (page == "ChatCongViec")
                {
                    MessagingCenter.Send(messageId, "Ms_Delete_CV");
                }
            }

        }

        private void EventViewer(object sender, EventArgs e)
        {
            MessagingCenter.Send(((TappedEventArgs)e).Parameter.ToString(), "SendViewer");
        }
    }
}
