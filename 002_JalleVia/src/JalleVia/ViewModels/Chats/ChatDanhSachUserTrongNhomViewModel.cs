/*
 * Lists the members of a chat group and opens a private chat with a tapped member. When the group
 * id is -1, it lists every row from the local IDanhBaSQLite store instead. OnNavigatedTo reads the
 * group model and edit flag from the navigation parameters, then starts GetListData, which fills
 * both dataAll and the bound Items. The search command filters dataAll into a fresh Items
 * collection, so the unfiltered list is still there when the search is cleared. The search, tap
 * and settings commands each check IsBusy first, so while one is running the others return without
 * acting.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.DanhBa;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Chats
{
    public class ChatDanhSachUserTrongNhomViewModel : ViewModelBase
    {
        IDanhBaSQLite _danhbasqlite;
        /// <summary>
        /// Current user and unit ids, copied from app settings in the constructor.
        /// </summary>
        long IDCrrrent;
        long donviID;
        /// <summary>
        /// Group received as "infoGroup"; its groupId picks the data source in GetListData, and its
        /// fields feed EventGoSetting.
        /// </summary>
        LichSuModel LichSuModel;
        public ObservableCollection<ListUser> Items
        {
            get => _item; set => SetProperty(ref _item, value);
        }
        /// <summary>
        /// Full result of the last load; search filters this list rather than Items.
        /// </summary>
        List<ListUser> dataAll;
        bool _isEdit;
        public bool IsEdit { get => _isEdit; set => SetProperty(ref _isEdit, value); }

        public Command ItemTappedCommand
        {
            get
            {
                // A new command is built on every get; the tap handler is started without being
                // awaited and relies on its own IsBusy check.
                return new Command<ListUser>((obj) =>
                {
                    HandleGoChatPrivatedAsync(obj);
                });
            }
        }
        public ChatDanhSachUserTrongNhomViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings,
            IDanhBaSQLite danhBaSQLite) : base(navigationService, common, appSettings)
        {
            _danhbasqlite = danhBaSQLite;
            // The ids are read once here, so a later change to the settings is not seen by this
            // instance.
            IDCrrrent = _appSetting.UserID;
            donviID = _appSetting.DonViID;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey("infoGroup"))
            {
                LichSuModel = (LichSuModel)parameters["infoGroup"];
            }
            if (parameters.ContainsKey("IsEdit"))
            {
                IsEdit = (bool)parameters["IsEdit"];
            }
            // Runs after the parameters are read because the load branches on LichSuModel.groupId;
            // it is async void, so this method returns before the data arrives.
            GetListData();
        }

        private ObservableCollection<ListUser> _item;
        //====================tim kiem====================================
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((text) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsLoading = true;
                    if (!string.IsNullOrEmpty(text))
                    {
                        // The keyword is lowercased before RemoveUnicode, while each name goes
                        // through RemoveUnicode and is then lowercased, and the match is a
                        // substring test.
                        var keyword = _common.RemoveUnicode(text.ToLower());
                        var data = (dataAll ?? new List<ListUser>()).Where(x => _common.RemoveUnicode(x.FullName).ToLower().Contains(keyword))?.ToList();
                        Items = new ObservableCollection<ListUser>(data);
                    }
                    else
                    {
                        // Empty or null text restores the full list.
                        Items = new ObservableCollection<ListUser>(dataAll ?? new List<ListUser>());
                    }
                    IsLoading = false;
                    IsBusy = false;
                });
            }
        }
        async void GetListData()
        {
            IsLoading = true;
            try
            {
                List<ListUser> data = new List<ListUser>();
                // -1 selects the local contact list; these rows get the combined position and
                // department label but no creator flag and no avatar prefix.
                if (LichSuModel.groupId == -1)
                {
                    var t = await _danhbasqlite.GetItemsAsync();
                    foreach (var item in t)
                    {
                        data.Add(new ListUser
                        {
                            Id = item.UserId,
                            FullName = item.FullName,
                            Avatar = item.Avatar,
                            TenPhongBan = item.TenChucVu + " - " + item.TenPhongBan
                        });
                    }
                }
                else
                {
                    // Server rows are fetched by current user, unit and group id and projected
                    // into new ListUser objects.
                    data = (await _connectAPI.GetListUserByGroupId_ListUser(IDCrrrent, donviID, LichSuModel.groupId))?.Select(x => new ListUser { Id = x.Id, idFlag = x.idFlag, FullName = x.FullName, Avatar = x.Avatar, TenChucVu = x.TenChucVu, TenPhongBan = x.TenPhongBan }).ToList();
                    if (data != null && data.Count > 0)
                    {
                        foreach (var item in data)
                        {
                            // The member whose Id equals idFlag is marked as the group's creator.
                            if (item.Id == item.idFlag)
                            {
                                item.isCreate = true;
                            }
                            item.TenPhongBan = item.TenChucVu + " - " + item.TenPhongBan;
                            // Relative avatar paths become absolute: "~/a.png" turns into Url_Web
                            // + "/a.png".
                            item.Avatar = _connectAPI.Url_Web + item.Avatar?.Replace("~", "");
                        }
                    }
                }
                // dataAll and Items get the same rows, and Items is a new collection, so any
                // earlier search filter is dropped.
                dataAll = data;
                Items = new ObservableCollection<ListUser>(data);
                IsLoading = false;
            }
            catch (System.Exception ex)
            {
                // The error is reported to App Center, and loading is cleared so the indicator
                // stops.
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
                IsLoading = false;
            }
        }

        private async Task HandleGoChatPrivatedAsync(ListUser item)
        {
            if (!IsBusy)
            {
                IsBusy = true;
                ListUser _item = item;
                // Tapping your own entry only toggles IsBusy.
                if (_item.Id != IDCrrrent)
                {
                    // senderid carries the tapped user's id to the private chat page.
                    var _lichSu = new LichSuModel
                    {
                        Avatar = _item.Avatar,
                        FullName = _item.FullName,
                        senderid = _item.Id
                    };
                    NavigationParameters para = new NavigationParameters();
                    para.Add("infoUser", _lichSu);
                    // The "../" prefix makes Prism remove this page and put the chat page in its
                    // place.
                    await NavigationService.NavigateAsync("../ChatingPrivated", para);
                }
                IsBusy = false;
            }
        }

        public Command EventGoSetting
        {
            get
            {
                return new Command(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        NavigationParameters para = new NavigationParameters();
                        // Group fields are copied into the shape the edit page expects, with
                        // FlagIDGroup becoming ID.
                        var _data = new resultDanhSachNhom
                        {
                            groupId = LichSuModel.groupId,
                            groupName = LichSuModel.groupName,
                            groupCode = LichSuModel.groupCode,
                            ID = LichSuModel.FlagIDGroup,
                        };
                        para.Add("infoGroup", _data);

                        await NavigationService.NavigateAsync("../ChatSuaNhom", para);
                        IsBusy = false;
                    }
                });
            }
        }
    }
}
