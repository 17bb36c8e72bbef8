/*
 * Backs a page where rows flagged IsDonVi and user rows are picked from a paged, searchable list
 * and handed back to the previous page. Picks live in _lsttemp and ItemTappedCommand toggles them.
 * Each filter change, search or return to this page calls methodAdd, which builds a fresh LstUser
 * with the picks on top and starts GetListUser for page one. Further pages arrive through the
 * collection's OnLoadMore while IsPhanTrang stays true, and both loaders skip rows matching a pick
 * and prefix Url_Web to non-DonVi avatars. GoOK returns the picks still marked selected under the
 * "UserDonVi" key.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using JalleVia.Services.InfiniteScrolling;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.GiaoViec
{
    public class ListUser_DonViViewModel : ViewModelBase
    {
        /// <summary>
        /// Picked rows, kept across filter changes, searches and rebuilds. Untapping a pick only
        /// clears its IsSelected, so the entry stays here until GoOK filters it out. Null until the
        /// first tap or until a list is handed back by navigation.
        /// </summary>
        List<ListUser_DonVi_Result> _lsttemp;
        /// <summary>
        /// A page with at least this many rows sets IsPhanTrang and allows another load. A page of
        /// 50 keeps paging; a page of 37 ends it.
        /// </summary>
        private int pageSize = 50;
        /// <summary>
        /// Page number of the last request. GetListUser resets it to 1 and each OnLoadMore
        /// increments it first, so the second load asks for page 2.
        /// </summary>
        private int pageIndex = 1;

        string keySearch = "";
        InfiniteScrollCollection<ListUser_DonVi_Result> _lstUser;
        /// <summary>
        /// Filter sent with every request: null from "all", true from "dv" and false from "cn" in
        /// GoFilter.
        /// </summary>
        bool? _isDonVi = default;

        public ListUser_DonViViewModel(
            INavigationService navigationService,
            ICommon common,
            IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            // State before any list is requested. methodAdd is private and is only reached from
            // filter, search and back navigation.
            IsLoadingInit = true;
            IsHaveData = false;
        }

        #region Khai báo - Property

        public InfiniteScrollCollection<ListUser_DonVi_Result> LstUser
        {
            get { return _lstUser; }
            set { SetProperty(ref _lstUser, value); }
        }

        #endregion  

        #region Command

        /// <summary>
        /// Toggles IsSelected on the pick matching the tapped row, which may be a different
        /// instance. User rows match a pick by UserID, and IsDonVi rows match an IsDonVi pick by
        /// DonViID. With no match, the tapped row itself is flipped and appended. IsBusy drops taps
        /// that arrive mid-toggle and is reset even after a caught exception.
        /// </summary>
        public Command ItemTappedCommand => new Command<ListUser_DonVi_Result>(obj =>
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (_lsttemp == null)
                {
                    _lsttemp = new List<ListUser_DonVi_Result>();
                    obj.IsSelected = !obj.IsSelected;
                    _lsttemp.Add(obj);
                }
                else
                {
                    if (!obj.IsDonVi)
                    {
                        var pki = _lsttemp.Find(x => x.UserID == obj.UserID);
                        if (pki != null)
                        {
                            pki.IsSelected = !pki.IsSelected;
                        }
                        else
                        {
                            obj.IsSelected = !obj.IsSelected;
                            _lsttemp.Add(obj);
                        }
                    }
                    else
                    {
                        var pki = _lsttemp.Find(x => (x.IsDonVi && x.DonViID == obj.DonViID));
                        if (pki != null)
                        {
                            pki.IsSelected = !pki.IsSelected;
                        }
                        else
                        {
                            obj.IsSelected = !obj.IsSelected;
                            _lsttemp.Add(obj);
                        }
                    }
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
            IsBusy = false;
        });
        public Command GoOK => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
           
            NavigationParameters param = new NavigationParameters();
            // A null _lsttemp sends null under UserDonVi; deselected picks are dropped here.
            List<ListUser_DonVi_Result> _selecteds = _lsttemp?.Where(x => x.IsSelected).ToList();
            param.Add("UserDonVi", _selecteds);
            await NavigationService.GoBackAsync(param);

            IsBusy = false;

        });

        public Command GoFilter => new Command<string>(param =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // Any other parameter leaves both the filter and the list unchanged.
            switch (param)
            {
                case "all":
                    _isDonVi = null;
                    methodAdd();
                    break;
                case "dv":
                    _isDonVi = true;
                    methodAdd();
                    break;
                case "cn":
                    _isDonVi = false;
                    methodAdd();
                    break;
            }

            IsBusy = false;
        });

        /// <summary>
        /// Not gated by IsBusy. Each new key rebuilds the list, and GetListUser discards replies
        /// meant for a list replaced in the meantime.
        /// </summary>
        public Command TimKiemCanBo => new Command<string>(key =>
        {
            keySearch = key;
            methodAdd();
        });

        #endregion

        #region Method


        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only a return from another page that carries UserDonVi replaces the picks and
            // rebuilds the list.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                if (parameters.ContainsKey("UserDonVi"))
                {
                    _lsttemp = (List<ListUser_DonVi_Result>)parameters["UserDonVi"];
                    methodAdd();
                }
            }
        }

        private void methodAdd()
        {
            // Replacing the collection drops every loaded row. The OnLoadMore callback adds to
            // whatever LstUser holds when it runs.
            LstUser = new InfiniteScrollCollection<ListUser_DonVi_Result>
            {
                OnLoadMore = async () =>
                {
                    IsLoading = true;
                    pageIndex++;
                    // The search key and filter are read from the fields at call time, and the
                    // bool? filter is sent through ToString.
                    var items = await _connectAPI.App_GetListUser_DonVi(keySearch: keySearch, page: pageIndex.ToString(), isDonVi: _isDonVi.ToString(), count: pageSize.ToString());
                    #region added Item

                    if (items?.Count > 0)
                    {
                        if (_lsttemp?.Count > 0)
                        {
                            foreach (var item in items)
                            {
                                // Later pages drop rows matching an earlier pick by the same rule as
                                // the first page, so those rows are not listed twice below the
                                // picks at the top.
                                if (!(_lsttemp.Find(x => (x.IsDonVi ? x.DonViID == item.DonViID : x.UserID == item.UserID)) != null))
                                {
                                    if (!item.IsDonVi)
                                        item.Avatar = _connectAPI.Url_Web + item.Avatar;
                                    LstUser.Add(item);
                                }
                            }
                        }
                        else
                        {
                            foreach (var item in items)
                            {
                                if (!item.IsDonVi)
                                    item.Avatar = _connectAPI.Url_Web + item.Avatar;
                                LstUser.Add(item);
                            }
                        }

                    }

                    #endregion
                    // A null items compares false, so a failed or short page stops further loads.
                    IsPhanTrang = items?.Count >= pageSize;
                    IsLoading = false;
                    return items;
                },
                OnCanLoadMore = () =>
                {
                    return IsPhanTrang;
                },
            };

            if (_lsttemp?.Count > 0)
            {
                foreach (var item in _lsttemp)
                {
                    // Each pick goes in at index 0, so picks end up reversed above the fetched
                    // rows: picks A, B, C show as C, B, A. These inserted picks skip the Url_Web
                    // prefix step.
                    LstUser.Insert(0, item);
                }
            }

            // The first page is requested without being awaited, so methodAdd
            // returns before any rows arrive.
            GetListUser(keySearch, _isDonVi);
        }

        private async void GetListUser(string keySearch, bool? isDonVi = null)
        {
            // Paging starts over for the new collection, so the next OnLoadMore asks for page 2.
            pageIndex = 1;
            var list = LstUser;
            try
            {
                var items = await _connectAPI.App_GetListUser_DonVi(keySearch: keySearch, page: pageIndex.ToString(), isDonVi: isDonVi.ToString(), count: pageSize.ToString());
                // If methodAdd swapped in a new collection during the await, this reply belongs to
                // an older filter or key and is ignored.
                if (list != LstUser)
                    return;
                #region added Item
                if (items != null)
                {
                    if (_lsttemp?.Count > 0)
                    {
                        foreach (var item in items)
                        {
                            var isHave = 0;
                            foreach (var k in _lsttemp)
                            {
                                // A DonVi pick hides every fetched row with its DonViID, whatever
                                // that row's kind. A user pick hides rows with its UserID.
                                if (k.IsDonVi)
                                {
                                    if (k.DonViID == item.DonViID)
                                    {
                                        isHave = 1;
                                        break;
                                    }
                                    continue;
                                }

                                if (k.UserID == item.UserID)
                                {
                                    isHave = 1;
                                    break;
                                }
                            }
                            if (isHave == 0)
                            {
                                // Only non-DonVi rows get Url_Web prefixed to their Avatar before
                                // being listed.
                                if (!item.IsDonVi)
                                    item.Avatar = _connectAPI.Url_Web + item.Avatar;
                                LstUser.Add(item);
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in items)
                        {
                            if (!item.IsDonVi)
                                item.Avatar = _connectAPI.Url_Web + item.Avatar;

                            LstUser.Add(item);
                        }
                    }
                }
                #endregion
                IsPhanTrang = items?.Count >= pageSize;
                // IsHaveData is true when the first page is null or empty, so it flags an empty
                // list, and the catch sets it the same way.
                IsHaveData = items?.Count > 0 ? false : true;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                IsHaveData = true;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        #endregion
    }
}
