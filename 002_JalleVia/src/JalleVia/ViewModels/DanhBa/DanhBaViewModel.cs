/*
 * Backs the contacts screen. It loads contact records from a per-user Realm file, or from the API
 * when that file is empty, and copies them into plain DanhBaObject items. These items are kept in
 * a flat list that filtering and search work on, and are shown in DanhbaGrouped, sorted by
 * FullName and grouped by NameSort. Loading starts when the view becomes active. Returning from
 * the unit/position filter page re-filters the list, the search command narrows it by name, and
 * the refresh command wipes the local records and downloads them again. Tapping a contact expands
 * it and records it as the target of the call, sms, email and chat actions. Most commands check
 * IsBusy first so they don't run over each other.
 */
using JalleVia.Commons;
using JalleVia.Models;
using JalleVia.Models.Realm_data;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Chats.Modal;
using NugetNavigation;
using Realms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.DanhBa
{
    public class DanhBaViewModel : ViewModelBase, IActiveAware
    {
        #region khai báo biến, kế thừa Interface
        ICommon _common;
        public bool IsRefresh
        {
            set { SetProperty(ref _isRefresh, value); }
            get { return _isRefresh; }
        }
        /// <summary>
        /// Starts true. CapNhatCommand sets it to false while a refresh runs and back to true when
        /// the command body ends.
        /// </summary>
        private bool _isRefresh = true;
        private ObservableCollection<ListDonVi> _listDV;
        private ObservableCollection<ListChucVu> _listCV;
        /// <summary>
        /// Holds the last non-empty search text. CapNhatCommand clears it.
        /// </summary>
        private string SearchForce { get; set; }
        /// <summary>
        /// Grouped snapshot of the full contact list, built by InitData. The search command
        /// restores it when the text is empty, and RaiseIsActiveChanged loads data only while it is
        /// null or empty.
        /// </summary>
        List<Grouping<string, DanhBaObject>> dataAll;
        /// <summary>
        /// Flat, unfiltered contact list that back-navigation filtering and text search read from.
        /// GetInfoUser and DownLoadDanhBa replace it wholesale.
        /// </summary>
        List<DanhBaObject> _datanotgroup = new List<DanhBaObject>();
        
        /// <summary>
        /// Opened when the view model is constructed, on the constructing thread, from a database
        /// file named after the current user.
        /// </summary>
        private Realms.Realm _realm = Realms.Realm.GetInstance(App._appSetting.UserName + ".db");
        /// <summary>
        /// Set by the DanhbaItem command and read by ExpandableAsync for its call, sms, email and
        /// chat actions.
        /// </summary>
        DanhBaObject _danhbaItem;

        public ObservableCollection<Grouping<string, DanhBaObject>> DanhbaGrouped
        {
            get { return _danhbaGrouped; }
            set { SetProperty(ref _danhbaGrouped, value, nameof(DanhbaGrouped)); }
        }
        ObservableCollection<Grouping<string, DanhBaObject>> _danhbaGrouped;
        #endregion

        #region Khởi tạo ViewModel
        public DanhBaViewModel(INavigationService navigationService, ICommon common)
            : base(navigationService)
        {
            _common = common;
            // IsHaveData is set to true whenever a result comes out empty, so it starts as false.
            IsHaveData = false;
        }

        /// <summary>
        /// Filtering runs when the user returns from the unit/position filter page, reading the
        /// selections it left in App.listSearches (unit ids) and App.listSearches_CV (position ids).
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a Back navigation re-filters, because that is how the filter page returns.
            // Every other navigation type passes straight to the base.
            if (navigationType == NavigationType.Back)
            {
                DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();

                ObservableCollection<DanhBaObject> dv_danhba = new ObservableCollection<DanhBaObject>();
                ObservableCollection<DanhBaObject> cv_danhba = new ObservableCollection<DanhBaObject>();
                // Unit filter: for each selected unit id, every contact whose DonViId, compared as
                // a string, equals that id is added. Matches are collected in the order the ids
                // were selected.
                if (App.listSearches?.Count != 0)
                {
                    foreach (var item in App.listSearches)
                    {

                        
                        foreach (var danhba in _datanotgroup)
                        {
                          
                            if (danhba.DonViId?.ToString() == item)
                            {
                                dv_danhba.Add(danhba);
                            }
                        }
                    }
                }
               
                // Position filter: it narrows the unit matches when there are any. When the unit
                // step produced nothing, whether no unit was chosen or none matched, it runs
                // against the whole flat list instead. For example, unit {"5"} with position {"2"}
                // keeps only contacts in unit 5 who hold position 2.
                if(App.listSearches_CV?.Count != 0)
                {
                    if(dv_danhba?.Count > 0)
                    {
                        foreach (var item in App.listSearches_CV)
                        {
                            foreach (var danhba in dv_danhba)
                            {
                                if (danhba.ChucVuID?.ToString() == item)
                                {
                                    cv_danhba.Add(danhba);
                                }
                            }
                        }

                    }
                    else
                    {
                        foreach (var item in App.listSearches_CV)
                        {
                            foreach (var danhba in _datanotgroup)
                            {
                                if (danhba.ChucVuID?.ToString() == item)
                                {
                                    cv_danhba.Add(danhba);
                                }
                            }
                        }
                    }
                   
                }
                else
                {
                    // No positions were selected, so the unit matches are the final result.
                    cv_danhba = dv_danhba;
                }

                // With no unit and no position selected, the full list is shown again, sorted and
                // grouped the same way InitData does it.
                if(App.listSearches?.Count == 0 && App.listSearches_CV?.Count == 0)
                {
                    var groupedContacts = _datanotgroup.OrderBy(danhba => danhba.FullName).GroupBy(danhba => danhba.NameSort)
                  .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(groupedContacts);
                    IsHaveData = false;
                    return base.OnNavigationAsync(parameters, navigationType);
                }
                if (cv_danhba?.Count > 0)
                {
                    var data = cv_danhba.OrderBy(danhba => danhba.FullName).GroupBy(danhba => danhba.NameSort)
                   .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(data);
                    IsHaveData = false;
                }
                else
                {
                    // An empty filter result shows the empty state through IsHaveData.
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                    IsHaveData = true;
                }

            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Each get returns a new Command. Its string parameter picks the action: "call", "sms",
        /// "email" or "chat".
        /// </summary>
        public Command ExpandableCommand
        {
            get { return new Command<string>(ExpandableAsync); }
        }
        private async void ExpandableAsync(string loai)
        {
            if (IsBusy)
                return;
            IsBusy = true;


            if (loai == "call")
            {
                if(!string.IsNullOrEmpty(_danhbaItem.SoDienThoai))
                    Device.OpenUri(new System.Uri(string.Format("tel:{0}", _danhbaItem.SoDienThoai)));
            }
            else if (loai == "sms")
            {
                if (!string.IsNullOrEmpty(_danhbaItem.SoDienThoai))
                {
                    // The SMS path only opens when the number parses as an Int32. "0912345678"
                    // parses as 912345678 and opens, while "84912345678" is beyond the Int32 range
                    // and shows the toast instead.
                    if (!int.TryParse(_danhbaItem.SoDienThoai, out int num))
                    {
                        _common.Toast("Số điện thoại không đúng", 2000, 3, "style", "background");
                    }
                    else
                       Device.OpenUri(new Uri(string.Format("sms:{0}", _danhbaItem.SoDienThoai)));
                }
            }
            else if (loai == "email")
            {
                if(!string.IsNullOrEmpty(_danhbaItem.Email))
                    Device.OpenUri(new Uri(string.Format("mailto:{0}", _danhbaItem.Email)));
            }
            else if (loai == "chat")
            {
                // UserId is converted to long and compared with the signed-in user, so choosing
                // chat on your own entry does nothing. For anyone else, the chat page gets a
                // LichSuModel under the "infoUser" key.
                var userid = Convert.ToInt64(_danhbaItem.UserId);
                if(App._appSetting.UserID != userid)
                {
                    LichSuModel infoUser = new LichSuModel();
                    infoUser.Avatar = _danhbaItem.UrlImage;
                    infoUser.FullName = _danhbaItem.FullName;
                    infoUser.senderid = userid;

                    NavigationParameters navigationParams = new NavigationParameters();
                    navigationParams.Add("infoUser", infoUser);

                    await NavigationService.NavigateToAsync(typeof(ChatingPrivatedViewModel), navigationParams);
                }
               
            }


            // Cleared only after the chat navigation has been awaited, so a second tap during
            // navigation is ignored.
            IsBusy = false;
        }


        public Command DanhbaItem
        {
            // Works as an accordion: the tapped contact's isVisible is toggled and every other
            // contact's is set to false. Matching is by UserId, so entries that share a UserId
            // toggle together.
            get { return new Command<DanhBaObject>((obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
               
              
                _danhbaItem = obj;
                foreach (var item in DanhbaGrouped)
                {

                    foreach (var subItem in item.DanhBas)
                    {
                        if (subItem.UserId == obj.UserId)
                        {
                            subItem.isVisible = !subItem.isVisible;
                        }
                        else
                        {
                            subItem.isVisible = false;
                        }
                    }
                }


                IsBusy = false;
            }); }
        }

        public ICommand TimKiemCommand
        {
            // Matches the text as a substring of FullName. The keyword is lowercased and passed
            // through _common.RemoveUnicode, and each name goes through the same two steps in the
            // opposite order.
            get {return new Command<string>((value) =>
            {
                try
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsLoading = true;
                    if (!string.IsNullOrEmpty(value))
                    {
                        SearchForce = value;
                        var keyword = _common.RemoveUnicode(SearchForce.ToLower());
                        var data = _datanotgroup.Where(x => _common.RemoveUnicode(x.FullName).ToLower().Contains(keyword));
                        if (data != null && data.Count() > 0)
                        {
                            var obj = data.OrderBy(danhba => danhba.FullName).GroupBy(danhba => danhba.NameSort)
                                .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                            // Results are sorted by FullName and grouped by NameSort, like the
                            // full list.
                            DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(obj);
                            IsHaveData = false;
                        }
                        else
                        {
                            DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                            IsHaveData = true;
                        }
                    }
                    else
                    {
                        // Empty search text restores the dataAll snapshot. Any unit/position
                        // filter applied earlier is not reapplied.
                        DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(dataAll);
                        IsHaveData = false;
                    }
                    IsLoading = false;
                    IsBusy = false;
                }
                catch (Exception)
                {
                    // Any exception during search shows the empty state and clears the busy flags
                    // so the screen can accept input again.
                    IsHaveData = true;
                    IsLoading = false;
                    IsBusy = false;
                }
            }); }
        }

        /// <summary>
        /// Cập nhật dữ liệu
        /// </summary>
        public Command CapNhatCommand
        {
            get
            {
                // Refresh: clears the search and the shown list, waits until every stored contact
                // has been deleted, then starts the download. DownLoadDanhBa is async void and
                // isn't awaited, so IsBusy and IsRefresh are reset while the download is still
                // running. IsLoading stays true until the download finishes or fails.
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsLoading = true;
                    IsRefresh = false;
                    App.IsDanhBa = false;
                    SearchForce = null;
                    DanhbaGrouped = null;
                    await DeleteItems();
                    DownLoadDanhBa();
                    
                    App.IsDanhBa = true;
                    IsRefresh = true;
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Deletes every DanhBaRealm record on the main thread and returns a Task that completes
        /// when the deletion has run. A TaskCompletionSource bridges the BeginInvokeOnMainThread
        /// callback to the awaiting caller.
        /// </summary>
        Task DeleteItems()
        {
            var tcs = new TaskCompletionSource<bool>();

            try
            {
                Device.BeginInvokeOnMainThread(
                ()=> { 
                    var items = _realm.All<DanhBaRealm>().ToList();
                    foreach (var item in items)
                    {
                        // Each record is removed in its own write transaction and committed before
                        // the next one.
                        using (var transaction = _realm.BeginWrite())
                        {
                            _realm.Remove(item);
                            transaction.Commit();
                        }
                    }
                    tcs.SetResult(true);
                });
            }
            catch (Exception)
            {
                // This catch only covers scheduling the callback. An exception thrown inside the
                // main-thread lambda never reaches it.
                System.Diagnostics.Debugger.Break();
                tcs.SetResult(false);
            }
            
            return tcs.Task;
        }

        public Command GoFilter
        {
            // Sends the unit and position lists fetched by GetDonVi and GetChucVu to the filter
            // page. They stay null until those API calls have returned non-empty lists. The page's
            // selections come back through App.listSearches and App.listSearches_CV, which
            // OnNavigationAsync reads on Back.
            get { return new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                NavigationParameters param = new NavigationParameters();
                param.Add("ListDV", _listDV);
                param.Add("ListCV", _listCV);
                await NavigationService.NavigateToAsync(typeof(Chat_SearchDonVi_ChucVuViewModel), param);
                IsBusy = false;
            }); }
        }

        /// <summary>
        /// Builds the grouped view and the dataAll snapshot from a flat list. For null or empty
        /// input it leaves DanhbaGrouped unchanged and only clears IsLoading.
        /// </summary>
        void InitData(List<DanhBaObject> data)
        {
            try
            {
                if (data?.Count > 0)
                {
                    // Sorting happens before grouping, and groups appear in the order their first
                    // key appears. For example, sorted names An, Anh, Binh with NameSort keys A,
                    // A, B give the groups A [An, Anh] and B [Binh].
                    var datagroup = data.OrderBy(danhba => danhba.FullName).GroupBy(danhba => danhba.NameSort)
                    .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(datagroup);
                    IsHaveData = false;
                    // The snapshot is copied from the new collection so the search command can
                    // restore the full grouping later.
                    dataAll = new List<Grouping<string, DanhBaObject>>(DanhbaGrouped);
                }
                IsLoading = false;
            }
            catch (Exception)
            {
                IsLoading = false;
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Reads the local Realm records first and copies each one into a DanhBaObject. Only when
        /// nothing is stored does it fall back to downloading from the API.
        /// </summary>
        private void GetInfoUser()
        {
            List<DanhBaRealm> listUser = _realm.All<DanhBaRealm>().ToList();
            List<DanhBaObject> listdanhba = new List<DanhBaObject>();
            if (listUser?.Count > 0)
            {
                foreach (var item in listUser)
                {
                    listdanhba.Add(new DanhBaObject()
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
                
                    _datanotgroup = listdanhba;
                    InitData(listdanhba);

            }
            else
                DownLoadDanhBa();
        }

        public event EventHandler IsActiveChanged;

        protected virtual void RaiseIsActiveChanged()
        {
            // Listeners are notified before any loading starts.
            IsActiveChanged?.Invoke(this, EventArgs.Empty);

            if (IsActive)
            {
                // Loading happens only on activation and only while no grouped snapshot exists, so
                // returning to an already loaded tab doesn't reload.
                if (dataAll == null || dataAll?.Count == 0)
                {
                    GetInfoUser();
                    // The unit and position lists are fetched on a background task. Both methods
                    // are async void, so the filter selections are reset right after the two
                    // requests start, not after they finish.
                    Task.Run(() =>
                    {
                        GetChucVu();
                        GetDonVi();
                        App.listSearches = new List<string>();
                        App.listSearches_CV = new List<string>();
                    });
                }
            }
        }

        /// <summary>
        /// Activation changes go through SetProperty with RaiseIsActiveChanged as the callback.
        /// That callback is where data loading begins.
        /// </summary>
        public bool IsActive { get => _isActive; set => SetProperty(ref _isActive, value, () => RaiseIsActiveChanged()); }

        bool _isActive;

        /// <summary>
        /// Stores the unit list for the filter page. A null or empty API result keeps the previous
        /// list.
        /// </summary>
        private async void GetDonVi()
        {
            var listDV = await App._connectAPI.GetListdonVi();
            if (listDV != null && listDV.Count > 0){
                _listDV = new ObservableCollection<ListDonVi>(listDV);
            }
        }

        /// <summary>
        /// Same pattern as GetDonVi, for the position list.
        /// </summary>
        private async void GetChucVu()
        {
            var listCV = await App._connectAPI.GetListChucVu();
            if (listCV != null && listCV.Count > 0){
                _listCV = new ObservableCollection<ListChucVu>(listCV);
            }
        }

        /// <summary>
        /// Downloads the whole directory and upserts every record into Realm inside one write
        /// transaction. It builds the matching DanhBaObject list in the same loop and then shows
        /// that list.
        /// </summary>
        private async void DownLoadDanhBa()
        {
            List <DanhBaRealm> list;
            List<DanhBaObject> listSv = new List<DanhBaObject>();
            try
            {
                IsLoading = true;
                list = await App._connectAPI.DownLoadDanhBa(null);
                // When nothing comes back, the loading indicator is cleared and the existing data
                // is left as it is.
                if (list == null || list.Count == 0)
                    IsLoading = false;
                if (list != null && list.Count > 0)
                {
                    _realm.Write(() =>
                    {
                        foreach (var item in list)
                        {
                            if(!string.IsNullOrEmpty(item.FullName)){
                                // Only names whose first character is a space are trimmed, and by
                                // one character only: "  An" becomes " An".
                                if (item.FullName.IndexOf(" ") == 0)
                                {
                                    item.FullName = item.FullName.Remove(0, 1);
                                }
                                // Relative image paths become absolute by removing "~" and
                                // prefixing Url_Web, so "~/img/a.png" becomes Url_Web followed by
                                // "/img/a.png". This only happens when FullName is non-empty.
                                item.UrlImage = App._connectAPI.Url_Web+item.UrlImage?.Replace("~","");
                            }
                            // update: true makes Add replace an existing record with the same
                            // primary key instead of failing on a duplicate.
                            _realm.Add(item, update: true);
                            listSv.Add(new DanhBaObject()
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
                    });
                   
                       // Replaces the flat list and marks the directory as loaded. InitData then
                       // rebuilds the grouping and clears IsLoading.
                       _datanotgroup = listSv;
                        App.IsDanhBa = true;
                        InitData(listSv);
                    
                }
            }
            catch (Exception)
            {
                // Any failure in the download or the Realm write only clears the loading
                // indicator. The lists shown before stay in place.
                IsLoading = false;
            }
            
        }
        #endregion
    }
}
