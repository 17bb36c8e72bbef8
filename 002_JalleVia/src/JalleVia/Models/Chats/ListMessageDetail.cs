// ShareXayDung.Models holds these classes too: the files that import both namespaces use its copies.
global using ListToken = ShareXayDung.Models.ListToken;
global using ResultInsertMessage = ShareXayDung.Models.ResultInsertMessage;
global using resultDanhSachNhom = ShareXayDung.Models.resultDanhSachNhom;
global using resultGroupInfo = ShareXayDung.Models.resultGroupInfo;
using FileManager.Plugin.Abstractions;
using System;
using System.Runtime.Serialization;
using Xamarin.Forms;

namespace JalleVia.Models.Chats
{
    /// <summary>
    /// A bindable message row. The values fixed when the message loads are plain auto-properties.
    /// The send, seen, viewer, delete, download and progress state goes through SetProperty so the
    /// view can follow it as it changes.
    /// </summary>
    public class ListMessageDetail : ObservableProperty
    {
        /// <summary>
        /// Backs MessageID, whose setter calls OnPropertyChanged itself rather than SetProperty.
        /// </summary>
        private long _messageID;
        public System.Windows.Input.ICommand TestCommand;
        /// <summary>
        /// This field, _viewerNumber and _isSeem are public. Writing them directly skips their
        /// property setters, so no change notification reaches the view.
        /// </summary>
        public ImageSource _imageSource;
        public int _viewerNumber;

        private bool _isDelete;
        private bool _sender;
        private bool _isShowDelete;
        private bool _isDownloading;
        private bool _isdownloaded;

        public bool _isSeem;
        #region sharexaydung
        /// <summary>
        /// Backs ProccessCurrent; nothing in this class bounds its value.
        /// </summary>
        private int _proccessCurrent;
        #endregion
        /// <summary>
        /// LongCommand is a settable property, while TestCommand is a plain field.
        /// </summary>
        public System.Windows.Input.ICommand LongCommand { get; set; }

        [DataMember]
        public long MessageID
        {
            get { return _messageID; }
            set
            {
                _messageID = value;
                OnPropertyChanged(nameof(MessageID));
            }
        }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string Avatar { get; set; }
        [DataMember]
        public string FullName { get; set; }
        [DataMember]
        public string StrDate { get; set; }
        [DataMember]
        public string MessageType { get; set; }
        [DataMember]
        public long senderID { get; set; }
        [DataMember]
        public DateTime CreateDate { get; set; }
        [DataMember]
        public bool IsIncoming { get; set; }
        /// <summary>
        /// Each new instance starts with this fixed Vietnamese failure text, even if the property
        /// is never set.
        /// </summary>
        [DataMember]
        public string message_error { get; set; } = "Không thể gửi tin nhắn!";
        [DataMember]
        public string fileName { get; set; }
        /// <summary>
        /// Carries no DataMember, unlike most of the data members around it.
        /// </summary>
        public ImageSource imageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                SetProperty(ref _imageSource, value);
            }
        }
        /// <summary>
        /// Backed by the field _sender, not a field named after the property.
        /// </summary>
        [DataMember]
        public bool sended
        {
            get
            {
                return _sender;
            }
            set
            {
                SetProperty(ref _sender, value);
            }
        }
        [DataMember]
        public int ViewerNumber
        {
            get
            {
                return _viewerNumber;
            }
            set
            {
                SetProperty(ref _viewerNumber, value);
            }
        }
        [DataMember]
        public bool IsSeem
        {
            get
            {
                return _isSeem;
            }
            set
            {
                SetProperty(ref _isSeem, value);
            }
        }
        /// <summary>
        /// Plain auto-property: changing Viewer raises no notification, while ViewerNumber does.
        /// </summary>
        [DataMember]
        public string Viewer { get; set; }
        [DataMember]
        public bool IsGroup { get; set; }
        [DataMember]
        public bool IsDelete
        {
            get
            {
                return _isDelete;
            }
            set
            {
                SetProperty(ref _isDelete, value);
            }
        }
        [DataMember]
        public bool IsShowDelete
        {
            get
            {
                return _isShowDelete;
            }
            set
            {
                SetProperty(ref _isShowDelete, value);
            }
        }
        /// <summary>
        /// The reply fields neither notify nor carry DataMember, so a change made after binding
        /// does not refresh the view.
        /// </summary>
        public bool IsReply { get; set; }
        public string TextReply { get; set; }
        public string FullNameReply { get; set; }


        /// <summary>
        /// Nothing here links FileDownload to IsDownloading or IsDownloaded; whoever runs the
        /// download must set both flags.
        /// </summary>
        public IDownloadFile FileDownload { get; set; }

        public bool IsDownloading
        {
            get
            {
                return _isDownloading;
            }
            set
            {
                SetProperty(ref _isDownloading, value);
            }
        }
        public bool IsDownloaded
        {
            get
            {
                return _isdownloaded;
            }
            set
            {
                SetProperty(ref _isdownloaded, value);
            }
        }

        #region sharexaydung
        public int ProccessCurrent
        {
            get { return _proccessCurrent; }
            set { SetProperty(ref _proccessCurrent, value); }
        }
        #endregion

        /// <summary>
        /// FlagReceiMessage and dateGet are plain, unmarked values kept beside CreateDate.
        /// </summary>
        public bool FlagReceiMessage { get; set; }
        public DateTime dateGet { get; set; }

        [DataMember]
        public bool isExists { get; set; } = true;

    }
    /// <summary>
    /// Pairs a group id with a user-name string and a token string.
    /// </summary>
    public class ListToken
    {
        [DataMember]
        public long groupId { get; set; }
        [DataMember]
        public string ListUserName { get; set; }
        [DataMember]
        public string Token { get; set; }
    }
    /// <summary>
    /// senderId is numeric while receiverId is a string, the same split as in LichSuModel.
    /// </summary>
    public class ResultInsertMessage
    {
        [DataMember]
        public long MessageID { get; set; }
        [DataMember]
        public long senderId { get; set; }
        [DataMember]
        public string receiverId { get; set; }
        [DataMember]
        public string message { get; set; }
    }
    /// <summary>
    /// isCreate is the one member without DataMember, and counter is held as a string.
    /// </summary>
    public class resultDanhSachNhom
    {
        [DataMember]
        public long groupId { get; set; }
        [DataMember]
        public string groupName { get; set; }
        [DataMember]
        public string groupCode { get; set; }
        /// <summary>
        /// A plain flag with no DataMember, unlike the other members of this class.
        /// </summary>
        public bool isCreate { get; set; }
        [DataMember]
        public long ID { get; set; }
        [DataMember]
        public string counter { get; set; }
        [DataMember]
        public long CreatedUserID { get; set; }
    }
    /// <summary>
    /// Holds an integer total next to a single string of online users.
    /// </summary>
    public class resultCountOnLine
    {
        [DataMember]
        public int Total { get; set; }
        [DataMember]
        public string UserOnLine { get; set; }
    }
    /// <summary>
    /// Exixts and SoLuong are integers, while ListUserID is one string.
    /// </summary>
    public class resultGroupInfo
    {
        [DataMember]
        public long ThongBao { get; set; }
        [DataMember]
        public bool IsDelete { get; set; }
        [DataMember]
        public int Exixts { get; set; }
        [DataMember]
        public int SoLuong { get; set; }
        [DataMember]
        public string ListUserID { get; set; }
    }
    /// <summary>
    /// Pairs a token string with a numeric user id.
    /// </summary>
    public class resultListToken
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public long UserID { get; set; }
    }
    /// <summary>
    /// A unit entry for selectable lists. Only IsSelected notifies, so a view bound to it can show
    /// a toggled selection.
    /// </summary>
    public class ListDonVi : ObservableProperty
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int DonViID { get; set; }
        [DataMember]
        public string MaDonVi { get; set; }
        [DataMember]
        public string TenDonVi { get; set; }
        [DataMember]
        public int intPhongBan { get; set; }
        [DataMember]
        public string Quan { get; set; }
        /// <summary>
        /// The selection state has no DataMember and lives only on the object.
        /// </summary>
        bool _isSelected;
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
    }
    /// <summary>
    /// Same shape as ListDonVi: marked data members plus a notifying IsSelected. intThanhVien
    /// carries no DataMember.
    /// </summary>
    public class ListChucVu : ObservableProperty
    {
        [DataMember]
        public int id { get; set; }
        [DataMember]
        public string maChucVu { get; set; }
        [DataMember]
        public string tenChucVu { get; set; }
        public int intThanhVien { get; set; }
        private bool _isSelected;
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
    }
    /// <summary>
    /// Every member is a string, ids included, unlike the numeric ids in ListMessageDetail.
    /// </summary>
    public class MappingOption
    {
        public string messageID { get; set; }
        public string message { get; set; }
        public string sendID { get; set; }
        public string Name { get; set; }
    }
}
