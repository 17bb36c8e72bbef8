/*
 * Builds a new group chat: it shows the contact list, lets the user pick members, and sends the
 * group name and member ids to the server. On first navigation getDanhBa downloads contacts once
 * per app run into a per-user Realm file, reads them back into Items and keeps the full list in
 * dataAll. Search and the unit/position filter never change dataAll; they replace Items with
 * subsets of it. The filter ids live in App.listSearches and App.listSearches_CV, which the filter
 * page fills and this view model reads when navigation returns here. Picked contacts are kept as
 * light copies in ListItemSelected, matched by UserId.
 */
using Acr.UserDialogs;
using NugetNavigation;
using JalleVia.Commons;
using JalleVia.Interfaces;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.Models.Realm_data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Realms;
using JalleVia.ViewModels.Chats.Modal;
using System.Diagnostics;

namespace JalleVia.ViewModels.Chats
{
    public class ChatTaoNhomViewModel : ViewModelBase
    {
        #region khai báo

        string _txtTenNhom;
        /// <summary>
        /// The setter also copies the typed group name into Title, so the page title follows the
        /// text box.
        /// </summary>
        public string txtTenNhom
        {
            get { return _txtTenNhom; }
            set
            {
                _txtTenNhom = value;
                OnPropertyChanged(nameof(txtTenNhom));
                Title = _txtTenNhom;
            }
        }
        bool _isListUser;
        bool _isShowAll;
        bool _isSelectedAll;
        ICommon _common = null;
        private ObservableCollection<DanhBaObject> _item;
        /// <summary>
        /// Full contact list. Items is always reassigned, never cleared, so this keeps the whole
        /// list while Items shows a search or filter subset.
        /// </summary>
        private ObservableCollection<DanhBaObject> dataAll;
        /// <summary>
        /// Holds new DanhBaObject copies carrying only a short name, UserId and UrlImage, not the
        /// contacts shown in Items, so all matching against Items is done by UserId.
        /// </summary>
        private ObservableCollection<DanhBaObject> _itemSelected = null;
        private ObservableCollection<ListDonVi> _listDV;
        private ObservableCollection<ListChucVu> _listCV;
        /// <summary>
        /// Read once, when the view model is built; the current user is never added to
        /// ListItemSelected.
        /// </summary>
        long IDCrrrent = App._appSetting.UserID;
        /// <summary>
        /// Opens the Realm database named after the current user name, so each account keeps its
        /// own contact cache.
        /// </summary>
        private Realms.Realm _realm = Realms.Realm.GetInstance(App._appSetting.UserName + ".db");

        #endregion
        #region khai báo biến
        public ObservableCollection<DanhBaObject> Items
        {
            get => _item;
            set {
                _item = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public ObservableCollection<DanhBaObject> ListItemSelected
        {
            get { return _itemSelected; }
            set
            {
                SetProperty(ref _itemSelected, value, nameof(ListItemSelected));
            }
        }
        public bool IsSelected_All
        {
            get => _isSelectedAll;
            set
            {
                _isSelectedAll = value;
                OnPropertyChanged(nameof(IsSelected_All));
            }
        }
        public bool IsListUser
        {
            get => _isListUser;
            set
            {
                _isListUser = value;
                OnPropertyChanged(nameof(IsListUser));
            }
        }
        public bool IsShowAll
        {
            get => _isShowAll;
            set
            {
                _isShowAll = value;
                OnPropertyChanged(nameof(IsShowAll));
            }
        }
        #endregion
        #region khởi tạo
        public ChatTaoNhomViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            _common = common;    
            ListItemSelected = new ObservableCollection<DanhBaObject>();
        }

        /// <summary>
        /// A New navigation loads the contacts, fetches the unit and position lists in the
        /// background and empties both shared filter lists; any other navigation, such as coming
        /// back from the filter page, applies those lists to dataAll.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                getDanhBa();
                Task.Run(() =>
                {
                    GetChucVu(); GetDonVi();
                    App.listSearches = new List<string>();App.listSearches_CV= new List<string>();
                });
            }
            else
            {
                Items = new ObservableCollection<DanhBaObject>();
                ObservableCollection<DanhBaObject> dataDV = new ObservableCollection<DanhBaObject>();
                ObservableCollection<DanhBaObject> dataCV = new ObservableCollection<DanhBaObject>();
                // Unit filter: for each selected unit id, every contact whose DonViId text equals
                // it is collected, in id order.
                if (App.listSearches?.Count != 0)
                {
                    foreach (var item in App.listSearches)
                    { 
                        foreach (var x in dataAll)
                        {
                            if (x.DonViId?.ToString() == item) { dataDV.Add(x); }
                        }
                    }
                }
                // Position filter: when the unit filter found contacts it narrows that result,
                // otherwise it runs over dataAll; when no position id is set, the unit result is
                // used as it is.
                if (App.listSearches_CV?.Count != 0)
                {
                    if (dataDV?.Count > 0)
                    {
                        foreach (var item in App.listSearches_CV)
                        {
                            foreach (var x in dataDV)
                            {
                                if (x.ChucVuID?.ToString() == item) { dataCV.Add(x); }
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in App.listSearches_CV)
                        {
                            foreach (var x in dataAll)
                            {
                                if (x.ChucVuID?.ToString() == item) { dataCV.Add(x); }
                            }
                        }
                    }
                }
                else { dataCV = dataDV; }
                // With neither filter set, the full list comes back and IsShowAll is cleared.
                if (App.listSearches?.Count == 0)
                {
                    if (App.listSearches_CV?.Count == 0)
                    {
                        Items = new ObservableCollection<DanhBaObject>(dataAll);
                        IsShowAll = false;
                        return base.OnNavigationAsync(parameters, navigationType);
                    }
                }
                // Example: listSearches = ["5"] and listSearches_CV empty gives dataCV = all
                // contacts of unit 5, sorted by FullName, with IsShowAll true; a filter that
                // matches nothing shows an empty list.
                if (dataCV?.Count > 0)
                {
                    var list = dataCV?.OrderBy(x => x.FullName).ToList();
                    Items = new ObservableCollection<DanhBaObject>(list);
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

        /// <summary>
        /// The download runs only while App.IsDanhBa is false. Rows are written with update: true,
        /// so records with an existing primary key are replaced rather than duplicated. The list
        /// shown is then always rebuilt from Realm.
        /// </summary>
        async void getDanhBa()
        {
            try
            {
                IsLoading = true;
                if (App.IsDanhBa == false)
                {
                    var rs = await App._connectAPI.DownLoadDanhBa(null);
                    List<DanhBaRealm> rsDanhBa = rs;
                    if (rsDanhBa != null && rsDanhBa.Count > 0)
                    {
                        _realm.Write(() =>
                        {
                            foreach (DanhBaRealm user in rsDanhBa)
                            {
                                if (!string.IsNullOrEmpty(user?.FullName))
                                {
                                    // Only one leading space is removed.
                                    if (user.FullName.IndexOf(" ") == 0)
                                    {
                                        user.FullName = user.FullName.Remove(0, 1);
                                    }
                                    // Makes the image path absolute by prefixing Url_Web and
                                    // stripping "~".
                                    user.UrlImage = App._connectAPI.Url_Web + user.UrlImage?.Replace("~", "");
                                }
                                _realm.Add(user, update: true);
                            }
                        });
                        // The flag is set only when rows came back, so a null or empty download is
                        // tried again on the next New navigation.
                        App.IsDanhBa = true;
                    }
                }
               // Also runs when the download was skipped, so later visits show the cached
               // contacts.
               var rsDanhBaLocal = _realm.All<DanhBaRealm>().ToList();
                var lsDanhBa = new List<DanhBaObject>();
                if (rsDanhBaLocal != null && rsDanhBaLocal.Count > 0)
                {
                    foreach (var user in rsDanhBaLocal)
                    {
                        lsDanhBa.Add(new DanhBaObject
                        {
                            Avatar = user?.Avatar,
                            ChucVuID = user.ChucVuID,
                            DonViId = user.DonViId,
                            Email = user.Email,
                            FullName = user.FullName,
                            SoDienThoai = user.SoDienThoai,
                            TenChucVu = user.TenChucVu,
                            TenDonVi = user.TenDonVi,
                            TenPhongBan = user.TenPhongBan,
                            ThuTu = user.ThuTu,
                            UrlImage = user?.UrlImage,
                            UserId = user.UserId,
                            UserName = user.UserName,
                            UserPortal = user.UserPortal,
                        });
                    }
                }
                Items = new ObservableCollection<DanhBaObject>(lsDanhBa);
                // dataAll shares the first Items instance; later reassignments of Items leave it
                // untouched.
                dataAll = Items;
                IsLoading = false;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                // A list that is already loaded is kept; an empty one is set only when nothing has
                // loaded yet, so search and filter always have a list to read.
                if (dataAll == null) { Items = new ObservableCollection<DanhBaObject>(); dataAll = Items; }
                IsLoading = false;
            }
        }
        /// <summary>
        /// Fills the unit list handed to the filter page; a null or empty result leaves the earlier
        /// value.
        /// </summary>
        async void GetDonVi()
        {
            var rs = await App._connectAPI.GetListdonVi();
            if (rs != null && rs.Count > 0)
            {

                _listDV = new ObservableCollection<ListDonVi>(rs);
            }
        }
        async void GetChucVu()
        {
            var rs = await App._connectAPI.GetListChucVu();
            if (rs != null && rs.Count > 0)
            {

                _listCV = new ObservableCollection<ListChucVu>(rs);
            }
        }

        #endregion

        #region command

        /// <summary>
        /// Each tap flips IsSelected_All. Selecting marks every visible item and adds each one not
        /// already listed, except the current user. Deselecting clears the visible items and
        /// removes only their entries, so picks hidden by the current search stay in
        /// ListItemSelected.
        /// </summary>
        public Command GoCheckAll
        {
            get => new Command(async () =>
            {
                try
                {
                    if (IsBusy)
                        return;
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
                            item.IsSelected = true;
                            // The Any check stops duplicates, so selecting all twice adds each
                            // contact once; the current user is still marked selected but never
                            // listed.
                            if (item.UserId != IDCrrrent && !ListItemSelected.Any(x => x.UserId == item.UserId))
                            {
                                var la = new DanhBaObject()
                                {
                                    UrlImage = item.UrlImage,
                                    FullName = item.FullName.Split().Last(),
                                    UserId = item.UserId,
                                };
                                ListItemSelected.Add(la);
                            }
                        }
                        if (ListItemSelected.Count > 0)
                        {
                            IsListUser = true;
                        }
                    }
                    else
                    {
                        foreach (var item in Items)
                        {
                            item.IsSelected = false;
                            // When no entry matches, xoa is null and Remove simply returns false.
                            var xoa = ListItemSelected.Where(x => x.UserId == item.UserId).FirstOrDefault();
                            ListItemSelected.Remove(xoa);
                        }
                        IsListUser = false;
                    }
                    _common.HideLoading();
                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    Debugger.Break();
                    _common.HideLoading();
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// On iOS the keyboard is hidden first; then the item's selection flips and
        /// ListItemSelected is updated to match.
        /// </summary>
        public Command CheckedItem => new Command<DanhBaObject>((DanhBaObject item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (Device.RuntimePlatform == Device.iOS)
            {
                DependencyService.Get<IHideKeyboard>().OnHide(true);

            };
            item.IsSelected = !item.IsSelected;
            HandleSelectedPerson(item);
            IsBusy = false;
        });

        /// <summary>
        /// Matches the keyword against FullName after lower-casing and RemoveUnicode on both sides,
        /// so case and diacritics are ignored; empty text shows the full list. The unit filter list
        /// is cleared afterwards.
        /// </summary>
        public Command TimKiemCommand
        {
            get => new Command<string>((text) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                IsLoading = true;
                IsShowAll = false;
                if (!string.IsNullOrEmpty(text))
                {
                    var keyword = App._common.RemoveUnicode(text.ToLower());
                    var itemsSource = dataAll.Where(x => App._common.RemoveUnicode(x.FullName).ToLower().Contains(keyword)).ToList();
                    Items = new ObservableCollection<DanhBaObject>(itemsSource);
                }
                else
                {
                    Items = new ObservableCollection<DanhBaObject>(dataAll);
                }
                IsLoading = false;
                IsBusy = false;
                App.listSearches = new List<string>();
            });
        }

        /// <summary>
        /// The item comes from ListItemSelected. Matching contacts in Items are unmarked by UserId
        /// because the selected copies are separate objects.
        /// </summary>
        public Command RemoveItem
        {
            get => new Command<DanhBaObject>((DanhBaObject item) =>
            {
                foreach (var x in Items)
                {
                    if (x.UserId == item.UserId) {
                        x.IsSelected = false;
                    }
                }
                ListItemSelected.Remove(item);
                if (ListItemSelected.Count == 0)
                {
                    IsListUser = false;
                }
                IsSelected_All = false;
                var lastQuery = ListItemSelected;
                // A new collection instance is assigned so the bound list is replaced through the
                // setter.
                ListItemSelected = new ObservableCollection<DanhBaObject>(lastQuery);
            });
        }

        /// <summary>
        /// Keeps ListItemSelected in step with the item's new IsSelected value; the current user is
        /// skipped, but the list is still rebuilt.
        /// </summary>
        private void HandleSelectedPerson(DanhBaObject item)
        {
            IsListUser = true;
            if (item.UserId != IDCrrrent)
            {
                if (item.IsSelected == true)
                {
                    // The short name is the last space-separated word, e.g. "A B C" gives "C".
                    string ten_Dung = item.FullName.Split().Last();
                    // New picks go to the front, so the most recent selection appears first.
                    ListItemSelected.Insert(0, new DanhBaObject
                    {
                        FullName = ten_Dung,
                        UserId = item.UserId,
                        UrlImage = item.UrlImage,
                    });
                }
                else
                {
                    // The break is required: removing from the collection and then continuing the
                    // foreach would throw InvalidOperationException.
                    foreach (var x in ListItemSelected)
                    {
                        if (x.UserId == item.UserId)
                        {
                            ListItemSelected.Remove(x);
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
            // Rebuilt as a new instance, as in RemoveItem, so the bound view gets a new list.
            ListItemSelected = new ObservableCollection<DanhBaObject>(ListItemSelected);
        }

        /// <summary>
        /// Hands the unit and position lists to the filter page; both stay null until the
        /// background fetch started on New navigation completes.
        /// </summary>
        public Command GoFilter
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                NavigationParameters keyValuePairs = new NavigationParameters();
                keyValuePairs.Add("ListDV", _listDV);
                keyValuePairs.Add("ListCV", _listCV);
                await NavigationService.NavigateToAsync(typeof(Chat_SearchDonVi_ChucVuViewModel), keyValuePairs);
                IsBusy = false;
            });
        }

        /// <summary>
        /// Checks the connection, a non-empty name and at least one member, then creates the group
        /// and opens its chat page.
        /// </summary>
        public Command GoSavedGroup
        {
            get => new Command(async () =>
            {
                try
                {
                    // With no connection the command returns without any message.
                    if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    {
                        IsBusy = false;
                        return;
                    }
                    ICommon _common = new Common();
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        int soluong = ListItemSelected.Count();
                        if (string.IsNullOrEmpty(txtTenNhom))
                        {
                            _common.Alert("Thông báo", "Vui lòng nhập tên nhóm.", "Đồng ý");
                            IsBusy = false;
                            return;
                        }
                        if (soluong == 0)
                        {
                            _common.Alert("Thông báo", "Vui lòng chọn ít nhất 1 thành viên.", "Đồng ý");
                            IsBusy = false;
                            return;
                        }

                        // Members are sent as ids, each followed by a comma, e.g. ids 12 and 34
                        // give "12,34,".
                        string list_tv = "";
                        foreach (var item in ListItemSelected)
                        {
                            list_tv += item.UserId.ToString() + ",";
                        }
                        var rs = await App._connectAPI.InsertGroupCaNhan(IDCrrrent, 0, 0, txtTenNhom, "App", "2", 0,
                            soluong,
                            list_tv);
                        // A null result leaves the user on this page with the chosen members
                        // intact.
                        if (rs != null)
                        {
                            NavigationParameters keyValuePairs = new NavigationParameters();
                            LichSuModel infoGroup = new LichSuModel();

                            infoGroup.groupId = rs.groupId;
                            infoGroup.groupName = rs.groupName;
                            infoGroup.FullName = rs.groupName;
                            infoGroup.groupCode = rs.groupCode;
                            keyValuePairs.Add("infoGroup", infoGroup);
                            await NavigationService.NavigateToAsync(typeof(ChatNhomCaNhanViewModel), keyValuePairs);
                        }
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    // IsBusy is reset before rethrowing, so the command stays usable if the
                    // exception is handled.
                    throw;
                }
                

            });
        }
        #endregion

    }
}
