/*
 * Edits the member list of an existing chat group, which is either a personal group or a work
 * group. On first navigation it loads every contact from the user's local Realm database into
 * dataAll and Items, then asks the API for the group's current members, ticks them in Items and
 * copies them into ListItemSelected. The CheckedItem, RemoveItem and GoCheckAll commands keep the
 * IsSelected flags in Items and the entries in ListItemSelected in step. TimKiemCommand, plus unit
 * and position filters read back from App.listSearches and App.listSearches_CV, narrow Items.
 * GoSavedGroup sends the selected ids to the API and navigates back with the updated group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JalleVia.Commons;
using JalleVia.Interfaces;
using JalleVia.Models.Main;
using JalleVia.Models.Realm_data;
using NugetNavigation;
using Plugin.Connectivity;
using Realms;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Realm_data;
using JalleVia.Models.Main;
using JalleVia.ViewModels.Chats.Modal;
using JalleVia.Views;
using JalleVia.Views.Chats.Modal;
using JalleVia.Views.Modal;
using ShareXayDung;
using ShareXayDung.Models;

namespace JalleVia.ViewModels.Chats
{
    public class ChatSuaNhomViewModel : ViewModelBase
    {
        /// <summary>
        /// Id of the signed-in user; that user is never added to ListItemSelected and is left out
        /// of the API member list.
        /// </summary>
        readonly long IDCrrrent = App._appSetting.UserID;
        /// <summary>
        /// Each user has a separate Realm file, named from UserName plus ".db", which holds the
        /// cached contact list.
        /// </summary>
        readonly Realm _realm = Realm.GetInstance(App._appSetting.UserName + ".db");
        readonly ICommon _common = new Common();
       
        public ChatSuaNhomViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
        #region -- xử lý DV,CV --
        /// <summary>
        /// Fire-and-forget loader for the unit list; _listDV keeps its previous value when the API
        /// returns null or an empty list, and it is only read when GoFilter passes it on.
        /// </summary>
        async void GetDonVi()
        {
            var data = await App._connectAPI.GetListdonVi();
            if (data != null && data.Count > 0)
            {
                _listDV = new ObservableCollection<ListDonVi>(data);
            }
        }
        /// <summary>
        /// Same pattern as GetDonVi, for the position list stored in _listCV.
        /// </summary>
        async void GetChucVu()
        {
            var data = await App._connectAPI.GetListChucVu();
            if (data != null && data.Count > 0)
            {
                _listCV = new ObservableCollection<ListChucVu>(data);
            }
        }
        public Command TimKiemCommand
        {
            get
            {
                // The search text is lower-cased and then passed through _common.RemoveUnicode;
                // each FullName goes through RemoveUnicode and is then lower-cased, and the two
                // results are compared with a plain substring test.
                return new Command<string>((string text) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    IsLoading = true;

                    // A text search replaces any unit or position filter result, so the filter
                    // indicator is turned off.
                    IsShowAll = false;
                    if (!string.IsNullOrEmpty(text))
                    {
                        string keyword = _common.RemoveUnicode(text.ToLower());

                        // Searches always run over dataAll, never over the current Items, so each
                        // search starts again from the full contact list.
                        var dataSearch = dataAll.Where(x => _common.RemoveUnicode(x.FullName).ToLower().Contains(keyword)).ToList();
                        Items = new ObservableCollection<DanhBaObject>(dataSearch);
                    }
                    else
                    {
                        // Empty or null text restores the full list without sorting it.
                        Items = new ObservableCollection<DanhBaObject>(dataAll);
                    }
                    IsLoading = false;
                    IsBusy = false;
                    // Only the unit filter list is reset here; App.listSearches_CV keeps its
                    // values.
                    App.listSearches = new List<string>();
                });
            }
        }


        #endregion
        #region-- functional --
        public Command CheckedItem
        {
            get
            {
                return new Command<DanhBaObject>((DanhBaObject item) =>
                {
                    if (IsBusy == false)
                    {
                        IsBusy = true;
                        // On iOS the keyboard is hidden before the row is toggled.
                        if (Device.RuntimePlatform == "iOS")
                            DependencyService.Get<IHideKeyboard>().OnHide(true);
                        // The flag is flipped before HandleSelectedPerson runs, because that
                        // method reads IsSelected to decide whether to add or remove the entry.
                        item.IsSelected = !item.IsSelected;
                        HandleSelectedPerson(item);
                        IsBusy = false;
                    }
                });
            }
        }
  
        /// <summary>
        /// A New navigation with an "infoGroup" parameter sets up the page. Any other navigation
        /// type rebuilds Items from the filter id lists held in App.listSearches (unit ids) and
        /// App.listSearches_CV (position ids).
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("infoGroup"))
                {
                    this.infoGroup = (resultDanhSachNhom)parameters["infoGroup"];
                    this.Title = infoGroup.groupName;
                    // A group with ID greater than zero is treated as a personal group; ID 0 or
                    // below sets IsGroupCongViec to true.
                    if(infoGroup.ID > 0)
                    {
                        IsGroupCongViec = false;
                    }
                    else
                    {
                        IsGroupCongViec = true;
                    }
                    // getDanhBa runs synchronously against Realm; the unit and position lists are
                    // then fetched on a background task without being awaited.
                    getDanhBa();
                    Task.Run(()=> {
                        GetChucVu();
                        GetDonVi();
                        // Both filter id lists are cleared so that a later return to this page
                        // starts with no filter.
                        App.listSearches = new List<string>();
                        App.listSearches_CV = new List<string>();
                    });
                }
            }
            else
            {
                Items = new ObservableCollection<DanhBaObject>();
                ObservableCollection<DanhBaObject> searchesDonVi = new ObservableCollection<DanhBaObject>();
                ObservableCollection<DanhBaObject> searchesChucVu = new ObservableCollection<DanhBaObject>();
                // Step one of filtering: collect every contact whose DonViId, converted to a
                // string, equals one of the unit ids. A contact is added once for each matching id
                // in the list.
                if (App.listSearches?.Count != 0)
                {
                    foreach (var item in App.listSearches)
                    {
                        foreach (var dt in dataAll)
                        {
                            if(dt.DonViId?.ToString() == item)
                            {
                                searchesDonVi.Add(dt);
                            }
                        }
                    }
                  
                }
                if (App.listSearches_CV?.Count != 0)
                {
                    // Step two narrows by position. If the unit step found anyone, only those
                    // contacts are checked; otherwise the position ids are applied to all of
                    // dataAll. Example: listSearches ["3"] and listSearches_CV ["7"] keeps the
                    // contacts that have DonViId 3 and ChucVuID 7.
                    if(searchesDonVi?.Count > 0)
                    {
                        foreach (var item in App.listSearches_CV)
                        {
                            foreach (var dt in searchesDonVi)
                            {
                                if (dt.ChucVuID?.ToString() == item)
                                {
                                    searchesChucVu.Add(dt);
                                }
                            }
                        }
                    }    
                    else
                    {
                        foreach (var item in App.listSearches_CV)
                        {
                            foreach (var dt in dataAll)
                            {
                                if (dt.ChucVuID?.ToString() == item)
                                {
                                    searchesChucVu.Add(dt);
                                }
                            }
                        }
                    }    
                    
                }
                else
                {
                    // With no position ids, the unit result is used as it is.
                    searchesChucVu = searchesDonVi;
                }

                // With both id lists empty, the full contact list is shown sorted by FullName and
                // the indicator is off.
                if (App.listSearches?.Count == 0)
                {
                    if (App.listSearches_CV?.Count == 0)
                    {
                        var data = dataAll?.OrderBy(x => x.FullName)?.ToList();
                        Items = new ObservableCollection<DanhBaObject>(data);
                        IsShowAll = false;
                        return base.OnNavigationAsync(parameters, navigationType);
                    }

                }
                // A non-empty filter result is sorted by FullName and the indicator is turned on.
                // A filter that matches nobody shows an empty list with the indicator off.
                if (searchesChucVu?.Count > 0)
                {
                    var data = searchesChucVu?.OrderBy(x => x.FullName)?.ToList();
                    Items = new ObservableCollection<DanhBaObject>(data);

                    IsShowAll = true;
                }
                else
                {
                    Items = new ObservableCollection<DanhBaObject>();
                    IsShowAll = false;
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region--method --
        /// <summary>
        /// Copies each cached DanhBaRealm row into a plain DanhBaObject, so the list is no longer
        /// tied to the Realm instance. Any exception only triggers a debugger break.
        /// </summary>
        void getDanhBa()
        {
            try
            {
                IsLoading = true;
                var danhBaRealm = _realm.All<DanhBaRealm>().ToList();

                List<DanhBaObject> dataSource = new List<DanhBaObject>();

                if (danhBaRealm?.Count > 0)
                {
                    foreach (var item in danhBaRealm)
                    {
                        dataSource.Add(new DanhBaObject()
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

                Items = new ObservableCollection<DanhBaObject>(dataSource);
                // dataAll and Items start as the same collection. Later assignments to Items
                // create new collections but still hold the same DanhBaObject instances, so the
                // IsSelected flags carry over through searches and filters.
                dataAll = Items;
                // Not awaited, because GetListData is async void. It clears IsLoading when the API
                // call ends.
                GetListData(infoGroup.groupId);

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
        /// <summary>
        /// Fetches the current members of the group and rebuilds ListItemSelected from them,
        /// leaving out the signed-in user. It also marks every contact in Items whose UserId
        /// matches a member as selected.
        /// </summary>
        private async void GetListData(long groupId)
        {
            try
            {
                var data = await App._connectAPI.GetListUserByGroupId_ListUser(IDCrrrent, 0, groupId);
                if (data != null)
                {
                    var items = new ObservableCollection<DanhBaObject>();
                    foreach (var item in data)
                    {
                        var obj = new DanhBaObject();

                        if (item.Id != IDCrrrent)
                        {
                            // Split(null) splits on whitespace, so only the last word of the name
                            // is kept; for example "Nguyen Van An" becomes "An". This matches the
                            // short names used for selection entries elsewhere.
                            item.FullName = item.FullName?.Split(null).Last();
                            // Avatar paths from the API are made absolute by prefixing
                            // App._connectAPI.Url_Web.
                            item.Avatar = App._connectAPI.Url_Web + item.Avatar;

                            foreach (var itemxx in Items)
                            {
                                if (itemxx.UserId == item.Id)
                                {
                                    itemxx.IsSelected = true;
                                }
                            }

                            obj.UrlImage = item.Avatar;
                            obj.FullName = item.FullName;
                            obj.UserId = item.Id;

                            items.Add(obj);
                        }

                    }

                    ListItemSelected = new ObservableCollection<DanhBaObject>(items);
                    // IsListUser is only set to true here. When the API returns a list with no
                    // other members, IsListUser keeps whatever value it had.
                    if (ListItemSelected.Count > 0)
                    {
                        IsListUser = true;
                    }
                }

                else
                {
                    ListItemSelected = new ObservableCollection<DanhBaObject>();
                    IsListUser = false;
                }
                IsLoading = false;
            }
            catch (Exception ex)
            {
                IsLoading = false;
            }
        }
        #endregion
        #region -- new method --
        /// <summary>
        /// bỏ tick đánh dấu
        /// </summary>
        public Command RemoveItem
        {
            get
            {
                // Removes a member entry, which is the DanhBaObject passed in. Every contact in
                // Items with the same UserId is unticked, and select-all is cleared.
                return new Command<DanhBaObject>((DanhBaObject item) =>
                {
                    try
                    {
                        foreach (var itemx in Items)
                        {
                            if (itemx.UserId == item.UserId)
                            {

                                itemx.IsSelected = false;
                            }
                        }

                        ListItemSelected.Remove(item);
                        if (ListItemSelected.Count == 0)
                        {
                            IsListUser = false;
                        }

                        IsSelected_All = false;
                        // The collection is replaced with a copy so that the ListItemSelected
                        // setter raises OnPropertyChanged for bindings on the property itself.
                        ListItemSelected = new ObservableCollection<DanhBaObject>(ListItemSelected);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }

        /// <summary>
        /// Syncs ListItemSelected with one contact's new IsSelected value. Ticking inserts a
        /// short-name entry at index 0, so the newest pick appears first. Unticking removes the
        /// first entry with the same UserId. The signed-in user is skipped in both cases.
        /// </summary>
        private void HandleSelectedPerson(DanhBaObject item)
        {
            try
            {
                // Set to true before the change and reset to false below when the list ends up
                // empty, so it reflects the final count.
                IsListUser = true;

                if (item.UserId != IDCrrrent)
                {
                    if (item.IsSelected == true)
                    {
                        //Add nguwoif dc chon vao list
                        var fullname = item.FullName?.Split(null).Last();
                        ListItemSelected.Insert(0, new DanhBaObject()
                        {
                            FullName = fullname,
                            UserId = item.UserId,
                            UrlImage = item.UrlImage
                        });
                    }
                    else // luw trũ tru khi bo tinh nen
                    {
                        foreach (var itemx in ListItemSelected)
                        {
                            if (itemx.UserId == item.UserId)
                            {
                                ListItemSelected.Remove(itemx);
                                // The loop stops right after removing an entry, because the
                                // collection being enumerated has just changed.
                                break;
                            }
                        }
                        IsSelected_All = false;
                    }
                }

                if (ListItemSelected.Count == 0)
                {
                    IsListUser = false;
                }
                //update lại update List
                ListItemSelected = new ObservableCollection<DanhBaObject>(ListItemSelected);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
        /// <summary>
        /// chọn tất cả
        /// </summary>
        public Command GoCheckAll
        {
            get
            {
                // Toggles select-all over the visible Items only, which may be a search or filter
                // subset.
                return new Command(() =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;
                        _common.ShowLoading("Đang xử lý");

                        IsSelected_All = !IsSelected_All;
                        if (IsSelected_All)
                        {
                            if (ListItemSelected == null)
                            {
                                ListItemSelected = new ObservableCollection<DanhBaObject>();
                            }

                            foreach (var item in Items)
                            {
                                // Every visible row is ticked, including the signed-in user, but
                                // only other users who are not already present are added to
                                // ListItemSelected.
                                item.IsSelected = true;
                                if (item.UserId != IDCrrrent && !ListItemSelected.Any(x => x.UserId == item.UserId))
                                {
                                    ListItemSelected.Add(new DanhBaObject()
                                    {
                                        UrlImage = item.UrlImage,
                                        FullName = item.FullName.Split(null).Last(),
                                        UserId = item.UserId
                                    });
                                }
                            }

                            if (ListItemSelected.Count > 0)
                            {
                                IsListUser = true;
                            }
                        }
                        else
                        {
                            // Unticking removes the entry for each visible contact; Remove with a
                            // null result from FirstOrDefault removes nothing. IsListUser is then
                            // set to false whatever remains in ListItemSelected.
                            foreach (var item in Items)
                            {
                                item.IsSelected = false;
                                var obj = ListItemSelected.Where(x => x.UserId == item.UserId).FirstOrDefault();
                                ListItemSelected.Remove(obj);
                            }
                            IsListUser = false;
                        }
                        _common.HideLoading();
                        // IsBusy and the loading overlay are also reset in the catch block.
                        IsBusy = false;

                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }

        public ICommand GoSavedGroup
        {
            get
            {
                return new Command(async () =>
                {

                    // Without a network connection the command returns without any message.
                    if (!CrossConnectivity.Current.IsConnected)//kiểm tra mạng
                    {
                        return;
                    }

                    ICommon _common = new Common();
                    try
                    {
                        _common.ShowLoading("Đang xử lý");
                        var itemCheck = ListItemSelected.Count();

                        // groupCode "2" marks a personal group, which needs a name. Both
                        // validation failures show an alert and stop before any API call.
                        if (infoGroup.groupCode == "2" && string.IsNullOrEmpty(infoGroup.groupName))
                        {
                            _common.Alert("Thông báo", "Vui lòng nhập tên nhóm.", "Đồng ý");
                            IsBusy = false;
                            _common.HideLoading();
                            return;
                        }
                        else if (itemCheck == 0)
                        {
                            _common.Alert("Thông báo", "Vui lòng chọn ít nhất 1 thành viên.", "Đồng ý");
                            IsBusy = false;
                            _common.HideLoading();
                            return;
                        }
                        else
                        {
                            //Lưu 
                            string Strlist = "";
                            // Builds the member id string with a comma after each id; for example
                            // ids 5 and 9 give "5,9,".
                            foreach (var item in ListItemSelected)
                            {
                                Strlist += item.UserId.ToString() + ",";
                            }
                            resultDanhSachNhom data = new resultDanhSachNhom();
                            // Personal groups are saved through InsertGroupCaNhan, which also
                            // sends the group name and code. Work groups go through
                            // EditGroupCongViec with only the member count and id string.
                            if (infoGroup.groupCode == "2")// nhóm cá nhân
                            {
                                var result = await App._connectAPI.InsertGroupCaNhan(IDCrrrent, 0, infoGroup.groupId, infoGroup.groupName, "App", infoGroup.groupCode, 0, itemCheck, Strlist);
                                data = result;
                            }
                            else// nếu là nhóm công việc
                            {
                                var result = await App._connectAPI.EditGroupCongViec(IDCrrrent, 0, infoGroup.groupId, itemCheck, Strlist);
                                data = result;
                            }
                            // A null result from either API call falls through to the error toast
                            // below.
                            if (data != null)
                            {
                                var navigationParams = new NavigationParameters();
                                Models.Chats.Lichsu.LichSuModel lichSuModel = new Models.Chats.Lichsu.LichSuModel();
                                lichSuModel.FlagIDGroup = data.ID;
                                lichSuModel.groupId =data.groupId;
                                lichSuModel.groupName = data.groupName;
                                lichSuModel.groupCode = data.groupCode;
                                if(data.groupCode == "2")
                                {
                                    // For personal groups, the cached TinNhanGroup row with this
                                    // groupId is renamed inside a Realm write transaction, if that
                                    // row exists, so the chat list shows the new name.
                                    Realm _realm = Realm.GetInstance(App._appSetting.UserName + ".db");
                                    var rows = _realm.Find<TinNhanGroup>(lichSuModel.groupId);

                                    if (rows != null)
                                    {
                                        _realm.Write(() => { rows.groupName = data.groupName; });
                                    }

                                    lichSuModel.FullName = data.groupName;
                                }    
                                else
                                {
                                    // For work groups, the display name comes from
                                    // App._common.GetNameGroupCongViec using the group code.
                                    lichSuModel.FullName = App._common.GetNameGroupCongViec(lichSuModel.groupCode);
                                }
                                
                                navigationParams.Add("infoGroup", lichSuModel);

                                // The previous page receives the updated group as a LichSuModel
                                // under the "infoGroup" key. The loader is hidden and the success
                                // toast shown only after navigation completes.
                                await NavigationService.NavigateBackAsync(navigationParams);
                                _common.HideLoading();
                                _common.Toast("Đã cập nhật danh sách thành viên!", 4000, 3, "", "");
                                return;
                            }
                        }
                        _common.HideLoading();
                        _common.Toast("Đã có lỗi xảy ra. Vui lòng thử lại!", 4000, 3, "style", "background");
                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                    }
                });
            }
        }
        /// <summary>
        /// FillTer GroupChat
        /// </summary>
        public Command GoFilter
        {
            get
            {
                // Opens the unit and position filter page with the lists loaded by GetDonVi and
                // GetChucVu. Either list is null if its load has not finished or returned no data.
                return new Command(async () =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }

                        IsBusy = true;
                        var navigationParams = new NavigationParameters();
                        navigationParams.Add("ListDV", _listDV);
                        navigationParams.Add("ListCV", _listCV);

                        await NavigationService.NavigateToAsync(typeof(Chat_SearchDonVi_ChucVuViewModel), navigationParams);
                         
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }
        #endregion
        #region -- new property --
        /// <summary>
        /// The group being edited, set from the "infoGroup" navigation parameter. GetListData and
        /// GoSavedGroup read its ids, code and name.
        /// </summary>
        private resultDanhSachNhom _infoGroup;
        public resultDanhSachNhom infoGroup
        {
            get => _infoGroup;
            set
            {
                _infoGroup = value;
                OnPropertyChanged(nameof(infoGroup));
            }
        }

        /// <summary>
        /// Whether any selected members are shown; the selection methods keep it in line with the
        /// count of ListItemSelected.
        /// </summary>
        private bool _isListUser;
        public bool IsListUser
        {
            set
            {
                _isListUser = value;
                OnPropertyChanged(nameof(IsListUser));
            }
            get
            {
                return _isListUser;
            }
        }
        /// <summary>
        /// True only while Items holds a non-empty unit or position filter result.
        /// </summary>
        private bool _isShowAll;
        public bool IsShowAll
        {
            set
            {
                _isShowAll = value;
                OnPropertyChanged(nameof(IsShowAll));
            }
            get
            {
                return _isShowAll;
            }
        }
        #region -- property --
        /// <summary>
        /// True when the group ID is zero or below, which this page treats as a work group.
        /// </summary>
        private bool _isCongViec;
        public bool IsGroupCongViec
        {
            set
            {
                _isCongViec = value;
                OnPropertyChanged(nameof(IsGroupCongViec));
            }
            get
            {
                return _isCongViec;
            }
        }

        /// <summary>
        /// Select-all state. GoCheckAll toggles it, and any single untick or removal sets it back
        /// to false.
        /// </summary>
        private bool _isSelectedAll = false;
        public bool IsSelected_All
        {
            set
            {
                _isSelectedAll = value;
                OnPropertyChanged(nameof(IsSelected_All));
            }
            get
            {
                return _isSelectedAll;
            }
        }

        /// <summary>
        /// The contacts currently shown: the full list, a search result or a filter result.
        /// </summary>
        private ObservableCollection<DanhBaObject> _item;
        public ObservableCollection<DanhBaObject> Items
        {
            get => _item;
            set
            {
                _item = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// Short-name entries for the members that GoSavedGroup will send. Most changes replace the
        /// whole collection to raise a change notification.
        /// </summary>
        private ObservableCollection<DanhBaObject> _itemSelected;
        public ObservableCollection<DanhBaObject> ListItemSelected
        {
            get => _itemSelected;
            set
            {
                _itemSelected = value;
                OnPropertyChanged(nameof(ListItemSelected));
            }
        }
        #endregion
        #region --dataAll and list DV,CV --
        /// <summary>
        /// Full contact list loaded once from Realm; searches and filters always start from it.
        /// </summary>
        ObservableCollection<DanhBaObject> dataAll;
        private ObservableCollection<ListDonVi> _listDV;
        private ObservableCollection<ListChucVu> _listCV;
        #endregion
        #endregion
    }
}
