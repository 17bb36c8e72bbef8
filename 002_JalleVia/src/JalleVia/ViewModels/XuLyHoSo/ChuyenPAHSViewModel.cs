/*
 * Forwards a reported file to another unit. On navigation it stores the file ID and starts loading
 * the unit list; the user then picks a unit and types a note, and ChuyenCommnand sends the
 * transfer. After a successful send it pushes a notification to the tokens the server returns and
 * navigates back with "loadPage" set to true. The loading indicator comes from the ICommon
 * instance injected through the constructor, not from App._common.
 */
using JalleVia.Commons;
using JalleVia.Models.VPTT;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.XuLyHoSo
{
    /// <summary>  
    /// ViewModel dùng chuyển phản ánh hồ sơ.  
    /// </summary>  
    public class ChuyenPAHSViewModel : ViewModelBase
    {
        #region fields
        /// <summary>
        /// Injected through the constructor and used only to show and hide the loading indicator.
        /// </summary>
        ICommon _common;
        /// <summary>
        /// Filled by GetPhuong. It keeps its previous value when the server returns null.
        /// </summary>
        ObservableCollection<Models.Chats.ListDonVi> _dmPhuongs;
        Models.Chats.ListDonVi _phuongItem;
        string _noiDungChuyen;
        /// <summary>
        /// Read from "PhanAnhHoSoID", which ChiTietPAHSViewModel passes. If the key is missing it
        /// stays null and is sent to the server as null.
        /// </summary>
        string _pahsId;
        #endregion

        #region Binding
        /// <summary>  
        /// _dmPhuongs.  
        /// </summary>  
        /// <value>_dmPhuongs</value>  
        public ObservableCollection<Models.Chats.ListDonVi> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value); }
        }

        /// <summary>  
        /// _phuongItem.  
        /// </summary>  
        /// <value>_phuongItem</value>  
        public Models.Chats.ListDonVi PhuongItem
        {
            get { return _phuongItem; }
            set { SetProperty(ref _phuongItem, value); }
        }

        /// <summary>  
        /// _noiDungChuyen.  
        /// </summary>  
        /// <value>_noiDungChuyen</value>  
        public string NoiDungChuyen
        {
            get { return _noiDungChuyen; }
            set { SetProperty(ref _noiDungChuyen, value); }
        }
        #endregion

        #region Command
        /// <summary>  
        /// Initializes a new instance of the <see cref="ChuyenPAHSViewModel"/> class.  
        /// </summary>  
        /// <param name="navigationService">The navigation service.</param>  
        /// <param name="common">The common.</param>  
        public ChuyenPAHSViewModel(INavigationService navigationService, ICommon common)
        : base(navigationService)
        {
            _common = common;
        }

        /// <summary>  
        /// Gets the select phuong.  
        /// </summary>  
        /// <value>The select phuong.</value>  
        public Command SelectPhuong
        {
            get
            {
                return new Command<Models.Chats.ListDonVi>((Models.Chats.ListDonVi item) =>
                {
                    // A null selection is ignored, so the last chosen unit stays selected.
                    if (item == null)
                        return;

                    PhuongItem = item;
                });
            }
        }

        /// <summary>  
        /// Chuyen command.  
        /// </summary>  
        /// <value>The chuyen command.</value>  
        public Command ChuyenCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    // IsBusy blocks repeat taps, and it is cleared at the end whether the send
                    // succeeded, failed validation or threw.
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    try
                    {
                        _common.ShowLoading("Đang xử lý");
                        // Checks run in order, the unit first and then the text. Each failure
                        // shows an alert and sends nothing.
                        if (PhuongItem == null)
                        {
                            await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa chọn đơn vị chuyển", "Đóng");
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(NoiDungChuyen))
                            {
                                await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa nhập nội dung", "Đóng");
                            }
                            else
                            {
                                // The request carries the file ID, the current user's name, full
                                // name and unit ID, the chosen unit's ID, and the typed text.
                                var senData = await App._connectAPI.ChuyenPAHS(_pahsId, App._appSetting.UserName,
                                    App._appSetting.FullName, App._appSetting.DonViID.ToString(),
                                    PhuongItem.ID.ToString(), NoiDungChuyen);
                                // A null or empty result counts as failure. On success the
                                // returned rows supply the device tokens for the push.
                                if (senData?.Count > 0)
                                {
                                    List<string> listToken = new List<string>();
                                    listToken.AddRange(senData.Select(x => x.Token));
                                    // The push is tagged with _pahsId and "PAHS" and goes to every
                                    // returned token.
                                    await App._connectAPI.PushNotifiAsync(listToken, "Chuyển phản ánh hồ sơ!", "Có 1 phản ánh hồ sơ được chuyển đến.",
                                   _pahsId, "PAHS");
                                    _common.HideLoading();
                                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                                    // "loadPage" set to true is handed back to the previous page
                                    // through NavigateBackAsync.
                                    NavigationParameters SpaceId = new NavigationParameters();
                                    SpaceId.Add("loadPage", true);
                                    await NavigationService.NavigateBackAsync(SpaceId);
                                }
                                else
                                {
                                    _common.HideLoading();
                                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Gửi thông tin không thành công", "Đóng");
                                }
                            }
                        }
                        // Runs after every branch that finishes without throwing. This includes
                        // both validation alerts, which are shown while the indicator is still
                        // visible.
                        _common.HideLoading();
                    }
                    catch (Exception)
                    {
                        // On an exception the indicator is hidden and no alert is shown.
                        _common.HideLoading();
                    }

                    IsBusy = false;
                });
            }
        }
        #endregion

        #region Load Data
        /// <summary>  
        /// Ons the navigation async.  
        /// </summary>  
        /// <param name="parameters">The parameters.</param>  
        /// <param name="navigationType">Type of the navigation.</param>  
        /// <returns>The navigation async.</returns>  
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // GetPhuong is async void and not awaited. It reloads the unit list on every
            // navigation to this page, before the parameter is read.
            GetPhuong();
            if (parameters.ContainsKey("PhanAnhHoSoID"))
            {
                _pahsId = parameters["PhanAnhHoSoID"].ToString();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region Tasks

        /// <summary>  
        /// Gets the phuong.  
        /// </summary>  
        private async void GetPhuong()
        {
            try
            {
                var phuong = await App._connectAPI.GetDMPhuong_DonVi("1");
                if (phuong != null)
                {
                    DmPhuongs = phuong;
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, and DmPhuongs keeps its previous
                // value.
                Console.WriteLine(ex);
            }
        }
        #endregion
    }
}
