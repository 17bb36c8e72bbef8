/*
 * Loads a paged list of GopY_Lst_Result items from ConnectServices.ListGopY into an
 * InfiniteScrollCollection exposed as GopY_Lsts. InitData rebuilds the list: navigation, choosing
 * a Loai and searching all reset PageIndex to 1 and call it. InitData fetches page 1 itself, and
 * later pages come from the collection's OnLoadMore callback. PageIndex, KeyWork and IsPhanTrang
 * are shared between those two fetch paths. The other commands open GopYViewModel, open
 * Reply_GopYViewModel with the tapped item, or toggle an item's detail flag.
 */
using JalleVia.Commons;
using JalleVia.HttpConnect;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.CaiDat;
using NugetNavigation;
using NugetNavigation.Mvvm.Commands;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalleVia.ViewModels.CaiDat
{
    class DanhSachGopYViewModel : ViewModelBase
    {
        ConnectServices _connectAPI;

        InfiniteScrollCollection<GopY_Lst_Result> _gopY_Lsts;

        /// <summary>
        /// Loai "1" makes ListGopY run with isShowByUserName false; any other value, e.g. "2",
        /// makes it true.
        /// </summary>
        string _loai = "1";
        public string Loai {
            get => _loai;
            set => SetProperty(ref _loai,value) ;
        }
        /// <summary>
        /// A 1-based page number sent to ListGopY. InitData fetches page 1, and OnLoadMore
        /// increments before each later fetch, so the first scroll requests page 2.
        /// </summary>
        int PageIndex = 1;

        public DanhSachGopYViewModel(INavigationService navigationService) : base(navigationService)
        {
            _connectAPI = new ConnectServices();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            PageIndex = 1;
            InitData();
            return base.OnNavigationAsync(parameters, navigationType);
        }



        public InfiniteScrollCollection<GopY_Lst_Result> GopY_Lsts { get => _gopY_Lsts; set => SetProperty(ref _gopY_Lsts, value); }

        public ICommand GoGopY
        {
            get
            {
                // A new Command is built on each read of the property; the IsBusy guard stops a
                // second tap from pushing GopYViewModel again while the first navigation is
                // pending.
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;

                    await NavigationService.NavigateToAsync(typeof(GopYViewModel));
                    IsBusy = false;
                });
            }
        }
        public ICommand ShowModal
        {
            get
            {
                return new Command<GopY_Lst_Result>(async (item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var parameters = new NavigationParameters();
                    // Reply_GopYViewModel reads the tapped item back under this same "obj" key in
                    // its OnNavigationAsync.
                    parameters.Add("obj", item);
                    await NavigationService.NavigateToAsync(typeof(Reply_GopYViewModel), parameters);
                    IsBusy = false;
                });
            }
        }

        public ICommand ShowReply
        {
            get
            {
                return new Command<GopY_Lst_Result>((item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    // Only flips the item's own flag; nothing is fetched or navigated.
                    item.IsShowDetail = !item.IsShowDetail;
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Loai and PageIndex are set before InitData so the rebuilt collection's paging closure
        /// picks up the new filter from page 1.
        /// </summary>
        public DelegateCommand<string> ChonLoai => new DelegateCommand<string>((loai) =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            PageIndex = 1;
            Loai = loai;
            InitData();
            IsBusy = false;
        });

        string KeyWork { get; set; }
        public ICommand TimKiemCommand
        {
            get
            {
                return new Command<string>((value) =>
                {
                    // This command has no IsBusy guard. KeyWork persists and is read on every
                    // fetch, so it also filters the pages loaded later by scrolling.
                    KeyWork = value;
                    PageIndex = 1;
                    InitData();
                });
            }
        }

        /// <summary>
        /// async void, so callers cannot await it and their IsBusy resets run before the fetch
        /// finishes; any exception only clears IsLoadingInit.
        /// </summary>
        async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                bool isShowByUserName = Loai == "1" ? false : true;
                // A fresh collection replaces the old one on every call, dropping earlier pages
                // and the previous callbacks; isShowByUserName is captured here and stays fixed
                // until InitData runs again.
                GopY_Lsts = new InfiniteScrollCollection<GopY_Lst_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;

                        PageIndex++;
                        // load the next page
                        var items = await _connectAPI.ListGopY(App._appSetting.UserName, KeyWork, isShowByUserName, PageIndex);
                        // A null result from the server skips the loop and stops paging.
                        if (items != null)
                        foreach (var item in items)
                        {
                            // Same normalisation as the first page below: an empty Username gets a
                            // placeholder text, and a non-empty reply sets IsShowReply true and
                            // IsReply false; keep both loops in step.
                            if (string.IsNullOrEmpty(item.Username))
                            {
                                item.Username = "không có";
                            }
                            if (!string.IsNullOrEmpty(item.NoiDungTraLoi))
                            {
                                item.IsShowReply = true;
                                item.IsReply = false;
                            }

                        }
                        // A page of 10 or more means more may follow: 10 items keeps IsPhanTrang
                        // true, 7 items turns it off, and a null list compares as false.
                        IsPhanTrang = items?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // First page, using the PageIndex of 1 that every caller sets before calling
                // InitData.
                var res = await _connectAPI.ListGopY(App._appSetting.UserName, KeyWork, isShowByUserName, PageIndex);
                if (res?.Count > 0)
                {
                    foreach (var item in res)
                    {
                        if (string.IsNullOrEmpty(item.Username))
                        {
                            item.Username = "không có";
                        }

                        if (!string.IsNullOrEmpty(item.NoiDungTraLoi))
                        {
                            item.IsShowReply = true;
                            item.IsReply = false;
                        }
                        GopY_Lsts.Add(item);
                    }
                }
                // For a null or empty result both flags end false, e.g. 0 items gives IsPhanTrang
                // false and IsHaveData false; 12 items gives both true.
                IsPhanTrang = res?.Count >= 10 ? true : false;
                IsHaveData = res?.Count > 0 ? true : false;

                IsLoadingInit = false;

            }
            catch (Exception)
            {
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

    }
}
