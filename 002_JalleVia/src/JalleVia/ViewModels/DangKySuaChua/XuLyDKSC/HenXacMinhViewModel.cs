/*
 * Schedules a verification appointment for a construction record passed in through navigation and
 * saves it. OnNavigatedTo takes the record from the "Model" parameter, fills the content, date,
 * time and assignee from it when an assignee is already recorded, then loads the users for the
 * record's ward. The commands open attached media, toggle the file list and save. Saving builds
 * the HenXacMinh payload from page state and app settings, posts it, pushes notifications to the
 * returned tokens and navigates back. All commands share the IsBusy flag, so a tap while one is
 * running is ignored.
 */
using Acr.UserDialogs;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models;
using JalleVia.Services.ApiConnect;
using JalleVia.Views.DangKySuaChua;
using JalleVia.Views.Images;
using Prism.Common;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.DangKySuaChua.XuLyDKSC
{
    public class HenXacMinhViewModel : ViewModelBase
    {
        public HenXacMinhViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
                                    : base(navigationService, common, appSettings)
        {
            henXacMinh = new HenXacMinh();
            // Defaults to the next day at the current time of day; at 14:30 the pickers show
            // tomorrow and 14:30.
            Date = DateTime.Now.Date.AddDays(1);
            Time = DateTime.Now.TimeOfDay;
            // Placeholder text for the user picker, replaced by the recorded assignee's name when
            // one is loaded.
            placUser = "Chọn người xác minh";
        }
        HenXacMinh _henXacMinh;
        public HenXacMinh henXacMinh
        {
            get { return _henXacMinh; }
            set { SetProperty(ref _henXacMinh, value); }
        }
        string _placUser;
        public string placUser
        {
            get { return _placUser; }
            set { SetProperty(ref _placUser, value); }
        }
        DateTime _date;
        public DateTime Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value); }
        }
        TimeSpan _time;
        public TimeSpan Time
        {
            get { return _time; }
            set { SetProperty(ref _time, value); }
        }
        DMThongTinCongTrinhModel _thongtincongtrinh;
        public DMThongTinCongTrinhModel thongtincongtrinh
        {
            get { return _thongtincongtrinh; }
            set { SetProperty(ref _thongtincongtrinh, value); }
        }

        /// <summary>
        /// The tapped file's PicID becomes the starting position in the viewer. XemMedia is async
        /// void, so IsBusy is cleared before the navigation finishes.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get { return new Command<Camera_FilePicker>(obj =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                XemMedia(obj.PicID, thongtincongtrinh.fileDinhKems);
                IsBusy = false;
            }); }
        }
        public Command ClickShowFile
        {
            get { return new Command(() =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                thongtincongtrinh.IsShowItemFile = !thongtincongtrinh.IsShowItemFile;
                IsBusy = false;
            }); }
        }
        public Command GoSave
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Awaited, so IsBusy stays set until the whole save, including navigation,
                    // completes.
                    await PostHenXuLy();
                    IsBusy = false;
                });
            }
        }
        ObservableCollection<DM_UserByPhuongXaID> _DmUserByPhuongXaID;
        public ObservableCollection<DM_UserByPhuongXaID> DmUserByPhuongXaID
        {
            get { return _DmUserByPhuongXaID; }
            set { SetProperty(ref _DmUserByPhuongXaID, value); }
        }

        DM_UserByPhuongXaID _UserItem;

        public DM_UserByPhuongXaID UserItem
        {
            get { return _UserItem; }
            set { SetProperty(ref _UserItem, value); }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                if (parameters.ContainsKey("Model"))
                {
                    thongtincongtrinh = (DMThongTinCongTrinhModel)parameters["Model"];
                    if (thongtincongtrinh != null)
                    {
                        // The ID is tested through its string form. An empty string means no
                        // assignee is recorded, and the else branch defaults the assignee to the
                        // signed-in user.
                        if (!string.IsNullOrEmpty(thongtincongtrinh.NguoiHenXacMinhID.ToString()))
                        {
                            henXacMinh.NoiDungHenXacMinh = thongtincongtrinh.NoiDungHenXacMinh;
                            Date = DateTime.Parse(thongtincongtrinh.NgayHenXacMinh.ToString());
                            // The stored time is formatted as "HH:mm" and parsed back, so 08:45
                            // becomes a TimeSpan of 08:45:00. If the value is null, TimeSpan.Parse
                            // throws and the catch below ends loading.
                            Time = TimeSpan.Parse(thongtincongtrinh.GioHenXacMinh?.ToString("HH:mm"));
                            UserItem = new DM_UserByPhuongXaID { Id = int.Parse(thongtincongtrinh.NguoiHenXacMinhID.ToString()), FullName = thongtincongtrinh.TenNguoiHenXacMinh };
                            placUser = UserItem.FullName;
                        }
                        else
                        {
                            UserItem = new DM_UserByPhuongXaID { Id = int.Parse(_appSetting.UserID.ToString()), FullName = _appSetting.UserName };
                        }

                    }
                    // The attached file list starts collapsed; ClickShowFile flips this flag.
                    thongtincongtrinh.IsShowItemFile = false;
                }
                // Runs whether or not a model was passed, filling the picker with users of the
                // record's ward.
                DmUserByPhuongXaID = await _connectAPI.GetDSUserByPhuongXaID(thongtincongtrinh.PhuongXaID);
            }
            catch (Exception)
            {
                // Any failure in loading only triggers a debugger break; the page stays with
                // whatever was set so far.
                System.Diagnostics.Debugger.Break();
            }
        }


        private async void XemMedia(int pos, List<Camera_FilePicker> camera_FilePicker)
        {
            NavigationParameters Param = new NavigationParameters();
            List<string> imgs = new List<string>();
            foreach (var item in camera_FilePicker)
            {
                // Builds absolute URLs by appending each relative path, with leading slashes
                // trimmed, to Url_Web: "/img/a.jpg" becomes Url_Web + "img/a.jpg".
                imgs.Add(_connectAPI.Url_Web + item.UrlIMG.TrimStart('/'));
            }
            Param.Add("ImgURL", imgs);
            Param.Add("Pos", pos);
            await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative), Param);
        }

        public async Task PostHenXuLy()
        {
            _common.ShowLoading("Đang lưu...");
            try
            {

                henXacMinh.CongTrinhID = thongtincongtrinh.CongTrinhID;
                // The scheduler is always the signed-in user. The receiver is the picked UserItem,
                // or the signed-in user when none is picked.
                henXacMinh.NguoiHenXacMinhID = long.Parse(_appSetting.UserID.ToString());
                henXacMinh.TenNguoiHenXacMinh = _appSetting.FullName;

                if (UserItem != null)
                {
                    henXacMinh.NguoiNhanXacMinhID = long.Parse(UserItem?.Id.ToString());
                    henXacMinh.TenNguoiNhanXacMinh = UserItem?.FullName;
                }
                else
                {
                    henXacMinh.NguoiNhanXacMinhID = long.Parse(_appSetting.UserID.ToString());
                    henXacMinh.TenNguoiNhanXacMinh = _appSetting.FullName;
                }
                henXacMinh.NgayHenXacMinh = Date;
                //convert time
                henXacMinh.GioHenXacMinh = DateTime.Parse(Time.ToString());
                // Only the date part is compared, so a date of today passes whatever the time. For
                // a past date, the time decides which warning is shown, and nothing is posted.
                if (henXacMinh.NgayHenXacMinh.Date < DateTime.Now.Date)
                {
                    if (henXacMinh.GioHenXacMinh?.TimeOfDay > DateTime.Now.TimeOfDay)
                        _common.Toast("Giờ hẹn phải lớn hơn giờ hiện tại...!", 2000, 3, Color.Red.ToHex());
                    else
                        _common.Toast("Ngày hẹn phải lớn hơn ngày hiện tại...!", 2000, 3, Color.Red.ToHex());
                }
                else
                {
                    var result = await _connectAPI.ThongTinCongTrinh_HenXacMinh(henXacMinh);

                    // Each returned item carries one recipient token. The first item's thongBao is
                    // used as the message body for every recipient.
                    if (result != null && result?.Count > 0)
                    {
                        string titles = "Thông báo";
                        string content = result.FirstOrDefault().thongBao;
                        var listtoken = new List<string>();
                        foreach (var item in result)
                        {
                            listtoken.Add(item.token);
                        }
                        // The record ID and "DKSC" travel with the push so the receiving app can
                        // identify the record.
                        await _connectAPI.PushNotifiAsync(listtoken, titles, content, thongtincongtrinh.CongTrinhID.ToString(), "DKSC");
                    }
                    var Param = new NavigationParameters();
                    Param.Add("Model", "HXM");

                    // "../../" pops two pages before opening the list page with the "HXM" marker.
                    await NavigationService.NavigateAsync("../../TraCuuDKSC_All", Param);
                }
                // Reached on both the warning branch and the save branch, so the loading overlay
                // is always closed when no exception occurs.
                _common.HideLoading();

            }
            catch (Exception)
            {
                _common.HideLoading();
                // The catch closes the overlay itself, since the line above is skipped when an
                // exception is thrown.
                _common.Toast("Lưu không thành công, vui lòng thử lại...!", 2000, 3, Color.Red.ToHex());
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
