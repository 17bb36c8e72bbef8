/*
 * Drives a group chat attached to a work record: it lists the group's messages, sends text,
 * images, videos and files, and shows a detail panel for the record that the group code selects.
 * Navigating with an "infoGroup" parameter sets the group and reads pages of 40 messages from the
 * user's local Realm database; when a page comes back empty, it falls back to a server sync. A
 * send appends a bubble to CurrencyList at once and uploads any media. sendMessage then makes sure
 * the user is in the member list, and SendMessageLast posts the message, copies the server's
 * MessageID onto that bubble and stores the message locally; a failed step sets sended on the
 * bubble. Incoming messages arrive through MessagingCenter and seen notices through
 * App._client.OnReLoadData; both are subscribed in the constructor and released in Destroy. The
 * message picked by ShowSelectMore is held in TextCopy, FullName_Reply, messageID and senderID,
 * which copy, share, forward, reply and delete then read.
 */
using CarouselView.FormsPlugin.Abstractions;
using Newtonsoft.Json;
using Realms;
using NugetNavigation;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Plugin.Settings;
using JalleVia.Commons;
using JalleVia.Models;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.Interfaces;
using JalleVia.Models.Realm_data;
using JalleVia.Models.MapRealtime;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Modal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using JalleVia.Models.Media;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using JalleVia.Models.DatDai;
using JalleVia.Models.ChiTieu;
using JalleVia.Models.VPTT;

namespace JalleVia.ViewModels.Chats
{
    /// <summary>
    /// Each instance subscribes to the "sendMessage_CV" message and to App._client.OnReLoadData
    /// when it is built. It must reach Destroy, or it keeps receiving both after its page is gone.
    /// </summary>
    public class ChatCongViecViewModel : ViewModelBase
    {
        #region Properties and fields
        /// <summary>
        /// The draft in the input box. SendMessageLast clears it once a send has been started, and
        /// sendMessage falls back to it as the notification title for plain text.
        /// </summary>
        private string _textMessage = "";
        public string TextMessage
        {
            get { return _textMessage; }
            set { SetProperty(ref _textMessage, value); }
        }
        /// <summary>
        /// Scroll callback assigned from outside this class. Most calls use ?. and do nothing while
        /// it is unset, but LoadMoreMessage calls it directly. There an unset callback throws into
        /// that command's catch, which only resets IsLoading.
        /// </summary>
        public ICommand GoBottom;

        /// <summary>
        /// Right-side menu panel. OnClicked toggles it, and ClosedModal, EventGoThanhVien,
        /// EventGoMoveGroup and EventGoSetting close it.
        /// </summary>
        private bool _isModalRight;
        public bool IsModalRight
        {
            get { return _isModalRight; }
            set { SetProperty(ref _isModalRight, value); }
        }

        /// <summary>
        /// Action sheet for one message. ShowSelectMore opens it; copy, share, reply, forward,
        /// delete and ClickCloseModalCopy close it.
        /// </summary>
        private bool _isModalCopy;
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }

        /// <summary>
        /// This flag and the IsChiTiet/IsNhiemVu/IsChiTieu flags below pick the detail panel the
        /// view shows. GetDetails sets one of them per call according to Item.groupCode, and the
        /// default code sets none.
        /// </summary>
        private bool _isChiTietCD;
        public bool IsChiTietCD
        {
            get { return _isChiTietCD; }
            set { SetProperty(ref _isChiTietCD, value); }
        }

        private bool _isChiTietHS;
        public bool IsChiTietHS
        {
            get { return _isChiTietHS; }
            set { SetProperty(ref _isChiTietHS, value); }
        }

        private bool _isChiTietVP;
        public bool IsChiTietVP
        {
            get { return _isChiTietVP; }
            set { SetProperty(ref _isChiTietVP, value); }
        }

        private bool _isChiTietKNTC;
        public bool IsChiTietKNTC
        {
            get { return _isChiTietKNTC; }
            set { SetProperty(ref _isChiTietKNTC, value); }
        }

        private bool _isChiTietPAHS;
        public bool IsChiTietPAHS
        {
            get { return _isChiTietPAHS; }
            set { SetProperty(ref _isChiTietPAHS, value); }
        }

        private bool _isChiTietDatDai;
        public bool IsChiTietDatDai
        {
            get { return _isChiTietDatDai; }
            set { SetProperty(ref _isChiTietDatDai, value); }
        }

        /// <summary>
        /// Set for group code "16", whose panel is built from the group name alone, without a
        /// network call.
        /// </summary>
        private bool _isNhiemVu;
        public bool IsNhiemVu
        {
            get { return _isNhiemVu; }
            set { SetProperty(ref _isNhiemVu, value); }
        }

        /// <summary>
        /// Set for group code "15", whose panel shows only the group name as the target's title.
        /// </summary>
        private bool _isChiTieu;
        public bool IsChiTieu
        {
            get { return _isChiTieu; }
            set { SetProperty(ref _isChiTieu, value); }
        }

        private bool _isChiTietGV;
        public bool IsChiTietGV
        {
            get { return _isChiTietGV; }
            set { SetProperty(ref _isChiTietGV, value); }
        }

        private bool _isChiTietQLXD;
        public bool IsChiTietQLXD
        {
            get { return _isChiTietQLXD; }
            set { SetProperty(ref _isChiTietQLXD, value); }
        }

        /// <summary>
        /// True only when the selected message was sent by the current user. ShowSelectMore
        /// recomputes it on every long-press.
        /// </summary>
        private bool _isOption;
        public bool IsOption
        {
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }

        /// <summary>
        /// Reply mode. ReplyMessage toggles it. While it is set, OnClick_SendMessage copies the
        /// quoted sender and text onto the new bubble, and SendMessageLast folds them into the body
        /// before clearing it.
        /// </summary>
        private bool _isShowReply;
        public bool IsShowReply
        {
            get { return _isShowReply; }
            set { SetProperty(ref _isShowReply, value); }
        }

        /// <summary>
        /// Member count. checkGroupInfo loads it from the server, and sendMessage raises it by one
        /// when the sender joins the group by sending.
        /// </summary>
        private int _soluong;
        public int SoLuong
        {
            get { return _soluong; }
            set { SetProperty(ref _soluong, value); }
        }
        /// <summary>
        /// Count shown in the header of the list modal. EventGoThanhVien copies it from SoLuong,
        /// and OpenViewer sets it to the number of viewers found.
        /// </summary>
        private int _slTitle;
        public int SLTitle
        {
            get { return _slTitle; }
            set { SetProperty(ref _slTitle, value); }
        }
        /// <summary>
        /// Starts true and is cleared when a record detail arrives. Codes "15", "16" and the
        /// default case clear it at once; a fetch that returns null leaves it true.
        /// </summary>
        private bool _isLoadingDetail = true;
        public bool IsLoadingDetail
        {
            get { return _isLoadingDetail; }
            set { SetProperty(ref _isLoadingDetail, value); }
        }

        private bool _isEdit = true;
        public bool IsEdit
        {
            get { return _isEdit; }
            set { SetProperty(ref _isEdit, value); }
        }

        /// <summary>
        /// Hides the attachment buttons while a reply is being typed. ReplyMessage sets it false;
        /// sending and closing the action sheet set it back to true.
        /// </summary>
        private bool _isControlFile = true;
        public bool IsControlFile
        {
            get { return _isControlFile; }
            set { SetProperty(ref _isControlFile, value); }
        }

        /// <summary>
        /// The group being shown, replaced from the "infoGroup" navigation parameter. Its groupId
        /// keys every Realm query and API call here, so until navigation supplies it, the
        /// placeholder instance is compared against.
        /// </summary>
        private LichSuModel Item = new LichSuModel();
        /// <summary>
        /// Bubbles ordered oldest first. Loading inserts older pages at index 0 and new messages
        /// are appended, so the last element is treated as the newest by UpdateMessageUnRead,
        /// _client_OnReLoadData and sendMessage.
        /// </summary>
        private ObservableCollection<ListMessageDetail> _currencyList;
        public ObservableCollection<ListMessageDetail> CurrencyList
        {
            get => _currencyList;
            set => SetProperty(ref _currencyList, value);
        }
        private ChiTietTinNongModel _chitietTN;
        public ChiTietTinNongModel ChiTietTN
        {
            get => _chitietTN;
            set => SetProperty(ref _chitietTN, value);
        }
        /// <summary>
        /// Detail of a construction report, filled by GetDetails for group code "20" from
        /// traCuuPhanAnhVPXDDb.
        /// </summary>
        private PhanAnhVPXD_ChiTiet_Result _chiTietQLXD;
        public PhanAnhVPXD_ChiTiet_Result ChiTietQLXD
        {
            get => _chiTietQLXD;
            set => SetProperty(ref _chiTietQLXD, value);
        }
        /// <summary>
        /// Filled for group code "1". trichYeu and noiDung are cut to 200 characters plus "..."
        /// before assignment.
        /// </summary>
        private ThongKeChiDao_List _chitietCD;
        public ThongKeChiDao_List ChiTiet_ChiDao
        {
            get => _chitietCD;
            set => SetProperty(ref _chitietCD, value);
        }
        /// <summary>
        /// Filled for group code "3" from GetChiTietHoSo.
        /// </summary>
        private DanhSachHoSo _chitietHS;
        public DanhSachHoSo ChiTietHS
        {
            get => _chitietHS;
            set => SetProperty(ref _chitietHS, value);
        }
        /// <summary>
        /// Filled for group code "5" with the first element of the returned collection; an empty
        /// collection leaves it unset.
        /// </summary>
        private ViPhamDetail _ChiTietVP;
        public ViPhamDetail ChiTietVP
        {
            get => _ChiTietVP;
            set => SetProperty(ref _ChiTietVP, value);
        }

        private ThongKeKNTC _chiTietKNTC;
        public ThongKeKNTC ChiTietKNTC
        {
            get => _chiTietKNTC;
            set => SetProperty(ref _chiTietKNTC, value);
        }

        /// <summary>
        /// Built for group code "16" from the first five ☹-separated parts of Item.groupName.
        /// </summary>
        private ListNhiemVu _nhiemVu_ChiTieu;
        public ListNhiemVu List_NhiemVu
        {
            get => _nhiemVu_ChiTieu;
            set => SetProperty(ref _nhiemVu_ChiTieu, value);
        }
        /// <summary>
        /// Built for group code "15", holding only the group name as TenChiTieu.
        /// </summary>
        private ListChiTieu _listChiTieu;
        public ListChiTieu List_ChiTieu
        {
            get => _listChiTieu;
            set => SetProperty(ref _listChiTieu, value);
        }

        /// <summary>
        /// Filled for group code "12" with the hoso member of the returned object.
        /// </summary>
        private ViPhamDetail _chiTietPAHS;
        public ViPhamDetail ChiTietPAHS
        {
            get => _chiTietPAHS;
            set => SetProperty(ref _chiTietPAHS, value);
        }
        /// <summary>
        /// Filled for group code "13", with TrichYeu cut to 200 characters plus "...".
        /// </summary>
        private ThongKeKNTC_Detail _kNTC_Detail;
        public ThongKeKNTC_Detail KNTC_Detail
        {
            get => _kNTC_Detail;
            set => SetProperty(ref _kNTC_Detail, value);
        }

        /// <summary>
        /// Filled for group code "17". XemThemCommand later switches its noiDungRutGon between the
        /// short and the full text.
        /// </summary>
        private App_ThongKe_GiaoViecByUserID_Result _chiTietGV;
        public App_ThongKe_GiaoViecByUserID_Result ChiTietGV
        {
            get => _chiTietGV;
            set => SetProperty(ref _chiTietGV, value);
        }

        /// <summary>
        /// Text of the message picked by ShowSelectMore. For image, video and file messages it
        /// holds the URL. Copy, share and forward use it, and so does reply, as the quoted text.
        /// </summary>
        private string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }

        /// <summary>
        /// Type code of the selected message, passed to the forward page as "img" next to TextCopy.
        /// </summary>
        private string _messgeType;
        public string messgeType
        {
            get => _messgeType;
            set => SetProperty(ref _messgeType, value);
        }

        /// <summary>
        /// Sender name of the selected message. It becomes the quoted name when a reply is sent.
        /// </summary>
        private string _fullName_Reply;
        public string FullName_Reply
        {
            get => _fullName_Reply;
            set => SetProperty(ref _fullName_Reply, value);
        }

        /// <summary>
        /// Member list cached by GetListUserInGroup. It is copied into ListViewer only when
        /// EventGoThanhVien opens the member modal.
        /// </summary>
        private ObservableCollection<DanhBaObject> _listViewer_temp;
        /// <summary>
        /// Backed by _listViewer, declared below, not by _listViewer_temp. OpenViewer and
        /// EventGoThanhVien both replace it, so the same modal shows either seen-by users or
        /// members.
        /// </summary>
        public ObservableCollection<DanhBaObject> ListViewer
        {
            get => _listViewer;
            set => SetProperty(ref _listViewer, value);
        }

        private ObservableCollection<DanhBaObject> _listViewer;
        /// <summary>
        /// Filled for group code "14" from ThongKeDatDaiDetail.
        /// </summary>
        private Chilrden_Detail _chitiet_DatDai;
        public Chilrden_Detail ChiTiet_DatDai
        {
            get => _chitiet_DatDai;
            set => SetProperty(ref _chitiet_DatDai, value);
        }

        /// <summary>
        /// Header of the shared list modal, "Danh sách thành viên" for members or "Thành viên đã
        /// xem" for viewers.
        /// </summary>
        private string _titleModal;
        public string TitleModal
        {
            get => _titleModal;
            set => SetProperty(ref _titleModal, value);
        }

        /// <summary>
        /// Member user ids, each followed by a comma, for example "5,12,". checkGroupInfo and
        /// CheckUserInGroup replace it, sendMessage appends the sender, and every
        /// InsertMessageInGroup call sends it.
        /// </summary>
        private string listIdString = "";
        /// <summary>
        /// Contacts copied from Realm by lep. OpenViewer looks up viewer ids in it, and
        /// GetListUserInGroup uses it whole for groupId -1.
        /// </summary>
        private List<DanhBaObject> DanhBas;

        /// <summary>
        /// Skip offset for GetDataLocal_Detail. getMessaeLocal resets it to 0, and LoadMoreMessage
        /// recomputes it before each page.
        /// </summary>
        private int _pageIndex = 0;
        /// <summary>
        /// Id of the message picked by ShowSelectMore. FnDeleteMessage deletes this id on the
        /// server, in the list and in Realm.
        /// </summary>
        private long messageID;
        private long senderID;
        /// <summary>
        /// These user values are read from App._appSetting once, when the view model is built. A
        /// settings change after that is not seen by this instance.
        /// </summary>
        private long IDCrrrent = App._appSetting.UserID;
        private long donviID = App._appSetting.DonViID;
        private string fullNameCurrent = App._appSetting.FullName;
        private string urlAvatarCurrent = App._appSetting.URLAvatar;
        /// <summary>
        /// Per-user database named after the user name. Realm instances may only be used on the
        /// thread that opened them, which is why the writes below are posted with
        /// Device.BeginInvokeOnMainThread.
        /// </summary>
        Realm _realm = Realm.GetInstance(App._appSetting.UserName + ".db");
        private JalleVia.Commons.ICommon _common;
        private readonly IMultiMediaPickerService multiMediaPickerService;
        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;
        #endregion

        #region Constructor
        /// <summary>
        /// Both subscriptions happen here, before navigation sets Item. A push or seen notice
        /// arriving earlier is compared against the placeholder group.
        /// </summary>
        public ChatCongViecViewModel(INavigationService navigationService, ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb
            , JalleVia.Commons.ICommon common, IMultiMediaPickerService multiMediaPickerService)
            : base(navigationService)
        {
            this.multiMediaPickerService = multiMediaPickerService;
            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;
            _common = common;
            // Register Message via Xamarin
            RegisterMessageCenter();
            InitHub();
        }
        #endregion

        /// <summary>
        /// Group, title and message list are reset only when "infoGroup" is present. Without it,
        /// the details and contacts are still reloaded for the current Item.
        /// </summary>
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                if (parameters.ContainsKey("infoGroup"))
                {
                    // The cast throws when the parameter holds another type. The catch then skips
                    // loading, and base navigation still runs.
                    Item = (LichSuModel)parameters["infoGroup"];
                    Title = Item.FullName;
                    // Offset 0 selects the newest stored page, which getMessaeLocal places at the
                    // bottom of the list.
                    _pageIndex = 0;
                    await getMessaeLocal();
                }
                // Details and the contact list load on the UI thread, not awaited, so the stored
                // messages appear without waiting on the network.
                Device.BeginInvokeOnMainThread(() =>
                {
                    GetDetails();
                    getDanhBa();
                }); ;
            }
            catch (Exception w)
            {
                Debugger.Break();
            }
            base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Builds a fresh list from one local page of up to 40 messages. It scrolls to the newest,
        /// asks LoadMoreMessage for a server sync when the page is empty, and then marks the group
        /// read. The result is taken to be newest first: each row is inserted at index 0, so [A, B,
        /// C] ends as [C, B, A], with A, the first returned, at the bottom.
        /// </summary>
        private async Task getMessaeLocal()
        {
            try
            {
                IsLoadingInit = true;
                CurrencyList = new ObservableCollection<ListMessageDetail>();
                List<Messageobj_v2> listMessobj = _common.GetDataLocal_Detail(_pageIndex, 40, Item.groupId, _realm);
                if (listMessobj?.Count > 0)
                {
                    for (int i = 0; i < listMessobj.Count; i++)
                    {
                        var itemNow = new ListMessageDetail();
                        itemNow.MessageType = listMessobj[i].MessageType;
                        itemNow.senderID = listMessobj[i].senderID;
                        itemNow.Message = listMessobj[i].Message;
                        itemNow.MessageID = listMessobj[i].MessageID;
                        itemNow.IsDelete = listMessobj[i].IsDelete;
                        itemNow.Viewer = listMessobj[i].Viewer;
                        itemNow.ViewerNumber = listMessobj[i].ViewerNumber;
                        itemNow.IsGroup = true;
                        itemNow.Avatar = App._connectAPI.Url_Web + listMessobj[i].Avatar?.Replace("~", "");
                        // Only row 0, which ends up last, keeps its viewer count, so "seen"
                        // appears under the newest message alone; IsSeem is set only when that
                        // count is above zero.
                        if (i > 0)
                            itemNow.ViewerNumber = 0;
                        else if (listMessobj[i].ViewerNumber > 0)
                            itemNow.IsSeem = true;
                        itemNow.StrDate = listMessobj[i].StrDate;
                        // IsIncoming is true for the user's own messages here and false for
                        // others', and the user's own name replaces the stored one.
                        if (listMessobj[i].senderID == IDCrrrent)
                        {
                            itemNow.IsIncoming = true;
                            itemNow.FullName = fullNameCurrent;
                        }
                        else
                        {
                            itemNow.IsIncoming = false;
                            itemNow.FullName = listMessobj[i].FullName;
                        }
                        // Type "0" is text. SendMessageLast writes a reply as name☹quoted☹text,
                        // and when CheckIsReply returns at least three parts, they become
                        // FullNameReply, TextReply and the shown Message.
                        if (listMessobj[i].MessageType == "0")
                        {
                            if (listMessobj[i].Message.IndexOf("☹") != -1)
                            {
                                string[] resultSplit = _common.CheckIsReply(listMessobj[i].Message);
                                if (resultSplit != null && resultSplit.Length > 2)
                                {
                                    itemNow.IsReply = true;
                                    itemNow.FullNameReply = resultSplit[0];
                                    itemNow.TextReply = resultSplit[1];
                                    itemNow.Message = resultSplit[2];
                                }
                            }
                        }
                        else if (listMessobj[i].MessageType == "1")
                        {
                            // Stored media paths are relative, so the web base URL is prefixed for
                            // display and download. Type "4" relies on this prefix when tapped.
                            itemNow.Message = App._connectAPI.Url_Web + listMessobj[i].Message;
                        }
                        else if (listMessobj[i].MessageType == "2")
                        {
                            itemNow.Message = App._connectAPI.Url_Web + listMessobj[i].Message;
                            // The video thumbnail is made on a thread-pool thread and assigned to
                            // imageSource later. The row is inserted without waiting for it.
                            Task generateThumbNailTask = Task.Run(() =>
                            {
                                // Create thumb image video
                                itemNow.imageSource = DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(itemNow.Message, 1);
                            });
                            Task.WhenAll(generateThumbNailTask);
                        }
                        else if (listMessobj[i].MessageType == "4")
                        {
                            itemNow.Message = App._connectAPI.Url_Web + listMessobj[i].Message;
                            // The shown file name is the part after the last "/", so
                            // "/Upload/a/report.pdf" gives "report.pdf"; a path without "/" stays
                            // whole, since LastIndexOf returns -1.
                            itemNow.fileName = listMessobj[i].Message?.Substring(listMessobj[i].Message.LastIndexOf("/") + 1);
                        }
                        itemNow.IsShowDelete = true;
                        CurrencyList.Insert(0, itemNow);
                    }
                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                    IsLoadingInit = false;
                }
                else
                {
                    // Load more message...
                    LoadMoreMessage.Execute(null);
                }
                IsLoadingInit = false;
                // Runs in both branches; when the list is still empty, UpdateMessageUnRead does
                // nothing.
                UpdateMessageUnRead();
            }
            catch (Exception)
            {
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        #region Properties and Fields
        /// <summary>
        /// An expression-bodied property returns a new Command on each read. The IsBusy check stops
        /// a second tap from opening a second viewer while the first navigation is pending.
        /// </summary>
        public ICommand XemTapTinCommand =>
            new Xamarin.Forms.Command<string>(async (url) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                await OnNavigationFileViewer(url);
                IsBusy = false;
            });

        /// <summary>
        /// Same IsBusy guard as XemTapTinCommand, but the file opens through
        /// QLXayDungModule.MainViewModelBase, as the construction pages open it.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand => 
            new Command<string>(async (url) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                await OnNavigationFileViewerAlfresco(url);
                IsBusy = false;
            });

        /// <summary>Opens a file attached to the record in the media viewer.</summary>
        private Task OnNavigationFileViewer(string url) => NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(
            new NavigationParameters { { "ImgURL", new List<string> { url } }, { "Pos", 0 } });

        /// <summary>An Alfresco file of a construction record opens as the construction pages open it.</summary>
        private Task OnNavigationFileViewerAlfresco(string url) => new QLXayDungModule.MainViewModelBase(NavigationService).OnNavigationFileViewerAlfresco(url);

        /// <summary>
        /// Closing the action sheet also leaves reply mode and shows the attachment buttons again.
        /// </summary>
        public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
            IsShowReply = false;
            IsControlFile = true;
        });

        /// <summary>
        /// For media messages, TextCopy holds the URL, so that URL is what goes to the clipboard.
        /// </summary>
        public Command ClickCopyText => new Command(() =>
        {
            IsModalCopy = false;
            Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
            _common.Toast("Đã sao chép", 2000, 3, "", "");
        });

        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });

        /// <summary>
        /// FnDeleteMessage is async void and handles its own errors; this command does not wait for
        /// the confirmation.
        /// </summary>
        public Command DeleteMessage => new Command(async () =>
        {
            FnDeleteMessage();
        });


        /// <summary>
        /// IsBusy stays set through the capture and upload in Image_Up. The server insert runs in
        /// async void calls, so IsBusy is cleared before it ends.
        /// </summary>
        public Command CM_TakeImage => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                var result = await _common.TakePhoto();
                if (result != null)
                {
                    await Image_Up(result.Path);
                }
                IsBusy = false;
            }
        });

        /// <summary>
        /// No IsBusy guard. Picked images upload one after another, and other items upload only
        /// when the text after the last "." is mov or mp4 in any case, e.g. "/x/clip.MOV" gives
        /// "mov"; other files are skipped.
        /// </summary>
        public Command CM_SelectPhoto => new Command(async () =>
        {
            IList<MediaFile_Custom> pickedFiles = await multiMediaPickerService.PickPhotosAsync(true);
            if (pickedFiles != null && pickedFiles.Count > 0)
            {
                foreach (var item in pickedFiles)
                {
                    if (item.Type == MediaFileType.Image)
                        await Image_Up(item.Path);
                    else
                    {
                        string[] pathParts = item.Path?.Split('/');
                        string extension = pathParts.Last()?.Split('.').Last();
                        if (extension?.ToLower() == "mov" || extension?.ToLower() == "mp4")
                        {
                            await Video_Up(item.Path);
                        }
                    }
                }
            }
        });

        /// <summary>
        /// Video_Up returns once the bubble is added and compression has been queued, so IsBusy is
        /// cleared while compression and upload are still running.
        /// </summary>
        public Command CM_ChooseVideo => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                var result = await _common.TakeVideo();
                if (result != null)
                {
                    await Video_Up(result.Path);
                }
                IsBusy = false;
            }
        });

        /// <summary>
        /// sendFile is async void and returns at its first await, so IsBusy is cleared here at
        /// once. sendFile clears it again on each of its own exits.
        /// </summary>
        public Command CM_ChooseFile => new Command(() =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                sendFile();
                IsBusy = false;
            }
        });


        /// <summary>
        /// Sends text only. The bubble is appended before sendMessage runs because sendMessage
        /// takes the last bubble as the one to update. Text made of spaces passes the empty check
        /// and is sent.
        /// </summary>
        public Command OnClick_SendMessage => new Command(() =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                bool isReplyNow = false;
                string nameReply = "";
                string textReply = "";
                IsControlFile = true;
                if (!string.IsNullOrEmpty(TextMessage))
                {
                    // The quoted name and text come from the message last picked in
                    // ShowSelectMore.
                    if (IsShowReply)
                    {
                        isReplyNow = true;
                        nameReply = FullName_Reply;
                        textReply = TextCopy;
                    }
                    if (CurrencyList == null)
                        CurrencyList = new ObservableCollection<ListMessageDetail>();
                    CurrencyList.Add(new ListMessageDetail
                    {
                        Message = TextMessage,
                        CreateDate = DateTime.Now,
                        Avatar = urlAvatarCurrent,
                        StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                        senderID = IDCrrrent,
                        FullName = fullNameCurrent,
                        IsIncoming = true,
                        MessageType = "0",
                        IsReply = isReplyNow,
                        FullNameReply = nameReply,
                        TextReply = textReply,
                        IsGroup = true
                    });
                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                    sendMessage("0", TextMessage);
                }
                IsBusy = false;
            }
        });

        public Command ClosedModal => new Command(() =>
        {
            IsModalRight = false;
        });

        /// <summary>
        /// Opens the member list only when GetListUserInGroup has cached members; the header count
        /// comes from SoLuong, not from the list length.
        /// </summary>
        public Command EventGoThanhVien => new Command(() =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                if (_listViewer_temp?.Count > 0)
                {
                    SLTitle = SoLuong;
                    ListViewer = new ObservableCollection<DanhBaObject>(_listViewer_temp);
                    int? sl = 0;
                    sl = ListViewer?.Count;
                    if (Item.groupId == -1L)
                        sl = sl + 1;
                    TitleModal = "Danh sách thành viên";
                    IsModalRight = false;
                }
                IsBusy = false;
            }
        });

        /// <summary>
        /// The menu closes before the confirmation. On success, the page goes back and then shows a
        /// toast; a false result from MoveGroup leaves the user on this page with no message.
        /// </summary>
        public Command EventGoMoveGroup => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            IsModalRight = false;
            if (await _common.Confirm("Thông báo", "Bạn muốn rời khỏi nhóm này?", "Đồng ý", "Hủy"))
            {
                if (await App._connectAPI.MoveGroup(IDCrrrent, donviID, Item.groupId))
                {
                    await NavigationService.NavigateBackAsync();
                    _common.Toast("Bạn đã rời khỏi nhóm", 2000, 3, "", "");
                }
            }
            IsBusy = false;
        });


        /// <summary>
        /// The settings page receives the group as a resultDanhSachNhom, whose ID carries
        /// FlagIDGroup.
        /// </summary>
        public Command EventGoSetting => new Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                var navigationParams = new NavigationParameters();
                resultDanhSachNhom groupInfo = new resultDanhSachNhom();
                groupInfo.groupId = Item.groupId;
                groupInfo.groupName = Item.groupName;
                groupInfo.groupCode = Item.groupCode;
                groupInfo.ID = Item.FlagIDGroup;
                navigationParams.Add("infoGroup", groupInfo);
                await NavigationService.NavigateToAsync<ChatSuaNhomViewModel>(navigationParams);
                IsModalRight = false;
                IsBusy = false;
            }
        });

        /// <summary>
        /// Switches the task text between 200 characters and the full text. With 350 characters and
        /// IsXemThem true, as GetDetails leaves it, the first tap shows all 350 with " [Thu gọn]"
        /// and sets IsXemThem false; the next tap cuts back to 200 with " ...[Xem thêm]". Text of
        /// 200 characters or fewer is left as it is.
        /// </summary>
        public Command XemThemCommand =>
            new Command(() =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (ChiTietGV.NoiDungGiaoViec?.Length > 200)
                {
                    if (ChiTietGV.IsXemThem)
                    {
                        ChiTietGV.noiDungRutGon = ChiTietGV.NoiDungGiaoViec;
                        ChiTietGV.TextXemThem = " [Thu gọn]";
                    }
                    else
                    {
                        ChiTietGV.noiDungRutGon = ChiTietGV.NoiDungGiaoViec.Substring(0, 200);
                        ChiTietGV.TextXemThem = " ...[Xem thêm]";
                    }
                    ChiTietGV.IsXemThem = !ChiTietGV.IsXemThem;
                }
                IsBusy = false;
            });

        public Command GoBack =>
            new Command(async () =>
            {
                await NavigationService.NavigateBackAsync();
            });

        public Command OnClicked =>
            new Command(() =>
            {
                IsModalRight = !IsModalRight;
            });

        /// <summary>
        /// Reply mode hides the attachment buttons, since SendMessageLast builds a quoted body only
        /// for text.
        /// </summary>
        public Command ReplyMessage =>
            new Command(() =>
            {
                IsModalCopy = false;
                IsShowReply = !IsShowReply;
                IsControlFile = false;
            });

        /// <summary>
        /// Forwarding passes the selected text or media URL and its type code to
        /// ChatSharedImageViewModel.
        /// </summary>
        public Command ClickChuyenTiep =>
            new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    var navigationParams = new NavigationParameters();
                    navigationParams.Add("myUrl", TextCopy);
                    navigationParams.Add("img", messgeType);
                    await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(navigationParams);
                    IsModalCopy = false;
                    IsBusy = false;
                }
            });

        /// <summary>
        /// The keyboard is hidden before the tap is handled. The row's MessageType picks the
        /// action: image view, video player, file download or open, viewer list, or a scroll
        /// request.
        /// </summary>
        public Command ItemTappedCommand => new Command<ListMessageDetail>(async (row) =>
        {
            DependencyService.Get<IHideKeyboard>().OnHide(true);
            try
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    if (row.MessageType == "1")
                    {
                        var navigationParams = new NavigationParameters();
                        navigationParams.Add("myUrl", row.Message);
                        await NavigationService.NavigateToAsync<ChatModalImageViewModel>(navigationParams);
                    }
                    else if (row.MessageType == "2")
                    {
                        var navigationParams = new NavigationParameters();
                        List<string> list = new List<string>();
                        list.Add(row.Message);
                        navigationParams.Add("ImgURL", list);
                        navigationParams.Add("Pos", 0);
                        await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(navigationParams);
                    }
                    else if (row.MessageType == "4")
                    {
                        // A file row whose Message lacks the web base URL is still a local path
                        // from a running upload (sendFile rewrites it only after success), so the
                        // tap is ignored.
                        if (row.Message.IndexOf(App._connectAPI.Url_Web) == -1)
                        {
                            IsBusy = false;
                            return;
                        }
                        // The first tap starts a download whose callbacks update the row's
                        // progress and state. A tap after FileStatus.Downloaded opens the saved
                        // file from DestinationPathName in the document viewer.
                        if (!row.IsDownloaded)
                        {
                            var download = CrossFileManager.Current.CreateFileDownload(row.Message);
                            download.FileDownloadCallback += (filedata, obj) =>
                            {
                                IDownloadFile item = filedata as IDownloadFile;
                                switch (obj.StatusCode)
                                {
                                    case FileStatus.Downloading:
                                        row.IsDownloading = true;
                                        break;
                                    case FileStatus.Downloaded:
                                        row.IsDownloaded = true;
                                        row.IsDownloading = false;
                                        row.FileDownload = item;
                                        break;
                                    case FileStatus.Error:
                                        App._common.Toast("Tải file không thành công", 3000, 3, "style", "background");
                                        break;
                                    case FileStatus.Cancelled:
                                        row.IsDownloading = false;
                                        row.FileDownload = null;
                                        break;
                                }
                            };
                            download.FileDownloadProgress += (filedata, obj) =>
                            {
                                row.ProccessCurrent = (int)obj.Percentage;
                            };
                            CrossFileManager.Current.StartDownloadFile(download);
                        }
                        else
                        {
                            row.IsDownloaded = true;
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                App._dependency.DocumentViewer()?.ShowDocumentFile(row?.FileDownload?.DestinationPathName);
                            });
                        }
                    }
                    else if (row.MessageType == "5")
                    {
                        OpenViewer(row.Viewer);
                    }
                    else if (row.MessageType == "scrollToMessage")
                    {
                        foreach (var item in CurrencyList)
                        {
                            if (item.Message.IndexOf(row.TextReply) != -1)
                            {
                                GoBottom?.Execute(item);
                                break;
                            }
                        }
                    }
                    IsBusy = false;
                }
            }
            catch (Exception)
            {
                IsBusy = false;
                Debugger.Break();
            }
        });

        /// <summary>
        /// Records the long-pressed message for later commands. Own messages always allow the
        /// options panel and allow copy only for non-media types. Others' messages allow reply and
        /// copy only when the type is not "1", "2" or "4".
        /// </summary>
        public Command ShowSelectMore =>
            new Command<ListMessageDetail>((item) =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    FullName_Reply = item.FullName;
                    TextCopy = item.Message;
                    messageID = item.MessageID;
                    senderID = item.senderID;
                    messgeType = item.MessageType;
                    if (senderID == IDCrrrent)
                    {
                        IsOption = true;
                        if (item.MessageType == "1" || item.MessageType == "2" || item.MessageType == "4")
                            IsOption_Coppy = false;
                        else
                            IsOption_Coppy = true;
                    }
                    else
                    {
                        IsOption = false;
                        if (item.MessageType == "1" || item.MessageType == "2" || item.MessageType == "4")
                        {
                            IsOption_Replay = false;
                            IsOption_Coppy = false;
                        }
                        else
                        {
                            IsOption_Replay = true;
                            IsOption_Coppy = true;
                        }
                    }
                    IsModalCopy = true;
                    IsBusy = false;
                }
            });

        /// <summary>
        /// Prepends one older page from Realm. When Realm has no more, it syncs messages from the
        /// server since the last stored date and repeats the same local query.
        /// </summary>
        public Command LoadMoreMessage =>
            new Command(async () =>
            {
                try
                {
                    IsLoading = true;
                    // _pageIndex, the skip offset for the next page, counts the stored messages
                    // held: the pages loaded, short ones too, and those sent or received since,
                    // which are stored newer; a failed send is not stored.
                    _pageIndex = CurrencyList.Count(x => !x.sended);
                    List<Messageobj_v2> listMessobjMore = _common.GetDataLocal_Detail(_pageIndex, 40, Item.groupId, _realm);
                    if (listMessobjMore?.Count > 0)
                    {
                        foreach (var itemLocal in listMessobjMore)
                        {
                            ListMessageDetail itemNow = new ListMessageDetail();
                            // Older pages never show a viewer count, since only the newest message
                            // carries one.
                            itemNow.ViewerNumber = 0;
                            itemNow.IsShowDelete = true;
                            itemNow.Avatar = App._connectAPI.Url_Web + itemLocal.Avatar?.Replace("~", "");
                            itemNow.MessageType = itemLocal.MessageType;
                            itemNow.senderID = itemLocal.senderID;
                            itemNow.MessageID = itemLocal.MessageID;
                            itemNow.IsDelete = itemLocal.IsDelete;
                            itemNow.IsGroup = true;
                            itemNow.Message = itemLocal.Message;
                            itemNow.StrDate = itemLocal.StrDate;
                            if (itemLocal.senderID == IDCrrrent)
                            {
                                itemNow.IsIncoming = true;
                                itemNow.FullName = fullNameCurrent;
                            }
                            else
                            {
                                itemNow.IsIncoming = false;
                                itemNow.FullName = itemLocal.FullName;
                            }
                            if (itemLocal.MessageType == "0")
                            {
                                if (itemLocal.Message.IndexOf("☹") != -1)
                                {
                                    string[] resultSplit = _common.CheckIsReply(itemLocal.Message);
                                    if (resultSplit != null && resultSplit.Length > 2)
                                    {
                                        itemNow.IsReply = true;
                                        itemNow.FullNameReply = resultSplit[0];
                                        itemNow.TextReply = resultSplit[1];
                                        itemNow.Message = resultSplit[2];
                                    }
                                }
                            }
                            else if (itemLocal.MessageType == "1")
                            {
                                itemNow.Message = App._connectAPI.Url_Web + itemLocal.Message;
                            }
                            else if (itemLocal.MessageType == "2")
                            {
                                itemNow.Message = App._connectAPI.Url_Web + itemLocal.Message;
                                Task genTbNailReverimg = Task.Run(() =>
                                {
                                    // Create thumb image video
                                    itemNow.imageSource = DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(itemNow.Message, 1);
                                });
                                Task.WhenAll(genTbNailReverimg);
                            }
                            else if (itemLocal.MessageType == "4")
                            {
                                itemNow.Message = App._connectAPI.Url_Web + itemLocal.Message;
                                itemNow.fileName = itemLocal.Message.Substring(itemLocal.Message.LastIndexOf("/") + 1);
                            }
                            CurrencyList.Insert(0, itemNow);
                        }
                        // Keeps the view near where the user was reading. With 40 rows already
                        // shown (_pageIndex 40) and 40 older rows inserted, Count is 80 and the
                        // target is min(80 - 40 + 3, 79) = 43, three rows into the old block,
                        // which now starts at 40.
                        GoBottom.Execute(CurrencyList[Math.Min(CurrencyList.Count - _pageIndex + 3, CurrencyList.Count - 1)]);
                        IsLoading = false;
                    }
                    else
                    {
                        // GetDateTime_Last reads a date from the local database, and the
                        // "loadMore" call uses it. The list grows only if the repeated local query
                        // with the same offset now returns rows.
                        string dateReload = _common.GetDateTime_Last(_realm);
                        await App._connectAPI.GetAllMessage_details(dateReload, "loadMore");
                        List<Messageobj_v2> listMessobjMore_new = _common.GetDataLocal_Detail(_pageIndex, 40, Item.groupId, _realm);
                        if (listMessobjMore_new?.Count > 0)
                        {
                            foreach (var itemLocal in listMessobjMore_new)
                            {
                                ListMessageDetail itemNow = new ListMessageDetail();
                                itemNow.ViewerNumber = 0;
                                itemNow.IsShowDelete = true;
                                itemNow.Avatar = App._connectAPI.Url_Web + itemLocal.Avatar?.Replace("~", "");
                                itemNow.MessageType = itemLocal.MessageType;
                                itemNow.senderID = itemLocal.senderID;
                                itemNow.MessageID = itemLocal.MessageID;
                                itemNow.IsDelete = itemLocal.IsDelete;
                                itemNow.Message = itemLocal.Message;
                                itemNow.StrDate = itemLocal.StrDate;
                                if (itemLocal.senderID == IDCrrrent)
                                {
                                    itemNow.IsIncoming = true;
                                    itemNow.FullName = fullNameCurrent;
                                }
                                else
                                {
                                    itemNow.IsIncoming = false;
                                    itemNow.FullName = itemLocal.FullName;
                                }
                                if (itemLocal.MessageType == "0")
                                {
                                    if (itemLocal.Message.IndexOf("☹") != -1)
                                    {
                                        string[] resultSplit = _common.CheckIsReply(itemLocal.Message);
                                        if (resultSplit != null && resultSplit.Length > 2)
                                        {
                                            itemNow.IsReply = true;
                                            itemNow.FullNameReply = resultSplit[0];
                                            itemNow.TextReply = resultSplit[1];
                                            itemNow.Message = resultSplit[2];
                                        }
                                    }
                                }
                                else if (itemLocal.MessageType == "1")
                                {
                                    itemNow.Message = App._connectAPI.Url_Web + itemLocal.Message;
                                }
                                else if (itemLocal.MessageType == "2")
                                {
                                    itemNow.Message = App._connectAPI.Url_Web + itemLocal.Message;
                                    Task genTbNailReverimg = Task.Run(() =>
                                    {
                                        // Create thumb image video
                                        itemNow.imageSource = DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(itemNow.Message, 1);
                                    });
                                    Task.WhenAll(genTbNailReverimg);
                                }
                                else if (itemLocal.MessageType == "4")
                                {
                                    itemNow.Message = App._connectAPI.Url_Web + itemLocal.Message;
                                    itemNow.fileName = itemLocal.Message.Substring(itemLocal.Message.LastIndexOf("/") + 1);
                                }
                                CurrencyList.Insert(0, itemNow);
                            }
                            GoBottom.Execute(CurrencyList[Math.Min(CurrencyList.Count - _pageIndex + 3, CurrencyList.Count - 1)]);
                            IsLoading = false;
                        }
                    }
                    IsLoading = false;
                }
                catch (Exception)
                {
                    IsLoading = false;
                }
            }
            );
        #endregion fields

        #region void
        private void InitHub()
        {
            App._client.OnReLoadData += _client_OnReLoadData;
        }

        /// <summary>
        /// Marks the newest bubble as seen by userId when the notice is for this group. Viewer is a
        /// list of ids each ended by a comma: with Viewer "5," and userId 12, it becomes "5,12,"
        /// and the count rises by one, while a second notice for 12 changes nothing.
        /// </summary>
        private void _client_OnReLoadData(string text, long groupId, long userId)
        {
            if (groupId == Item.groupId)
            {
                var GetCurrentMessage = CurrencyList?.LastOrDefault();
                if (GetCurrentMessage == null)
                    return;
                string textViewerSearch = userId + ",";
                string contentText = GetCurrentMessage.Viewer;
                if (!string.IsNullOrEmpty(contentText))
                {
                    if (!contentText.Contains(textViewerSearch))
                    {
                        GetCurrentMessage.IsSeem = true;
                        GetCurrentMessage.Viewer = GetCurrentMessage.Viewer + textViewerSearch;
                        GetCurrentMessage.ViewerNumber = GetCurrentMessage.ViewerNumber + 1;
                    }
                }
                else
                {
                    GetCurrentMessage.IsSeem = true;
                    GetCurrentMessage.Viewer = textViewerSearch;
                    GetCurrentMessage.ViewerNumber = 1;
                }
            }
        }

        /// <summary>
        /// async void, so GetDetails does not wait for it. GetDetails passes an empty listUserId,
        /// and a null result keeps the current member string and count.
        /// </summary>
        private async void checkGroupInfo(string listUserId)
        {
            try
            {
                resultGroupInfo result = await App._connectAPI.GetAllInfoGroup(IDCrrrent, Item.groupId
                    , Item.groupCode, Item.FlagIDGroup.ToString(), Item.donviID, listUserId);
                if (result != null)
                {
                    listIdString = result.ListUserID;
                    SoLuong = result.SoLuong;
                }
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Shows a pushed message only when its groupId, compared as a string, matches this group.
        /// </summary>
        private void RegisterMessageCenter()
        {
            MessagingCenter.Subscribe<objdata>(this, "sendMessage_CV", (listItem) =>
            {
                // A push is shown even while IsBusy is set; the earlier IsBusy value is restored
                // afterwards.
                bool wasBusy = IsBusy;
                {
                    IsBusy = true;
                    if (Item.groupId.ToString() == listItem.groupId)
                    {
                        string tenfile = "";
                        ImageSource imageSrc = "";
                        // Type "4" gets its file name from the text after the last "/". Type "2"
                        // gets its video thumbnail here, synchronously, before the bubble is
                        // added.
                        if (listItem.imgFlag == "4")
                        {
                            tenfile = listItem.text.Substring(listItem.text.LastIndexOf("/") + 1);
                        }
                        else if (listItem.imgFlag == "2")
                        {
                            imageSrc = DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(listItem.text, 1);
                        }
                        bool isReplyNow = false;
                        string nameReply = "";
                        string textReply = "";
                        if (listItem.text.IndexOf("☹") != -1)
                        {
                            string[] resultSplit = _common.CheckIsReply(listItem.text);
                            if (resultSplit != null && resultSplit.Length > 2)
                            {
                                isReplyNow = true;
                                nameReply = resultSplit[0];
                                textReply = resultSplit[1];
                                listItem.text = resultSplit[2];
                            }
                        }

                        // Pushed bubbles are shown as other people's messages (IsIncoming false)
                        // with the local time, since the payload's own time is not used.
                        ListMessageDetail itemget = new ListMessageDetail
                        {
                            Message = listItem.text,
                            CreateDate = DateTime.Now,
                            Avatar = listItem.avatar,
                            MessageType = listItem.imgFlag,
                            StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                            FullName = listItem.fullName,
                            imageSource = imageSrc,
                            fileName = tenfile,
                            IsIncoming = false,
                            IsReply = isReplyNow,
                            FullNameReply = nameReply,
                            TextReply = textReply,
                            IsGroup = true
                        };
                        CurrencyList.Add(itemget);
                        var item = CurrencyList[CurrencyList.Count() - 1];
                        item.FlagReceiMessage = true;
                        GoBottom?.Execute(item);
                        // The user is viewing the group, so each shown push also resets the unread
                        // state on the server and in Realm.
                        UpdateMessageUnRead();
                    }
                    IsBusy = wasBusy;
                }
            });
        }

        /// <summary>
        /// Contacts are read on the main thread, where the Realm instance is used elsewhere in this
        /// class.
        /// </summary>
        public async void getDanhBa()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    lep();
                });
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Copies each contact out of Realm into plain DanhBaObject values. DanhBas must be set
        /// before GetListUserInGroup runs, because the groupId -1 case uses it as the member list.
        /// </summary>
        private void lep()
        {
            #region Custom
            List<DanhBaRealm> _listDanhBas = _realm.All<DanhBaRealm>().ToList();
            List<DanhBaObject> itemget = new List<DanhBaObject>();
            if (_listDanhBas?.Count > 0)
            {
                foreach (var item in _listDanhBas)
                {
                    itemget.Add(new DanhBaObject
                    {
                        Avatar = item.Avatar,
                        ChucVuID = item.ChucVuID,
                        DonViId = item.DonViId,
                        Email = item.Email,
                        FullName = item.FullName,
                        SoDienThoai = item.SoDienThoai,
                        TenChucVu = item.TenChucVu,
                        TenDonVi = item.TenDonVi,
                        TenPhongBan = item.TenPhongBan,
                        ThuTu = item.ThuTu,
                        UrlImage = item.UrlImage,
                        UserId = item.UserId,
                        UserName = item.UserName,
                        UserPortal = item.UserPortal
                    });
                }

            }
            DanhBas = itemget;
            GetListUserInGroup();
            #endregion
        }

        /// <summary>
        /// Ensures the sender is a group member before SendMessageLast posts the message. The
        /// notification title comes from GetTitleByImgFlag, or from the draft text when that
        /// returns "". The leading comma lets the first id match: "5,12," becomes ",5,12,", which
        /// contains ",12," for user 12.
        /// </summary>
        private async void sendMessage(string imgFlag, string tbody, ListMessageDetail row = null)
        {
            try
            {
                // The bubble of this send is taken before any await; media callers pass their own.
                row = row ?? CurrencyList.LastOrDefault();
                string title = _common.GetTitleByImgFlag(imgFlag);
                title = title == "" ? TextMessage : title;

                if (!string.IsNullOrEmpty(listIdString))
                {
                    // kiem tra nguoi gui co thanh vien chua
                    if (("," + listIdString).LastIndexOf("," + IDCrrrent.ToString() + ",") == -1)
                    {
                        // them user vao group
                        SoLuong = SoLuong + 1;
                        listIdString += IDCrrrent.ToString() + ",";
                        string resultUpdate = await App._connectAPI.CheckUserInGroup(Item.groupId, IDCrrrent, donviID);
                        // Here a null result blocks the send and marks the bubble failed, while in
                        // the empty-list branch an empty string also does.
                        if (resultUpdate != null)
                        {
                            listIdString = resultUpdate;
                            SendMessageLast(imgFlag, tbody, title, row);
                        }
                        else
                            row.sended = true;
                    }
                    else
                    {
                        SendMessageLast(imgFlag, tbody, title, row);
                    }
                }
                else
                {
                    SoLuong = SoLuong + 1;
                    listIdString += IDCrrrent.ToString() + ",";
                    // An empty member string means checkGroupInfo has not filled it yet, so the
                    // sender is registered through CheckUserInGroup before every such send.
                    string resultUpdate = await App._connectAPI.CheckUserInGroup(Item.groupId, IDCrrrent, donviID);
                    if (!string.IsNullOrEmpty(resultUpdate))
                    {
                        listIdString = resultUpdate;
                        SendMessageLast(imgFlag, tbody, title, row);
                    }
                    else
                        row.sended = true;
                }
            }
            catch (Exception)
            {
                // An exception anywhere in the membership step marks the bubble as failed.
                // LoadMoreMessage then leaves the bubble out of its offset.
                if (row != null)
                    row.sended = true;
            }
        }

        /// <summary>
        /// Builds the push payload and calls InsertMessageInGroup. On success it writes the
        /// returned MessageID onto the bubble and upserts a TinNhanGroup summary and a
        /// Messageobj_v2 copy into Realm. A null result, or groupId 0, marks the bubble as failed.
        /// </summary>
        private async void SendMessageLast(string imgFlag, string tbody, string title, ListMessageDetail row)
        {
            try
            {
                ClassFirebase item_firebase = new ClassFirebase();
                item_firebase.notification = new objNotifis();
                item_firebase.data = new objdata();
                // The bubble to update is the one taken when the send started, so a message
                // added meanwhile does not shift which bubble receives the id.
                int count = CurrencyList.IndexOf(row);
                // A text reply is sent as name☹quoted☹text, the form CheckIsReply reads back when
                // messages load. Reply mode ends here.
                if (imgFlag == "0" && IsShowReply)
                {
                    tbody = FullName_Reply + "☹" + TextCopy + "☹" + TextMessage;
                    IsShowReply = false;
                    item_firebase.data.isReplay = "1";
                }
                item_firebase.notification.body = title;
                item_firebase.notification.title = fullNameCurrent;
                item_firebase.notification.sound = "default";
                // Media travel in the payload as absolute URLs, but tbody, which the server and
                // Realm receive, stays relative, which is why the loaders add Url_Web back.
                item_firebase.data.text = imgFlag != "0" ? App._connectAPI.Url_Web + tbody : tbody;
                item_firebase.data.imgFlag = imgFlag;
                item_firebase.data.userID = IDCrrrent.ToString();
                item_firebase.data.fullName = fullNameCurrent;
                item_firebase.data.avatar = urlAvatarCurrent;
                item_firebase.data.groupId = Item.groupId.ToString();
                item_firebase.data.groupCode = Item.groupCode;
                item_firebase.data.groupName = Item.groupName;
                item_firebase.data.flagGroup = Item.FlagIDGroup.ToString();
                item_firebase.data.logout = "No";
                // The draft is cleared only now; sendMessage has already taken the title from it.
                TextMessage = "";
                if (Item.groupId != 0)
                {
                    ResultInsertMessage result = await App._connectAPI.InsertMessageInGroup(IDCrrrent, donviID, IDCrrrent
                        , listIdString, tbody, imgFlag, Item.groupId, Item.groupCode, item_firebase);
                    if (result != null)
                    {
                        CurrencyList[count].MessageID = result.MessageID;
                        CurrencyList[count].IsShowDelete = true;
                        string avatarGroup = App._common.GetIconGroup(Item.groupCode, Item.groupId);
                        var objectNew = new TinNhanGroup
                        {
                            message = title,
                            imgFlag = Convert.ToInt32(imgFlag),
                            senderid = IDCrrrent,
                            receiverid = Item.senderid.ToString(),
                            Avatar = avatarGroup,
                            FullName = Item.FullName,
                            groupId = Item.groupId,
                            createDate = DateTime.Now.ToString(),
                            groupCode = Item.groupCode,
                            groupName = Item.groupName,
                            FlagIDGroup = Item.FlagIDGroup,
                            NotExist = 1,
                            messageid = result.MessageID,
                            Metatitles = !string.IsNullOrEmpty(Item.groupName) ? App._common.RemoveUnicode(Item.groupName) : "",
                        };

                        // The avatar is stored without the web base URL, as the loaders expect,
                        // since they prefix Url_Web again after removing "~".
                        var objMessageLocal = new Messageobj_v2
                        {
                            Message = tbody,
                            MessageID = result.MessageID,
                            Avatar = urlAvatarCurrent?.Replace(App._connectAPI.Url_Web, ""),
                            MessageType = imgFlag,
                            senderID = IDCrrrent,
                            StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                            FullName = fullNameCurrent,
                            groupId = Item.groupId
                        };
                        item_firebase.data.messageId = result.MessageID.ToString();
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _realm.Write(() =>
                            {
                                // update: true makes each Add an upsert on the primary key, so a
                                // repeated MessageID or group id replaces the stored object.
                                _realm.Add(objectNew, update: true);
                                _realm.Add(objMessageLocal, update: true);
                            });
                        });
                    }
                    else
                        CurrencyList[count].sended = true;
                }
                else
                    CurrencyList[count].sended = true;
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Loads the record detail chosen by Item.groupCode, keyed by Item.FlagIDGroup, and then
        /// loads the member list. Each branch sets its panel flag before awaiting, so the panel
        /// shows its loading state while IsLoadingDetail is true.
        /// </summary>
        private async void GetDetails()
        {
            try
            {
                string listUserId = "";
                switch (Item.groupCode)
                {
                    case "1":
                        {
                            IsChiTietCD = true;
                            ThongKeChiDao_List resultObject = await App._connectAPI.ChiDao_Detail(Item.FlagIDGroup.ToString());
                            if (resultObject != null)
                            {
                                // Long text is cut for the panel: 250 characters become the first
                                // 200 plus "...", 203 in all.
                                if (resultObject.trichYeu?.Length > 200)
                                {
                                    resultObject.trichYeu = resultObject.trichYeu.Substring(0, 200) + "...";
                                }
                                if (resultObject.noiDung?.Length > 200)
                                {
                                    resultObject.noiDung = resultObject.noiDung.Substring(0, 200) + "...";
                                }
                                ChiTiet_ChiDao = resultObject;
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "3":
                        {
                            IsChiTietHS = true;
                            DanhSachHoSo resultObject = await App._connectAPI.GetChiTietHoSo(Item.FlagIDGroup.ToString());
                            if (resultObject != null)
                            {
                                ChiTietHS = resultObject;
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "5":
                        {
                            IsChiTietVP = true;
                            ObservableCollection<ViPhamDetail> resultObject = await App._connectAPI.ChiTietViPham(Item.FlagIDGroup.ToString());
                            if (resultObject != null && resultObject.Count > 0)
                            {
                                ChiTietVP = resultObject.FirstOrDefault();
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "12":
                        {
                            IsChiTietPAHS = true;
                            PhanAnhClass resultObject = await App._connectAPI.ThongKePhanAnhHoSo_ChiTiet(Item.FlagIDGroup.ToString());
                            if (resultObject != null)
                            {
                                ChiTietPAHS = resultObject.hoso;
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "13":
                        {
                            IsChiTietKNTC = true;
                            ThongKeKNTC_Detail resultObject = await App._connectAPI.ThongKeKhieuNaiToCao_ChiTiet(Item.FlagIDGroup.ToString());
                            if (resultObject != null)
                            {
                                if (resultObject.TrichYeu?.Length > 200)
                                {
                                    resultObject.TrichYeu = resultObject.TrichYeu.Substring(0, 200) + "...";
                                }
                                KNTC_Detail = resultObject;
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "14":
                        {
                            IsChiTietDatDai = true;
                            Chilrden_Detail resultObject = await App._connectAPI.ThongKeDatDaiDetail(Item.FlagIDGroup);
                            if (resultObject != null)
                            {
                                ChiTiet_DatDai = resultObject;
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "15":
                        {
                            IsLoadingDetail = false;
                            IsChiTieu = true;
                            List_ChiTieu = new ListChiTieu
                            {
                                TenChiTieu = Item.groupName
                            };
                        }
                        break;
                    case "16":
                        {
                            IsLoadingDetail = false;
                            // The group name must hold at least five ☹-separated parts. With
                            // fewer, the indexer throws, the catch ends the method, and
                            // checkGroupInfo is not called.
                            string[] listString = Item.groupName.Split('☹');
                            IsNhiemVu = true;
                            List_NhiemVu = new ListNhiemVu
                            {
                                TenNhiemVu = listString[0],
                                NoiDungPhanHoi = listString[1],
                                ThoiHanBaoCao = listString[2],
                                NgayNopBaoCao = listString[3],
                                NoiDungThucHien = listString[4]
                            };
                        }
                        break;
                    case "17":
                        {
                            IsChiTietGV = true;
                            App_ThongKe_GiaoViecByUserID_Result resultObject = await App._connectAPI.ThongKe_GiaoViecChiTiet(Item.FlagIDGroup.ToString());
                            if (resultObject != null)
                            {
                                ChiTietGV = resultObject;
                                if (resultObject.NoiDungGiaoViec?.Length > 200)
                                {
                                    resultObject.IsXemThem = true;
                                    resultObject.noiDungRutGon = resultObject.NoiDungGiaoViec.Substring(0, 200);
                                    resultObject.TextXemThem = " ...[Xem thêm]";
                                }
                                else
                                {
                                    resultObject.noiDungRutGon = resultObject.NoiDungGiaoViec;
                                }
                                IsLoadingDetail = false;
                            }
                        }
                        break;
                    case "20":
                        IsChiTietQLXD = true;
                        Title = "Trao đổi xây dựng";
                        // UrlFilePhanAnh is split on "@" into a list of files, each prefixed with
                        // a fixed base address.
                        var chiTietPhanAnh = await traCuuPhanAnhVPXDDb.ChiTietPhanAnh(Item.FlagIDGroup);
                        if (chiTietPhanAnh != null)
                        {
                            chiTietPhanAnh.ListURLFilePhanAnh 
                                = App._common.SplitStringToListFile(chiTietPhanAnh.UrlFilePhanAnh, new[] { "@" }, "https://portal.example/app/SourceWeb/");
                            ChiTietQLXD = chiTietPhanAnh;
                            IsLoadingDetail = false;
                        }
                        break;
                    default:
                        IsLoadingDetail = false;
                        break;
                }
                // Runs after any branch that did not throw, including the default case.
                checkGroupInfo(listUserId);
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Shows the local image at once, uploads it with the "ChatImg_" prefix, and sends the
        /// returned path without "~". An empty upload result marks the bubble as failed.
        /// </summary>
        private async Task Image_Up(string path)
        {
            CurrencyList.Add(new ListMessageDetail
            {
                Message = path,
                CreateDate = DateTime.Now,
                Avatar = urlAvatarCurrent,
                StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                IsIncoming = true,
                MessageType = "1",
                IsGroup = true
            });
            var imageRow = CurrencyList.LastOrDefault();
            GoBottom?.Execute(imageRow);
            string filename_result = await App._connectAPI.UploadFile(path, "ChatImg_");
            if (!string.IsNullOrEmpty(filename_result))
            {
                string fileNameAdd = filename_result.Replace("~", "");
                sendMessage("1", fileNameAdd, imageRow);
            }
            else
                imageRow.sended = true;
        }

        /// <summary>
        /// The thumbnail comes from the original file, which is then compressed to a new path on a
        /// thread-pool thread and uploaded from there. The method returns as soon as the bubble is
        /// added, before compression starts.
        /// </summary>
        private async Task Video_Up(string path)
        {
            string _folderNew;
            try
            {
                _folderNew = CreateDirectoryHelper.CreateNewVideoPath();
                CurrencyList.Add(new ListMessageDetail
                {
                    Message = path,
                    CreateDate = DateTime.Now,
                    Avatar = urlAvatarCurrent,
                    StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                    imageSource = DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(path, 1),
                    IsIncoming = true,
                    MessageType = "2",
                    IsGroup = true
                });
                var videoRow = CurrencyList.LastOrDefault();
                GoBottom?.Execute(videoRow);

                Task.Run(async () =>
                {
                    var compressVideoTask = await DependencyService.Get<IMobileFeature>().CompressVideo(path, _folderNew);
                    if (compressVideoTask)
                    {
                        string filename_result = await App._connectAPI.UploadFile(_folderNew, "ChatVideo_", true);
                        if (!string.IsNullOrEmpty(filename_result))
                        {
                            // The first and last characters of the upload result are dropped, so a
                            // result like "\"/Upload/v.mp4\"" gives /Upload/v.mp4.
                            string fileNameAdd = filename_result.Substring(1, filename_result.Length - 2);
                            sendMessage("2", fileNameAdd, videoRow);
                        }
                        else
                            videoRow.sended = true;
                    }
                    else
                        videoRow.sended = true;
                });
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception choosing Video: " + ex.ToString());
                IsBusy = false;
            }
        }
        /// <summary>
        /// Picks one file and rejects it with a toast when CheckFileSize fails. Otherwise it shows
        /// the bubble at once, uploads the bytes, and on success sends the stripped path.
        /// </summary>
        private async void sendFile()
        {
            try
            {
                FileData filedata = await CrossFilePicker.Current.PickFile();
                if (filedata == null)
                {
                    IsBusy = false;
                    return;
                }
                if (filedata.DataArray != null && filedata.DataArray.Length > 0)
                {
                    bool isCheckSize = App._common.CheckFileSize(filedata.DataArray);
                    if (isCheckSize)
                    {
                        var time_create = DateTime.Now;
                        CurrencyList.Add(new ListMessageDetail
                        {
                            Message = filedata.FilePath,
                            CreateDate = time_create,
                            Avatar = urlAvatarCurrent,
                            StrDate = time_create.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                            IsIncoming = true,
                            MessageType = "4",
                            fileName = filedata.FileName,
                            IsGroup = true
                        });
                        var fileRow = CurrencyList.LastOrDefault();
                        GoBottom?.Execute(fileRow);

                        string filename_result = await App._connectAPI.UploadFileByte(filedata.FileName, filedata.DataArray);
                        if (!string.IsNullOrEmpty(filename_result))
                        {
                            string file_name = filename_result.Substring(1, filename_result.Length - 2);
                            // Rewriting Message to the absolute URL is what lets ItemTappedCommand
                            // download this file; before this line, a tap on it is ignored.
                            fileRow.Message = App._connectAPI.Url_Web + file_name;
                            sendMessage("4", file_name, fileRow);
                        }
                        else
                            fileRow.sended = true;
                    }
                    else
                    {
                        _common.Toast("File vượt quá dung lượng (<=30 MB)", 4000, 3, "style", "background");
                    }
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception choosing file: " + ex.ToString());
                IsBusy = false;
            }
        }

        /// <summary>
        /// Deletes the message last picked in ShowSelectMore, after confirmation. A non-empty
        /// server reply marks the first list bubble with that MessageID as deleted, and the Realm
        /// row found by the same id.
        /// </summary>
        private async void FnDeleteMessage()
        {
            try
            {
                IsModalCopy = false;
                var action = await _common.Confirm("Cảnh báo", "Tin nhắn này sẽ bị xóa vĩnh viễn khỏi cuộc trò chuyện. Bạn có muốn xóa?", "Đồng ý", "Hủy");
                if (action)
                {
                    var resultDelete = await App._connectAPI.DeleteMessage(Item.groupId, messageID, donviID, IDCrrrent);
                    if (!string.IsNullOrEmpty(resultDelete))
                    {
                        for (int i = 0; i < CurrencyList.Count; i++)
                        {
                            if (CurrencyList[i].MessageID == messageID)
                            {
                                CurrencyList[i].IsDelete = true;
                                break;
                            }
                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var getMessage = _realm.Find<Messageobj_v2>(messageID);
                            _realm.Write(() =>
                            {
                                getMessage.IsDelete = true;
                            });
                        });

                    }
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Tells the server the group has been read, based on the newest bubble. When that bubble
        /// is someone else's and the realtime client is connected, it also sends a "CHAT" notice
        /// for this group. The group's unreadCount in Realm is then set to 0.
        /// </summary>
        private async void UpdateMessageUnRead()
        {
            try
            {
                var currentmess = CurrencyList?.LastOrDefault();
                if (currentmess != null)
                {
                    long? userSended = currentmess.senderID;
                    await App._connectAPI.UpdateMessageUnRead(IDCrrrent, donviID, Item.groupId);
                    if (userSended != IDCrrrent)
                    {
                        if (App._client.IsConnectedOrConnecting)
                        {
                            DataRealtime data = new DataRealtime();
                            data.loai = "CHAT";
                            data.Id = 0;
                            data.groupId = Item.groupId;
                            data.list = "";
                            data.userId = IDCrrrent;
                            data.donviId = 0;
                            App._client.RealTimeToServer(data);
                        }
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var getGroupId = _realm.Find<TinNhanGroup>(Item.groupId);
                        if (getGroupId != null)
                        {
                            _realm.Write(() =>
                            {
                                getGroupId.unReadCount = 0;
                            });
                        }
                    });
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Builds the seen-by list from a comma-ended id string. "5,12," adds the contacts with
        /// UserId 5 and 12, and then an extra entry for the current user when its own id followed
        /// by a comma appears in the text.
        /// </summary>
        private void OpenViewer(string text)
        {
            IsLoadingInit = true;
            ListViewer = new ObservableCollection<DanhBaObject>();
            if (!string.IsNullOrEmpty(text))
            {
                string[] textSpli = text.Split(',');
                if (DanhBas?.Count > 0)
                {
                    foreach (var item in textSpli)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            long iD = long.Parse(item);
                            foreach (var danhBa in DanhBas)
                            {
                                if (danhBa.UserId == iD)
                                    ListViewer.Add(danhBa);
                            }
                        }
                    }
                }
                // Check bao gồm Current
                if (text.Contains(IDCrrrent.ToString() + ","))
                {
                    ListViewer.Add(new DanhBaObject
                    {
                        FullName = fullNameCurrent,
                        UrlImage = urlAvatarCurrent
                    });
                }
            }
            SLTitle = ListViewer.Count;
            TitleModal = "Thành viên đã xem";
            IsLoadingInit = false;
        }

        /// <summary>
        /// Group -1 uses every local contact. Other groups fetch members from the server, mark the
        /// creator where Id equals idFlag, join position and department as "TenChucVu -
        /// TenPhongBan", and build image URLs. The cache is replaced only when the result has
        /// members.
        /// </summary>
        private async void GetListUserInGroup()
        {
            try
            {
                var result = new List<DanhBaObject>();
                if (Item.groupId == -1)
                {
                    result = DanhBas;
                }
                else
                {
                    result = await App._connectAPI.GetListUserByGroupId_ListUser(IDCrrrent, donviID, Item.groupId);
                    if (result?.Count > 0)
                    {
                        foreach (var item in result)
                        {
                            if (item.Id == item.idFlag)
                                item.isCreate = true;
                            item.TenPhongBan = item.TenChucVu + " - " + item.TenPhongBan;
                            item.UrlImage = App._connectAPI.Url_Web + item.Avatar?.Replace("~", "");
                        }
                    }
                }
                if (result?.Count > 0)
                {
                    _listViewer_temp = new ObservableCollection<DanhBaObject>(result);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        #endregion

        /// <summary>
        /// Removes both subscriptions made at construction, so later pushes and seen notices no
        /// longer reach this instance.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<objdata>(this, "sendMessage_CV");
            App._client.OnReLoadData -= _client_OnReLoadData;
        }
    }
}
