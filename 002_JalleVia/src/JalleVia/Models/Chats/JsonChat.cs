/*
 * Carries chat request data (credentials and token, user and unit IDs, message text and avatars,
 * group fields, a notification sender and paging) plus a small user record with nullable ID, full
 * name, image URL and login name.
 */
using System.Runtime.Serialization;

namespace JalleVia.Models.Chats
{
    /// <summary>
    /// This is class entity using for chating 
    /// </summary>
    public class ClsParamMessage
    {
        [DataMember]
        public string userName { get; set; }
        [DataMember]
        public string passWord { get; set; }
        [DataMember]
        public long userID { get; set; }
        [DataMember]
        public long donviID { get; set; }
        [DataMember]
        public long toUserID { get; set; }          // send to one user
        [DataMember]
        public string token { get; set; }
        // for send message
        [DataMember]
        public string message { get; set; }
        [DataMember]
        public string av_Sender { get; set; }
        [DataMember]
        public string av_Receiver { get; set; }
        [DataMember]
        public int imgFlag { get; set; }

        //Expand for group
        [DataMember]
        public long groupId { get; set; }
        [DataMember]
        public long ID { get; set; }
        [DataMember]
        public string groupCode { get; set; }
        [DataMember]
        public string keyword { get; set; }
        // for getnoti
        [DataMember]
        public long senderId { get; set; }
        //for create group
        public string groupName { get; set; }
        [DataMember]
        public string groupType { get; set; }
        // lstuser format : "userid|userid|userid| "   last is "|"
        [DataMember]
        public string listUserId { get; set; }
        [DataMember]
        public int counter { get; set; }
        // getappmessagehistorypaging
        [DataMember]
        public int PageNumber { get; set; }
        /// <summary>
        /// Like every numeric field here, PageNumber and PageSize default to 0 until a caller sets
        /// them.
        /// </summary>
        [DataMember]
        public int PageSize { get; set; }
    }
    /// <summary>
    /// UserID is nullable, so code reading an entry must allow for one that has no ID.
    /// </summary>
    public class LstUser_VPTT_TN_CD
    {
        public long? UserID { get; set; }
        public string FullName { get; set; }
        public string UrlImage { get; set; }
        public string UserName { get; set; }
    }
}
