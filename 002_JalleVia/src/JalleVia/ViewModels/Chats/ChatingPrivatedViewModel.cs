/*
 * Runs a one-to-one chat screen. It shows a conversation's messages from the local Realm database,
 * pages older ones in, sends text, image, video and file messages, and reacts to incoming ones.
 * Navigation supplies the conversation record; the group id is then resolved through the API and
 * local history fills CurrencyList, oldest at the top and newest last. Each outgoing message first
 * appears as an optimistic bubble and is then uploaded and posted. On success the server MessageID
 * is written back and the row is stored in Realm; on failure the bubble's sended flag is set.
 * Incoming messages arrive through a MessagingCenter subscription and seen marks through a
 * realtime client event, and Destroy removes both.
 */
using JalleVia.Commons;
using JalleVia.Interfaces;
using JalleVia.Models.Chats;
using JalleVia.Models.Realm_data;
using JalleVia.Models.MapRealtime;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Modal;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using Newtonsoft.Json;
using NugetNavigation;
using Plugin.Clipboard;
using Plugin.FilePicker;
using Realms;
using Xamarin.Forms;
using Xamarin.Essentials;
using System;
using System.Windows.Input;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Diagnostics;
using ShareXayDung.Models;
using JalleVia.Models.Chats.Lichsu;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JalleVia.Models.Media;
using System.Reactive.Disposables;

namespace JalleVia.ViewModels.Chats
{
    /// <summary>
    /// Most commands check IsBusy first, set it, and clear it on every exit path they handle. A
    /// second tap while one command runs is then ignored instead of queued. Paging uses IsLoading
    /// and the first load uses IsLoadingInit, so those run independently of IsBusy.
    /// </summary>
    public class ChatingPrivatedViewModel : ViewModelBase
    {
        bool _isModalCopy;
        bool _isOption;
        bool _isShowReply;
        bool _isOnline;
        /// <summary>
        /// Opens the multi-select gallery used by CM_SelectPhoto. It is injected through the
        /// constructor and kept for the life of the view model.
        /// </summary>
        IMultiMediaPickerService multiMediaPickerService;
        ObservableCollection<ListMessageDetail> _currencyList;
        string _textMessage;
        string _textCopy;
        string _fullName_Reply;
        string _messgeType;
        bool _isControlFile = true;
        /// <summary>
        /// Together with senderID, holds the identity of the row last chosen in ShowSelectMore.
        /// FnDeleteMessage later uses this id to ask the server to delete that message and to mark
        /// the matching row and Realm record.
        /// </summary>
        long messageID;
        long senderID;
        /// <summary>
        /// Read from app settings once, when the view model is built. Every outgoing bubble and
        /// every stored own message uses these values, so a change to the settings afterwards is
        /// not seen by an open chat screen.
        /// </summary>
        string fullNameCurrent = App._appSetting.FullName;
        string urlAvatarCurrent = App._appSetting.URLAvatar;
        /// <summary>
        /// Opens one Realm file per user, named from the user name plus ".db". The local history
        /// queries read from it, and the MessageID-keyed finds and writes go through it.
        /// </summary>
        Realm _realm = Realm.GetInstance($"{App._appSetting.UserName}.db");
        /// <summary>
        /// The conversation record. It stays a blank model until OnNavigationAsync replaces it with
        /// the "infoUser" parameter. Its groupId can still be 0 until GetToken fills it, and
        /// sendMessageAsync refuses to post while it is 0.
        /// </summary>
        LichSuModel Item = new LichSuModel();
        /// <summary>
        /// The signed-in user's id. Rows whose senderID equals it are treated as own messages: they
        /// get IsIncoming = true and the current full name, while the peer's rows get IsIncoming =
        /// false.
        /// </summary>
        long IDCrrrent = App._appSetting.UserID;
        long donviID = App._appSetting.DonViID;
        /// <summary>
        /// Row offset into local history for paging: the stored messages held, counted at each load.
        /// </summary>
        int _pageIndex;
        ICommon _common;

        /// <summary>
        /// Nothing in this class assigns it. Every call passes the row that should be brought into
        /// view, usually the last bubble after an add, or a nearby row after older messages are
        /// prepended.
        /// </summary>
        public ICommand GoBottom;

        /// <summary>
        /// Only GetCheckOnline sets this, and only to true when the peer appears in the server's
        /// online list. Nothing here sets it back to false.
        /// </summary>
        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                SetProperty(ref _isOnline, value);
            }
        }

        /// <summary>
        /// Shows the action sheet for a chosen message. ShowSelectMore opens it. Copy, share,
        /// forward, reply and delete each close it before or after doing their work.
        /// </summary>
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set
            {
                SetProperty(ref _isModalCopy, value);
            }
        }

        public bool IsOption
        {
            get { return _isOption; }
            set
            {
                SetProperty(ref _isOption, value);
            }
        }

        /// <summary>
        /// While true, the next text send is wrapped as a reply that quotes FullName_Reply and
        /// TextCopy. sendMessageAsync clears it once it has built the wrapped body, and
        /// ClickCloseModalCopy clears it on cancel.
        /// </summary>
        public bool IsShowReply
        {
            get { return _isShowReply; }
            set
            {
                SetProperty(ref _isShowReply, value);
            }
        }

        /// <summary>
        /// Hidden (false) while reply mode is active, so attachments can't be sent in the middle of
        /// a reply. It is restored by sending text or by closing the action sheet.
        /// </summary>
        public bool IsControlFile
        {
            get { return _isControlFile; }
            set
            {
                SetProperty(ref _isControlFile, value);
            }
        }

        public ObservableCollection<ListMessageDetail> CurrencyList
        {
            get { return _currencyList; }
            set { SetProperty(ref _currencyList, value); }
        }

        public string TextMessage
        {
            get { return _textMessage; }
            set { SetProperty(ref _textMessage, value); }
        }

        /// <summary>
        /// Holds the Message of the row last chosen in ShowSelectMore. For media rows this is a
        /// URL. Copy, share, forwarding and the quoted part of a reply all read it.
        /// </summary>
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }

        /// <summary>
        /// Message type of the chosen row. ClickChuyenTiep forwards it as the "img" parameter so
        /// the next screen knows what kind of content TextCopy holds.
        /// </summary>
        public string messgeType
        {
            get { return _messgeType; }
            set { SetProperty(ref _messgeType, value); }
        }

        public string FullName_Reply
        {
            get { return _fullName_Reply; }
            set { SetProperty(ref _fullName_Reply, value); }
        }

        /// <summary>
        /// Both subscriptions start here, before any conversation is set, and only Destroy removes
        /// them. A view model that is never destroyed keeps receiving messages and realtime events.
        /// </summary>
        public ChatingPrivatedViewModel(INavigationService navigationService, ICommon common, IMultiMediaPickerService multiMediaPickerService) : base(navigationService)
        {
            _common = common;
            this.multiMediaPickerService = multiMediaPickerService;
            Register();
            InitHub();
        }

        private void InitHub()
        {
            App._client.OnReLoadData += _client_OnReLoadData;
        }

        /// <summary>
        /// Reacts only when the event's group matches this conversation: it marks the newest bubble
        /// as seen. The text and userId arguments are not used. An empty list leaves nothing to
        /// mark.
        /// </summary>
        private void _client_OnReLoadData(string text, long groupId, long userId)
        {
            if (groupId == Item.groupId)
            {
                var last = CurrencyList?.LastOrDefault();
                if (last != null)
                    last.IsSeem = true;
            }
        }

        /// <summary>
        /// Only the Create navigation loads the chat; other navigation types just reach the base
        /// call. The order of loading depends on whether the group is already known, because
        /// getMessaeLocal queries Realm by Item.groupId and GetToken is what sets it.
        /// </summary>
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Create)
            {
                if (parameters.ContainsKey("infoUser"))
                {
                    Item = (LichSuModel)parameters["infoUser"];

                    Title = Item.FullName;

                    // Paging starts from the newest stored message each time the screen is
                    // created.
                    _pageIndex = 0;

                    // With a known group, for example groupId 57, local history is shown straight
                    // away while GetToken refreshes the id. With groupId 0, opened from a contact
                    // that has no conversation yet, GetToken runs first so that the query uses the
                    // id the server returns.
                    if (Item.groupId > 0)
                    {
                        await getMessaeLocal();
                        GetToken();
                    }
                    else
                    {
                        await GetToken();
                        getMessaeLocal();
                    }

                    // The online lookup runs from the main thread, so IsOnline is raised there
                    // once the server reply comes back.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        GetCheckOnline();
                    });
                }
            }
            base.OnNavigationAsync(parameters, navigationType);
        }
        #region ICommand
        /// <summary>
        /// Each read of these command properties builds a new Command instance. A binding keeps
        /// whichever instance it read, and a call such as LoadMoreMessage.Execute runs a fresh one.
        /// </summary>
        public Command GoBack
        {
            get
            {
                return new Command(async () =>
                {
                    await NavigationService.NavigateBackAsync();
                });
            }
        }

        public Command ClickCloseModalCopy
        {
            get
            {
                // Cancels the action sheet and any pending reply together, and brings the
                // attachment controls back.
                return new Command(() =>
                {
                    IsModalCopy = false;
                    IsShowReply = false;
                    IsControlFile = true;
                });
            }
        }

        public Command ClickCopyText
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    // Copies the chosen message's content and then shows a short confirmation
                    // toast. The numeric and string arguments are passed through to ICommon.Toast.
                    CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 2000, 3, "", "");
                });
            }
        }

        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    // Opens the system share sheet with the chosen message's content, which is a
                    // server URL for media rows.
                    await Share.RequestAsync(new ShareTextRequest { Text = TextCopy, Title = "Chia sẻ tin nhắn" });
                });
            }
        }

        public Command DeleteMessage
        {
            get
            {
                return new Command(() =>
                {
                    // The command only starts FnDeleteMessage, which asks for confirmation and
                    // works on the message id recorded by ShowSelectMore.
                    FnDeleteMessage();
                });
            }
        }
        public Command OnClick_SendMessage
        {
            get
            {
                return new Command(() =>
                {
                    // Empty text does nothing beyond restoring IsControlFile. The reply fields are
                    // captured before the bubble is built, because sendMessageAsync clears
                    // IsShowReply as soon as it starts.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        bool isReplay = false;
                        string fn_reply = "";
                        string text_reply = "";

                        IsControlFile = true;
                        if (!String.IsNullOrEmpty(TextMessage))
                        {
                            if (IsShowReply)
                            {
                                isReplay = true;
                                fn_reply = FullName_Reply;
                                text_reply = TextCopy;
                            }
                            // The optimistic bubble shows the plain typed text with its reply
                            // header; the body sent to the server is the wrapped form. StrDate
                            // uses hour:minute followed by day/month in the invariant culture, the
                            // same format as rows loaded from Realm.
                            CurrencyList.Add(new ListMessageDetail
                            {
                                Message = TextMessage,
                                CreateDate = DateTime.Now,
                                Avatar = urlAvatarCurrent,
                                StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                                FullName = fullNameCurrent,
                                senderID = IDCrrrent,
                                IsIncoming = true,
                                MessageType = "0",
                                IsReply = isReplay,
                                FullNameReply = fn_reply,
                                TextReply = text_reply,

                            });

                            GoBottom?.Execute(CurrencyList.LastOrDefault());

                            // This overload pairs the send with the last bubble, which here is the
                            // one just added. sendMessageAsync runs synchronously up to its first
                            // await and clears TextMessage there, so IsBusy is released before the
                            // server replies.
                            sendMessageAsync("0", TextMessage);
                        }
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Forwards the chosen message by opening ChatSharedImageViewModel with its content and
        /// type. The action sheet closes only after that navigation call returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get
            {
                return new Command(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var parameters = new NavigationParameters();
                        parameters.Add("myUrl", TextCopy);
                        parameters.Add("img", messgeType);
                        await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(parameters);
                        IsModalCopy = false;
                        IsBusy = false;

                    }
                });
            }
        }

        /// <summary>
        /// A null result from TakePhoto means nothing was captured. IsBusy stays set until Image_Up
        /// has finished uploading and has started the send.
        /// </summary>
        public Command CM_TakeImage
        {
            get
            {
                return new Command(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var takePhoto = await _common.TakePhoto();
                        if (takePhoto != null)
                        {
                            await Image_Up(takePhoto.Path);
                        }
                        IsBusy = false;
                    }                    
                });
            }
        }

        /// <summary>
        /// This command has no IsBusy guard. Picked items are handled one after another in picker
        /// order: images go through Image_Up. Anything else counts as video only when the extension
        /// after the last dot of the file name, lower-cased, is mov or mp4; for example
        /// ".../clip.MP4" gives "mp4". A null path gives a null extension and the item is skipped.
        /// </summary>
        public Command CM_SelectPhoto
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        var lstImages = await multiMediaPickerService.PickPhotosAsync(true);
                        if (lstImages != null && lstImages.Count > 0)
                        {
                            foreach (var f in lstImages)
                            {
                                switch (f.Type)
                                {
                                    case MediaFileType.Image:
                                        await Image_Up(f.Path);
                                        break;
                                    default:
                                        var en_fileAttackFile = f.Path?.Split('/').Last().Split('.').Last().ToLower();
                                        if (en_fileAttackFile == "mov" || en_fileAttackFile == "mp4")
                                        {
                                            await Video_Up(f.Path);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debugger.Break();
                    }
                });
            }
        }



        /// <summary>
        /// Video_Up returns once its bubble is shown and the background compression has started, so
        /// IsBusy is released before the video is compressed or uploaded.
        /// </summary>
        public Command CM_ChooseVideo
        {
            get
            {
                return new Command(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var takevideo = await _common.TakeVideo();
                        if (takevideo != null)
                        {
                            await Video_Up(takevideo.Path);
                        }
                        IsBusy = false;
                    }                    
                });
            }
        }

        /// <summary>
        /// The whole file is read into DataArray. An empty or missing array adds nothing and only
        /// clears IsBusy. A file that fails CheckFileSize shows a toast and is not sent.
        /// </summary>
        public Command CM_ChooseFile
        {
            get
            {
                return new Command(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;

                        try
                        {
                            var fileData = await CrossFilePicker.Current.PickFile();
                            if (fileData == null)
                            {
                                IsBusy = false;
                                return; // user canceled file picking
                            }

                            if (fileData.DataArray != null && fileData.DataArray.Length > 0)
                            {
                                if (App._common.CheckFileSize(fileData.DataArray) == true)
                                {
                                    var now = DateTime.Now;
                                    // The file bubble first shows the local FilePath and the
                                    // picked file name. Once the upload returns a path, its
                                    // Message is replaced with the server URL, which is what
                                    // ItemTappedCommand needs before it will download the file.
                                    CurrencyList.Add(new ListMessageDetail { Message = fileData.FilePath, CreateDate = now, Avatar = urlAvatarCurrent, StrDate = now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture), senderID = IDCrrrent, IsIncoming = true, MessageType = "4", fileName = fileData.FileName });
                                    var fileBubble = CurrencyList.LastOrDefault();
                                    GoBottom?.Execute(fileBubble);

                                    var fileAttackment = await App._connectAPI.UploadFileByte(fileData.FileName, fileData.DataArray);
                                    if (!String.IsNullOrEmpty(fileAttackment))
                                    {
                                        // Drops the first and last character of the upload
                                        // response; a 12-character response gives the 10
                                        // characters between them. The relative path is what gets
                                        // posted and stored, and Url_Web is added only for display
                                        // and for the push payload.
                                        var fileUrl = fileAttackment.Substring(1, fileAttackment.Length - 2);
                                        fileBubble.Message = App._connectAPI.Url_Web + fileUrl;
                                        sendMessageAsync("4", fileUrl, fileBubble);
                                    }
                                    else
                                    {
                                        // An empty upload result marks this bubble as failed, and
                                        // no message is posted.
                                        fileBubble.sended = true;
                                    }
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
                            IsBusy = false;
                            Console.WriteLine("Exception choosing file: " + ex.ToString());
                        }
                    }
                });
            }
        }

        public Command ReplyMessage
        {
            get
            {
                // Toggles reply mode for the message chosen in ShowSelectMore. FullName_Reply and
                // TextCopy still hold that message, and they become the quoted part on the next
                // text send.
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    IsShowReply = !IsShowReply;
                    IsControlFile = false;
                });
            }
        }

        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ListMessageDetail>(async (row) =>
                {
                    // The keyboard is hidden on every tap, even when IsBusy means the tap does
                    // nothing else.
                    Xamarin.Forms.DependencyService.Get<IHideKeyboard>().OnHide(true);

                    try
                    {
                        if (!IsBusy)
                        {
                            IsBusy = true;
                            // Dispatches on the row's type. "1" opens the image modal. "2" opens
                            // the media viewer with a one-item list at position 0. "4" downloads
                            // or opens the file. The "scrollToMessage" value scrolls to the quoted
                            // message.
                            if (row.MessageType == "1")
                            {
                                var parameters = new NavigationParameters();
                                parameters.Add("myUrl", row.Message);
                                await NavigationService.NavigateToAsync<ChatModalImageViewModel>(parameters);
                            }
                            else if (row.MessageType == "2")
                            {
                                var parameters = new NavigationParameters();

                                var listmedia = new List<string>();
                                listmedia.Add(row.Message);

                                parameters.Add("ImgURL", listmedia);
                                parameters.Add("Pos", 0);
                                await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(parameters);
                            }
                            else if (row.MessageType == "4")
                            {

                                // File rows whose Message is not yet a server URL are ignored, for
                                // example while the upload is in progress or after it failed and
                                // the row still holds the local path.
                                if (row.Message.IndexOf(App._connectAPI.Url_Web) == -1)
                                {
                                    IsBusy = false;
                                    return;
                                }

                                // The first tap on a file starts a download and binds its
                                // callbacks to this row. Once IsDownloaded is true, a later tap
                                // opens the saved file at the download's destination path through
                                // the document viewer on the main thread.
                                if (!row.IsDownloaded)
                                {
                                    var fileDownload = CrossFileManager.Current
                                    .CreateFileDownload(row.Message)
                                    ;


                                    fileDownload.FileDownloadCallback += (filedata, obj) =>
                                    {
                                        var currentFile = filedata as FileManager.Plugin.Abstractions.IDownloadFile;
                                        switch (obj.StatusCode)
                                        {
                                            case FileStatus.Processing:
                                                {
                                                    row.IsDownloading = true;
                                                }
                                                break;
                                            // Keeps the finished download on the row, because
                                            // opening the file later reads its
                                            // DestinationPathName.
                                            case FileStatus.Success:
                                                {
                                                    row.IsDownloaded = true;
                                                    row.IsDownloading = false;
                                                    row.FileDownload = currentFile;
                                                }
                                                break;
                                            case FileStatus.DownloadFail:
                                                {
                                                    App._common.Toast("Tải file không thành công", 3000, 3, "style", "background");
                                                }
                                                break;
                                            case FileStatus.Cancel:
                                                {
                                                    row.IsDownloading = false;
                                                    row.FileDownload = null;
                                                }
                                                break;
                                        }
                                    };
                                    fileDownload.FileDownloadProgress += (filedata, obj) =>
                                    {
                                        // The percentage is truncated to an int for the progress
                                        // bar; 42.7 becomes 42.
                                        row.ProccessCurrent = (int)obj.Percentage;
                                    };

                                    CrossFileManager.Current.StartDownloadFile(fileDownload);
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
                            else if (row.MessageType == "scrollToMessage")
                            {
                                // Finds the quoted message by substring match against TextReply,
                                // in list order, so the oldest matching row wins, and scrolls to
                                // it.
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
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        Debugger.Break();
                    }
                });
            }
        }

        /// <summary>
        /// Loading older messages happens in two stages. First a 40-row page is read from Realm at
        /// the current offset. If nothing is stored there, messages are fetched from the server and
        /// the same offset is queried again. IsLoading is used here instead of IsBusy, so sends are
        /// not blocked while older messages load.
        /// </summary>
        public Command LoadMoreMessage
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        IsLoading = true;
                        // The messages held are the pages loaded, short ones too, and those sent or
                        // received since, which are stored newer; a failed send is not stored.
                        _pageIndex = CurrencyList.Count(x => !x.sended);
                        var list_Local = _common.GetDataLocal_Detail(_pageIndex, 40, Item.groupId, _realm);
                        if (list_Local?.Count > 0)
                        {
                            foreach (var item in list_Local)
                            {
                                // Each stored row becomes a bubble. Own messages get IsIncoming =
                                // true and the current name, and the peer's get the conversation
                                // name. Text rows may be decoded as replies, and media rows get
                                // Url_Web added in front of their stored relative path.
                                var itemNow = new ListMessageDetail();
                                itemNow.ViewerNumber = 0;
                                itemNow.IsShowDelete = true;
                                // Avatars are stored relative. The "~" is removed and Url_Web is
                                // put in front, so "~/img/a.png" becomes Url_Web + "/img/a.png". A
                                // null avatar leaves just Url_Web, because concatenation with null
                                // adds nothing.
                                itemNow.Avatar = App._connectAPI.Url_Web + item.Avatar?.Replace("~", "");
                                itemNow.MessageType = item.MessageType;
                                itemNow.senderID = item.senderID;
                                itemNow.Message = item.Message;
                                itemNow.MessageID = item.MessageID;
                                itemNow.IsDelete = item.IsDelete;
                                itemNow.StrDate = item.StrDate;

                                if (item.senderID == IDCrrrent)
                                {
                                    itemNow.IsIncoming = true;
                                    itemNow.FullName = fullNameCurrent;
                                }
                                else
                                {
                                    itemNow.IsIncoming = false;
                                    itemNow.FullName = Item.FullName;
                                }


                                if (item.MessageType == "0")
                                {
                                    // Only text rows that contain the separator are tried as
                                    // replies, and a result is used only when it splits into at
                                    // least three parts: the quoted name, the quoted text and the
                                    // reply text.
                                    if (item.Message.IndexOf("☹") != -1)
                                    {
                                        var chekIsReply = _common.CheckIsReply(item.Message);
                                        if (chekIsReply != null && chekIsReply.Length > 2)
                                        {
                                            itemNow.IsReply = true;
                                            itemNow.FullNameReply = chekIsReply[0];
                                            itemNow.TextReply = chekIsReply[1];
                                            itemNow.Message = chekIsReply[2];
                                        }
                                    }
                                }
                                else if (item.MessageType == "1")
                                {
                                    itemNow.Message = App._connectAPI.Url_Web + item.Message;
                                }
                                else if (item.MessageType == "2")
                                {
                                    itemNow.Message = App._connectAPI.Url_Web + item.Message;
                                    // The video thumbnail is generated on a thread-pool thread
                                    // that is not awaited. The bubble is inserted at once, and
                                    // imageSource is filled in whenever generation finishes.
                                    Task.WhenAll(Task.Run(() =>
                                    {
                                        itemNow.imageSource = Xamarin.Forms.DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(itemNow.Message, 1);
                                    }));
                                }
                                else if (item.MessageType == "4")
                                {
                                    itemNow.Message = App._connectAPI.Url_Web + item.Message;
                                    // The file name is everything after the last "/":
                                    // "/Upload/Files/report.pdf" gives "report.pdf". A path with
                                    // no slash gives index -1 + 1 = 0 and keeps the whole string.
                                    itemNow.fileName = item.Message.Substring(item.Message.LastIndexOf("/") + 1);
                                }


                                // Each row is inserted at index 0, so the batch ends up in reverse
                                // order above the rows already held. A batch returned newest first
                                // therefore reads oldest first from the top.
                                CurrencyList.Insert(0, itemNow);

                            }

                            // Scrolls to keep roughly the previous top message in view after a
                            // page is prepended. For example, after a second page Count is 80 and
                            // _pageIndex is 40, giving index 43; the last row when fewer are held.
                            GoBottom.Execute(CurrencyList[Math.Min(CurrencyList.Count - _pageIndex + 3, CurrencyList.Count - 1)]);

                            IsLoading = false;
                        }
                        else
                        {
                            // The fallback asks the server for messages from the date
                            // GetDateTime_Last reads from Realm, then repeats the local query at
                            // the same offset. New rows appear only if that server call stored
                            // them in this Realm.
                            var DateString = _common.GetDateTime_Last(_realm);
                            await App._connectAPI.GetAllMessage_details(DateString, "loadMore");
                            var list_Local_2 = _common.GetDataLocal_Detail(_pageIndex, 40, Item.groupId, _realm);
                            if (list_Local_2?.Count > 0)
                            {
                                foreach (var item in list_Local_2)
                                {
                                    var itemNow = new ListMessageDetail();
                                    itemNow.ViewerNumber = 0;
                                    itemNow.IsShowDelete = true;
                                    itemNow.Avatar = App._connectAPI.Url_Web + item.Avatar?.Replace("~", "");
                                    itemNow.MessageType = item.MessageType;
                                    itemNow.senderID = item.senderID;
                                    itemNow.Message = item.Message;
                                    itemNow.MessageID = item.MessageID;
                                    itemNow.IsDelete = item.IsDelete;
                                    itemNow.StrDate = item.StrDate;

                                    if (item.senderID == IDCrrrent)
                                    {
                                        itemNow.IsIncoming = true;
                                        itemNow.FullName = fullNameCurrent;
                                    }
                                    else
                                    {
                                        itemNow.IsIncoming = false;
                                        itemNow.FullName = Item.FullName;
                                    }


                                    if (item.MessageType == "0")
                                    {
                                        if (item.Message.IndexOf("☹") != -1)
                                        {
                                            var chekIsReply = _common.CheckIsReply(item.Message);
                                            if (chekIsReply != null && chekIsReply.Length > 2)
                                            {
                                                itemNow.IsReply = true;
                                                itemNow.FullNameReply = chekIsReply[0];
                                                itemNow.TextReply = chekIsReply[1];
                                                itemNow.Message = chekIsReply[2];
                                            }
                                        }
                                    }
                                    else if (item.MessageType == "1")
                                    {
                                        itemNow.Message = App._connectAPI.Url_Web + item.Message;
                                    }
                                    else if (item.MessageType == "2")
                                    {
                                        itemNow.Message = App._connectAPI.Url_Web + item.Message;
                                        Task.WhenAll(Task.Run(() =>
                                        {
                                            itemNow.imageSource = Xamarin.Forms.DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(itemNow.Message, 1);
                                        }));
                                    }
                                    else if (item.MessageType == "4")
                                    {
                                        itemNow.Message = App._connectAPI.Url_Web + item.Message;
                                        itemNow.fileName = item.Message.Substring(item.Message.LastIndexOf("/") + 1);
                                    }


                                    CurrencyList.Insert(0, itemNow);

                                }



                                // An offset of 0 means the chat held no stored messages before
                                // this fetch. In that case the view jumps to the newest message
                                // and the conversation is marked read; otherwise the scroll
                                // position is kept, as in the local branch.
                                if (_pageIndex == 0)
                                {
                                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                                    UpdateMessageUnRead(Item.groupId);
                                }
                                else
                                {
                                    GoBottom.Execute(CurrencyList[Math.Min(CurrencyList.Count - _pageIndex + 3, CurrencyList.Count - 1)]);
                                }

                                IsLoading = false;
                            }
                        }
                        // Also reached when neither the local query nor the server fetch produced
                        // rows, so the loading indicator never stays on.
                        IsLoading = false;
                    }
                    catch (Exception ex)
                    {
                        IsLoading = false;
                        Debugger.Break();
                    }
                });
            }
        }



        public ICommand ShowSelectMore
        {
            get
            {
                // Records the chosen message in the shared fields that copy, share, forward, reply
                // and delete read afterwards. For own messages IsOption is true and copying is
                // offered for text only. For the peer's messages IsOption is false, and reply and
                // copy are offered for text only; types "1", "2" and "4" are treated as media.
                return new Command<ListMessageDetail>((ListMessageDetail item) =>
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



            }
        }
        #endregion
        #region FUNCTION
        //Đăng ký nhận tín hiệu tin nhắn mới

        public void Register()
        {
            // A message is accepted only when its sender id, compared as a string, equals the
            // conversation's peer and its parsed groupId equals this group. Everything else posted
            // on "sendMessage" is ignored.
            MessagingCenter.Subscribe<objdata>(this, "sendMessage", (listItem) =>
            {
                if (Item.senderid.ToString() == listItem.userID && Item.groupId == long.Parse(listItem.groupId))
                {
                    string fileName = "";
                    ImageSource image = "";
                    if (listItem.imgFlag == "4")
                    {
                        fileName = listItem.text.Substring(listItem.text.LastIndexOf("/") + 1);
                    }
                    else if (listItem.imgFlag == "2")
                    {
                        // Unlike history loading, the thumbnail for an incoming video is generated
                        // synchronously before the bubble is added.
                        image = Xamarin.Forms.DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(listItem.text, 1);
                    }

                    bool isReply = false;
                    string fullNameReply = "";
                    string textReply = "";
                    // Incoming text is decoded with the same separator rule as stored rows, so a
                    // reply shows its header and only the part after the second separator as its
                    // text.
                    if (listItem.text.IndexOf("☹") != -1)
                    {
                        var chekIsReply = _common.CheckIsReply(listItem.text);
                        if (chekIsReply != null && chekIsReply.Length > 2)
                        {
                            isReply = true;
                            fullNameReply = chekIsReply[0];
                            textReply = chekIsReply[1];
                            listItem.text = chekIsReply[2];
                        }
                    }


                    var item = new ListMessageDetail
                    {
                        Message = listItem.text,
                        CreateDate = DateTime.Now,
                        Avatar = Item.Avatar,
                        MessageType = listItem.imgFlag,
                        StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                        FullName = Item.FullName,
                        fileName = fileName,
                        imageSource = image,
                        IsIncoming = false,
                        IsReply = isReply,
                        FullNameReply = fullNameReply,
                        TextReply = textReply
                    };

                    CurrencyList.Add(item);
                    // Runs after the add, because UpdateMessageUnRead reads the sender of the last
                    // row to decide whether to send a seen event. Then the new row is flagged and
                    // scrolled into view.
                    UpdateMessageUnRead(Item.groupId);
                    var last = CurrencyList[CurrencyList.Count()-1];
                    last.FlagReceiMessage = true;
                    GoBottom?.Execute(last);
                }
            }, null);
        }

        /// <summary>
        /// Rebuilds CurrencyList from scratch, which drops any rows already shown. It then reads
        /// one 40-row page at the current offset, which is 0 when called from OnNavigationAsync,
        /// and builds the bubbles the same way LoadMoreMessage does, plus the viewer fields.
        /// </summary>
        async Task getMessaeLocal()
        {
            try
            {
                IsLoadingInit = true;


                CurrencyList = new ObservableCollection<ListMessageDetail>();

                var list_Local = _common.GetDataLocal_Detail(_pageIndex, 40, Item.groupId, _realm);

                if (list_Local?.Count > 0)
                {
                    for (int i = 0; i < list_Local.Count; i++)
                    {
                        var itemNow = new ListMessageDetail();
                        itemNow.MessageType = list_Local[i].MessageType;
                        itemNow.senderID = list_Local[i].senderID;
                        itemNow.Message = list_Local[i].Message;
                        itemNow.MessageID = list_Local[i].MessageID;
                        itemNow.IsDelete = list_Local[i].IsDelete;
                        itemNow.Viewer = list_Local[i].Viewer;
                        itemNow.ViewerNumber = list_Local[i].ViewerNumber;
                        itemNow.Avatar = App._connectAPI.Url_Web + list_Local[i].Avatar?.Replace("~", "");

                        // The row at i == 0 is inserted first, and every later row goes in front
                        // of it, so it ends as the last bubble. Only that bubble can show the seen
                        // mark, which is the same bubble _client_OnReLoadData marks.
                        if (i == 0)
                        {
                            if (list_Local[i].ViewerNumber > 0)
                            {
                                itemNow.IsSeem = true;
                            }
                        }
                        itemNow.StrDate = list_Local[i].StrDate;

                        if (list_Local[i].senderID == IDCrrrent)
                        {
                            itemNow.IsIncoming = true;
                            itemNow.FullName = fullNameCurrent;
                        }
                        else
                        {
                            itemNow.IsIncoming = false;
                            itemNow.FullName = Item.FullName;
                        }




                        if (list_Local[i].MessageType == "0")
                        {
                            if (list_Local[i].Message.IndexOf("☹") != -1)
                            {
                                var chekIsReply = _common.CheckIsReply(list_Local[i].Message);
                                if (chekIsReply != null && chekIsReply.Length > 2)
                                {
                                    itemNow.IsReply = true;
                                    itemNow.FullNameReply = chekIsReply[0];
                                    itemNow.TextReply = chekIsReply[1];
                                    itemNow.Message = chekIsReply[2];
                                }
                            }
                        }
                        else if (list_Local[i].MessageType == "1")
                        {
                            itemNow.Message = App._connectAPI.Url_Web + list_Local[i].Message;
                        }
                        else if (list_Local[i].MessageType == "2")
                        {
                            itemNow.Message = App._connectAPI.Url_Web + list_Local[i].Message;
                            Task.WhenAll(Task.Run(() =>
                            {
                                itemNow.imageSource = Xamarin.Forms.DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(itemNow.Message, 1);
                            }));
                        }
                        else if (list_Local[i].MessageType == "4")
                        {
                            itemNow.Message = App._connectAPI.Url_Web + list_Local[i].Message;
                            // Here a null Message gives a null fileName instead of an exception,
                            // because of the null-conditional call.
                            itemNow.fileName = list_Local[i].Message?.Substring(list_Local[i].Message.LastIndexOf("/") + 1);
                        }

                        itemNow.IsShowDelete = true;
                        CurrencyList.Insert(0, itemNow);
                    }
                    GoBottom?.Execute(CurrencyList.LastOrDefault());
                    IsLoadingInit = false;
                }
                else
                {
                    // With nothing stored locally, LoadMoreMessage runs on a fresh Command. The
                    // list is empty, so its offset is 0: the local query repeats, then the server
                    // branch fetches messages, and its offset-0 path scrolls to the bottom and
                    // marks the chat read.
                    LoadMoreMessage.Execute(null);
                }

                IsLoadingInit = false;

                // Runs after loading so UpdateMessageUnRead sees the last message's sender. With
                // an empty list it does nothing (messages loaded from the server are read in LoadMoreMessage).
                UpdateMessageUnRead(Item.groupId);
            }
            catch (Exception ex)
            {
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        /// <summary>
        /// The public overload pairs the send with whichever bubble is last. It is right only when
        /// the caller has just appended that bubble, as OnClick_SendMessage does.
        /// </summary>
        public void sendMessageAsync(string imgFlag, string tbody)
        {
            sendMessageAsync(imgFlag, tbody, CurrencyList?.LastOrDefault());
        }

        async void sendMessageAsync(string imgFlag, string tbody, ListMessageDetail bubble)
        {
            try
            {
                var title = _common.GetTitleByImgFlag(imgFlag);
                // GetTitleByImgFlag gives the preview text for the message type. An empty result,
                // used for text, falls back to the typed text. This title becomes both the
                // notification body and the conversation-list preview.
                title = title == "" ? TextMessage : title;

                ClassFirebase item_firebase = new ClassFirebase();

                item_firebase.notification = new objNotifis();

                item_firebase.data = new objdata();

                // The bubble is the optimistic row the caller added for this send, held by
                // reference. Later bubbles then don't shift which row gets the server
                // MessageID or the failed flag.

                if (imgFlag == "0" && IsShowReply)
                {
                    // Builds the wire form of a reply. With FullName_Reply "A", TextCopy "hi" and
                    // TextMessage "ok" the body is "A☹hi☹ok". CheckIsReply later splits it back
                    // into name, quoted text and message. Clearing IsShowReply stops the next send
                    // from also being a reply.
                    tbody = FullName_Reply + "☹" + TextCopy + "☹" + TextMessage;
                    IsShowReply = false;
                    item_firebase.data.isReplay = "1";
                }
                item_firebase.notification.body = title;
                item_firebase.notification.title = fullNameCurrent;
                item_firebase.notification.sound = "default";
                // The push payload carries an absolute URL for media, and text as it is. tbody
                // itself stays relative for InsertMessages and for the Realm copy.
                item_firebase.data.text = imgFlag != "0" ? App._connectAPI.Url_Web + tbody : tbody;
                item_firebase.data.imgFlag = imgFlag;
                item_firebase.data.userID = IDCrrrent.ToString();
                item_firebase.data.fullName = fullNameCurrent;
                item_firebase.data.avatar = urlAvatarCurrent;
                item_firebase.data.groupId = Item.groupId.ToString();
                item_firebase.data.groupCode = "6";
                item_firebase.data.groupName = "";
                item_firebase.data.logout = "No";
                item_firebase.data.flagGroup = "0";
                item_firebase.data.receiver_sender = "";

                // Cleared before the first await, so the entry box is already empty when control
                // returns to the caller.
                TextMessage = "";
                // A groupId of 0 means no conversation was resolved, so nothing is posted and the
                // bubble is marked failed right away.
                if (Item.groupId != 0)
                {
                    var resultIsert = await App._connectAPI.InsertMessages(IDCrrrent, donviID, Item.senderid, tbody, imgFlag, Item.groupId, item_firebase);
                    if (resultIsert != null)
                    {
                        // The server id is written into the bubble captured for this send, which
                        // lets FnDeleteMessage find it by MessageID and shows its delete option.
                        bubble.MessageID = resultIsert.MessageID;
                        bubble.IsShowDelete = true;


                        // Conversation summary row for the chat list. It uses the title as the
                        // last-message preview and an accent-free form of the peer's name from
                        // RemoveUnicode.
                        var group_ChatNew = new TinNhanGroup();
                        group_ChatNew.message = title;
                        group_ChatNew.imgFlag = Convert.ToInt32(imgFlag);
                        group_ChatNew.senderid = IDCrrrent;
                        group_ChatNew.receiverid = Item.senderid.ToString();
                        group_ChatNew.Avatar = Item.Avatar;
                        group_ChatNew.FullName = Item.FullName;
                        group_ChatNew.groupId = Item.groupId;
                        group_ChatNew.createDate = DateTime.Now.ToString();
                        group_ChatNew.groupCode = "6";
                        group_ChatNew.groupName = "";
                        group_ChatNew.messageid = resultIsert.MessageID;
                        group_ChatNew.Metatitles = !string.IsNullOrEmpty(Item.FullName) ? App._common.RemoveUnicode(Item.FullName) : "";

                        // Stored in the same relative form that the load code expects. The avatar
                        // has its Url_Web prefix removed, and the loaders add Url_Web again.
                        Messageobj_v2 objMessageLocal = new Messageobj_v2();
                        objMessageLocal.Message = tbody;
                        objMessageLocal.MessageID = resultIsert.MessageID;
                        objMessageLocal.Avatar = urlAvatarCurrent?.Replace(App._connectAPI.Url_Web, "");
                        objMessageLocal.MessageType = imgFlag;
                        objMessageLocal.senderID = IDCrrrent;
                        objMessageLocal.StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture);
                        objMessageLocal.FullName = fullNameCurrent;
                        objMessageLocal.groupId = Item.groupId;

                        item_firebase.data.messageId = resultIsert.MessageID.ToString();

                        // Realm instances are bound to the thread that opened them. The writes,
                        // like the finds and writes in UpdateMessageUnRead and FnDeleteMessage,
                        // are therefore posted to the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _realm.Write(() =>
                            {
                                // Add with update set to true upserts by primary key, so a record
                                // with the same key replaces the stored one instead of adding a
                                // duplicate.
                                _realm.Add(group_ChatNew, true);
                                _realm.Add(objMessageLocal, true);

                            });
                        });
                    }
                    else
                    {
                        // A null insert result means the server did not accept the message. The
                        // bubble is marked failed and nothing is stored locally.
                        bubble.sended = true;
                    }
                }
                else
                {
                    bubble.sended = true;

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Asks the server for the private group between the current user and the peer. A non-null
        /// result overwrites Item.groupId, even when a group id was already set.
        /// </summary>
        async Task GetToken()
        {
            try
            {
                var resultGetToken = await App._connectAPI.Insert_GroupPrivate(IDCrrrent, donviID, Item.senderid.ToString());
                if (resultGetToken != null)
                {
                    Item.groupId = resultGetToken.groupId;
                    
                }
            }
            catch (Exception ex)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// The bubble shows the local file and thumbnail at once. Compression and upload run in the
        /// background, and the message is sent only after both succeed. Either failure sets the
        /// sended flag on this video's bubble.
        /// </summary>
        async Task Video_Up(string path)
        {
            try
            {
                // The compressed copy goes to a new path, and that path, not the original file, is
                // the one uploaded.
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
                    MessageType = "2"
                });
                var videoBubble = CurrencyList.LastOrDefault();
                GoBottom?.Execute(videoBubble);

                Task.Run(async () =>
                {
                    if (await Xamarin.Forms.DependencyService.Get<IMobileFeature>().CompressVideo(path, _folderNew))
                    {
                        var res = await App._connectAPI.UploadFile(_folderNew, "ChatVideo_", true);
                        if (!String.IsNullOrEmpty(res))
                        {
                            // The same trimming as for files: the first and last character of the
                            // upload response are dropped before the path is posted.
                            var fileUrl = res.Substring(1, res.Length - 2);
                            sendMessageAsync("2", fileUrl, videoBubble);
                        }
                        else
                        {
                            videoBubble.sended = true;
                        }
                    }
                    else
                    {
                        videoBubble.sended = true;
                    }
                });
            }
            catch (Exception ex)
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Unlike Video_Up, the upload is awaited, so callers stay busy until the send has started.
        /// The bubble keeps showing the local path.
        /// </summary>
        async Task Image_Up(string path)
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
                    MessageType = "1"
                });
                var imageBubble = CurrencyList.LastOrDefault();
                GoBottom?.Execute(imageBubble);
                var res = await App._connectAPI.UploadFile(path, "ChatImg_", false);
                if (!String.IsNullOrEmpty(res))
                {
                    // Image uploads return a path with "~" removed instead of being trimmed at
                    // both ends: "~/Upload/x.jpg" becomes "/Upload/x.jpg".
                    var fileUrl = res.Replace("~", "");

                    sendMessageAsync("1", fileUrl, imageBubble);
                }
                else
                {
                    imageBubble.sended = true;
                }


            }
            catch (Exception ex)
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Does nothing when the list is empty. Otherwise it marks the group read on the server,
        /// sends a realtime "CHAT" event when the newest message came from the peer and the client
        /// is connected, and then sets the local unread count to 0.
        /// </summary>
        private async void UpdateMessageUnRead(long groupid)
        {
            var userSended = CurrencyList?.LastOrDefault()?.senderID;
            if (userSended.HasValue)
            {
                await App._connectAPI.UpdateMessageUnRead(IDCrrrent, donviID, groupid);
                if (userSended != IDCrrrent)
                {
                    if (App._client.IsConnectedOrConnecting)
                    {
                        var DataReal = new DataRealtime()
                        {
                            loai = "CHAT",
                            Id = 0,
                            groupId = groupid,
                            list = "",
                            userId = IDCrrrent,
                            donviId = 0
                        };
                        App._client.RealTimeToServer(DataReal);
                    }
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    var getGroupId = _realm.Find<TinNhanGroup>(groupid);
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

        async void FnDeleteMessage()
        {
            try
            {
                // The sheet closes before the confirmation dialog, so the dialog is not shown on
                // top of it.
                IsModalCopy = false;
                var confirm = await _common.Confirm("Cảnh báo", "Tin nhắn này sẽ bị xóa vĩnh viễn khỏi cuộc trò chuyện. Bạn có muốn xóa?", "Đồng ý", "Hủy");
                if (confirm)
                {
                    // Deletes the message recorded by ShowSelectMore. A non-empty response counts
                    // as success: the first row with that MessageID is marked deleted, then the
                    // Realm copy is updated on the main thread.
                    var res = await App._connectAPI.DeleteMessage(Item.groupId, messageID, donviID, IDCrrrent);
                    if (!String.IsNullOrEmpty(res))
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
                            if (getMessage != null)
                            {
                                _realm.Write(() =>
                                {
                                    getMessage.IsDelete = true;
                                });
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.Break();
            }
        }

        async void GetCheckOnline()
        {
            // Scans the server's online list for the peer and stops at the first match. An empty
            // or null list leaves IsOnline unchanged.
            var resutl = await App._connectAPI.GetListUserOnline(App._appSetting.DonViID, App._appSetting.UserID);
            if (resutl?.Count > 0)
            {
                foreach (var item in resutl)
                {
                    if (item.Id == Item.senderid)
                    {
                        IsOnline = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// App._client is reached through the static App, so the event subscription would keep this
        /// view model reachable after the page closes. Both handlers are detached here to stop
        /// that.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<objdata>(this, "sendMessage");
            App._client.OnReLoadData -= _client_OnReLoadData;
        }
        #endregion
    }
}
