/*
 * A chat history list entry: it holds a conversation's ids, names, date strings, sender and
 * receiver and its last message as plain auto-properties. Only the unread count and the online
 * flag notify bound views through the ObservableProperty base, so only those two refresh on screen
 * when changed after display.
 */
namespace JalleVia.Models.Chats.Lichsu
{
    public class LichSuModel:ObservableProperty
    {
        public long groupId { get; set; }
        public long messageid { get; set; }
        public string groupCode { get; set; }
        public string groupName { get; set; }
        public string createDate { get; set; }
        public string getDate { get; set; }
        public int imgFlag { get; set; }
        public int NotExist { get; set; }

        public string donviID { get; set; }
        /// <summary>
        /// senderid and createdUserid are numeric, while receiverid is a string.
        /// </summary>
        public long senderid { get; set; }
        public long createdUserid { get; set; }
        public string receiverid { get; set; }

        private int _unReadCount;
        public int unReadCount
        {
            get
            {
                return _unReadCount;
            }
            set
            {
                _unReadCount = value;
                // The notification is raised on every assignment, since no equality check comes
                // before it.
                OnPropertyChanged(nameof(unReadCount));
            }
        }
        private bool _isOnline;
        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }
            set
            {
                _isOnline = value;
                OnPropertyChanged(nameof(IsOnline));
            }
        }
        public string message { get; set; }
        public string Avatar { get; set; }
        public string FullName { get; set; }
        public string Metatitles { get; set; }
        public long FlagIDGroup { get; set; }
    }
}
