/*
 * Outgoing chat bubble cell whose tap handlers take the tapped ListMessageDetail, set its
 * MessageType and forward it to the item's own TestCommand or LongCommand. One handler instead
 * opens the link that App._common.checkURL extracts from the message text.
 */
using JalleVia.Models.Chats;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomCell

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatOutgoingViewCell : ViewCell
    {
        public ChatOutgoingViewCell()
        {
            InitializeComponent();
        }
        private void EventViewer(object sender, System.EventArgs e)
        {
            // A parameter that is not a ListMessageDetail casts to null and the tap is ignored.
            var item = ((TappedEventArgs)e).Parameter as ListMessageDetail;
            if (item == null) return;
            item.MessageType = "5";
            item?.TestCommand.Execute(item);
        }
        /// <summary>
        /// Each read of these properties builds a new Command instance.
        /// </summary>
        public Command TappedViewCell => new Command<ListMessageDetail>((item) =>
        {
            var url = App._common.checkURL(item.Message);
            if (!string.IsNullOrEmpty(url))
            {
                // The returned string must be absolute, or the Uri constructor throws.
                Device.OpenUri(new System.Uri(url, System.UriKind.Absolute));
            }
        });
        public Command TappedViewCell_reply => new Command<ListMessageDetail>((item) =>
        {
            if (item == null) return;
            // The same TestCommand receives this value instead of "5".
            item.MessageType = "scrollToMessage";
            item?.TestCommand.Execute(item);
        });
        public Command TappedLongViewCell => new Command<ListMessageDetail>((item) =>
        {
            if (item == null) return;
            item.MessageType = "5";
            item?.LongCommand.Execute(item);
        });
    }
}
