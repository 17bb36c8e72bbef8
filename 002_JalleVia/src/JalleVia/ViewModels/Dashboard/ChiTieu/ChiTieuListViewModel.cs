/*
 * Shows the ChiTieu rows for one unit and one statistic kind, and opens an item's work-chat group.
 * ListChiTieuTheoDonViViewModel navigates here with LoaiThongKe "Dat" or "KhongDat", a DonViID and
 * isCapDonVi "0". OnNavigationAsync stores these values and starts InitData, which fills
 * ListChiTieu and the refresh time. GoChat asks the API for the item's group and opens
 * ChatCongViecViewModel with it.
 */
using System;
using NugetNavigation;
using JalleVia.Commons;
using Xamarin.Forms;
using JalleVia.Models.ChiTieu;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;

namespace JalleVia.ViewModels.Dashboard.ChiTieu
{
    class ChiTieuListViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts in the loading state with no data. InitData clears IsLoading once the fetch
        /// returns.
        /// </summary>
        public ChiTieuListViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            IsLoading = true;
            IsHaveData = false;
            _common = common;
        }

        #region khai báo biến
        readonly ICommon _common;
        private ObservableCollection<ListChiTieu> _listChiTieu;
        private string _ngayCapNhat;
        public ObservableCollection<ListChiTieu> ListChiTieu { get => _listChiTieu; set => SetProperty(ref _listChiTieu, value); }
        public string NgayCapNhat { get => _ngayCapNhat; set => SetProperty(ref _ngayCapNhat, value); }
        #endregion

        #region InitData
        string loaiTK;
        string donviID;
        string isCapDonVi;
        /// <summary>
        /// Only forward navigation loads data, so coming back from the chat keeps the list already
        /// shown. All three keys are read once LoaiThongKe is present, so a caller must supply
        /// DonViID and isCapDonVi with it.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType = NavigationType.Forward)
        {
            if(navigationType == NavigationType.Forward)
            {
                if (parameters.ContainsKey("LoaiThongKe"))
                {
                    loaiTK = parameters["LoaiThongKe"].ToString();
                    donviID = parameters["DonViID"].ToString();
                    isCapDonVi = parameters["isCapDonVi"].ToString();
                    InitData();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// OnNavigationAsync starts this without awaiting it. The API receives the stored values in
        /// the order kind, unit level, unit id. A null or empty result only sets IsHaveData to
        /// false.
        /// </summary>
        private async void InitData()
        {
            var data = await App._connectAPI.GetChiTietChiTieu(loaiTK, isCapDonVi,donviID);
            if (data?.Count > 0)
            {
                ListChiTieu = new ObservableCollection<ListChiTieu>(data);
                IsHaveData = true;
            }
            else
            {
                IsHaveData = false;
            }
            // The refresh time comes from the device clock, formatted as hours:minutes then
            // day/month/year. The invariant culture keeps the slash separators fixed.
            var ngayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
            NgayCapNhat = ngayCapNhat;
            IsLoading = false;
            _common.HideLoading();
        }

        /// <summary>
        /// Each read of a command property builds a new Command, so the shared IsBusy flag is what
        /// blocks double taps.
        /// </summary>
        public Command GoHomeCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });
        public Command GoChat => new Command<ListChiTieu>(async (obj) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                _common.ShowLoading("Đang vào nhóm...");
                var noidungPL = obj;
                // long.Parse throws on an empty or non-numeric ChiTieuID. The catch hides the
                // overlay and clears IsBusy.
                var ChiTieuID = long.Parse(noidungPL.ChiTieuID);
                var name = noidungPL.TenChiTieu;
                // Group type "15" is looked up with the numeric id and the current user and unit
                // from app settings. A null result leaves the page where it is and hides the
                // overlay.
                var result = await App._connectAPI.CheckGroupCongViec(name, "15", ChiTieuID, App._appSetting.UserID, App._appSetting.DonViID);
                if (result != null)
                {
                    var _navigationParams = new NavigationParameters();
                    // The chat shows the item's TenChiTieu as the group name, and the unit id
                    // received on navigation is passed into the chat.
                    var infoGroup = new JalleVia.Models.Chats.Lichsu.LichSuModel()
                    {
                        groupCode = result.groupCode,
                        groupId = result.groupId,
                        FullName = App._common.GetNameGroupCongViec(result.groupCode),
                        groupName = name,
                        FlagIDGroup = ChiTieuID,
                        donviID = donviID
                    };

                    _navigationParams.Add("infoGroup", infoGroup);
                    _common.HideLoading();
                    await NavigationService.NavigateToAsync<JalleVia.ViewModels.Chats.ChatCongViecViewModel>(_navigationParams);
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
                Debugger.Break();
            }
        });
        #endregion


    }
}
