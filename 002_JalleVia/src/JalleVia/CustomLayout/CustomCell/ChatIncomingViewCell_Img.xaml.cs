/*
 * Chat cell for incoming images that turns tap gestures into MessagingCenter broadcasts, sending
 * the tap's command parameter as a string for any subscribing page to handle; the image-tap
 * message key depends on which chat page is currently shown.
 */
using JalleVia.Converters;
using FFImageLoading.Transformations;
using Prism.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatIncomingViewCell_Img : ViewCell
    {
        public ChatIncomingViewCell_Img()
        {
            InitializeComponent();
        }
        private void OnImageNameTapped(object sender, EventArgs e)
        {
            try
            {
                TappedEventArgs tap = (TappedEventArgs)e;
                // The tap parameter serves as the message id; a tap with no parameter makes
                // ToString throw here.
                string _idMess = tap.Parameter.ToString();
                var currentPage = PageUtilities.GetCurrentPage(Xamarin.Forms.Application.Current.MainPage);
                string getTypeofpage = currentPage.ToString();
                // Keeps the text after the last dot, so "A.B.ChatCongViec" gives "ChatCongViec".
                string chatPage = getTypeofpage.Substring(getTypeofpage.LastIndexOf(".") + 1);
                // On any other page no message is sent.
                if (chatPage == "ChatingPrivated")
                {
                    MessagingCenter.Send<string>(_idMess, "showImage");
                }
                else if (chatPage == "ChatNhomCaNhan")
                {
                    MessagingCenter.Send<string>(_idMess, "showImage_Room");
                }
                else if (chatPage == "ChatCongViec")
                {
                    MessagingCenter.Send<string>(_idMess, "showImage_CV");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private void EventViewer(object sender, EventArgs e)
        {
            TappedEventArgs tap = (TappedEventArgs)e;
            string _Viewer = tap.Parameter.ToString();
            // Unlike image taps, this key does not depend on the current page.
            MessagingCenter.Send<string>(_Viewer, "SendViewer");
        }
    }
}
