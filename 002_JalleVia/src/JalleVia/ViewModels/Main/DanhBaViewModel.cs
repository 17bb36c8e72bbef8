/*
 * A view model for a contact directory screen. It loads contacts from the API, or from the local
 * SQLite cache when the API has already been used or returns nothing, and shows them grouped by
 * NameSort. It supports a text search, and a department and position filter whose chosen ids come
 * back through App.listSearches and App.listSearches_CV when the filter page navigates back. Three
 * pieces of state work together: _datanotgroup holds the flat list, dataAll holds the full grouped
 * set, and DanhbaGrouped holds whatever is on screen. Tapping a contact stores it in _danhbaItem,
 * which the call, SMS, email and chat actions then use.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.DanhBa;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main
{
    public class DanhBaViewModel : ViewModelBase, IActiveAware
    {
        /// <summary>
        /// Local store for contacts; DownLoadDanhBa replaces its contents and GetInfoUser reads
        /// them back.
        /// </summary>
        IDanhBaSQLite danhbasqlite;
        #region ----------- Variables -------------------
        /// <summary>
        /// Only CapNhatCommand sets this, to false and back to true in the same synchronous run, so
        /// a bound view ends up seeing true.
        /// </summary>
        public bool IsRefresh
        {
            get { return _isRefresh; }
            set => SetProperty(ref _isRefresh, value);

        }
        private bool _isRefresh = true;

        /// <summary>
        /// Department and position lists for the filter page. They stay null until GetDonVi or
        /// GetChucVu returns a non-empty result.
        /// </summary>
        ObservableCollection<ListDonVi> _listDV;
        ObservableCollection<ListChucVu> _listCV;

        /// <summary>
        /// The grouped list on screen; search, filter and refresh each replace the whole collection
        /// rather than editing it.
        /// </summary>
        ObservableCollection<Grouping<string, DanhBaObject>> _danhbaGrouped;
        public ObservableCollection<Grouping<string, DanhBaObject>> DanhbaGrouped
        {
            get { return _danhbaGrouped; }
            set => SetProperty(ref _danhbaGrouped, value);
        }

        /// <summary>
        /// The contact last tapped through DanhbaItem; ExpandableAsync reads its phone, email and
        /// user id.
        /// </summary>
        DanhBaObject _danhbaItem;
        /// <summary>
        /// The full grouped set that InitData built (the same instance it assigned to
        /// DanhbaGrouped). An empty search restores it, and null or empty here means contacts still
        /// need loading.
        /// </summary>
        ObservableCollection<Grouping<string, DanhBaObject>> dataAll;

        /// <summary>
        /// The ungrouped contacts that search and filtering scan.
        /// </summary>
        List<DanhBaObject> _datanotgroup = new List<DanhBaObject>();

        #endregion


        #region ----------- Constructor -------------------
        public DanhBaViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
            : base(navigationService, common, appSettings)
        {
            // The SQLite helper is created here rather than injected.
            danhbasqlite = new DanhBaSQLite();
        }
        #endregion

        #region ----------- Invoke Commands -------------------

        /// <summary>
        /// A new Command is built on each get. It passes whatever lists have loaded so far, which
        /// may still be null because GetDonVi and GetChucVu are not awaited.
        /// </summary>
        public Command GoFilter => new Command(async () => {

            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            NavigationParameters param = new NavigationParameters();
            param.Add("ListDV", _listDV);
            param.Add("ListCV", _listCV);
            await NavigationService.NavigateAsync(new Uri("Chat_SearchDonVi_ChucVu", UriKind.Relative), param, useModalNavigation: false, animated: true);
            IsBusy = false;
        });

        public Command ExpandableCommand
        {
            get
            {
                return new Command<string>(ExpandableAsync);
            }
        }
        /// <summary>
        /// Handles one of "call", "sms", "email" or "chat" for the contact chosen through
        /// DanhbaItem; any other value does nothing except toggle IsBusy.
        /// </summary>
        async void ExpandableAsync(string loai)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (loai == "call")
            {
                Device.OpenUri(new Uri(string.Format("tel:{0}", _danhbaItem.Sdt)));
            }
            else if (loai == "sms")
            {
                int isCheck;
                // SMS opens only when Sdt parses as an Int32, for example "912345678"; anything
                // non-numeric or too long shows the toast instead.
                if (!int.TryParse(_danhbaItem.Sdt, out isCheck))
                {
                    Acr.UserDialogs.UserDialogs.Instance.Toast("Số điện thoại không đúng");
                }
                else
                {
                    Device.OpenUri(new Uri(string.Format("sms:{0}", _danhbaItem.Sdt)));
                }
            }
            else if (loai == "email")
            {
                Device.OpenUri(new Uri(string.Format("mailto:{0}", _danhbaItem.Email)));
            }
            else if (loai == "chat")
            {
                long userId = Convert.ToInt64(_danhbaItem.UserId);
                // Chat is skipped when the selected contact is the signed-in user.
                if (_appSetting.UserID != userId)
                {
                    LichSuModel lichsu = new LichSuModel();
                    lichsu.Avatar = _danhbaItem.Avatar;
                    lichsu.FullName = _danhbaItem.FullName;
                    // The chat page reads the other party's id from senderid.
                    lichsu.senderid = userId;
                    NavigationParameters param = new NavigationParameters();
                    param.Add("infoUser", lichsu);
                    // With Prism, the leading slash makes this an absolute navigation to the chat
                    // page.
                    await NavigationService.NavigateAsync(new Uri("/ChatingPrivated", UriKind.Relative), param);
                }
            }
            IsBusy = false;
        }

        public Command DanhbaItem
        {
            get
            {
                // Acts as an accordion: it flips isVisible for every entry sharing the tapped
                // UserId and hides all others, so at most one contact's actions are open.
                return new Command<DanhBaObject>((DanhBaObject obj) =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;
                        _danhbaItem = obj;
                        foreach (var items in DanhbaGrouped)
                        {
                            foreach (var data in items.DanhBas)
                            {
                                if (data.UserId == obj.UserId)
                                {
                                    data.isVisible = !data.isVisible;
                                }
                                else
                                {
                                    data.isVisible = false;
                                }
                            }
                        }
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }

        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((text) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    IsLoading = true;
                    if (!string.IsNullOrEmpty(text))
                    {
                        // Both sides are normalised the same way, lower-cased and passed through
                        // RemoveUnicode, so the Contains match ignores case and whatever
                        // RemoveUnicode strips.
                        var keyword = _common.RemoveUnicode(text.ToLower());
                        // Calling OrderBy twice works because OrderBy is a stable sort: the result
                        // is ordered by NameSort, and by FullName within each NameSort group.
                        var showItems = _datanotgroup
                                .Where(x => _common.RemoveUnicode(x.FullName).ToLower().Contains(keyword))
                                .ToList()
                                .OrderBy(danhba => danhba.FullName)
                                .OrderBy(danhba => danhba.NameSort)
                                .GroupBy(danhba => danhba.NameSort)
                                .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                        DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(showItems);
                    }
                    else
                    {
                        // An empty query shows the cached full grouping again instead of
                        // regrouping.
                        DanhbaGrouped = dataAll;
                    }
                    // IsHaveData is true when the result is empty, which is the reverse of what
                    // its name suggests.
                    if (DanhbaGrouped?.Count == 0)
                    {
                        IsHaveData = true;
                    }
                    else
                    {
                        IsHaveData = false;
                    }
                    // Tells subscribers that the displayed list changed.
                    MessagingCenter.Send(this, "ItemChange");
                    IsLoading = false;
                    IsBusy = false;
                });
            }
        }

        public Command CapNhatCommand
        {
            get
            {
                // Forces a fresh download. Setting App.IsDanhBa to false makes DownLoadDanhBa call
                // the API. DownLoadDanhBa is async void, but it reads the flag before its first
                // await, so setting the flag back to true right after the call does not affect
                // that download.
                return new Command(() =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    IsRefresh = false;
                    App.IsDanhBa = false;
                    DanhbaGrouped = null;
                    DownLoadDanhBa();
                    GetChucVu();
                    GetDonVi();
                    App.IsDanhBa = true;
                    IsRefresh = true;
                    IsBusy = false;

                });
            }
        }
        #endregion
        #region ----------- On Navigate -------------------
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The filter page returns here by back navigation, and its selected ids are in
            // App.listSearches (departments) and App.listSearches_CV (positions).
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                ObservableCollection<DanhBaObject> dataSearch = new ObservableCollection<DanhBaObject>();
                ObservableCollection<DanhBaObject> data = new ObservableCollection<DanhBaObject>();
                // First pass: keep the contacts whose PhongBanId, as a string, equals one of the
                // chosen department ids.
                if (App.listSearches?.Count != 0)
                {
                    foreach (var id in App.listSearches)
                    {
                        foreach (var obj in _datanotgroup)
                        {
                            if (obj.PhongBanId.ToString() == id)
                            {
                                dataSearch.Add(obj);
                            }
                        }
                    }
                }
                // Second pass: position ids narrow the department matches. When dataSearch is
                // empty, they are applied to the whole list instead.
                if(App.listSearches_CV?.Count != 0)
                {
                    if(dataSearch?.Count > 0)
                    {
                        foreach (var id in App.listSearches_CV)
                        {
                            foreach (var obj in dataSearch)
                            {
                                if (obj.ChucVuId.ToString() == id)
                                {
                                    data.Add(obj);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var id in App.listSearches_CV)
                        {
                            foreach (var obj in _datanotgroup)
                            {
                                if (obj.ChucVuId.ToString() == id)
                                {
                                    data.Add(obj);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no position ids, the department matches are the result as they stand.
                    data = dataSearch;
                }                
                // When both lists are empty, no filter is active, so the full list is regrouped
                // and shown.
                if(App.listSearches?.Count == 0)
                {
                    if(App.listSearches_CV?.Count == 0)
                    {
                        var items = _datanotgroup
                                 .OrderBy(danhba => danhba.FullName)
                                 .OrderBy(danhba => danhba.NameSort)
                                 .GroupBy(danhba => danhba.NameSort)
                                 .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                        DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(items);
                        IsHaveData = false;
                        return;
                    }                   
                }               
                
                // Otherwise the filtered contacts are grouped the same way; an empty result shows
                // an empty list and sets IsHaveData.
                if (data?.Count > 0)
                {
                    var items = data
                                .OrderBy(danhba => danhba.FullName)
                                .OrderBy(danhba => danhba.NameSort)
                                .GroupBy(danhba => danhba.NameSort)
                                .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(items);
                    IsHaveData = false;
                }
                else
                {
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                    IsHaveData = true;
                }
                                              
            }
        }
        /// <summary>
        /// Fire-and-forget fetch of the department list. A null or empty reply leaves the previous
        /// _listDV in place.
        /// </summary>
        async void GetDonVi()
        {
            var datadonvi = await _connectAPI.GetListdonVi();
            if (datadonvi != null && datadonvi.Count > 0)
            {
                _listDV = new ObservableCollection<ListDonVi>(datadonvi);
            }
        }
        /// <summary>
        /// Same as GetDonVi, but for positions and _listCV.
        /// </summary>
        async void GetChucVu()
        {
            var dataChucVu = await _connectAPI.GetListChucVu();
            if (dataChucVu?.Count > 0)
            {
                _listCV = new ObservableCollection<ListChucVu>(dataChucVu);
            }
        }
        /// <summary>
        /// Groups the contacts by NameSort and sorts by FullName within each group. It then records
        /// the result as both the displayed list and dataAll, and keeps the flat list for search
        /// and filtering.
        /// </summary>
        void InitData(List<DanhBaObject> data)
        {
            try
            {
                DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                // sắp sếp nhóm a b c
                var items = data
                            .OrderBy(danhba => danhba.FullName)
                            .OrderBy(danhba => danhba.NameSort)
                            .GroupBy(danhba => danhba.NameSort)
                            .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(items);
                dataAll = DanhbaGrouped;
                _datanotgroup = data;
                IsHaveData = false;
                IsLoading = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Cache fallback. When nothing is loaded yet, it reads SQLite and groups the result, or
        /// flags an empty directory. Otherwise it shows dataAll again.
        /// </summary>
        async void GetInfoUser()
        {
            if (dataAll == null || dataAll.Count == 0)
            {
                var datas = await danhbasqlite.GetItemsAsync();
                if (datas?.Count > 0)
                {
                    InitData(datas);
                }
                else
                {
                    IsLoading = false;
                    IsHaveData = true;
                }
            }
            else
            {
                IsLoading = false;
                IsHaveData = false;
                DanhbaGrouped = dataAll;
            }
        }
        #endregion
        #region ----------- Is Active VIEW MODEL-------------------
        bool _isActive;
        public event EventHandler IsActiveChanged;
        public bool IsActive
        {
            get
            {
                return _isActive;
            }

            set
            {
                // SetProperty invokes RaiseIsActiveChanged only when the value actually changes.
                SetProperty(ref _isActive, value, RaiseIsActiveChanged);
            }
        }
        protected virtual void RaiseIsActiveChanged()
        {
            IsActiveChanged?.Invoke(this, EventArgs.Empty);
            // On activation with no contacts loaded, this starts the download and, on a worker
            // thread, fetches the filter lists and clears both filter selections. The selections
            // are not cleared when data already exists.
            if (IsActive)
            {
                if (dataAll == null || dataAll?.Count == 0)
                {
                    DownLoadDanhBa();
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
        #endregion


        #region ---------------Call to API-------------------

        /// <summary>
        /// Loads contacts, from the API when App.IsDanhBa is false and from GetInfoUser otherwise.
        /// A successful API load refreshes the cache and sets the flag, so later loads use SQLite
        /// until CapNhatCommand clears it.
        /// </summary>
        async void DownLoadDanhBa()
        {
            try
            {
                IsLoading = true;
                if (!App.IsDanhBa)
                {
                    var items = await _connectAPI.DownLoadDanhBa();
                    if (items?.Count > 0)
                    {
                        foreach (var dt in items)
                        {
                            if (!string.IsNullOrEmpty(dt?.FullName))
                            {
                                // Only one leading space is removed, so "  Name" becomes " Name".
                                if (dt.FullName.IndexOf(" ") == 0)
                                {
                                    dt.FullName = dt.FullName.Remove(0, 1);
                                }
                                // The relative avatar path is turned into a full URL, for example
                                // Url_Web + "~/a.png" becomes Url_Web + "/a.png".
                                dt.Avatar = _connectAPI.Url_Web + dt.Avatar?.Replace("~", "");
                                dt.HoTen_ChucVu = dt.FullName + " ( " + dt.TenChucVu + " )";
                                // TenPhongBan is overwritten to read "position - department"; each
                                // download works on fresh API items, so the prefix does not pile
                                // up.
                                dt.TenPhongBan = dt.TenChucVu + " - " + dt.TenPhongBan;
                                dt.isVisible = false;
                            }
                        }
                        // The cache is cleared before saving, so it holds only the latest
                        // download.
                        await danhbasqlite.DeleteAllAsync();
                        await danhbasqlite.SaveItemsAsync(items);
                        _datanotgroup = items;
                        App.IsDanhBa = true;
                        InitData(items);
                    }
                    else
                    {
                        // An empty API reply falls back to whatever the cache holds.
                        GetInfoUser();
                    }
                }
                else
                {
                    GetInfoUser();
                }
            }
            catch (Exception ex)
            {
                // Clears the loading indicator when an error occurs, so it does not spin forever.
                IsLoading = false;
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

        #endregion

    }
}
