/*
 * Forwards one item, given by a URL and an image flag, to either a contact or a group chat.
 * Navigation decides which list is shown: contacts copied from the user's local Realm file, or
 * server groups followed by unit entries marked with groupId 0. Both lists are filtered in memory
 * against full copies kept in separate fields. Picking a contact first gets a private group id
 * from Insert_GroupPrivate and then sends through HandleShareImage. Picking a group creates a unit
 * group when needed and sends through SendDataToServer. After a successful send to a non-zero
 * group id, a chat row and a message row are upserted into the same Realm.
 */
using Akavache;
using JalleVia.Commons;
using JalleVia.HttpConnect;
using JalleVia.Models.Chats;
using JalleVia.Models.Main;
using JalleVia.Models.Realm_data;
using NugetNavigation;
using Newtonsoft.Json;
using Realms;
using Plugin.FirebasePushNotification;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalleVia.ViewModels.Chats.Modal
{
    internal class Chat_ShareText_ImageViewModel : ViewModelBase
    {

        #region thuộc tính
        bool _isHave_User;
        bool _showListUser;
        bool _showListGroup;


        public bool ShowListUser { get => _showListUser; set => SetProperty(ref _showListUser, value); }
        public bool ShowListGroup { get => _showListGroup; set => SetProperty(ref _showListGroup, value); }
        public bool IsHave_User { get => _isHave_User; set => SetProperty(ref _isHave_User, value); }

        bool _isHave_Nhom;
        public bool IsHave_Nhom { get => _isHave_Nhom; set => SetProperty(ref _isHave_Nhom, value); }

        ICommon _common;

        /// <summary>
        /// Full contact list kept for searching while Items holds filtered copies; stays null when
        /// the Realm has no contacts.
        /// </summary>
        private List<DanhBaObject> _itemsAll;
        /// <summary>
        /// _dsNhomAll holds only the server groups and is what SearchCommandNhom filters;
        /// _dsNhomFull also holds the unit entries and is what an empty search restores.
        /// </summary>
        private List<resultDanhSachNhom> _dsNhomAll;
        private List<resultDanhSachNhom> _dsNhomFull;

        private ObservableCollection<DanhBaObject> _itens;
        public ObservableCollection<DanhBaObject> Items { get => _itens; set => SetProperty(ref _itens, value); }

        private ObservableCollection<resultDanhSachNhom> _dsNhom;
        public ObservableCollection<resultDanhSachNhom> DanhSachNhom { get => _dsNhom; set => SetProperty(ref _dsNhom, value); }

        /// <summary>
        /// Last normalised search text, shared by both search commands.
        /// </summary>
        private string _keyword;
        

        /// <summary>
        /// These four values are read once when the view model is built, so later changes in
        /// App._appSetting are not seen by this instance.
        /// </summary>
        long IDCrrrent = App._appSetting.UserID;
        long donviID = App._appSetting.DonViID;
        string fullNameCurrent = App._appSetting.FullName;
        string urlAvatarCurrent = App._appSetting.URLAvatar;

        /// <summary>
        /// Opens a Realm file named after the current user name, e.g. user "abc" opens "abc.db";
        /// contacts are read from it and sent messages are written to it.
        /// </summary>
        Realm _realm = Realm.GetInstance($"{App._appSetting.UserName}.db");

        #endregion

        #region khởi tạo và các thao tác ban đầu
        public Chat_ShareText_ImageViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            _common = common;

            // Created here so getDSNhom can append unit entries even when the server returns no
            // groups.
            DanhSachNhom = new ObservableCollection<resultDanhSachNhom>();
        }
        #endregion

        string urlImage;
        string imgFlag;
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Without "myUrl" nothing is loaded and neither list is shown. With it, "img" is read
            // too, and "typeShow" equal to "Users" selects contacts while any other value selects
            // groups.
            if (parameters.ContainsKey("myUrl"))
            {
                urlImage = parameters["myUrl"].ToString();
                imgFlag = parameters["img"].ToString();
                if (parameters["typeShow"]?.ToString() == "Users")
                {
                    ShowListUser = true;
                    getDSUsers();
                }
                else
                {
                    ShowListGroup = true;
                    getDSNhom();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Runs synchronously despite async void. It reads every DanhBaRealm and copies each field
        /// into a new DanhBaObject, so the bound list and the search work on these copies.
        /// </summary>
        private async void getDSUsers()
        {
            var lstDanhBa = _realm.All<DanhBaRealm>().ToList();
            List<DanhBaObject> lstDB = new List<DanhBaObject>();
            if (lstDanhBa?.Count > 0)
            {
                foreach (var item in lstDanhBa)
                {
                    lstDB.Add(new DanhBaObject()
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
                        UserPortal = item.UserPortal,
                    });
                }
            }
            // An empty database leaves both Items and _itemsAll unassigned.
            if (lstDB?.Count > 0)
            {
                _itemsAll = lstDB;
                Items = new ObservableCollection<DanhBaObject>(lstDB);
            }
        }
        /// <summary>
        /// Makes two calls in sequence, the user's groups and then the units. Each unit is appended
        /// with groupId 0, groupCode "2", intPhongBan as text in counter and the unit id in ID;
        /// SelectedGroup treats groupId 0 as a group still to be created.
        /// </summary>
        private async void getDSNhom()
        {
            var res = await App._connectAPI.GetListGroup(IDCrrrent, donviID);
            if (res?.Count > 0)
            {
                _dsNhomAll = res;
                DanhSachNhom = new ObservableCollection<resultDanhSachNhom>(res);
            }
            var listDonVi = await App._connectAPI.GetListdonVi();
            if (listDonVi?.Count > 0)
            {
                foreach (var item in listDonVi)
                {
                    DanhSachNhom.Add(new resultDanhSachNhom()
                    {
                        groupId = 0,
                        groupName = item.TenDonVi,
                        groupCode = "2",
                        counter = item.intPhongBan+"",
                        ID = item.DonViID
                    });
                }
            }
            // Snapshot taken after both steps; its items are the same objects as in DanhSachNhom,
            // so in-place updates from SelectedGroup show in both.
            _dsNhomFull = DanhSachNhom.ToList();
        }
        #region tìm kiếm người dùng(user)
        public Command SearchCommand => new Command<string>((value) =>
        {
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // The query is lowercased and then passed to RemoveUnicode, while each
                    // FullName goes through RemoveUnicode and then ToLower. A contact matches when
                    // its name contains the query anywhere, and matches are ordered by FullName.
                    var valueLowCase = App._common.RemoveUnicode(value.ToLower());
                    _keyword = valueLowCase;
                    var lst = _itemsAll.Where(x => (_common.RemoveUnicode(x.FullName)).ToLower().Contains(_keyword)).OrderBy(x => x.FullName)?.ToList();
                    if (lst != null && lst?.Count > 0)
                    {
                        IsHave_User = true;
                        Items = new ObservableCollection<DanhBaObject>(lst);
                    }
                    else
                    {
                        // No match sets IsHave_User false but keeps the previous Items list on
                        // screen.
                        IsHave_User = false;
                    }
                }
                else
                {
                    // An empty query restores the full list and leaves IsHave_User unchanged.
                    Items = new ObservableCollection<DanhBaObject>(_itemsAll);
                }

            }
            catch (Exception)
            {
                Debugger.Break(); ;
            }
        });
        #endregion

        #region tìm kiếm nhóm(group)
        public Command SearchCommandNhom => new Command<string>((value) =>
        {
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    var valueLowCase = App._common.RemoveUnicode(value.ToLower());
                    _keyword = valueLowCase;
                    // Filters only _dsNhomAll, so unit entries never appear in filtered results;
                    // matches are ordered by groupId, largest first.
                    var lst = _dsNhomAll.Where(x => (_common.RemoveUnicode(x.groupName)).ToLower().Contains(_keyword)).OrderByDescending(x => x.groupId)?.ToList();
                    if (lst?.Count > 0)
                    {
                        IsHave_Nhom = true;
                        DanhSachNhom = new ObservableCollection<resultDanhSachNhom>(lst);
                    }
                    else
                    {
                        // No match clears IsHave_Nhom and leaves DanhSachNhom as it was.
                        IsHave_Nhom = false;
                    }
                }
                else
                {
                    // Clearing the search restores the server groups together with the unit
                    // entries.
                    DanhSachNhom = new ObservableCollection<resultDanhSachNhom>(_dsNhomFull ?? new List<resultDanhSachNhom>());
                }

            }
            catch (Exception)
            {
                Debugger.Break(); ;
            }
        });
        #endregion

        #region chọn người để share
        public Command SelectedPerson
        {
            get
            {
                return new Command<DanhBaObject>(async (item) =>
                {
                    try
                    {
                        if (!IsBusy)
                        {
                            IsBusy = true;

                            _common.ShowLoading("Đang gửi...");

                            // The user id is passed as a string, and the returned object carries
                            // the id of the private group used for the share; a null result sends
                            // nothing but still hides the loading indicator and clears IsBusy.
                            var tk = await App._connectAPI.Insert_GroupPrivate(IDCrrrent, donviID, item.UserId.ToString());
                            if (tk != null)
                            {
                                var grId = tk.groupId;
                                // UserId goes through its string form to become a long;
                                // HandleShareImage catches its own exceptions, so this catch does
                                // not see them.
                                await HandleShareImage(long.Parse(item.UserId.ToString()), item.FullName, item.UrlImage, grId);
                            }
                            _common.HideLoading();
                            IsBusy = false;
                        }
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        _common.HideLoading();
                        Debugger.Break(); ;
                    }
                });
            }
        }
        #endregion

        #region chọn group để share
        public Command SelectedGroup
        {
            get
            { 
                return new Command<resultDanhSachNhom>(async (item) =>
                {
                    try
                    {
                        if (!IsBusy )
                        {
                            IsBusy = true;
                            _common.ShowLoading("Đang gửi...");
                            // groupId 0 marks a unit entry from getDSNhom, so a group is created
                            // first. It is named after the unit and the current user, e.g. unit
                            // "X" and user "Y" give "X(Y)", and counter is turned back into an
                            // int.
                            if (item.groupId == 0)
                            {
                                string groupname = item.groupName + "(" + App._appSetting.FullName + ")";
                                var res = await App._connectAPI.CreateGroupDonVi(groupname, Convert.ToInt32(item.counter), item.ID + "", App._appSetting.UserID, App._appSetting.DonViID);
                                if (res != null)
                                {
                                    // The entry is updated in place with the server's name and id,
                                    // so a later tap on it skips creation and goes straight to
                                    // SendDataToServer.
                                    item.groupName = res.groupName;
                                    item.groupId = res.groupId;

                                    // SendDataToServer is async void and not awaited, so IsBusy
                                    // below is cleared while the send may still be running; that
                                    // method hides the loading indicator itself.
                                    SendDataToServer(item);
                                }
                                else
                                {
                                    _common.HideLoading();
                                }
                            }
                            else
                            {
                                SendDataToServer(item);

                            }
                            IsBusy = false; 
                        }
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        _common.HideLoading();
                        Debugger.Break(); ;
                    }
                });
            }
        }
        #endregion
        /// <summary>
        /// Posts the shared item to a group with groupCode "2" and a push payload. On success it
        /// shows a toast and, for a non-zero groupId, upserts a TinNhanGroup row and a
        /// Messageobj_v2 row into Realm.
        /// </summary>
        public async void SendDataToServer(resultDanhSachNhom item)
        {
            // Every occurrence of App._connectAPI.Url_Web is removed, so a URL that starts with it
            // becomes the part after it; this relative form is what is sent and stored.
            string UrlImage = urlImage.Replace(App._connectAPI.Url_Web, "");


            // The notification body is the title for imgFlag when one exists, otherwise the
            // relative path.
            var textBody = _common.GetTitleByImgFlag(imgFlag);
            if (string.IsNullOrEmpty(textBody))
            {
                textBody = UrlImage;
            }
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

            // The MessageID returned by this call is what both local rows below use.
            var res = await App._connectAPI.InsertMessageInGroup(IDCrrrent, Convert.ToInt64(donviID), IDCrrrent, "", UrlImage, imgFlag, item.groupId, item.groupCode, item_firebase);
            if (res != null)
            {
                _common.Toast("Đã chuyển đến " + item.groupName, 2000, 3, "", "");

                if (item.groupId != 0)
                {
                    // Chat-list row: message holds the notification text, Avatar is the fixed
                    // "group.png", and Metatitles is the group name passed through RemoveUnicode.
                    var objectNew = new TinNhanGroup()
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
                        messageid = res.MessageID,
                        Metatitles = !string.IsNullOrEmpty(item.groupName)?App._common.RemoveUnicode(item.groupName):"",
                    };


                    // Message row: keeps the relative path, with imgFlag as MessageType; StrDate
                    // uses "HH:mm dd/MM" with the invariant culture, e.g. 14:05 on 3 July gives
                    // "14:05 03/07".
                    var objMessageLocal = new Messageobj_v2()
                    {
                        Message = UrlImage,
                        MessageID = res.MessageID,
                        Avatar = urlAvatarCurrent?.Replace(App._connectAPI.Url_Web, ""),
                        MessageType = imgFlag,
                        senderID = IDCrrrent,
                        StrDate = DateTime.Now.ToString("HH:mm dd/MM", System.Globalization.CultureInfo.InvariantCulture),
                        FullName = fullNameCurrent,
                        groupId = item.groupId
                    };
                    item_firebase.data.messageId = res.MessageID.ToString();
                    // Realm writes are posted to the UI thread; update: true replaces any stored
                    // object that has the same primary key instead of failing on it.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _realm.Write(() =>
                        {
                            _realm.Add(objectNew, update: true);
                            _realm.Add(objMessageLocal, update: true);
                        });
                    });
                    // On success with a non-zero groupId the loading indicator is hidden here;
                    // a failed insert hides it below.
                    _common.HideLoading();
                }
            }
            else
            {
                _common.HideLoading();
            }
        }

        /// <summary>
        /// Shares with one contact through the private group id from SelectedPerson, using
        /// groupCode "6" and an empty group name; when the id is the current user's own, nothing
        /// happens.
        /// </summary>
        private async Task HandleShareImage(long id, string fullName, string avatar, long groupId)
        {
            // Uses its own Common instance for the title lookup and the toast rather than the
            // injected _common.
            ICommon _common = new Common();
            try
            {
                if (id != IDCrrrent)
                {
                    string UrlImage = urlImage.Replace(App._connectAPI.Url_Web, "");


                    var textBody = _common.GetTitleByImgFlag(imgFlag);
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
                    item.data.groupCode = "6";
                    item.data.groupName = "";
                    item.data.logout = "No";
                    item.data.flagGroup = "0";


                    // Unlike the group path, InsertMessages takes the recipient's user id directly
                    // along with the private group id.
                    var res = await App._connectAPI.InsertMessages(IDCrrrent, Convert.ToInt64(donviID), id, UrlImage, imgFlag, groupId, item);
                    if (res != null)
                    {
                        _common.Toast("Đã chuyển đến " + fullName, 2000, 3, "", "");
                        if (id != IDCrrrent)
                        {
                            // Unlike the group path, message holds the relative path, receiverid
                            // holds the contact id and Avatar holds the contact's image.
                            var objectNew = new TinNhanGroup()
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
                                messageid = res.MessageID,
                                Metatitles = !string.IsNullOrEmpty(fullName)?App._common.RemoveUnicode(fullName):"",
                            };

                            var objMessageLocal = new Messageobj_v2()
                            {
                                Message = UrlImage,
                                MessageID = res.MessageID,
                                Avatar = urlAvatarCurrent?.Replace(App._connectAPI.Url_Web, ""),
                                MessageType = imgFlag,
                                senderID = IDCrrrent,
                                StrDate = DateTime.Now.ToString("HH:mm dd/MM", System.Globalization.CultureInfo.InvariantCulture),
                                FullName = fullNameCurrent,
                                groupId = groupId
                            };
                            item.data.messageId = res.MessageID.ToString();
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
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, after which the caller still hides the
                // loading indicator and clears IsBusy.
                Console.WriteLine("share " + ex.ToString());
            }
        }

    }
}
