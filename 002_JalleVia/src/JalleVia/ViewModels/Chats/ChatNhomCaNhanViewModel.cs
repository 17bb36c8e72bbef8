/*
 * Runs one group chat screen. On navigation it shows a page of 40 messages from the user's local
 * Realm store and prepends older pages on demand, asking the server when the store has nothing
 * more at that offset. Text, image, video and file sends first append a pending row to
 * CurrencyList, then call sendMessage, which posts to the server, puts the server message ID on
 * that row and upserts the result into Realm. Live messages for the open group arrive through
 * MessagingCenter and read receipts through the realtime client's OnReLoadData event; the
 * constructor subscribes to both and Destroy releases them. Contacts from Realm and group members
 * from the server feed the member and viewer modals. Warning CS4014 is turned off, so calls whose
 * tasks are left unawaited compile silently.
 */
#pragma warning disable CS4014

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using JalleVia.Commons;
using JalleVia.Interfaces;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.Models.MapRealtime;
using JalleVia.Models.Media;
using JalleVia.Models.Realm_data;
using JalleVia.ViewModels.Modal;
using Realms;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using NugetNavigation;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media.Abstractions;
using ShareXayDung.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Chats
{
    /// <summary>
    /// IsBusy, IsLoading, IsLoadingInit, Title and NavigationService come from ViewModelBase; most
    /// commands here treat IsBusy as a re-entry guard, doing nothing while it is true and clearing
    /// it when they finish.
    /// </summary>
    public class ChatNhomCaNhanViewModel : ViewModelBase
    {
        /// <summary>
        /// Lets CM_SelectPhoto pick several photos or videos in one go; it is supplied through the
        /// constructor.
        /// </summary>
        readonly IMultiMediaPickerService multiMediaPickerService;

        /// <summary>
        /// checkGroupInfo turns this on when the opened item or the group info grants editing; it
        /// starts false and nothing here turns it off again.
        /// </summary>
        private bool _isEdit;
        /// <summary>
        /// Shows the action sheet for a long-pressed message: ShowSelectMore opens it, and the
        /// close, copy, share, reply, forward and delete actions hide it.
        /// </summary>
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set => SetProperty(ref _isModalCopy, value);
        }

        /// <summary>
        /// ShowSelectMore sets this to true only when the selected message was sent by the current
        /// user.
        /// </summary>
        public bool IsOption
        {
            get { return _isOption; }
            set => SetProperty(ref _isOption, value);
        }
        public bool IsEdit
        {
            get { return _isEdit; }
            set => SetProperty(ref _isEdit, value);
        }
        private bool _isModalRight;
        /// <summary>
        /// Side menu flag toggled by OnClicked; ClosedModal, EventGoMoveGroup and EventGoSetting
        /// set it back to false, and EventGoThanhVien does the same when it opens the member list.
        /// </summary>
        public bool IsModalRight
        {
            get { return _isModalRight; }
            set => SetProperty(ref _isModalRight, value);
        }

        // A member of the group can chat in it and leave it; the member viewer opens on the title.
        private bool _isMoveGroup = true, _isChat = true, _isModalViewer;
        public bool IsMoveGroup
        {
            get { return _isMoveGroup; }
            set => SetProperty(ref _isMoveGroup, value);
        }
        public bool IsChat
        {
            get { return _isChat; }
            set => SetProperty(ref _isChat, value);
        }
        /// <summary>
        /// Shows the people list held in ListViewer, with TitleModal as its heading and SLTitle as
        /// its count; EventGoThanhVien and OpenViewer open it and ClosedModal closes it.
        /// </summary>
        public bool IsModalViewer
        {
            get { return _isModalViewer; }
            set => SetProperty(ref _isModalViewer, value);
        }

        public string TitleModal
        {
            get { return _titleModal; }
            set => SetProperty(ref _titleModal, value);
        }
		
        /// <summary>
        /// While this is true, the next text send is built as a reply to the selected message;
        /// ReplyMessage toggles it, and sendMessage clears it once it has built the reply body.
        /// </summary>
        public bool IsShowReply
        {
            get { return _isShowReply; }
            set => SetProperty(ref _isShowReply, value);
        }

		private bool _isControlFile = true;
        /// <summary>
        /// ReplyMessage clears this while a reply is being composed; closing the action sheet or
        /// pressing send sets it again.
        /// </summary>
        public bool IsControlFile
        {
            get { return _isControlFile; }
            set => SetProperty(ref _isControlFile, value);
        }

        private ICommon _common;
        /// <summary>
        /// The group that navigation opened. It holds an empty LichSuModel until OnNavigationAsync
        /// replaces it, so handlers that fire earlier compare against that default object's group
        /// id.
        /// </summary>
        LichSuModel Item = new LichSuModel();
        private ObservableCollection<ListMessageDetail> _currencyList;
        private ObservableCollection<DanhBaObject> _listViewer_temp;
        private ObservableCollection<DanhBaObject> _listViewer;
        private List<DanhBaObject> DanhBas;

        /// <summary>
        /// Rows shown in the chat, oldest at index 0 and newest last. New, pending and live rows
        /// are appended; older pages are inserted at index 0. Several methods locate a row by its
        /// index or by reference, so code that reorders the list affects them all.
        /// </summary>
        public ObservableCollection<ListMessageDetail> CurrencyList
        {
            get { return _currencyList; }
            set => SetProperty(ref _currencyList, value);
        }
        /// <summary>
        /// Bound list for the viewer modal: a copy of the members from EventGoThanhVien, or the
        /// people who have seen a message from OpenViewer.
        /// </summary>
        public ObservableCollection<DanhBaObject> ListViewer
        {
            get { return _listViewer; }
            set => SetProperty(ref _listViewer, value);
        }

        /// <summary>
        /// Text bound to the input box; sendMessage empties it before its server call.
        /// </summary>
        private string _textMessage = "";

        public string TextMessage
        {
            get { return _textMessage; }
            set => SetProperty(ref _textMessage, value);
        }
        private string _textCopy;

        /// <summary>
        /// Content of the message chosen in ShowSelectMore; it is the text that gets copied, shared
        /// and forwarded, and the quoted text of a reply.
        /// </summary>
        public string TextCopy
        {
            get { return _textCopy; }
            set => SetProperty(ref _textCopy, value);
        }

        private string _fullName_Reply;
        private string _messgeType;
        /// <summary>
        /// Type code of the message chosen in ShowSelectMore; ClickChuyenTiep forwards it along
        /// with the content.
        /// </summary>
        public string messgeType
        {
            get { return _messgeType; }
            set => SetProperty(ref _messgeType, value);
        }
        public string FullName_Reply
        {
            get { return _fullName_Reply; }
            set => SetProperty(ref _fullName_Reply, value);
        }
        private string _titleModal;
        public int _slTitle;
        public int _soluong;
        /// <summary>
        /// Group size: set from the server's group info, or for group -1 by getDanhBa as the
        /// contact count plus one. EventGoThanhVien shows it as the member count.
        /// </summary>
        public int SoLuong
        {
            get { return _soluong; }
            set => SetProperty(ref _soluong, value);
        }
        /// <summary>
        /// Count shown in the viewer modal heading; EventGoThanhVien copies SoLuong into it and
        /// OpenViewer sets it to the number of viewers listed.
        /// </summary>
        public int SLTitle
        {
            get { return _slTitle; }
            set => SetProperty(ref _slTitle, value);
        }
        /// <summary>
        /// Member id list that checkGroupInfo receives from the server, passed unchanged to
        /// InsertMessageInGroup; it stays empty for group -1 and until the group info arrives.
        /// </summary>
        private string listIdString = "";
        /// <summary>
        /// Id, unit, name and avatar of the current user, read from App._appSetting once when the
        /// view model is created.
        /// </summary>
        long IDCrrrent = App._appSetting.UserID;
        long donviID = App._appSetting.DonViID;
        string fullNameCurrent = App._appSetting.FullName;
        string urlAvatarCurrent = App._appSetting.URLAvatar;
        /// <summary>
        /// Realm database file named after the current user name. Realm instances are confined to
        /// the thread that created them; every write below is posted to the main thread with
        /// BeginInvokeOnMainThread.
        /// </summary>
        Realm _realm = Realm.GetInstance(App._appSetting.UserName + ".db");
        /// <summary>
        /// Subscribes to live group messages and read receipts as soon as the view model exists,
        /// before navigation sets Item; Destroy removes both subscriptions.
        /// </summary>
        public ChatNhomCaNhanViewModel(INavigationService navigationService, ICommon common, IMultiMediaPickerService multiMediaPickerService)
            : base(navigationService)
        {
            this.multiMediaPickerService = multiMediaPickerService;
            RegisterMessageCenter();
            _common = common;
            InitHub();
        }

        private int _pageIndex;
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                if (parameters.ContainsKey("infoGroup"))
                {
                    Item = (LichSuModel)parameters["infoGroup"];
                    Title = Item?.FullName;
                    _pageIndex = 0;
                    await getMessaeLocal();
                    // Group info and contacts load on the UI thread after the cached page is
                    // shown. Group -1 has no server group to query.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Item.groupId != -1) checkGroupInfo();
                        getDanhBa();
                    });
                }
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
            base.OnNavigationAsync(parameters, navigationType);
        }
		
		/// <summary>
		/// Closing the action sheet also cancels any reply being composed and shows the file
		/// controls again.
		/// </summary>
		public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
            IsShowReply = false;
            IsControlFile = true;
        });

        /// <summary>
        /// Copies the selected message's text to the clipboard through the clipboard plugin, then
        /// shows a short toast.
        /// </summary>
        public Command ClickCopyText => new Command(() =>
        {
            IsModalCopy = false;
            Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
            ((ICommon)new Common()).Toast("Đã sao chép", 2000, 3);
        });
        /// <summary>
        /// Passes the selected message's text to the platform share sheet through
        /// Xamarin.Essentials Share.
        /// </summary>
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });
        public Command DeleteMessage => new Command(() =>
        {
            FnDeleteMessage();
        });

        private bool _isModalCopy;
        private bool _isOption;
        /// <summary>
        /// Toggles the side menu.
        /// </summary>
        public Command OnClicked => new Command(() =>
        {
            IsModalRight = !IsModalRight;
        });

        /// <summary>
        /// IsBusy blocks a second camera launch until Image_Up's upload has returned or the camera
        /// was closed without a file; the sendMessage call at the end of Image_Up runs on after the
        /// flag is cleared.
        /// </summary>
        public Command CM_TakeImage => new Command(async () =>
        {
            if (!IsBusy == true)
            {
                IsBusy = true;
                MediaFile oMediafile = await _common.TakePhoto();
                if (oMediafile != null)
                {
                    await Image_Up(oMediafile.Path);
                }
                IsBusy = false;
            }
        });
        /// <summary>
        /// Handles the picked items one at a time in order. Images go to Image_Up. For other items
        /// the extension is the text after the last '/', then after the last '.', lower-cased:
        /// '/a/Clip.MOV' gives 'mov' and goes to Video_Up. Items with any other extension are
        /// skipped.
        /// </summary>
        public Command CM_SelectPhoto => new Command(async () =>
        {
            var results = await multiMediaPickerService.PickPhotosAsync(true);
            if (results != null && results.Count > 0)
            {
                foreach (MediaFile_Custom media in results)
                {
                    if (media.Type == MediaFileType.Image)
                    {
                        await Image_Up(media.Path);
                    }
                    else if (media.Path.Split('/').Last().Split('.').Last().ToLower() == "mov" || media.Path.Split('/').Last().Split('.').Last().ToLower() == "mp4")
                    {
                        await Video_Up(media.Path);
                    }
                }
            }
        });
        /// <summary>
        /// Records a video with the camera and hands it to Video_Up. Video_Up returns as soon as
        /// the pending row is shown, so IsBusy clears while compression and upload are still
        /// running.
        /// </summary>
        public Command CM_ChooseVideo => new Command(async () =>
        {
            if (!IsBusy == true)
            {
                IsBusy = true;
                MediaFile oMediafile = await _common.TakeVideo();
                if (oMediafile != null)
                {
                    await Video_Up(oMediafile.Path);
                }
                IsBusy = false;
            }
        });
		
		/// <summary>
		/// sendFile is async void and is not awaited, so the IsBusy reset here runs once sendFile
		/// reaches its first await, the file picker; sendFile clears IsBusy again on each of its
		/// own exits.
		/// </summary>
		public Command CM_ChooseFile => new Command(() =>
        {
            if (!IsBusy == true)
            {
                IsBusy = true;
                sendFile();
                IsBusy = false;
            }
        });

        /// <summary>
        /// Empty input does nothing. When reply mode is on, the quoted name and text are copied for
        /// the on-screen row before sendMessage runs, because sendMessage clears IsShowReply and
        /// TextMessage. The list is created if it is still null.
        /// </summary>
        public Command OnClick_SendMessage => new Command(() =>
        {
            if (!IsBusy == true)
            {
                IsBusy = true;

                bool _isReply = false;
                string _fullnameReply = "";
                string _textReply = "";
                IsControlFile = true;
                if (!string.IsNullOrEmpty(TextMessage))
                {
                    if (IsShowReply)
                    {
                        _isReply = true;
                        _fullnameReply = FullName_Reply;
                        _textReply = TextCopy;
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
                        IsReply = _isReply,
                        FullNameReply = _fullnameReply,
                        TextReply = _textReply,
                        IsGroup = true
                    });
                    // The row is appended before sendMessage is called, because sendMessage takes
                    // the last index at entry as the row to update.
                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                    sendMessage("0", TextMessage);
                }
                IsBusy = false;
            }
        });

        /// <summary>
        /// Hides both the side menu and the viewer modal.
        /// </summary>
        public Command ClosedModal => new Command(() =>
        {
            IsModalRight = false;
            IsModalViewer = false;
        });

        /// <summary>
        /// Opens the member list only after GetListUserInGroup has filled _listViewer_temp with at
        /// least one member; otherwise it does nothing. The modal gets a fresh copy of that
        /// collection, and its count is the group size from SoLuong, not the list length.
        /// </summary>
        public Command EventGoThanhVien => new Command(() =>
        {
            if (IsBusy == false)
            {
                IsBusy = true;
                if (_listViewer_temp != null && _listViewer_temp.Count > 0)
                {
                    SLTitle = SoLuong;
                    ListViewer = new ObservableCollection<DanhBaObject>(_listViewer_temp);
                    int? SoLuong_NEW = 0;
                    SoLuong_NEW = ListViewer?.Count;
                    if (Item.groupId == -1) SoLuong_NEW++;
                    TitleModal = "Danh sách thành viên";
                    IsModalRight = false;
                    IsModalViewer = true;
                }
                IsBusy = false;
            }
        });
        /// <summary>
        /// After the user confirms and the server accepts MoveGroup, the page navigates back and
        /// then shows the toast. If the user cancels or the server returns false, the page stays as
        /// it is.
        /// </summary>
        public Command EventGoMoveGroup => new Command(async () =>
        {
            if (IsBusy == false)
            {
                IsBusy = true;
                IsModalRight = false;
                bool isAccept = await _common.Confirm("Thông báo", "Bạn muốn rời khỏi nhóm này?", "Đồng ý", "Hủy");
                if (isAccept == true)
                {
                    bool ketqua = await App._connectAPI.MoveGroup(IDCrrrent, donviID, Item.groupId);
                    if (ketqua == true)
                    {
                        await NavigationService.NavigateBackAsync();
                        _common.Toast("Bạn đã rời khỏi nhóm", 4000, 3);
                    }
                }
                IsBusy = false;
            }

        });

        /// <summary>
        /// Sends the group's id, name and code to the edit page, with FlagIDGroup as its ID. The
        /// side menu closes only after navigation returns.
        /// </summary>
        public Command EventGoSetting => new Command(async () =>
        {
            if (IsBusy == false)
            {
                IsBusy = true;
                NavigationParameters vParam = new NavigationParameters();
                resultDanhSachNhom vItemNhom = new resultDanhSachNhom();
                vItemNhom.groupId = Item.groupId;
                vItemNhom.groupName = Item.groupName;
                vItemNhom.groupCode = Item.groupCode;
                vItemNhom.ID = Item.FlagIDGroup;
                vParam.Add("infoGroup", vItemNhom);
                await NavigationService.NavigateToAsync(typeof(ChatSuaNhomViewModel), vParam);
                IsModalRight = false;
                IsBusy = false;
            }
        });
        bool _isShowReply;
        /// <summary>
        /// Toggles reply mode for the selected message. FullName_Reply and TextCopy, set in
        /// ShowSelectMore, become the quoted name and quoted text when the message is sent.
        /// </summary>
        public Command ReplyMessage => new Command(() =>
        {
            IsModalCopy = false;
            IsShowReply = !IsShowReply;
            IsControlFile = false;
        });
        /// <summary>
        /// Hides the keyboard, then acts on the row by MessageType: 1 opens the image, 2 opens the
        /// video in a one-item media viewer at position 0, 4 downloads or opens a file, 5 lists who
        /// has seen the message, and scrollToMessage jumps to the quoted message. Other types only
        /// reset IsBusy.
        /// </summary>
        public Command ItemTappedCommand => new Command<ListMessageDetail>(async row =>
        {
            DependencyService.Get<IHideKeyboard>().OnHide(true);
            try
            {
                if (IsBusy == false)
                {
                    IsBusy = true;
                    if (row.MessageType == "1")
                    {
                        NavigationParameters vParam = new NavigationParameters();
                        vParam.Add("myUrl", row.Message);
                        await NavigationService.NavigateToAsync(typeof(ChatModalImageViewModel), vParam);
                    }
                    else if (row.MessageType == "2")
                    {
                        NavigationParameters vParams = new NavigationParameters();
                        List<string> imgM = new List<string>();
                        imgM.Add(row.Message);
                        vParams.Add("ImgURL", imgM);
                        vParams.Add("Pos", 0);
                        await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), vParams);
                    }
                    else if (row.MessageType == "4")
                    {
                        // The first tap starts a download. The callbacks keep the row's
                        // downloading flag, progress and saved file up to date. An error or a
                        // cancel clears the file, so a later tap starts the download again.
                        if (row.IsDownloaded == false)
                        {
                            IDownloadFile _DownloadFile = CrossFileManager.Current.CreateFileDownload(row.Message);
                            _DownloadFile.FileDownloadCallback += ((object filedata, FileResultStatus obj) =>
                            {
                                IDownloadFile fileData = filedata as IDownloadFile;
                                switch (obj.StatusCode)
                                {
                                    case FileStatus.SuccessDownloding:
                                        {
                                            row.IsDownloading = true;
                                            break;
                                        }
                                    case FileStatus.SuccessDownloaded:
                                        {
                                            row.IsDownloaded = true;
                                            row.IsDownloading = false;
                                            row.FileDownload = fileData;
                                            break;
                                        }
                                    case FileStatus.ErrorDownload:
                                    case FileStatus.CancelledDownload:
                                        {
                                            row.IsDownloading = false;
                                            row.FileDownload = null;
                                            break;
                                        }
                                    default:
                                        {
                                            break;
                                        }
                                }
                            });
                            _DownloadFile.FileDownloadProgress += ((object filedata, FileResultProgress obj) =>
                            {
                                // Progress is stored as a whole percent, with the fraction
                                // dropped: 57.9 becomes 57.
                                row.ProccessCurrent = (int)obj.Percentage;
                            });
                            CrossFileManager.Current.StartDownloadFile(_DownloadFile);
                        }
                        else
                        {
                            // A tap after the download finished opens the saved file on the UI
                            // thread, using the path the download callback stored.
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
                        // Scrolls to the first row, oldest first, whose text contains the quoted
                        // reply text; nothing scrolls when no row matches.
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
            catch (Exception e)
            {
                IsBusy = false;
                _common.HideLoading();
                Debugger.Break();
            }
        });


        /// <summary>
        /// Forwards the selected message: its content goes as myUrl and its type code as img to the
        /// share page.
        /// </summary>
        public Command ClickChuyenTiep => new Command(async () =>
         {
             if (IsBusy == false)
             {
                 IsBusy = true;
                 NavigationParameters vParam = new NavigationParameters();
                 vParam.Add("myUrl", TextCopy);
                 vParam.Add("img", messgeType);
                 await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), vParam);
                 IsModalCopy = false;
                 IsBusy = false;
             }
         });
        public Command GoBack => new Command(async () =>
        {
            await NavigationService.NavigateBackAsync();
        });
        long messageID;
        long senderID;
        /// <summary>
        /// Scroll-to-row command that this class never assigns; callers pass the row to bring into
        /// view, and the calls written with ?. skip scrolling while it is unset.
        /// </summary>
        public System.Windows.Input.ICommand GoBottom;
        /// <summary>
        /// Records which message the long-press was on, for the copy, reply, forward and delete
        /// actions that follow, then opens the action sheet and sets which options it offers.
        /// </summary>
        public System.Windows.Input.ICommand ShowSelectMore => new Command<ListMessageDetail>((item) =>
        {
            if (IsBusy == false)
            {

                IsBusy = true;
                FullName_Reply = item.FullName;
                TextCopy = item.Message;
                messageID = item.MessageID;
                senderID = item.senderID;
                messgeType = item.MessageType;

                // On the current user's own messages, IsOption is on and copy is offered only for
                // types other than 1, 2 and 4 (image, video, file). On other people's messages,
                // IsOption is off and both reply and copy are offered only for those same other
                // types.
                if (senderID == IDCrrrent)
                {
                    IsOption = true;
                    if (item.MessageType == "1" ||
                        item.MessageType == "2" ||
                        item.MessageType == "4")
                    {
                        IsOption_Coppy = false;
                    }
                    else
                    {
                        IsOption_Coppy = true;
                    }
                }
                else
                {
                    IsOption = false;
                    if (item.MessageType == "1" ||
                        item.MessageType == "2" ||
                        item.MessageType == "4")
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
        /// Builds the first screen from up to 40 rows of the local store, starting at _pageIndex.
        /// When nothing is cached it hands over to LoadMoreMessage. It then marks the group as
        /// read. IsLoadingInit frames the work and is cleared on every path.
        /// </summary>
        private async Task getMessaeLocal()
        {
            try
            {
                IsLoadingInit = true;
                CurrencyList = new ObservableCollection<ListMessageDetail>();
                var data = _common.GetDataLocal_Detail(_pageIndex, 40, Item.groupId, this._realm);
                if (data?.Count > 0)
                {
                    List<ListMessageDetail> m_ListDataResult = new List<ListMessageDetail>();
                    for (var i = 0; i < data.Count; i++)
                    {
                        var itemNow = new ListMessageDetail();
                        itemNow.MessageType = data[i].MessageType;
                        itemNow.senderID = data[i].senderID;
                        itemNow.Message = data[i].Message;
                        itemNow.MessageID = data[i].MessageID;
                        itemNow.IsDelete = data[i].IsDelete;
                        itemNow.IsGroup = true;
                        itemNow.Viewer = data[i].Viewer;
                        itemNow.ViewerNumber = data[i].ViewerNumber;
                        itemNow.Avatar = App._connectAPI.Url_Web + data[i].Avatar?.Replace("~", "");
                        // Only the first record keeps its viewer count and seen flag. Because each
                        // record is inserted at index 0, that record ends up as the last row,
                        // which is the row OnReLoadData updates. Example: records A, B, C become
                        // rows C, B, A, and only A shows viewers.
                        if (i > 0) itemNow.ViewerNumber = 0;
                        else
                        {
                            if (data[i].ViewerNumber > 0) itemNow.IsSeem = true;
                        }
                        itemNow.StrDate = data[i].StrDate;
                        if (data[i].senderID == IDCrrrent)
                        {
                            itemNow.IsIncoming = true;
                            itemNow.FullName = fullNameCurrent;
                        }
                        else
                        {
                            itemNow.IsIncoming = false;
                            itemNow.FullName = data[i].FullName;
                        }
                        // Text that contains the ☹ separator goes through CheckIsReply, which
                        // splits it into quoted name, quoted text and body. The split is used only
                        // when it gives more than two parts; otherwise the text is shown as it is.
                        if (data[i].MessageType == "0")
                        {
                            if (data[i].Message.IndexOf("☹") != -1)
                            {
                                var check = _common.CheckIsReply(data[i].Message);
                                if (check != null && check.Length > 2)
                                {
                                    itemNow.IsReply = true;
                                    itemNow.FullNameReply = check[0];
                                    itemNow.TextReply = check[1];
                                    itemNow.Message = check[2];
                                }
                            }
                        }
                        else if (data[i].MessageType == "1")
                        {
                            // Stored media paths lack the web root (sendMessage stores the server
                            // path as returned), so Url_Web is put in front to make the full URL.
                            itemNow.Message = App._connectAPI.Url_Web + data[i].Message;
                        }
                        else if (data[i].MessageType == "2")
                        {
                            itemNow.Message = App._connectAPI.Url_Web + data[i].Message;
                            // The video thumbnail is made on a background task and assigned to the
                            // row when it is ready; building the page does not wait for it.
                            var Code1 = Task.Run(() => { itemNow.imageSource = Xamarin.Forms.DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(itemNow.Message, 1); });
                            Task.WhenAll(Code1);
                        }
                        else if (data[i].MessageType == "4")
                        {
                            itemNow.Message = App._connectAPI.Url_Web + data[i].Message;
                            // The file name is the text after the last '/': '/Upload/a.pdf' gives
                            // 'a.pdf'.
                            itemNow.fileName = data[i].Message?.Substring(data[i].Message.LastIndexOf("/") + 1);
                        }
                        itemNow.IsShowDelete = true;
                        m_ListDataResult.Insert(0, itemNow);
                    }
                    CurrencyList = new ObservableCollection<ListMessageDetail>(m_ListDataResult);
                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                    IsLoadingInit = false;
                }
                else
                {
                    // With nothing cached, LoadMoreMessage takes over, including its server fetch.
                    LoadMoreMessage.Execute(null);
                }
                IsLoadingInit = false;

                UpdateMessageUnRead();
            }
            catch (Exception e)
            {
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        /// <summary>
        /// Prepends the next page of up to 40 records from Realm. When the store returns nothing at
        /// this offset, it calls GetAllMessage_details with the time from GetDateTime_Last and the
        /// 'loadMore' tag, then reads the same offset again. IsLoading is cleared on every path.
        /// </summary>
        public Command LoadMoreMessage => new Command(async () =>
        {
            try
            {
                IsLoading = true;
                // The offset of the next page in the local store is the stored messages held: the
                // pages loaded, short ones too, and those sent or received since, which are stored
                // newer; a failed send is not stored.
                _pageIndex = CurrencyList.Count(x => !x.sended);
                var data = _common.GetDataLocal_Detail(_pageIndex, 40, Item.groupId, this._realm);
                if (data?.Count > 0)
                {
                    foreach (var itemLocal in data)
                    {
                        var itemNow = new ListMessageDetail
                        {
                            ViewerNumber = 0,
                            IsShowDelete = true,
                            Avatar = App._connectAPI.Url_Web + itemLocal.Avatar?.Replace("~", ""),
                            MessageType = itemLocal.MessageType,
                            senderID = itemLocal.senderID,
                            MessageID = itemLocal.MessageID,
                            IsGroup = true,
                            Message = itemLocal.Message,
                            IsDelete = itemLocal.IsDelete,
                            StrDate = itemLocal.StrDate
                        };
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
                                var check = _common.CheckIsReply(itemLocal.Message);
                                if (check != null && check.Length > 2)
                                {
                                    itemNow.IsReply = true;
                                    itemNow.FullNameReply = check[0];
                                    itemNow.TextReply = check[1];
                                    itemNow.Message = check[2];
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
                            var Code1 = Task.Run(() => { itemNow.imageSource = Xamarin.Forms.DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(itemNow.Message, 1); });
                            Task.WhenAll(Code1);
                        }
                        else if (itemLocal.MessageType == "4")
                        {
                            itemNow.Message = App._connectAPI.Url_Web + itemLocal.Message;
                            itemNow.fileName = itemLocal.Message.Substring(itemLocal.Message.LastIndexOf("/") + 1);
                        }

                        // Each record goes to index 0, so the first record of the page ends up
                        // lowest among the new rows, just above the rows that were already shown.
                        CurrencyList.Insert(0, itemNow);
                    }

                    // Scroll anchor. With 40 rows shown and 40 more loaded, _pageIndex is 40 and
                    // Count is 80, so the index is min(80 - 40 + 3, 79) = 43: three rows past
                    // index 40, where the previously first row now sits.
                    GoBottom.Execute(CurrencyList[Math.Min((CurrencyList.Count) - _pageIndex + 3, CurrencyList.Count - 1)]);
                    IsLoading = false;
                }
                else
                {
                    // The local store had nothing at this offset, so the server is asked for
                    // messages and the same page is read again afterwards.
                    var lastTime = _common.GetDateTime_Last(this._realm);
                    await App._connectAPI.GetAllMessage_details(lastTime, "loadMore");

                    var data1 = _common.GetDataLocal_Detail(_pageIndex, 40, Item.groupId, this._realm);
                    if (data1?.Count > 0)
                    {
                        foreach (var itemLocal in data1)
                        {
                            var itemNow = new ListMessageDetail
                            {
                                ViewerNumber = 0,
                                IsShowDelete = true,
                                Avatar = App._connectAPI.Url_Web + itemLocal.Avatar?.Replace("~", ""),
                                MessageType = itemLocal.MessageType,
                                senderID = itemLocal.senderID,
                                Message = itemLocal.Message,
                                MessageID = itemLocal.MessageID,
                                IsDelete = itemLocal.IsDelete,
                                StrDate = itemLocal.StrDate
                            };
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
                                    var check = _common.CheckIsReply(itemLocal.Message);
                                    if (check != null && check.Length > 2)
                                    {
                                        itemNow.IsReply = true;
                                        itemNow.FullNameReply = check[0];
                                        itemNow.TextReply = check[1];
                                        itemNow.Message = check[2];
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
                                var Code1 = Task.Run(() => { itemNow.imageSource = Xamarin.Forms.DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(itemNow.Message, 1); });
                                Task.WhenAll(Code1);
                            }
                            else if (itemLocal.MessageType == "4")
                            {
                                itemNow.Message = App._connectAPI.Url_Web + itemLocal.Message;
                                itemNow.fileName = itemLocal.Message.Substring(itemLocal.Message.LastIndexOf("/") + 1);
                            }

                            CurrencyList.Insert(0, itemNow);
                        }
                        // This uses the same scroll-anchor arithmetic as the cache-only branch
                        // above, kept within the bounds of the list.
                        GoBottom.Execute(CurrencyList[Math.Max(0, Math.Min(CurrencyList.Count - 1, (CurrencyList.Count) - _pageIndex + 3))]);
                        IsLoading = false;
                    }
                }
                IsLoading = false;

            }
            catch (Exception e)
            {
                IsLoading = false;
                Debugger.Break();
            }
        });

        /// <summary>
        /// Hooks the read-receipt event of the shared realtime client; Destroy removes the handler.
        /// </summary>
        private void InitHub()
        {
            App._client.OnReLoadData += _client_OnReLoadData;
        }


        /// <summary>
        /// Read receipt for the open group. The last row's Viewer holds ids, each followed by a
        /// comma. Example: Viewer '12,34,' and user 56 give '12,34,56,' and one more in
        /// ViewerNumber; an empty Viewer starts at '56,' with count 1. Receipts for other groups,
        /// or when the list is empty, are ignored.
        /// </summary>
        private void _client_OnReLoadData(string text, long groupId, long userId)
        {
            if (groupId == Item.groupId)
            {
                var lastMessage = CurrencyList?.LastOrDefault();
                if (lastMessage == null) return;
                var userIDConvert = userId.ToString() + ",";
                string lstString = lastMessage.Viewer;

                if (string.IsNullOrEmpty(lstString) == false)
                {
                    if (lstString.Contains(userIDConvert) == false)
                    {
                        lastMessage.IsSeem = true;
                        lastMessage.Viewer = lastMessage.Viewer + userIDConvert;
                        lastMessage.ViewerNumber = (lastMessage.ViewerNumber) + 1;
                    }
                }
                else
                {
                    lastMessage.IsSeem = true;
                    lastMessage.Viewer = userIDConvert;
                    lastMessage.ViewerNumber = 1;
                }
            }
        }
        /// <summary>
        /// Fetches the group's size and member id list; a null reply changes nothing. IsEdit
        /// becomes true when the opened item's FlagIDGroup is above 0, or when the info's non-zero
        /// ThongBao equals the current user id. It is async void and runs without being awaited
        /// from OnNavigationAsync.
        /// </summary>
        private async void checkGroupInfo()
        {
            resultGroupInfo vGroupInfo = await App._connectAPI.GetInfoGroup(IDCrrrent, donviID, Item.groupId);
            if (vGroupInfo != null)
            {
                SoLuong = vGroupInfo.SoLuong;
                listIdString = vGroupInfo.ListUserID;
                if (Item.FlagIDGroup > 0)
                {
                    IsEdit = true;
                }
                else
                {
                    if (vGroupInfo.ThongBao != 0 && vGroupInfo.ThongBao == IDCrrrent)
                    {
                        IsEdit = true;
                    }
                }
            }
        }
        /// <summary>
        /// Handles live messages published under sendMessage_Room. Only those whose groupId text
        /// equals the open group's id are added; all others are ignored.
        /// </summary>
        private void RegisterMessageCenter()
        {
            MessagingCenter.Subscribe<objdata>(this, "sendMessage_Room", (listItem) =>
            {
                // A message that arrives while IsBusy is true is still added to the list; the
                // earlier busy state is restored afterwards.
                var wasBusy = IsBusy;
                {
                    IsBusy = true;

                    if (Item.groupId.ToString() == listItem.groupId)
                    {
                        string name = "";
                        ImageSource iss = "";

                        // File messages take their name from the last path segment. Video messages
                        // get a thumbnail, made here on the calling thread before the row is
                        // added.
                        if (listItem.imgFlag == "4")
                        {
                            name = listItem.text.Substring(listItem.text.LastIndexOf("/") + 1);
                        }
                        else if (listItem.imgFlag == "2")
                        {
                            iss = Xamarin.Forms.DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(listItem.text, 1);
                        }

                        bool _isReply = false;
                        string _fullnameReply = "";
                        string _textReply = "";

                        // A reply is split as on load, and listItem.text is replaced by the body,
                        // so the published object itself now holds the shortened text.
                        if (listItem.text.IndexOf("☹") != -1)
                        {
                            var check = _common.CheckIsReply(listItem.text);
                            if (check != null && check.Length > 2)
                            {
                                _isReply = true;
                                _fullnameReply = check[0];
                                _textReply = check[1];
                                listItem.text = check[2];
                            }
                        }

                        // In this class IsIncoming true marks the current user's own rows, so
                        // received rows get false. The time shown is the local time of arrival.
                        var itemNews = new ListMessageDetail
                        {
                            Message = listItem.text,
                            CreateDate = DateTime.Now,
                            Avatar = listItem.avatar,
                            MessageType = listItem.imgFlag,
                            StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                            FullName = listItem.fullName,
                            imageSource = iss,
                            fileName = name,
                            IsIncoming = false,
                            IsReply = _isReply,
                            FullNameReply = _fullnameReply,
                            TextReply = _textReply,
                            IsGroup = true
                        };
                        CurrencyList.Add(itemNews);
                        var itemNow = CurrencyList[CurrencyList.Count() - 1];
                        // FlagReceiMessage marks the row as received live. After scrolling to it,
                        // the group is marked as read on the server and in Realm.
                        itemNow.FlagReceiMessage = true;
                        GoBottom?.Execute(itemNow);
                        UpdateMessageUnRead();
                    }
                    IsBusy = wasBusy;
                }
            }, null);
        }

        /// <summary>
        /// Copies every DanhBaRealm contact into DanhBas on the UI thread, then loads the member
        /// list. Failures inside the posted action are not caught by this try, which covers only
        /// the posting.
        /// </summary>
        public void getDanhBa()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var dataReport = _realm.All<DanhBaRealm>().ToList();
                    var Arr = new List<DanhBaObject>();
                    if (dataReport?.Count > 0)
                    {
                        foreach (var itemLocal in dataReport)
                        {
                            Arr.Add(new DanhBaObject
                            {
                                Avatar = itemLocal.Avatar,
                                ChucVuID = itemLocal.ChucVuID,
                                DonViId = itemLocal.DonViId,
                                Email = itemLocal.Email,
                                FullName = itemLocal.FullName,
                                SoDienThoai = itemLocal.SoDienThoai,
                                TenChucVu = itemLocal.TenChucVu,
                                TenDonVi = itemLocal.TenDonVi,
                                TenPhongBan = itemLocal.TenPhongBan,
                                ThuTu = itemLocal.ThuTu,
                                UrlImage = itemLocal.UrlImage,
                                UserId = itemLocal.UserId,
                                UserName = itemLocal.UserName,
                                UserPortal = itemLocal.UserPortal
                            });
                        }
                    }
                    DanhBas = Arr;
                    if (Item.groupId == -1)
                    {
                        // For group -1 the group size is the contact count plus one.
                        SoLuong = DanhBas.Count() + 1;
                    }
                    GetListUserInGroup();
                });
            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Sends one message to the server, stores it in Realm, and fills in the server message ID
        /// on the optimistic row. For text the caller must already have appended that row to
        /// CurrencyList, because it is located as the last item at entry; media callers pass
        /// their pending row.
        /// </summary>
        public async void sendMessage(string imgFlag, string tbody, ListMessageDetail row = null)
        {
            try
            {
                // Note becomes the push notification body: the title for this message type, or the
                // typed text when that title is empty.
                string Note = _common.GetTitleByImgFlag(imgFlag);
                Note = Note == "" ? TextMessage : Note;
                ClassFirebase item_firebase = new ClassFirebase();
                item_firebase.notification = new objNotifis();
                item_firebase.data = new objdata();
                // The row index is taken before any await: the given row's position, or else the
                // last index. Example: with 10 rows and no row argument, count is 9, and rows
                // appended while waiting on the server do not move it.
                var count = row != null ? CurrencyList.IndexOf(row) : CurrencyList.Count - 1;
                if (imgFlag == "0")
                {
                    if (IsShowReply == true)
                    {
                        // A reply body is the quoted name, quoted text and new text joined by ☹,
                        // the form CheckIsReply splits on load and on receipt. Example:
                        // 'name☹hi☹ok' shows 'ok' quoting 'hi'.
                        tbody = FullName_Reply + "☹" + TextCopy + "☹" + TextMessage;
                        IsShowReply = false;
                        item_firebase.data.isReplay = "1";
                    }

                }
                item_firebase.notification.body = Note;
                item_firebase.notification.title = fullNameCurrent;
                item_firebase.notification.sound = "default";
                // The push payload carries a full URL for media and the plain text for text
                // messages.
                item_firebase.data.text = imgFlag != "0" ? App._connectAPI.Url_Web + tbody : tbody;
                item_firebase.data.imgFlag = imgFlag;
                item_firebase.data.userID = IDCrrrent.ToString();
                item_firebase.data.fullName = fullNameCurrent;
                item_firebase.data.avatar = urlAvatarCurrent;
                item_firebase.data.groupId = Item.groupId.ToString();
                item_firebase.data.groupCode = "2";
                item_firebase.data.groupName = !string.IsNullOrEmpty(Item.groupName) ? Item.groupName : "Trao đổi nhóm";
                item_firebase.data.logout = "No";
                item_firebase.data.flagGroup = "0";
                // The input is cleared before the server call, so later typing does not reach this
                // send.
                TextMessage = "";
                // Group id 0 is never posted to the server; its row is marked unsent at once.
                if (Item.groupId != 0)
                {
                    var ketqua = await App._connectAPI.InsertMessageInGroup(IDCrrrent, donviID, IDCrrrent, listIdString, tbody,
                        imgFlag, Item.groupId, Item.groupCode, item_firebase);
                    if (ketqua != null)
                    {
                        // On success the row gets its server MessageID, which FnDeleteMessage
                        // later matches, and its delete option is enabled.
                        CurrencyList[count].MessageID = ketqua.MessageID;
                        CurrencyList[count].IsShowDelete = true;
                        // TinNhanGroup is the conversation entry that UpdateMessageUnRead finds by
                        // group id; Messageobj_v2 is the message record that FnDeleteMessage finds
                        // by message id. Passing true to Realm's Add updates an existing object
                        // with the same primary key instead of failing.
                        var objectNew = new TinNhanGroup();
                        objectNew.message = Note;
                        objectNew.imgFlag = Convert.ToInt32(imgFlag);
                        objectNew.senderid = IDCrrrent;
                        objectNew.receiverid = Item.senderid.ToString();
                        objectNew.Avatar = _common.GetIconGroup(Item.groupCode, Item.groupId);
                        objectNew.FullName = Item.FullName;
                        objectNew.groupId = Item.groupId;
                        objectNew.createDate = DateTime.Now.ToString();
                        objectNew.groupCode = "2";
                        objectNew.groupName = string.IsNullOrEmpty(Item.groupName) ? Item.FullName : Item.groupName;
                        objectNew.FlagIDGroup = Item.FlagIDGroup;
                        objectNew.NotExist = 1;
                        objectNew.messageid = ketqua.MessageID;
                        objectNew.Metatitles = !String.IsNullOrEmpty(Item.groupName) ? App._common.RemoveUnicode(Item.groupName) : "";

                        var objMessageLocal = new Messageobj_v2();
                        objMessageLocal.Message = tbody;
                        objMessageLocal.MessageID = ketqua.MessageID;
                        objMessageLocal.Avatar = urlAvatarCurrent?.Replace(App._connectAPI.Url_Web, "");
                        objMessageLocal.MessageType = imgFlag;
                        objMessageLocal.senderID = IDCrrrent;
                        objMessageLocal.StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture);
                        objMessageLocal.FullName = fullNameCurrent;
                        objMessageLocal.groupId = Item.groupId;
                        item_firebase.data.messageId = ketqua.MessageID.ToString();
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _realm.Write(() =>
                            {
                                _realm.Add<TinNhanGroup>(objectNew, true);
                                _realm.Add<Messageobj_v2>(objMessageLocal, true);
                            });
                        });
                    }
                    else
                    {
                        // A failed post sets sended on the row; LoadMoreMessage leaves rows with
                        // sended out of its paging offset.
                        CurrencyList[count].sended = true;//Quan trong
                    }
                }
                else
                {
                    CurrencyList[count].sended = true;//Quan trong
                }


            }
            catch (Exception e)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Picks a file and rejects empty data, then rejects files that fail CheckFileSize with a
        /// toast. Otherwise it shows a pending row with the local path, uploads the bytes and sends
        /// the returned server path. Cancelling the picker only clears IsBusy.
        /// </summary>
        private async void sendFile()
        {
            try
            {
                FileData fileData = await CrossFilePicker.Current.PickFile();
                if (fileData == null)
                {
                    IsBusy = false;
                    return;
                }
                if (fileData.DataArray != null && fileData.DataArray.Length != 0)
                {
                    if (App._common.CheckFileSize(fileData.DataArray))
                    {
                        var timex = DateTime.Now;
                        CurrencyList.Add(new ListMessageDetail
                        {
                            Message = fileData.FilePath,
                            CreateDate = timex,
                            Avatar = urlAvatarCurrent,
                            StrDate = timex.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                            senderID = IDCrrrent,
                            IsIncoming = true,
                            MessageType = "4",
                            fileName = fileData.FileName,
                            IsGroup = true
                        });
                        GoBottom?.Execute(CurrencyList.LastOrDefault());
                        // The pending row is held by reference, so rows added or inserted during
                        // the upload do not change which row is updated.
                        var fileRow = CurrencyList.LastOrDefault();
                        var filenam_new = await App._connectAPI.UploadFileByte(fileData.FileName, fileData.DataArray);
                        if (!string.IsNullOrEmpty(filenam_new))
                        {
                            // The upload reply loses one character at each end: a 12-character
                            // reply keeps its characters at positions 1 through 10.
                            string address = filenam_new.Substring(1, filenam_new.Length - 2);
                            // The row switches from the local path to the server URL before the
                            // message is sent.
                            fileRow.Message = App._connectAPI.Url_Web + address;
                            sendMessage("4", address, fileRow);
                        }
                        else fileRow.sended = true;//Quan trong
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
                Console.WriteLine("Exception choosing file: " + ex.ToString());
                IsBusy = false;
            }

        }
        /// <summary>
        /// Shows a pending video row with a thumbnail from the local file, then compresses the
        /// video to a new path, uploads it and sends the trimmed server path, all on a background
        /// task.
        /// </summary>
        private async Task Video_Up(string path)
        {
            try
            {
                var _folderNew = CreateDirectoryHelper.CreateNewVideoPath();
                CurrencyList.Add(new ListMessageDetail
                {
                    Message = path,
                    CreateDate = DateTime.Now,
                    Avatar = urlAvatarCurrent,
                    StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                    imageSource = Xamarin.Forms.DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(path, 1),
                    senderID = IDCrrrent,
                    IsIncoming = true,
                    MessageType = "2",
                    IsGroup = true
                });
                GoBottom?.Execute(CurrencyList.LastOrDefault());
                var videoRow = CurrencyList.LastOrDefault();
                // Because the work runs on a background task, this method returns as soon as the
                // pending row is shown. A failed compression or an empty upload reply marks the
                // row unsent, and an exception thrown inside the task is not caught by the catch
                // below.
                Task.Run(async () =>
                {
                    var ketqua = await Xamarin.Forms.DependencyService.Get<IMobileFeature>()
                       .CompressVideo(path, _folderNew);
                    if (ketqua == true)
                    {
                        var filenam_new = await App._connectAPI.UploadFile(_folderNew, "ChatVideo_", true);
                        if (!string.IsNullOrEmpty(filenam_new))
                        {
                            string address = filenam_new.Substring(1, filenam_new.Length - 2);
                            sendMessage("2", address, videoRow);
                        }
                        else videoRow.sended = true;//Quan trong
                    }
                    else videoRow.sended = true;//Quan trong
                });



            }
            catch (Exception vE)
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Shows a pending image row with the local path, uploads the file and awaits the reply,
        /// then sends the server path with '~' removed. An empty reply marks the row unsent.
        /// </summary>
        private async Task Image_Up(string path)
        {
            try
            {
                CurrencyList.Add(new ListMessageDetail
                {
                    Message = path,
                    CreateDate = DateTime.Now,
                    Avatar = urlAvatarCurrent,
                    StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                    senderID = IDCrrrent,
                    IsIncoming = true,
                    MessageType = "1",
                    IsGroup = true
                });
                GoBottom?.Execute(CurrencyList.LastOrDefault());
                var imageRow = CurrencyList.LastOrDefault();
                var filenam_new = await App._connectAPI.UploadFile(path, "ChatImg_", false);
                if (!string.IsNullOrEmpty(filenam_new))
                {
                    string address = filenam_new.Replace("~", "");
                    sendMessage("1", address, imageRow);
                }
                else imageRow.sended = true;//Quan trong
            }
            catch (Exception vE)
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Runs only when the list has a last row. It tells the server that the group is read, and
        /// resets the unread count of the stored conversation entry on the UI thread.
        /// </summary>
        private async void UpdateMessageUnRead()
        {
            try
            {
                var itemNow = CurrencyList?.LastOrDefault();
                if (itemNow != null)
                {
                    long? userSended = itemNow.senderID;
                    await App._connectAPI.UpdateMessageUnRead(IDCrrrent, donviID, Item.groupId);
                    // A realtime CHAT notice carrying this group and user id is pushed only when
                    // the last row came from someone else and the realtime client is connected or
                    // connecting.
                    if (userSended != IDCrrrent)
                    {
                        if (App._client.IsConnectedOrConnecting == true)
                        {
                            var _obj = new DataRealtime();
                            _obj.loai = "CHAT";
                            _obj.Id = 0;
                            _obj.groupId = Item.groupId;
                            _obj.list = "" ;
                            _obj.userId = IDCrrrent;
                            _obj.donviId = 0;
                            App._client.RealTimeToServer(_obj);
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
            catch (Exception e)
            {
                Debugger.Break();
            }
        }
        /// <summary>
        /// Deletes the message chosen in ShowSelectMore, by messageID, after confirmation. A
        /// non-empty server reply counts as success: the first row with that id is marked deleted,
        /// and the stored Messageobj_v2 is flagged in Realm on the UI thread.
        /// </summary>
        private async void FnDeleteMessage()
        {
            try
            {
                IsModalCopy = false;
                bool isAccept = await _common.Confirm("Cảnh báo", "Tin nhắn này sẽ bị xóa vĩnh viễn khỏi cuộc trò chuyện. Bạn có muốn xóa?", "Đồng ý", "Hủy");
                if (isAccept == true)
                {
                    var result = await App._connectAPI.DeleteMessage(Item.groupId, messageID, donviID, IDCrrrent);
                    if (!string.IsNullOrEmpty(result))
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
            catch (Exception e)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Fills ListViewer with the people in a comma-separated id list, matched against the
        /// contacts, and opens the viewer modal. A null or empty list opens the modal with no one
        /// in it.
        /// </summary>
        private void OpenViewer(string text)
        {
            IsLoadingInit = true;
            ListViewer = new ObservableCollection<DanhBaObject>();
            if (!string.IsNullOrEmpty(text))
            {
                string[] arrSplitview = text.Split(',');
                if (DanhBas?.Count > 0)
                {
                    foreach (string itemview in arrSplitview)
                    {
                        if (!string.IsNullOrEmpty(itemview))
                        {
                            // Each non-empty token is parsed as a user id and matched against
                            // every contact, so a contact listed twice in DanhBas is added twice.
                            // The trailing comma leaves an empty last token, which is skipped:
                            // '5,9,' splits into '5', '9' and ''.
                            var itemchang = long.Parse(itemview);
                            foreach (var item in DanhBas)
                            {
                                if (item.UserId == itemchang)
                                {
                                    ListViewer.Add(item);
                                }
                            }
                        }
                    }
                }

                // The current user is not looked up among the contacts; an entry with the saved
                // name and avatar is added when their id followed by a comma appears in the text.
                if (text.Contains(IDCrrrent + ","))
                {
                    ListViewer.Add(new DanhBaObject()
                    {
                        FullName = fullNameCurrent,
                        UrlImage = urlAvatarCurrent
                    });
                }
            }

            TitleModal = "Thành viên đã xem";
            SLTitle = ListViewer.Count;
            IsModalViewer = true;
            IsLoadingInit = false;
        }
        /// <summary>
        /// Builds the member list that EventGoThanhVien shows. For group -1 it uses the contacts as
        /// they are; otherwise it asks the server and adjusts each member for display.
        /// </summary>
        private async void GetListUserInGroup()
        {
            try
            {

                List<DanhBaObject> list = new List<DanhBaObject>();
                if (Item.groupId == -1)
                {
                    list = DanhBas;
                }
                else
                {
                    list = await App._connectAPI.GetListUserByGroupId_ListUser(IDCrrrent, donviID, Item.groupId);
                    if (list?.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            // A member whose Id equals idFlag is flagged with isCreate.
                            if (item.Id == item.idFlag)
                            {
                                item.isCreate = true;
                            }
                            // The position and department are joined for display: TenChucVu 'A'
                            // and TenPhongBan 'B' become 'A - B'.
                            item.TenPhongBan = item.TenChucVu + " - " + item.TenPhongBan;
                            item.UrlImage = App._connectAPI.Url_Web + item.Avatar?.Replace("~", "");
                        }
                    }
                }
                _listViewer_temp = new ObservableCollection<DanhBaObject>(list);
            }
            catch (Exception e)
            {

                Debugger.Break();
            }
        }
    

        /// <summary>
        /// Removing both subscriptions stops this instance from handling messages or receipts after
        /// the page is gone.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<objdata>(this, "sendMessage_Room");
            App._client.OnReLoadData -= _client_OnReLoadData;
        }
    }
}
