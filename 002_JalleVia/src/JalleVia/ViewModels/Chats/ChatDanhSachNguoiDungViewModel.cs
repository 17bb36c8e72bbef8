/*
 * Loads the user's contacts, caches them in a per-user Realm file and shows them under NameSort
 * headers, where the user can search them, filter them by unit and position, or open a private
 * chat. The constructor starts the download. Its result fills _datanotgroup, the flat list that
 * every filter and search reads, and dataAll, the unfiltered grouped snapshot that clearing the
 * search restores. On a first navigation the unit and position lists are fetched for the filter
 * page. On a return navigation the IDs held in App.listSearches and App.listSearches_CV are
 * applied to the flat list.
 */
using JalleVia.Models.Realm_data;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Main;
using JalleVia.ViewModels.Chats.Modal;
using Newtonsoft.Json;
using NugetNavigation;
using Realms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Chats
{
    public class ChatDanhSachNguoiDungViewModel : ViewModelBase
    {
        /// <summary>
        /// The database file is named after App._appSetting.UserName, so each account keeps its own
        /// cached contacts; DownLoadDanhBa both writes to and reads from this instance.
        /// </summary>
        private Realm _realm = Realm.GetInstance(App._appSetting.UserName + ".db");
        /// <summary>
        /// Grouped copy of the full contact list, taken once loading ends; TimKiemCommand shows it
        /// again on empty search text, so it must stay unfiltered.
        /// </summary>
        private List<Grouping<string, DanhBaObject>> dataAll = new List<Grouping<string, DanhBaObject>>();
        private ObservableCollection<Grouping<string, DanhBaObject>> _danhbaGrouped;
        public ObservableCollection<Grouping<string, DanhBaObject>> DanhbaGrouped
        {
            get { return _danhbaGrouped; }
            set { SetProperty(ref _danhbaGrouped, value, nameof(DanhbaGrouped)); }
        }
        /// <summary>
        /// Filled by GetDonVi and GetChucVu and handed to the filter page by GoFilter; each stays
        /// null until a fetch returns at least one row.
        /// </summary>
        private ObservableCollection<ListDonVi> _listDV;
        private ObservableCollection<ListChucVu> _listCV;
        //Danh bạ
        private List<DanhBaObject> _datanotgroup = new List<DanhBaObject>();
        public ChatDanhSachNguoiDungViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsHaveData = false;
            // DownLoadDanhBa is async void, so the constructor returns before the contacts arrive;
            // IsLoading reports the progress.
            DownLoadDanhBa();
        }
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            //Check xem có filter trong Danh bạ hay None
            if(navigationType == NavigationType.Return)
            {
                DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                var datatemp1 = new ObservableCollection<DanhBaObject>();
                var datatemp2 = new ObservableCollection<DanhBaObject>();
                // Unit filter: every contact whose DonViId, as text, equals a selected unit ID is
                // collected into datatemp1.
                if(App.listSearches?.Count != 0) //Nếu có search theo ĐVi
                {
                    foreach (string item in App.listSearches)
                    {
                       foreach (var item1 in _datanotgroup)
                            if (item1.DonViId?.ToString() == item) datatemp1.Add(item1);
                    }              
                }

                if(App.listSearches_CV?.Count != 0)//Nếu có search theo Chức vụ
                {
                    // If the unit pass produced nothing, either because no unit was selected or
                    // because none matched, the position filter runs over the full list instead.
                    if (datatemp1?.Count > 0)
                    {
                        foreach (string item in App.listSearches_CV)
                        {
                            foreach (var item1 in datatemp1)
                                if (item1.ChucVuID?.ToString() == item) datatemp2.Add(item1);
                        }
                    }
                    else
                    {
                        foreach (string item in App.listSearches_CV)
                        {
                            foreach (var item1 in _datanotgroup)
                                if (item1.ChucVuID?.ToString() == item) datatemp2.Add(item1);
                        }
                    }
                   
                }
                else
                {
                    // With no position filter the unit result is shown as it is.
                    datatemp2 = datatemp1;
                }
                // With both filters empty the whole list is regrouped and the method returns
                // early, so the base handler still runs exactly once on this path.
                if (App.listSearches?.Count == 0)
                    if (App.listSearches_CV?.Count == 0)
                    {
                        var sortedContactsGroup = _datanotgroup
                             .OrderBy(danhba => danhba.FullName)
                             .GroupBy(danhba => danhba.NameSort)
                             .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                        DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(sortedContactsGroup);
                        IsHaveData = false;
                        await base.OnNavigationAsync(parameters, navigationType);
                        return; 
                    }
                if (datatemp2?.Count > 0)
                {            
                    var sortedContactsGroup = datatemp2
                             .OrderBy(danhba => danhba.FullName)
                             .GroupBy(danhba => danhba.NameSort)
                             .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(sortedContactsGroup);
                    IsHaveData = false;
                }
                else
                {
                    DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>();
                    // IsHaveData becomes true only here, when the active filters leave no contacts
                    // at all.
                    IsHaveData = true; 
                }
            }
            else
            {
                // Not awaited, and GetChucVu and GetDonVi are async void, so the two filter lists
                // are reset right after the requests start. The fields fill in whenever the
                // replies arrive.
                Task.Run(() =>  //Get List Chức vụ và đơn vị trong thread
                {
                    GetChucVu();
                    GetDonVi();
                    App.listSearches = new List<string>();
                    App.listSearches_CV = new List<string>();
                }); 
            }
            await base.OnNavigationAsync(parameters, navigationType);
        }
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>(text =>
                {
                    // IsBusy drops repeated taps while a search runs; the whole body is
                    // synchronous, so the flag is cleared before the command returns.
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsLoading = true;
                    if (!string.IsNullOrEmpty(text))
                    {
                        // The keyword is lowercased and then passed through RemoveUnicode, while
                        // names go through RemoveUnicode and then ToLower. Both sides end up
                        // transformed the same way and are matched as substrings, so the text "an"
                        // matches any name that contains those letters anywhere.
                        var keyword = App._common.RemoveUnicode(text.ToLower());
                        var sortedContactsGroup = _datanotgroup.Where(x => App._common.RemoveUnicode(x.FullName).ToLower().Contains(keyword))?.ToList()
                            .OrderBy(danhba => danhba.FullName)
                           .GroupBy(danhba => danhba.NameSort)
                           .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                        DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(sortedContactsGroup);

                    }
                    else
                    {
                        // An empty or null text restores the snapshot taken at load time instead
                        // of regrouping _datanotgroup.
                        DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(dataAll);
                    }
                    IsLoading = false;
                    IsBusy = false;
                });
            }
        }
        public Command DanhbaItem
        {
            get
            {
                return new Command<DanhBaObject>(async (obj) =>
                 {
                     if (IsBusy)
                         return;
                     IsBusy = true;
                     // UserId is converted to long for comparison with the signed-in user's ID;
                     // tapping one's own entry opens nothing but still clears IsBusy.
                     long userid = Convert.ToInt64(obj.UserId);
                     if (App._appSetting.UserID != userid)
                     {
                         LichSuModel dt = new LichSuModel()
                         {
                             Avatar = obj.UrlImage,
                             FullName = obj.FullName,
                             senderid = userid,
                         };
                         NavigationParameters navigationParameters = new NavigationParameters();
                         navigationParameters.Add("infoUser", dt);
                         // The chat page receives the contact as a LichSuModel under the key
                         // "infoUser", with senderid set to the contact's ID.
                         await NavigationService.NavigateToAsync(typeof(ChatingPrivatedViewModel), navigationParameters);
                     }
                     IsBusy = false;
                 });
            }
        }
        public Command GoFilter
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters navigationParameters = new NavigationParameters();
                    // The lists are passed as stored at the moment of the tap.
                    navigationParameters.Add("ListDV", _listDV);
                    navigationParameters.Add("ListCV", _listCV);
                    await NavigationService.NavigateToAsync(typeof(Chat_SearchDonVi_ChucVuViewModel), navigationParameters);
                    IsBusy = false;
                });
            }
        }
        #region load danh bạ lên
        private async void DownLoadDanhBa()
        {
            try
            {
                IsLoading = true;
                // App.IsDanhBa is set only after a non-empty download. The server is therefore
                // asked once per app run, and asked again on later loads after an empty or failed
                // reply. Otherwise only the Realm cache is read.
                if(!App.IsDanhBa)
                {
                    var results = await App._connectAPI.DownLoadDanhBa(null);
                    if (results != null && results.Count > 0)
                    {
                        _realm.Write(() =>
                        {
                            foreach (var item in results)
                            {
                                if (!string.IsNullOrEmpty(item?.FullName))
                                {
                                    // Only one leading space is removed: " X" becomes "X", and "
                                    // X" becomes " X".
                                    if (item.FullName.IndexOf(" ") == 0)
                                        item.FullName = item.FullName.Remove(0, 1);
                                    // Builds an absolute image URL by stripping "~" from the
                                    // relative path and putting Url_Web in front of it. Entries
                                    // with an empty FullName skip this step but are still stored.
                                    item.UrlImage = App._connectAPI.Url_Web + item.UrlImage?.Replace("~", "");
                                }
                                // update: true makes Realm overwrite a stored object that has the
                                // same primary key instead of failing on the duplicate, so each
                                // download refreshes existing entries.
                                _realm.Add(item, update: true);
                                
                            }

                        });
                        App.IsDanhBa = true;
                    }
                }
                
                // Reads back every cached contact, not only the ones from this download, and
                // copies each one into a DanhBaObject for the view.
                var ListDanhBa = _realm.All<DanhBaRealm>().ToList();
                var items = new List<DanhBaObject>();
                if (ListDanhBa?.Count > 0)
                {
                    foreach (var item in ListDanhBa)
                    {
                        items.Add(new DanhBaObject()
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
                // Sorting by FullName before GroupBy keeps each NameSort group in name order.
                // Because GroupBy keeps source order, the groups also appear in the order of their
                // first member's name.
                var sortedContactsGroup = items
                   .OrderBy(danhba => danhba.FullName)
                   .GroupBy(danhba => danhba.NameSort)
                   .Select(danhbaGroup => new Grouping<string, DanhBaObject>(danhbaGroup.Key, danhbaGroup));
                DanhbaGrouped = new ObservableCollection<Grouping<string, DanhBaObject>>(sortedContactsGroup);
                dataAll = new List<Grouping<string, DanhBaObject>>(DanhbaGrouped);
                // Set last, so filters and search keep using the previous list until the grouping
                // above has succeeded.
                _datanotgroup = items;
                IsLoading = false;
            }
            catch (Exception e)
            {
                // On failure the list keeps whatever it had and _datanotgroup may stay empty.
                IsLoading = false;
            }
        }
        #endregion
        #region list chức vụ, đơn vị lên
        private async void GetDonVi()
        {
            // The field is replaced only when the reply holds rows; a null or empty reply keeps
            // the earlier list.
            var results = await App._connectAPI.GetListdonVi();
            if (results != null && results.Count > 0)
            {
                _listDV = new ObservableCollection<ListDonVi>(results);
            }
        }
        private async void GetChucVu()
        {
            var results = await App._connectAPI.GetListChucVu();
            if (results != null && results.Count > 0)
            {
                _listCV = new ObservableCollection<ListChucVu>(results);
            }
        }
        #endregion
    }
}
