/*
 * Lets the user forward an image, received through navigation as a URL plus an image flag, to a
 * recent person or group chat. On navigation it reads those parameters and fills two short lists
 * from the local chat history in a per-user Realm database: up to five people and up to five
 * groups. Picking a person first asks the server for a private group with that user and then
 * sends. Picking a group sends straight away. Each accepted send builds a push payload, calls the
 * API, shows a toast and upserts a conversation summary and a message record into Realm, while
 * GoShareImage passes the same image on to another share page.
 */
using JalleVia.Commons;
using ShareXayDung.Models;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Realm_data;
using JalleVia.ViewModels.Chats.Modal;
using NugetNavigation;
using Realms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Chats
{
    /// <summary>
    /// Every command is gated on IsBusy, so taps made while a send or navigation is still running
    /// are ignored.
    /// </summary>
    public class ChatSharedImageViewModel : ViewModelBase
    {
        ObservableCollection<Models.Main.DanhBaObject> _itens;
        ObservableCollection<resultDanhSachNhom> _dsNhom;
        bool _isHave_User;
        bool _isHave_Nhom;
        ICommon _common;
        private string _keyword;
        /// <summary>
        /// The setters raise change notifications through SetProperty. DownloadDataAsync only ever
        /// sets these flags to true, so an empty list leaves a flag at its earlier value.
        /// </summary>
        public bool IsHave_User { set { SetProperty(ref _isHave_User, value); } get { return _isHave_User; } }
        public bool IsHave_Nhom { set { SetProperty(ref _isHave_Nhom, value); } get { return _isHave_Nhom; } }
        /// <summary>
        /// Both lists are replaced as whole collections rather than changed in place, so the setter
        /// raises OnPropertyChanged to make bindings pick up the new instance.
        /// </summary>
        public ObservableCollection<Models.Main.DanhBaObject> Items { get { return _itens; } set { _itens = value; OnPropertyChanged("Items"); } }
        public ObservableCollection<resultDanhSachNhom> DanhSachNhom { get { return _dsNhom; } set { _dsNhom = value; OnPropertyChanged("DanhSachNhom"); } }

        /// <summary>
        /// Opened when the view model is constructed, on a database file named after the signed-in
        /// user. All history reads and message writes in this class go through this one instance.
        /// </summary>
        Realm _realm = Realm.GetInstance(App._appSetting.UserName + ".db");
        /// <summary>
        /// Set from navigation parameters. Both stay empty strings if "myUrl" was not passed, and
        /// any send then uses those empty values.
        /// </summary>
        private string urlImage = "";
        private string imgFlag = "";
        /// <summary>
        /// Session values are copied once at construction, so later changes to App._appSetting are
        /// not seen here.
        /// </summary>
        long IDCrrrent = App._appSetting.UserID;
        long donviID = App._appSetting.DonViID;
        string fullNameCurrent = App._appSetting.FullName;
        string urlAvatarCurrent = App._appSetting.URLAvatar;
        public ChatSharedImageViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            _common = common;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // "img" is read only inside the "myUrl" check, so the caller is expected to pass both
            // keys together.
            if (parameters.ContainsKey("myUrl"))
            {
                urlImage = parameters["myUrl"].ToString();
                imgFlag = parameters["img"].ToString();
            }
            // Runs synchronously despite its name, so both lists are filled before the base
            // handler runs, and they are rebuilt on every navigation.
            DownloadDataAsync(IDCrrrent);

            return base.OnNavigationAsync(parameters, navigationType);
        }
        public Command SelectedPerson
        {
            get
            {
                // A new Command is built on each get. Its parameter is the tapped contact.
                return new Command<Models.Main.DanhBaObject>(async (item) =>
                {
                    try
                    {
                        if (!IsBusy)
                        {
                            IsBusy = true;
                            _common.ShowLoading("Đang gửi...");
                            // insert nhóm
                            ListToken resultGroup = await  App._connectAPI.Insert_GroupPrivate(IDCrrrent, donviID, item.UserId.ToString());
                            if(resultGroup != null)
                            {
                                long groupid = resultGroup.groupId;
                                // HandleShareImage catches its own exceptions, so a failed send
                                // there still reaches HideLoading and the IsBusy reset.
                                await HandleShareImage(long.Parse(item.UserId.ToString()), item.FullName, item.UrlImage, groupid);
                            }
                            _common.HideLoading();
                            IsBusy = false;
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure resets IsBusy and hides the overlay so the page can be used
                        // again.
                        IsBusy = false;
                        _common.HideLoading();
                        Debugger.Break();
                    }

                });
            }
        }
        public Command SelectedGroup
        {
            get
            {
                // Same busy-gated pattern as SelectedPerson, except that no private group is
                // requested: the tapped group's own id and code are used.
                return new Command<resultDanhSachNhom>(async (item) =>
                {
                    try
                    {
                        if (!IsBusy)
                        {
                            IsBusy = true;
                            _common.ShowLoading("Đang gửi...");
                            // Strips the web base URL so the server and the local store keep a
                            // relative path. For example, Url_Web followed by "/img/a.jpg" becomes
                            // "/img/a.jpg".
                            string UrlImage = urlImage.Replace(App._connectAPI.Url_Web, "");
                            // set message start
                            string textBody = _common.GetTitleByImgFlag(imgFlag);
                            if (string.IsNullOrEmpty(textBody))
                            {
                                textBody = UrlImage;
                            }
                            // In the push payload, notification holds what the device displays,
                            // and data carries the sender, image and group fields under group code
                            // "2".
                            ClassFirebase item_firebase = new ClassFirebase();
                            item_firebase.notification = new objNotifis();
                            item_firebase.notification.body = textBody;
                            item_firebase.notification.title = fullNameCurrent;
                            item_firebase.notification.sound = "default";
                            item_firebase.data = new objdata();
                            item_firebase.data.text = UrlImage;
                            item_firebase.data.imgFlag = imgFlag;
                            item_firebase.data.userID = IDCrrrent.ToString();
                            item_firebase.data.fullName = fullNameCurrent;
                            item_firebase.data.avatar = urlAvatarCurrent;
                            item_firebase.data.groupId = item.groupId.ToString();
                            item_firebase.data.groupCode = "2";
                            item_firebase.data.groupName = item.groupName;
                            item_firebase.data.logout = "No";
                            item_firebase.data.flagGroup = "0";
                            // set message end

                            ResultInsertMessage resultThreat = await App._connectAPI.InsertMessageInGroup
                                (IDCrrrent, donviID, IDCrrrent, "", UrlImage, imgFlag, item.groupId, item.groupCode, item_firebase);
                            // A non-null result means the API accepted the message. Its MessageID
                            // ties together the two local records built below.
                            if (resultThreat != null)
                            {
                                // The summary row built next stores the readable textBody as its
                                // message. Convert.ToInt32 throws on a non-numeric imgFlag, which
                                // sends control to the catch block with nothing written.
                                _common.Toast("Đã chuyển đến " + item.groupName, 2000, 3, "", "");
                                //realm
                                TinNhanGroup objectNew = new TinNhanGroup
                                {
                                    message = textBody,
                                    imgFlag = Convert.ToInt32(imgFlag),
                                    senderid = IDCrrrent,
                                    receiverid = "",
                                    Avatar = "group.png",
                                    FullName = item.groupName,
                                    groupId = item.groupId,
                                    createDate = DateTime.Now.ToString(),
                                    groupCode = "2",
                                    groupName = item.groupName,
                                    FlagIDGroup = 0,
                                    NotExist = 1,
                                    messageid = resultThreat.MessageID,
                                    Metatitles = !string.IsNullOrEmpty(item.groupName) ? App._common.RemoveUnicode(item.groupName) : ""
                                };
                                // This is the in-conversation message record. The avatar is stored
                                // as a relative path, and the time is formatted as hour:minute
                                // day/month, for example 14:05 03/07.
                                Messageobj_v2 objMessageLocal = new Messageobj_v2
                                {
                                    Message = UrlImage,
                                    MessageID = resultThreat.MessageID,
                                    Avatar = urlAvatarCurrent?.Replace(App._connectAPI.Url_Web, ""),
                                    MessageType = imgFlag,
                                    senderID = IDCrrrent,
                                    StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                                    FullName = fullNameCurrent,
                                    groupId = item.groupId
                                };

                                item_firebase.data.messageId = resultThreat.MessageID.ToString();

                                // A Realm instance can only be used on the thread that opened it.
                                // The write is therefore posted to the main thread instead of
                                // running on whatever thread the await resumed on.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    _realm.Write(() =>
                                    {
                                        // update: true upserts, so an existing object with the
                                        // same primary key is overwritten rather than raising a
                                        // duplicate-key error.
                                        _realm.Add(objectNew, update: true);
                                        _realm.Add(objMessageLocal, update: true);
                                    });
                                });
                            }
                            // Also runs after a null API result, so the overlay closes whenever no
                            // exception occurred.
                            _common.HideLoading();
                            IsBusy = false;
                        }
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        _common.HideLoading();
                        Debugger.Break();
                    }
                });
            }
        }
        public Command GoShareImage
        {
            get
            {
                // Does not send anything itself. It forwards the current image URL and flag to the
                // next share page.
                return new Command<string>(async (item) =>
                 {
                     if (!IsBusy)
                     {
                         IsBusy = true;
                         NavigationParameters pram = new NavigationParameters();
                         pram.Add("myUrl", urlImage);
                         pram.Add("img", imgFlag);
                         // typeShow is the command parameter from the view, passed on unchanged.
                         pram.Add("typeShow", item);
                         await NavigationService.NavigateToAsync(typeof(Chat_ShareText_ImageViewModel), pram);
                         IsBusy = false;
                     }
                 });
            }
        }
        /// <summary>
        /// Clears both lists first, so the bindings show empty lists until, or unless, matching
        /// history entries are found.
        /// </summary>
        private void DownloadDataAsync(long IDCrrrent)
        {
            Items = new ObservableCollection<Models.Main.DanhBaObject>();
            DanhSachNhom = new ObservableCollection<resultDanhSachNhom>();
            try
            {
                // An empty keyword asks for the stored history without filtering. The order of the
                // returned list decides which five entries of each kind appear.
                List<LichSuModel> resultList = _common.GetDataLocal("", _realm);
                List<Models.Main.DanhBaObject> listUser = new List<Models.Main.DanhBaObject>();
                List<resultDanhSachNhom> listNhom = new List<resultDanhSachNhom>();
                if (resultList?.Count > 0)
                {
                    int countUser = 0;
                    int countNhom = 0;
                    for (int i = 0; i < resultList.Count; i++)
                    {
                        // Code "6" is the same group code HandleShareImage stores for sends to a
                        // person. The list needs the other participant's id, not necessarily the
                        // sender's.
                        if (resultList[i].groupCode == "6")
                        {
                            long id_uers = resultList[i].senderid;
                            if (resultList[i].senderid == IDCrrrent)
                            {
                                // When the current user sent the last message, the other id is
                                // taken from receiverid by removing the current id and its comma.
                                // With IDCrrrent 12, "12,34" and "34,12" both become "34". A null
                                // receiverid converts to 0.
                                id_uers = Convert.ToInt64(resultList[i].receiverid?.Replace(IDCrrrent.ToString() + ",", "")?.Replace("," + IDCrrrent.ToString(), ""));
                            }
                            countUser++;
                            listUser.Add(new Models.Main.DanhBaObject()
                            {
                                UserId = id_uers,
                                FullName = resultList[i].FullName,
                                UrlImage = resultList[i].Avatar
                            });
                            // Stops after five people. The group pass below rescans the whole list
                            // on its own.
                            if (countUser == 5)
                            {
                                break;
                            }
                        }
                    }
                    for (int i = 0; i < resultList.Count; i++)
                    {
                        // Code "2" matches what SelectedGroup writes for group sends.
                        if (resultList[i].groupCode == "2")
                        {
                            countNhom++;
                            listNhom.Add(new resultDanhSachNhom()
                            {
                                groupId = resultList[i].groupId,
                                groupCode = resultList[i].groupCode,
                                groupName = resultList[i].groupName
                            });
                            if (countNhom == 5)
                            {
                                break;
                            }
                        }
                    }
                    // The flags and collections are updated only when at least one match exists.
                    if (listUser?.Count > 0)
                    {
                        IsHave_User = true;
                        Items = new ObservableCollection<Models.Main.DanhBaObject>(listUser);
                    }
                    if (listNhom?.Count > 0)
                    {
                        IsHave_Nhom = true;
                        DanhSachNhom = new ObservableCollection<resultDanhSachNhom>(listNhom);
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions during loading are swallowed, leaving whatever lists were assigned
                // before the failure.
                Debugger.Break();
            }

        }
        /// <summary>
        /// Sends the image to one person inside the private group obtained by SelectedPerson, then
        /// records it locally in the same way as the group path.
        /// </summary>
        private async Task HandleShareImage(long id, string fullName, string avatar, long groupId)
        {
            // A local Common instance is used here instead of the injected _common field.
            ICommon _common = new Common();
            try
            {
                // If the chosen person is the current user, the method does nothing: no API call
                // and no toast.
                if (id != IDCrrrent)
                {
                    string UrlImage = urlImage.Replace(App._connectAPI.Url_Web, "");
                    // set message start
                    string textBody = _common.GetTitleByImgFlag(imgFlag);
                    if (string.IsNullOrEmpty(textBody))
                    {
                        textBody = UrlImage;
                    }
                    ClassFirebase item = new ClassFirebase();
                    item.notification = new objNotifis();
                    item.notification.body = textBody;
                    item.notification.title = fullNameCurrent;
                    item.notification.sound = "default";
                    item.data = new objdata();
                    item.data.text = UrlImage;
                    item.data.imgFlag = imgFlag;
                    item.data.userID = IDCrrrent.ToString();
                    item.data.fullName = fullNameCurrent;
                    item.data.avatar = urlAvatarCurrent;
                    item.data.groupId = groupId.ToString();
                    // Group code "6" and an empty groupName match the person entries that
                    // DownloadDataAsync reads back from history.
                    item.data.groupCode = "6";
                    item.data.groupName = "";
                    item.data.logout = "No";
                    item.data.flagGroup = "0";

                    // Addresses the receiver's user id directly, together with the private
                    // groupId, instead of calling InsertMessageInGroup.
                    ResultInsertMessage resultThreat = await App._connectAPI.InsertMessages(IDCrrrent, donviID, id, UrlImage, imgFlag, groupId, item);
                    if (resultThreat != null)
                    {
                        // Unlike the group path, the summary row below stores the relative image
                        // path as its message, and receiverid holds the other user's id.
                        _common.Toast("Đã chuyển đến " + fullName, 2000, 3, "", "");
                        //realm
                        TinNhanGroup objectNew = new TinNhanGroup
                        {
                            message = UrlImage,
                            imgFlag = Convert.ToInt32(imgFlag),
                            senderid = IDCrrrent,
                            receiverid = id.ToString(),
                            Avatar = avatar,
                            FullName = fullName,
                            groupId = groupId,
                            createDate = DateTime.Now.ToString(),
                            groupCode = "6",
                            groupName = "",
                            messageid = resultThreat.MessageID,
                            Metatitles = !string.IsNullOrEmpty(fullName) ? App._common.RemoveUnicode(fullName) : ""
                        };
                        Messageobj_v2 objMessageLocal = new Messageobj_v2
                        {
                            Message = UrlImage,
                            MessageID = resultThreat.MessageID,
                            Avatar = urlAvatarCurrent?.Replace(App._connectAPI.Url_Web, ""),
                            MessageType = imgFlag,
                            senderID = IDCrrrent,
                            StrDate = DateTime.Now.ToString("HH:mm dd/MM", CultureInfo.InvariantCulture),
                            FullName = fullNameCurrent,
                            groupId = groupId
                        };

                        item.data.messageId = resultThreat.MessageID.ToString();

                        // The Realm write is posted to the main thread for the same
                        // thread-confinement reason as in SelectedGroup.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            _realm.Write(() =>
                            {
                                _realm.Add(objectNew, update: true);
                                _realm.Add(objMessageLocal, update: true);
                            });
                        });

                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions are only written to the console. Control then returns normally to
                // SelectedPerson, which hides the overlay and clears IsBusy.
                Console.WriteLine("share " + ex.ToString());
            }
        }
    }
}
