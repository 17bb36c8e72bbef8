/*
 * Code-behind for an outgoing video chat cell whose tap handlers turn the tap's Parameter into a
 * string and broadcast it through MessagingCenter. The video-name and option handlers choose the
 * message name from the current page's name, so only ChatingPrivated, ChatNhomCaNhan and
 * ChatCongViec receive anything and other pages get nothing.
 */
using System;
using Prism.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.CustomLayout.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatOutgoingViewCell_video : ViewCell
    {
        public ChatOutgoingViewCell_video()
        {
            InitializeComponent();
        }

        private void OnVideoNameTapped(object sender, EventArgs e)
        {
            try
            {
                // The cast needs TappedEventArgs; other EventArgs throw InvalidCastException,
                // which the catch rethrows, and a null Parameter fails at ToString.
                var MessageText = ((TappedEventArgs)e).Parameter;
                //get name page hiện tại
                string pageName = PageUtilities.GetCurrentPage(Application.Current.MainPage).ToString();
                // Keeps the text after the last dot, so A.B.ChatingPrivated gives ChatingPrivated;
                // with no dot, LastIndexOf returns -1 and the whole string is kept.
                var page = pageName.Substring(pageName.LastIndexOf(".") + 1);
                if (page == "ChatingPrivated")
                {
                    MessagingCenter.Send(MessageText.ToString(), "showVideo");
                }
                else if (page == "ChatNhomCaNhan")
                {
                    MessagingCenter.Send(MessageText.ToString(), "showVideo_Room");
                }
                else if (page == "ChatCongViec")
                {
                    MessagingCenter.Send(MessageText.ToString(), "showVideo_CV");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        void OptionImage(object sender, EventArgs e)
        {
            var CheckMessageID = ((TappedEventArgs)e).Parameter;
            // A parameter whose text is "0" ends the handler without sending a delete message.
            if (CheckMessageID.ToString() == "0")
            {
                return;
            }
            else
            {
                //get name page hiện tại
                string pageName = PageUtilities.GetCurrentPage(Application.Current.MainPage).ToString();
                var page = pageName.Substring(pageName.LastIndexOf(".") + 1);
                if (page == "ChatingPrivated")
                {
                    MessagingCenter.Send(CheckMessageID.ToString(), "Ms_Delete");
                }
                else if (page == "ChatNhomCaNhan")
                {
                    MessagingCenter.Send(CheckMessageID.ToString(), "Ms_Delete_Room");
                }
                else if (page == "ChatCongViec")
                {
                    MessagingCenter.Send(CheckMessageID.ToString(), "Ms_Delete_CV");
                }
            }
        }

        void EventViewer(object sender, EventArgs e)
        {
            var viewer = ((TappedEventArgs)e).Parameter;
            // This send ignores the current page, so every page subscribed to SendViewer receives
            // it.
            MessagingCenter.Send(viewer.ToString(), "SendViewer");
        }
    }
}
