/*
 * Backs a personal-info screen: on navigation it loads the current user's profile from the API
 * into UserInfo and builds the ImgShow preview from the returned avatar path. An action sheet lets
 * the user take or pick a photo, which is kept in ImgFile and previewed by its local path.
 * CapNhatCommand uploads that photo if one is present and sends the edited profile. On success it
 * copies the name and avatar into the app settings and the local login store, then broadcasts a
 * message. IsBusy keeps two saves from running at once.
 */
using System;
using System.Threading.Tasks;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Member;
using Newtonsoft.Json;
using NugetNavigation;
using NugetNavigation.Mvvm.Commands;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Member
{
    public class ThongTinCaNhanViewModel : ViewModelBase
    {

        private string _matKhau;
        public string MatKhau
        {
            get
            {
                return this._matKhau;
            }
            set
            {
                SetProperty(ref this._matKhau, value);
            }
        }

        private string _matKhauMoi;
        public string MatKhauMoi
        {
            get
            {
                return this._matKhauMoi;
            }
            set
            {
                SetProperty(ref this._matKhauMoi, value);
            }
        }

        private string _nhapLaiMatKhauMoi;
        public string NhapLaiMatKhauMoi
        {
            get
            {
                return this._nhapLaiMatKhauMoi;
            }
            set
            {
                SetProperty(ref this._nhapLaiMatKhauMoi, value);
            }
        }

        private string _messageDoiMK;
        public string MessageDoiMK
        {
            get
            {
                return this._messageDoiMK;
            }
            set
            {
                SetProperty(ref this._messageDoiMK, value);
            }
        }

        /// <summary>
        /// Local login store; after a successful save its record is rewritten with the new name and
        /// avatar.
        /// </summary>
        private Models.SQLite.Login.Ilogin _ilogin;
        private ICommon _common;
        /// <summary>
        /// A new Command is built on every read of this property; the loading indicator is shown
        /// before the IsBusy check.
        /// </summary>
        public Command CapNhatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    _common.ShowLoading("Đang xử lý");
                    try
                    {
                        // If a save is already running, this tap does nothing further.
                        if (!IsBusy)
                        {
                            IsBusy = true;
                            string urlImg = "";
                            // ImgFile is set only by TakePhoto or PhotoAlbum; when it is null,
                            // urlImg stays empty and no new avatar is sent.
                            if (ImgFile != null)
                            {
                                urlImg = await App._connectAPI.UploadFile(ImgFile.Path, "UserImg_", false);
                            }
                            // urlAvatar is the absolute address kept in settings, for example
                            // Url_Web plus ReplaceImg("x"); the API call below gets only the
                            // ReplaceImg part, or an empty string when nothing was uploaded.
                            string urlAvatar = (!string.IsNullOrEmpty(urlImg) && urlImg != "") ? App._connectAPI.Url_Web + _common.ReplaceImg(urlImg) : "";

                            if (await App._connectAPI.ChangeThongTinUser(App._appSetting.UserID.ToString(), UserInfo.FullName, UserInfo.Email, UserInfo.Address, UserInfo.Phone,_common.ReplaceImg(urlImg), UserInfo.ChucVuID))
                            {
                                App._appSetting.FullName = UserInfo.FullName;
                                // The cached avatar is replaced only when a new image was
                                // uploaded; otherwise the previous Base64 and URL stay.
                                if (urlAvatar!="")
                                {
                                    App._appSetting.Base64Avatar = _common.ConvertURLToBase64(urlAvatar);
                                    App._appSetting.URLAvatar = urlAvatar;
                                }
                                // Built from the settings values just updated, so the stored login
                                // record mirrors the new name and avatar.
                                JalleVia.Models.SQLite.Login.LoginObject tt = new Models.SQLite.Login.LoginObject()
                                {
                                    UseName = App._appSetting.UserName,
                                    FullName = App._appSetting.FullName,
                                    AvataBase64 = App._appSetting.Base64Avatar
                                };
                                await _ilogin.UpdateItemAsync(tt);
                                // Sends the message "sendInfoUser" with the sender "DoiThongTin"
                                // to any MessagingCenter subscribers.
                                MessagingCenter.Send<string>("DoiThongTin", "sendInfoUser");
                                _common.Alert("Thông báo", "Cập nhật thành công.", "Chấp nhận");
                            }
                            else
                            {
                                _common.Alert("Thông báo", "Cập nhật không thành công.", "Chấp nhận");
                            }
                            // Edit mode ends whether or not the server accepted the change.
                            IsEdit = false;
                            _common.HideLoading();
                            IsBusy = false;
                        }
                    }
                    catch (Exception ex)
                    {

                        // An exception shows no alert and leaves IsEdit unchanged; clearing IsBusy
                        // lets the command run again.
                        _common.HideLoading();
                        IsBusy = false;
                        Console.WriteLine(ex);
                    }


                });
            }
        }

        private bool _isEdit;
        public bool IsEdit
        {
            get
            {
                return this._isEdit;
            }
            set
            {
                SetProperty(ref this._isEdit, value);
            }
        }
        

        private App_GetThongTinUser _userInfo;
        public App_GetThongTinUser UserInfo
        {
            get
            {
                return this._userInfo;
            }
            set
            {
                SetProperty(ref this._userInfo, value);
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; failures are only written to the
        /// console.
        /// </summary>
        private async void InitData(IAppSettings appseting)
        {
            try
            {
                App_GetThongTinUser result = await App._connectAPI.GetThongTinUser(appseting.UserID.ToString());
                if (result != null)
                {
                    UserInfo = result;
                    if (UserInfo != null)
                    {
                        // A missing birth date defaults to today, so the profile always carries a
                        // date.
                        if (UserInfo.NgaySinh == null)
                        {
                            UserInfo.NgaySinh = DateTime.Now.Date;
                        }
                        UserInfo.Avatar = UserInfo.Avatar;
                        // Replaces the cached Base64 avatar set in the constructor with the server
                        // URL of the loaded avatar.
                        ImgShow = App._connectAPI.Url_Web + App._common.ReplaceImg(UserInfo.Avatar);
                    }
                }
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
            }
        }

        public ThongTinCaNhanViewModel(INavigationService navigationService, ICommon common, JalleVia.Models.SQLite.Login.Ilogin ilogin)
                           : base(navigationService)
        {
            // Shows the cached avatar until InitData finishes loading the server copy.
            ImgShow = App._appSetting.Base64Avatar;
            _ilogin = ilogin;
            _common = common;
            // An empty object gives bindings on UserInfo a non-null target before the profile
            // arrives.
            UserInfo = new App_GetThongTinUser();
            ClickShowAction = new DelegateCommand(ShowActionSheet);
        }

        public DelegateCommand ClickShowAction { get; private set; }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Not awaited: navigation carries on while the profile loads in the background.
            InitData(App._appSetting);

            return base.OnNavigationAsync(parameters, navigationType);
        }


        private Plugin.Media.Abstractions.MediaFile ImgFile;
        private string _imgShow;
        public string ImgShow
        {
            get
            {
                return this._imgShow;
            }
            set
            {
                SetProperty(ref this._imgShow, value);
            }
        }

        /// <summary>
        /// Matches the returned button text against the two options; cancel or any other result
        /// does nothing.
        /// </summary>
        private async void ShowActionSheet()
        {
            string[] cmds = { "Chụp hình", "Album" };
            string actionSheet = await _common.ActionSheet("Chọn chức năng", "Hủy", null, cmds);
            switch (actionSheet)
            {
                case "Chụp hình":
                    TakePhoto();
                    break;
                case "Album":
                    PhotoAlbum();
                    break;
                case "Hủy":

                    break;

                default: break;
            }
        }

        private async void TakePhoto()
        {
            // The result is assigned before the null check, so a cancelled capture leaves ImgFile
            // null and the next save uploads no image, while the preview keeps its old value.
            ImgFile = await _common.TakePhoto();
            if (ImgFile != null)
            {
                ImgShow = ImgFile.Path;

            }
        }
        private async void PhotoAlbum()
        {
            // Same handling as TakePhoto, but picks an existing image from the device album.
            ImgFile = await _common.PickPhoto();
            if (ImgFile != null)
            {
                ImgShow = ImgFile.Path;
                
            }
        }
    }
}
