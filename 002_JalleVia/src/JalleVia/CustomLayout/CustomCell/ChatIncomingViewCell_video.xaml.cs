/*
 * An incoming chat cell that shows a video and turns taps into MessagingCenter messages carrying
 * the tap parameter as a string. Tapping the video name picks the message name from the type of
 * the page now on screen. The viewer tap always sends the same message.
 */
using System;
using JalleVia.Converters;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Prism.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

/// <summary>
/// ViewCell hiển thị tin nhắn incoming có video
/// </summary>
namespace JalleVia.CustomLayout.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatIncomingViewCell_video : ViewCell
    {
        public ChatIncomingViewCell_video()
        {
            InitializeComponent();
        }
        void OnVideoNameTapped(object sender, EventArgs e)
        {
            try
            {
                var parameter = ((TappedEventArgs)e).Parameter;
                var currentPage = PageUtilities
                    .GetCurrentPage(Application.Current.MainPage)
                    .ToString();
                // The short type name is the text after the last dot, so "A.Views.ChatCongViec"
                // gives "ChatCongViec". With no dot, LastIndexOf returns -1 and the whole string
                // is kept.
                var name = currentPage.Substring(currentPage.LastIndexOf(".") + 1);

                //chat 1-1
                if (name == "ChatingPrivated")
                {
                    MessagingCenter.Send(parameter.ToString(), "showVideo");
                }
                //chat group
                else if (name == "ChatNhomCaNhan")
                {
                    MessagingCenter.Send(parameter.ToString(), "showVideo_Room");
                }
                //chat cv
                else if (name == "ChatCongViec")
                {
                    MessagingCenter.Send(parameter.ToString(), "showVideo_CV");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void EventViewer(object sender, EventArgs e)
        {
            var parameter = ((TappedEventArgs)e).Parameter;
            
            // Unlike the video-name tap, this message does not depend on which page is current.
            MessagingCenter.Send(parameter.ToString(), "SendViewer");
        }
    }
}
