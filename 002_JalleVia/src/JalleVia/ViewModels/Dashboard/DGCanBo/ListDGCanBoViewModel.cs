/*
 * Loads a paged list of evaluation results for the current unit into GetListDGCB, calling
 * GetListDGCanBo with the unit id, the date range, a page number and a type flag. The first page
 * loads when the page is first navigated to, and scrolling to the threshold appends the next page.
 * Searching or switching type resets the list and the page to 1 before loading. ItemThreshold
 * serves as the page number, and IsPhanTrang records whether another page may exist. The commands
 * share IsBusy so that only one runs at a time, and ShowCommand expands or collapses a row's
 * detail results.
 */
using JalleVia.HttpConnect;
using JalleVia.Models;
using JalleVia.Models.Main;
using JalleVia.Views;
using JalleVia.Views.Dashboard.DGCanBo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using NugetNavigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.DGCanBo
{
    public class ListDGCanBoViewModel : ViewModelBase
    {

        /// <summary>
        /// Read once in the constructor, so later changes to the app setting are not seen by this
        /// instance.
        /// </summary>
        int _donviid;
        public ListDGCanBoViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoadingInit = true;
            _donviid = App._appSetting.DonViID;
            GetListDGCB = new ObservableCollection<App_Get_DGHL_Result>();
            // Must be true for Get_ListDGCB to issue any request.
            IsPhanTrang = true;
        }
        ObservableCollection<App_Get_DGHL_Result> _getListDGCB;
        public ObservableCollection<App_Get_DGHL_Result> GetListDGCB { get { return _getListDGCB; } set { SetProperty(ref _getListDGCB, value); } }

        /// <summary>
        /// Both defaults are taken at construction, giving a range from one month ago until now.
        /// </summary>
        DateTime? _tuNgay = DateTime.Now.AddMonths(-1);
        public DateTime? TuNgay { get { return _tuNgay; } set { SetProperty(ref _tuNgay, value); } }

        DateTime? _denNgay = DateTime.Now;
        public DateTime? DenNgay { get { return _denNgay; } set { SetProperty(ref _denNgay, value); } }

        string _loaiDanhGia = "Đánh giá cán bộ";
        public string LoaiDanhGia { get { return _loaiDanhGia; } set { SetProperty(ref _loaiDanhGia, value); } }
        /// <summary>
        /// Type flag sent to the API as "True" or "False". Only ChonLoaiCommand changes it.
        /// </summary>
        bool _loaiDG = true;

        string _loaiDGColor = "1";
        public string LoaiDGColor { get { return _loaiDGColor; } set { SetProperty(ref _loaiDGColor, value); } }

        /// <summary>
        /// Page number for the API. It starts at 1 and goes up by one after each non-empty page.
        /// </summary>
        int _itemThreshold = 1;
        public int ItemThreshold { get { return _itemThreshold; } set { SetProperty(ref _itemThreshold, value); } }

        ObservableCollection<KetQuaDanhGia> _dsDanhGia;
        public ObservableCollection<KetQuaDanhGia> DSDanhGia { get { return _dsDanhGia; } set { SetProperty(ref _dsDanhGia, value); } }

        #region Command
        public ICommand ItemThresholdReachedCommand
        {
            // Appends to the existing list without resetting it. IsLoading is cleared again inside
            // Get_ListDGCB.
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsLoading = true;
                await Get_ListDGCB();

                IsBusy = false;
            });
        }

        public Command TimKiemCommand
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                ItemThreshold = 1;
                IsPhanTrang = true;
                IsLoadingInit = true;
                // A new collection replaces the bound list, so results from the previous search
                // are dropped.
                GetListDGCB = new ObservableCollection<App_Get_DGHL_Result>();

                await Get_ListDGCB();

                IsBusy = false;
            });
        }

        public Command ChonLoaiCommand
        {
            get => new Command<string>(async (string loai) =>
            {
                if (IsBusy) return;
                // The parameter is "flag,color". For example, "false,2" gives _loaiDG false,
                // LoaiDGColor "2" and the second title. A parameter without a comma throws on
                // index 1, and a non-boolean first part throws in Convert.ToBoolean.
                List<string> _loaiDGsplit = loai.Split(',').ToList();
                _loaiDG = Convert.ToBoolean(_loaiDGsplit[0]);
                LoaiDGColor = _loaiDGsplit[1];                                

                LoaiDanhGia = _loaiDG ? "Đánh giá cán bộ" : "Đánh giá hồ sơ";

                IsBusy = true;
                ItemThreshold = 1;
                IsPhanTrang = true;
                GetListDGCB = new ObservableCollection<App_Get_DGHL_Result>();
                // Awaited and guarded by IsBusy, so it does not overlap a scroll-triggered
                // load.
                await Get_ListDGCB();
                IsBusy = false;
            });
        }

        

        public Command ViewImageCommand
        {
            // Wraps the single URL in a list and opens the media modal at position 0 with Loai
            // "Link".
            get => new Command<string>(async (string url) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters paramsModal = new NavigationParameters();
                List<string> lstImg = new List<string>();
                lstImg.Add(url);
                paramsModal.Add("ImgURL", lstImg);
                paramsModal.Add("Loai", "Link");
                paramsModal.Add("Pos", 0);
                await NavigationService.NavigateToAsync(typeof(Modal.Modal_ViewMediaViewModel), paramsModal);
                IsBusy = false;
            });
        }

        public Command ShowCommand
        {
            get => new Command<App_Get_DGHL_Result>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                if(obj != null)
                {
                    if(!obj.IsShow)
                    {
                        // Every row with a matching ID is updated, and each match awaits its own
                        // fetch using obj.LstIDCanBo.
                        foreach (var o in GetListDGCB)
                        {
                            if (o.ID == obj.ID)
                            {
                                o.IsLoading = true;
                                var listKQ = await App._connectAPI.DanhSachKetQuaDanhGia(obj.LstIDCanBo);
                                // An empty or null result leaves the row collapsed and only clears
                                // its spinner.
                                if (listKQ?.Count > 0)
                                {
                                    o.LstKQDanhGia = new ObservableCollection<KetQuaDanhGia>(listKQ);
                                    o.IsShow = true;
                                    o.IsLoading = false;
                                }
                                else
                                {
                                    o.IsLoading = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Relies on obj being an element of GetListDGCB, since IndexOf returns -1
                        // for anything else.
                        GetListDGCB[GetListDGCB.IndexOf(obj)].IsShow = false;
                    }
                    // Runs after both expand and collapse, notifying the view through its static
                    // event and broadcasting "Update_CB" with an empty-string sender.
                    ListDGCanBoView._eventShowframelstKQDanhGia(obj, new EventArgs());
                    MessagingCenter.Send("", "Update_CB");

                }
                IsBusy = false;
            });
        }
        #endregion

        bool _loadMoreItemReq = true;
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            base.OnNavigationAsync(parameters, navigationType);

            // Only a new navigation triggers the first load, so returning to this page does not
            // reload it.
            if (navigationType == NavigationType.New)
            {
                await Get_ListDGCB();
            }
        }

        async Task Get_ListDGCB()
        {
            try
            {
                // Set before the request so the empty state is not shown while data is loading.
                IsHaveData = true;
                if (IsPhanTrang)
                {
                    // TuNgay.Value throws when the date is null, which lands in the catch below.
                    var listDGCB = await App._connectAPI.GetListDGCanBo(_donviid.ToString(), TuNgay.Value.ToString("yyyy-MM-dd"),
                        DenNgay.Value.ToString("yyyy-MM-dd"), ItemThreshold.ToString(), _loaiDG.ToString());

                    if (listDGCB?.Count > 0)
                    {
                        foreach (var item in listDGCB)
                        {
                            // Relative paths lose any leading or trailing '~' and are prefixed
                            // with Url_Web. For example, "~/img/a.png" becomes Url_Web +
                            // "/img/a.png".
                            if (!string.IsNullOrEmpty(item.UrlImage)) item.UrlImage = App._connectAPI.Url_Web + item.UrlImage?.Trim('~');                            
                            GetListDGCB.Add(item);
                        }
                        ItemThreshold++;
                    }

                    // Paging continues only when the page returned at least 10 rows. For example,
                    // 10 rows keep it true, while 7 rows or a null result set it false.
                    IsPhanTrang = listDGCB?.Count >= 10 ? true : false;
                    IsHaveData = GetListDGCB?.Count > 0 ? true : false;
                }
                else
                {
                    // Once paging has ended, no request is made. ItemThreshold stays -1 until a
                    // search or type change resets it to 1.
                    ItemThreshold = -1;
                }
                

                IsLoading = false;
            }
            catch (Exception ex)
            {
                // On failure paging stops, the empty state is shown and the error is reported to
                // App Center.
                IsLoading = false;
                IsPhanTrang = false;
                IsHaveData = false;
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
            finally
            {
                // Clears the initial-load indicator on both success and failure.
                IsLoadingInit = false;
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // Removes this instance's "Update_CB" subscription.
            MessagingCenter.Unsubscribe<string>(this, "Update_CB");
        }
    }
}
