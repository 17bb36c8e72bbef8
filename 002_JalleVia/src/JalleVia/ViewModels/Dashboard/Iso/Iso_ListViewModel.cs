/*
 * Shows a paged, searchable list of DanhSachHoSo records from App._connectAPI, and lets the user
 * open a record's detail page or chat group, or copy, share or forward a chosen text.
 * OnNavigationAsync stores thutucID and type, and together with keySearch these feed every list
 * request. InitData builds a new collection for each search, and that collection's OnLoadMore
 * callback fetches later pages of 10 while IsPhanTrang stays true. TextCopy is shared state:
 * ClickOpenModalCopy sets it, and the copy, share and forward commands read it and close the
 * popup.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Main;
using JalleVia.ViewModels.Chats;
using NugetNavigation;
using Plugin.Clipboard;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.Iso
{
    class Iso_ListViewModel : ViewModelBase
    {

        ICommon _common;
        public IAppSettings _appSetting;

        public Iso_ListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSetting) : base(navigationService)
        {
            _common = common;
            _appSetting = appSetting;
        }

        /// <summary>
        /// Backing field. InitData replaces it with a new collection on each load or search, never
        /// clearing it in place.
        /// </summary>
        InfiniteScrollCollection<DanhSachHoSo> _danhsachIso;

        public InfiniteScrollCollection<DanhSachHoSo> DanhSachIso
        {
            get => _danhsachIso;
            set => SetProperty(ref _danhsachIso, value);
        }

        string thutucID;
        string linhvucID;
        string type;

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a new navigation loads data, so coming back to this page keeps the current
            // list, search text and page position.
            if (navigationType == NavigationType.New)
            {
                // The null-conditional ToString gives null when the stored value is null, and that
                // null is then passed on to the list request.
                thutucID = parameters["thuTucHanhChinhID"]?.ToString();
                type = parameters["type"]?.ToString();
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Expression-bodied commands create a new Command on each read. The IsBusy guard stops a
        /// repeated tap from starting a second navigation.
        /// </summary>
        public ICommand GoHomeCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
            return;
        });

        public ICommand GoChiTiet => new Command<DanhSachHoSo>(async (item) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            NavigationParameters param = new NavigationParameters();
            // The detail page gets the record's hoSoMotCuaId under the key "IsoID".
            param.Add("IsoID", item.hoSoMotCuaId);
            await NavigationService.NavigateToAsync<Iso_DetailViewModel>(param);
            IsBusy = false;
            return;
        });

        private string keySearch = "";

        public Command GoChat =>
           new Command<DanhSachHoSo>(async (obj) =>
           {
               try
               {
                   // This return happens inside the try, so a busy tap leaves the loading overlay
                   // and IsBusy untouched.
                   if (IsBusy) return; IsBusy = true;
                   _common.ShowLoading("Đang vào nhóm...");
                   // The group name is built from the receipt number and record type. It is passed
                   // with hoSoMotCuaId and the user and unit IDs, and a non-null reply carries the
                   // group to open.
                   string groupName = "Hồ sơ: " + obj.soBienNhan + ", về việc " + obj.tenLoaiHoSo;
                   var check = await App._connectAPI.CheckGroupCongViec(groupName, "3", obj.hoSoMotCuaId, _appSetting.UserID, _appSetting.DonViID);
                   if (check != null)
                   {
                       NavigationParameters param1 = new NavigationParameters();
                       Models.Chats.Lichsu.LichSuModel infoGroup = new Models.Chats.Lichsu.LichSuModel();
                       infoGroup.groupCode = check.groupCode;
                       infoGroup.groupId = check.groupId;
                       infoGroup.FullName = App._common.GetNameGroupCongViec(check.groupCode);
                       infoGroup.groupName = check.groupName;
                       infoGroup.FlagIDGroup = obj.hoSoMotCuaId;
                       param1.Add("infoGroup", infoGroup);
                       // The overlay is hidden before navigating so that it does not stay over the
                       // chat page.
                       _common.HideLoading();
                       await NavigationService.NavigateToAsync<ChatCongViecViewModel>(param1);
                   }
                   else
                   {
                       _common.HideLoading();
                   }
                   // IsBusy is cleared only after the awaited navigation returns, or after a null
                   // reply.
                   IsBusy = false;
               }
               catch (Exception)
               {
                   _common.HideLoading();
                   IsBusy = false;
               }
           });

        private string KeyWork
        {
            get;
            set;
        }

        public ICommand TimKiemCommand => new Command<string>(value =>
        {
            // Each search resets paging to page 1 and swaps in a fresh collection through
            // InitData.
            keySearch = value;
            InitData();
            return;
        });

        /// <summary>
        /// This is the 1-based number of the last page requested. InitData resets it to 1 and
        /// OnLoadMore increments it before each request.
        /// </summary>
        int PageIndex = 1;
        bool _isModalCopy;

        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

        string _textCopy;

        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }

        bool _isOption;

        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
        }

        public Command ClickCloseModalCopy =>
            new Command(() =>
            {
                IsModalCopy = false;
            });

        public Command ClickOpenModalCopy =>
            new Command<string>((item) =>
            {
                TextCopy = item;
                IsModalCopy = true;
            });

        public Command ClickCopyText =>
            new Command(async () =>
            {
                IsModalCopy = false;
                // Copies whatever text ClickOpenModalCopy last stored. The popup has already been
                // closed on the line above.
                CrossClipboard.Current.SetText(TextCopy);
                _common.Toast("Đã sao chép", 3000, 3, "", "");
            });

        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            var request = new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn",
            };
            await Share.RequestAsync(request);
        });

        public Command ClickChuyenTiep =>
         new Command(async () =>
         {
             if (!IsBusy)
             {
                 IsBusy = true;
                 NavigationParameters param = new NavigationParameters();
                 // Forwards the text under "myUrl" with "img" set to "0". The popup closes only
                 // after the navigation returns.
                 param.Add("myUrl", TextCopy);
                 param.Add("img", "0");
                 await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(param);
                 IsModalCopy = false;
                 IsBusy = false;
             }
         });

        /// <summary>
        /// async void, so callers cannot await it. Any exception from the first request is handled
        /// in the catch below.
        /// </summary>
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                PageIndex = 1;
                var list = new InfiniteScrollCollection<DanhSachHoSo>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Incremented before the request: after the first page (1), the next load
                        // asks for page 2.
                        PageIndex++;
                        var items = await App._connectAPI.ThongKeHoSoISO_DanhSach(thutucID, type, keySearch, PageIndex.ToString(), "10");
                        if (items != null)
                        {
                            // A full page of 10 suggests more may follow. For example, 7 items set
                            // this to false, and OnCanLoadMore then stops further loads.
                            IsPhanTrang = items?.Count >= 10 ? true : false;
                            IsLoading = false;
                            return items;
                        }
                        else
                        {
                            // A null reply stops paging, and null is handed back to the collection
                            // as this page's result.
                            IsPhanTrang = false;
                            IsLoading = false;
                            return null;
                        }
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // Assigned before the first fetch so the view binds to the new empty list straight
                // away.
                DanhSachIso = list;
                var data = await App._connectAPI.ThongKeHoSoISO_DanhSach(thutucID, type, keySearch, PageIndex.ToString(), "10");
                // If a newer InitData, such as a second search, replaced DanhSachIso during the
                // await, this older result is dropped so it cannot fill the newer list.
                if (list != DanhSachIso) return;
                if (data?.Count > 0) list.AddRange(data);
                IsPhanTrang = data?.Count >= 10 ? true : false;
                // True only when the first page has at least one item. A null or empty reply shows
                // the no-data state.
                IsHaveData = data?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On any failure, paging stops and the no-data state is shown.
                IsPhanTrang = false;
                IsHaveData = false;
                IsLoadingInit = false;
            }
        }
    }
}
