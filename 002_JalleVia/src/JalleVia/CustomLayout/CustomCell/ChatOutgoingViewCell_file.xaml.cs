/*
 * Code-behind for an outgoing chat cell holding a file, whose tap handlers read the tapped item's
 * parameter string. Document taps open the file either in the platform document viewer or, for
 * files under the API web address, through the common file opener. Other taps are sent as
 * MessagingCenter messages to show the viewer or to delete the message.
 */
using JalleVia.Commons;
using JalleVia.Dependencys;
using JalleVia.Services.ApiConnect;
using Prism.Common;
using Syncfusion.SfChart.XForms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout.CustomCell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatOutgoingViewCell_file : ViewCell
    {
        public ChatOutgoingViewCell_file()
        {
            InitializeComponent();
        }

        async void OnDownloadDocument(object sender, EventArgs e)
        {
            try
            {
                ICommon _common = new Common();
                ConnectAPI api = new ConnectAPI();
                // The tap parameter holds the attachment path; null or empty does nothing.
                var attachment = ((TappedEventArgs)e).Parameter?.ToString();
                if(!string.IsNullOrEmpty(attachment))
                {
                    // Attachments that do not contain the web base address go straight to the
                    // platform document viewer.
                    if (attachment.IndexOf(api.Url_Web) == -1)
                    {
                        DependencyService.Get<IDocumentViewer>().ShowDocumentFile(attachment);
                    }
                    else
                    {
                        // A path ending in "/report.v2.pdf" gives nameFile "report.v2.pdf" and
                        // nameFile2 "report", the text before the first dot.
                        var nameFile = attachment.Split('/').Last();
                        var nameFile2 = nameFile.Split('.')[0];
                        _common.OpenFileDocument(nameFile, nameFile2, attachment, "Chat",true);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        void EventViewer(object sender, EventArgs e)
        {
            MessagingCenter.Send(((TappedEventArgs)e).Parameter.ToString(), "SendViewer");
        }

        void OptionImage(object sender, EventArgs e)
        {
            var MessageID = ((TappedEventArgs)e).Parameter.ToString();
            // ID "0" sends no delete message.
            if(MessageID != "0")
            {
                var currentPage = PageUtilities.GetCurrentPage(App.Current.MainPage).ToString();
                // The page's string form "App.Views.ChatCongViec" gives "ChatCongViec"; a page
                // name matching no branch sends nothing.
                var idPage = currentPage.Substring(currentPage.LastIndexOf(".") + 1);
                if (idPage == "ChatingPrivated")
                {
                    MessagingCenter.Send(MessageID, "Ms_Delete");
                }
                else if (idPage == "ChatNhomCaNhan")
                {
                    MessagingCenter.Send(MessageID, "Ms_Delete_Room");
                }
                else if (idPage == "ChatCongViec")
                {
                    MessagingCenter.Send(MessageID, "Ms_Delete_CV");
                }
            }
        }
    }
}
