/*
 * Shows a paged list of violation records for one violation type, under the filter chosen on the
 * previous statistics page. OnNavigationAsync reads the JSON "ListParam" list and "LoaiVpId", and
 * GetDsTraCuuViPham then loads page 1. It also sets up an InfiniteScrollCollection whose
 * OnLoadMore fetches later pages with the same arguments. Each fetched item has its three URL
 * fields prefixed with the web base URL, and its CheckSoBB/CheckSoQD flags are set when it has a
 * report or decision number. The four commands open attachments, open a record's details, open the
 * record's work chat group or go back to the dashboard, and each ignores taps while IsBusy is set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using JalleVia.Commons;
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.MenuLeft;
using JalleVia.ViewModels.Modal;
using JalleVia.ViewModels.VPTT.TraCuu;
using JalleVia.Views.VPTT;
using NugetNavigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.ThongKe
{
    public class DanhSachTKVPViewModel : ViewModelBase
    {
        /// <summary>
        /// The four filter strings, in the order ThongKeTheoLoaiViewModel builds them: start date,
        /// end date, ward code and status. GetDsTraCuuViPham reads them by index 0 to 3.
        /// </summary>
        List<string> listparams;
        InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;
        public DanhSachTKVPViewModel(INavigationService navigationService)
            : base(navigationService)
        {
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                if (parameters.ContainsKey("ListParam"))
                {
                    // The list arrives as a JSON string, so it is deserialized back into strings;
                    // ThongKeTheoLoaiViewModel.GoListTKVPCommand always adds "LoaiVpId" together
                    // with it.
                    listparams = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(parameters["ListParam"].ToString());
                    // GetDsTraCuuViPham is async void, so navigation carries on without waiting
                    // for the first page.
                    GetDsTraCuuViPham(listparams,parameters["LoaiVpId"].ToString());
                }


            }
            catch (Exception ex)
            {

            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async tep =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    var parameters = new NavigationParameters();
                    List<string> listURL = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        string[] newConnect = tep.Split('@');
                        foreach (string item in newConnect)
                        {
                            if (!string.IsNullOrEmpty(item))
                                listURL.Add(App._connectAPI.Url_Web + item);
                        }
                    }
                    parameters.Add("ImgURL", listURL);
                    parameters.Add("Loai", "Link");
                    parameters.Add("Pos", 0);
                    await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(parameters);
                    IsBusy = false;
                });
            }
        }
        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    // The list of three view model types rebuilds the page stack as master-detail,
                    // then tabbed page, then dashboard.
                    await NavigationService.NavigateToAsync(new List<Type>()
                        {
                            typeof(MasterDetailPageViewModel),
                            typeof(MainTabbedPageViewModel),
                            typeof(Dashboard.Dashboard_MainViewModel)
                            
                        });
                    IsBusy = false;
                });
            }
        }
        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui
        {
            get { return _dsDaGui; }
            set { SetProperty(ref _dsDaGui, value); }
        }

        private async void GetDsTraCuuViPham(List<string> listparam,string loaivpid)
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                // _pageIndex is captured by the OnLoadMore closure. The first fetch below uses 1,
                // and each load-more increments it before the call, so requests go 1, 2, 3 and so
                // on.
                int _pageIndex = 1;
                // The collection is assigned before the first fetch, so the view binds to an empty
                // list at once. Items from page 1 are appended to it later with AddRange.
                this.DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // listparam must hold at least four entries, because it is read by index
                        // on every page request.
                        var items = await App._connectAPI.ThongKeTinhHinhXLList(listparam[0],listparam[1],listparam[2],listparam[3], loaivpid,(++_pageIndex).ToString());
                        if (items != null)
                        {
                            foreach (var itemvp in items)
                            {
                                // URLs from the server are relative, so each non-null one is
                                // joined to Url_Web here, just as it is for page 1 below.
                                if (itemvp.URL1!=null)
                                {
                                    itemvp.URL1 = App._connectAPI.Url_Web + itemvp.URL1;
                                }
                                if (itemvp.URL2 != null)
                                {
                                    itemvp.URL2 = App._connectAPI.Url_Web + itemvp.URL2;
                                }
                                if (itemvp.URL3 != null)
                                {
                                    itemvp.URL3 = App._connectAPI.Url_Web + itemvp.URL3;
                                }

                                if (itemvp.SoBB!=null)
                                {
                                    itemvp.CheckSoBB = true;
                                }
                                if (itemvp.SoQD!=null)
                                {
                                    itemvp.CheckSoQD = true;

                                }
                            }
                        }
                        // A page of fewer than 10 items is treated as the last one, and a null
                        // result counts as last too, because null >= 10 is false. OnCanLoadMore
                        // then returns false. For example, 10 items allow another request, while 7
                        // items stop paging.
                        IsPhanTrang = items?.Count >= 10;
                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };


                // The first page uses _pageIndex without incrementing it, so it asks for page 1.
                var resultdsvp = await App._connectAPI.ThongKeTinhHinhXLList(listparam[0], listparam[1], listparam[2], listparam[3], loaivpid,(_pageIndex).ToString());
                if (resultdsvp!=null)
                {
                    foreach (var itemvp in resultdsvp)
                    {
                        if (itemvp.URL1 != null)
                        {
                            itemvp.URL1 = App._connectAPI.Url_Web + itemvp.URL1;
                        }
                        if (itemvp.URL2 != null)
                        {
                            itemvp.URL2 = App._connectAPI.Url_Web + itemvp.URL2;
                        }
                        if (itemvp.URL3 != null)
                        {
                            itemvp.URL3 = App._connectAPI.Url_Web + itemvp.URL3;
                        }

                        if (itemvp.SoBB != null)
                        {
                            itemvp.CheckSoBB = true;
                        }
                        if (itemvp.SoQD != null)
                        {
                            itemvp.CheckSoQD = true;

                        }
                    }
                    // The items are prefixed and flagged the same way as in OnLoadMore before they
                    // are appended.
                    this.DSDaGui.AddRange(resultdsvp);
                }
                IsPhanTrang = resultdsvp?.Count >= 10;
                // A null result or an empty list both leave IsHaveData false.
                IsHaveData = resultdsvp?.Count > 0;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // On failure only the loading flag is cleared. IsHaveData keeps the true value set
                // at the start.
                IsLoadingInit = false;
                Console.WriteLine(ex);

            }
        }
        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async itemvp =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    bool _ishanhvikhac = false;
                    // Only records whose MaLoaiViPham equals "KHAC" go to the detail page with
                    // IsHanhViKhac set to true.
                    if (itemvp.MaLoaiViPham == "KHAC")
                    {
                        _ishanhvikhac = true;
                    }
                    var parameters = new NavigationParameters();
                    parameters.Add("ViPhamID", itemvp.ViPhamID);
                    parameters.Add("IsHanhViKhac", _ishanhvikhac);
                    parameters.Add("fromPage", "");
                    await NavigationService.NavigateToAsync<ChiTietViPhamViewModel>(parameters);
                    IsBusy = false;
                });

            }
        }
        public ICommand ItemTappedChatCommand
        {
            get
            {
                return new Command<ListTraCuuViPham>(async obj =>
                {
                    ICommon _common = new Common();
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        _common.ShowLoading("Đang xử lý");
                        // Throws if ViPhamID is null; the catch hides loading and clears IsBusy.
                        long _viPhamID = obj.ViPhamID.Value;
                        // The server is asked for the work group of this record, passing its
                        // ViTri, the fixed type "5", the record id, and the current user and unit.
                        // A null result only hides the loading indicator and does not navigate.
                        var resultcheckgroup = await App._connectAPI.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (resultcheckgroup != null)
                        {
                            var parameters = new NavigationParameters();
                            LichSuModel _infoGroup = new LichSuModel();
                            _infoGroup.groupCode = resultcheckgroup.groupCode;
                            _infoGroup.groupId = resultcheckgroup.groupId;
                            _infoGroup.FullName = App._common.GetNameGroupCongViec(resultcheckgroup.groupCode);
                            _infoGroup.groupName = resultcheckgroup.groupName;
                            // FlagIDGroup carries the record id into the chat page.
                            _infoGroup.FlagIDGroup = _viPhamID;
                            parameters.Add("infoGroup", _infoGroup);
                            // Loading is hidden before navigating so the indicator does not stay
                            // over the chat page.
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync<ViewModels.Chats.ChatCongViecViewModel>(parameters);
                        }
                        else
                        {
                            _common.HideLoading();
                        }

                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                    }
                });

            }
        }
    }
}
