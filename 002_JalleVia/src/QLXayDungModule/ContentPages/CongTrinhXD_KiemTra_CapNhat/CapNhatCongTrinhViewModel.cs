/*
 * Edits the start and completion dates of one construction permit item. Navigation supplies the
 * item under GIAYPHEPXDITEM_PARAM, and both date properties are seeded from it. The submit command
 * needs at least one date and guards itself with IsBusy and a loading dialog. OnSubmitCommand then
 * fills the shared ParamService with the item's ID, the dates and the unit and user values from
 * configData, and calls the update. On a true result it shows a success toast and navigates back.
 */
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NugetNavigation;
using QLXayDungModule.Utils;
using QLXayDungModule.ConfigSettings;
using Acr.UserDialogs;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    class CapNhatCongTrinhViewModel : MainViewModelBase
    {
        /// <summary>
        /// Navigation key under which the calling page must pass the permit item, or the dates stay
        /// unseeded.
        /// </summary>
        public const string GIAYPHEPXDITEM_PARAM = "GiayPhepXayDungItem";
        readonly IGiayPhepXayDungDb giayPhepXayDungDb;
        protected IConfigUserDialog configUserDialog;
        protected IConfigData configData;

        #region Property

        GiayPhepXayDungGetLst_Result GiayPhepXayDungItem { get; set; }
        DateTime? _ngayHoanThanh = null;
        public DateTime? NgayHoanThanh
        {
            get
            {
                return _ngayHoanThanh;
            }
            set
            {
                SetProperty(ref _ngayHoanThanh, value);
            }
        }

        DateTime? _ngayKhoiCong = null;
        public DateTime? NgayKhoiCong
        {
            get
            {
                return _ngayKhoiCong;
            }
            set
            {
                SetProperty(ref _ngayKhoiCong, value);
            }
        }
        #endregion

        #region Service
        public GiayPhepXayDungGetUpd_Param ParamService { get; set; }
        #endregion Service

        #region Command
        public ICommand SubmitCommand { get; private set; }
        #endregion Command

        #region Contructor
        public CapNhatCongTrinhViewModel(INavigationService navigationService, IGiayPhepXayDungDb giayPhepXayDungDb, IConfigUserDialog configUserDialog,
            IConfigData configData) : base(navigationService)
        {
            this.giayPhepXayDungDb = giayPhepXayDungDb;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            // A single parameter object is created here, and every submit overwrites all six of
            // its fields.
            ParamService = new GiayPhepXayDungGetUpd_Param();

            #region Command
            SubmitCommand = new Command(async () =>
            {
                // Submission is refused only when both dates are empty; a start date with a null
                // completion date still goes through.
                if (!NgayKhoiCong.HasValue && !NgayHoanThanh.HasValue)
                {
                    configUserDialog.Toast("Chưa chọn ngày", StyleMessageToast.WARNING);
                    return;
                }
                try
                {
                    // Ignores taps while a submission is in flight, so the update is not sent
                    // twice.
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    configUserDialog.ShowLoading();
                    await OnSubmitCommand();
                }
                catch (Exception ex)
                {
                    // Failures are only logged; the user sees no error toast.
                    WriteLogApp.ExceptionLog(ex, "CapNhatCongTrinhViewModel", "SubmitCommand");
                }
                finally
                {
                    // Runs whether the submission succeeded or threw, so the loading dialog never
                    // stays up.
                    configUserDialog.HideLoading();
                    IsBusy = false;
                }
            });
            #endregion Command
        }
        #endregion Contructor

        #region OnNavigationAsync
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Without the key, GiayPhepXayDungItem stays null and the dates keep their current
            // values.
            if (parameters.ContainsKey(GIAYPHEPXDITEM_PARAM))
            {
                // The direct cast throws InvalidCastException if the value is of another type.
                GiayPhepXayDungItem = (GiayPhepXayDungGetLst_Result)parameters[GIAYPHEPXDITEM_PARAM];
                NgayHoanThanh = GiayPhepXayDungItem.NgayHoanThanh;
                NgayKhoiCong = GiayPhepXayDungItem.NgayKhoiCong;
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion OnNavigationAsync

        #region Command
        async Task OnSubmitCommand()
        {
            // Depends on OnNavigationAsync having set GiayPhepXayDungItem; otherwise this line
            // throws.
            ParamService.GiayPhepXayDungID = GiayPhepXayDungItem.ID;
            ParamService.NgayHoanThanh = NgayHoanThanh;
            ParamService.NgayKhoiCong = NgayKhoiCong;
            ParamService.MaDonVi = configData.GetMaDonVi();
            ParamService.DonViID = configData.GetDonViID();
            ParamService.UserID = configData.GetUserID();
            bool? result = await giayPhepXayDungDb.GiayPhepXayDung_UpdNgayHoanThanh_NgayKhoiCong(ParamService);
            // The result is a nullable bool, so both null and false fall through to the failure
            // toast.
            if (result != null && result == true)
            {
                configUserDialog.Toast("Lưu thành công", StyleMessageToast.SUCCESS);
                INavigationParameters parameters = new NavigationParameters();
                // This flag goes to the page navigated back to, along with the return.
                parameters.Add("Refresh_Page", true);
                await NavigationService.NavigateBackAsync(parameters);
            }
            else
                configUserDialog.Toast("Lưu không thành công", StyleMessageToast.FAIL);
        }
        #endregion Command
    }
}
