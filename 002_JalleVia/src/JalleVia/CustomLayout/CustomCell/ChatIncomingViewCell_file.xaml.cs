/*
 * Code-behind for a chat cell showing an incoming file; both tap handlers read the tapped
 * gesture's parameter as a string. Downloading either opens it in a platform viewer or passes it
 * to the shared opener, depending on whether it contains the web URL.
 */
using System;
using System.Diagnostics;
using System.Linq;
using JalleVia.Commons;
using JalleVia.Dependencys;
using JalleVia.Services.ApiConnect;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout.CustomCell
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
                ICommon common = new Common();
                ConnectAPI connectAPI = new ConnectAPI();
                var text = ((TappedEventArgs)e)?.Parameter?.ToString();
                if (!string.IsNullOrEmpty(text) )
                {
                    // Strings without the API web URL go straight to the platform document viewer.
                    if (text.IndexOf(connectAPI.Url_Web) == -1)
                    {
                        DependencyService.Get<IDocumentViewer>().ShowDocumentFile(text);
                    }
                    else
                    {
                        var filename = text.Split('/').Last();
                        // Example: "report.v2.pdf" keeps only "report", the text before the first
                        // dot.
                        var myFile = filename.Split('.')[0];
                        common.OpenFileDocument(filename, myFile, text, "Chat");
                    }

                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        private void EventViewer(object sender, EventArgs e)
        {
            // The parameter string itself is the sender, so subscribers to "SendViewer" must
            // subscribe with string as the sender type.
            MessagingCenter.Send(((TappedEventArgs)e).Parameter.ToString(), "SendViewer");
        }
    }
}
