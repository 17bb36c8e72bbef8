/*
 * Drives the edit screen for a repair registration record in one of two modes, chosen from the
 * record's status: scheduling a verification appointment (status 2) or recording the verification
 * itself, with attached photos and files (status 3). OnNavigatedTo receives the record under the
 * "Model" key, sets the mode flags on model_Module, prefills the form and starts loading wards and
 * streets from the API. ClickSave posts the appointment or the verification, pushes a notification
 * to the device tokens the server returns, then navigates back to the lookup list. Attachments are
 * uploaded one at a time into a list reached through LstFile and LstFile_Temp, and each item's
 * PicID is kept equal to its position in that list.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models;
using JalleVia.Models.VPTT;
using JalleVia.Services;
using JalleVia.Services.ApiConnect;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.DangKySuaChua.XuLyDKSC
{
    /// <summary>
    /// OnNavigatedTo fills the state before any command runs. The commands assume ThongTinNguoiNop
    /// is set and, in verification mode, that XacMinh and LstFile are set as well.
    /// </summary>
    public class EditTT_DKSCViewModel : ViewModelBase
    {
        private string _placUser;
        public string placUser
        {
            get { return _placUser; }
            set { SetProperty(ref _placUser, value, "placUser"); }
        }

        private DateTime _date;
        public DateTime Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value, "Date"); }
        }
        private TimeSpan _time;
        public TimeSpan Time
        {
            get { return _time; }
            set { SetProperty(ref _time, value, "Time"); }
        }

        /// <summary>
        /// Carries the IsHenXacMinh and IsXacMinh flags that ClickSave reads to choose which post
        /// to run. For status 2 or 3, OnNavigatedTo sets exactly one of them to true.
        /// </summary>
        private Model_Module _model_Module;

        public Model_Module model_Module
        {
            get { return _model_Module; }
            set { SetProperty(ref _model_Module, value, "model_Module"); }
        }

        private DMThongTinCongTrinhModel _ThongTinNguoiNop;
        public DMThongTinCongTrinhModel ThongTinNguoiNop
        {
            get { return _ThongTinNguoiNop; }
            set { SetProperty(ref _ThongTinNguoiNop, value, "ThongTinNguoiNop"); }
        }

        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value, "DmPhuongs"); }
        }

        private ListPhuong _phuongItem;

        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            set
            {
                // The value is stored first and the street list is loaded afterwards. Every
                // non-null assignment starts a reload, even when the same ward is assigned again;
                // null only clears the selection.
                SetProperty(ref _phuongItem, value, "PhuongItem");
                if (value == null) return;
                PhuongDaChon(value.PhuongID);
            }
        }

        private ListDuong _duongItem;

        public ListDuong DuongItem
        {
            get { return _duongItem; }
            set { SetProperty(ref _duongItem, value, "DuongItem"); }
        }

        private ObservableCollection<ListDuong> _dmDuongs;
        public ObservableCollection<ListDuong> DmDuongs
        {
            get { return _dmDuongs; }
            set { SetProperty(ref _dmDuongs, value, "DmDuongs"); }
        }

        private string _dientich_edit;
        public string dientich_edit
        {
            get { return _dientich_edit; }
            set { SetProperty(ref _dientich_edit, value, "dientich_edit"); }
        }

        private DM_UserByPhuongXaID _UserItem;

        public DM_UserByPhuongXaID UserItem
        {
            get { return _UserItem; }
            set { SetProperty(ref _UserItem, value, "UserItem"); }
        }

        private HenXacMinh _henXacMinh;
        public HenXacMinh henXacMinh
        {
            get { return _henXacMinh; }
            set { SetProperty(ref _henXacMinh, value, "henXacMinh"); }
        }

        private ObservableCollection<DM_UserByPhuongXaID> _DmUserByPhuongXaID;
        public ObservableCollection<DM_UserByPhuongXaID> DmUserByPhuongXaID
        {
            get { return _DmUserByPhuongXaID; }
            set { SetProperty(ref _DmUserByPhuongXaID, value, "DmUserByPhuongXaID"); }
        }

        private FileDinhKen _lstFile;
        public FileDinhKen LstFile
        {
            get { return _lstFile; }
            set
            {
                SetProperty(ref _lstFile, value, nameof(LstFile));
                // Both properties point at the same FileDinhKen object. UploadFile and the delete
                // command work through LstFile_Temp, so their changes show up on LstFile too.
                LstFile_Temp = _lstFile;
            }
        }
        private FileDinhKen LstFile_Temp { get; set; }

        int _heightListFile = 80;
        public int HeightListFile
        {
            get { return _heightListFile; }
            set
            {
                SetProperty(ref _heightListFile, value, nameof(HeightListFile));
            }
        }

        private XacMinh _XacMinh;
        public XacMinh XacMinh
        {
            get { return _XacMinh; }
            set { SetProperty(ref _XacMinh, value, "XacMinh"); }
        }

        /// <summary>
        /// IsBusy stops a second tap from starting a second save while one is running. It is reset
        /// on both the normal path and the exception path.
        /// </summary>
        public Command ClickSave => new Command(async () =>
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;

                // The appointment mode takes priority. When neither flag is true, nothing is
                // posted.
                if (model_Module.IsHenXacMinh)
                {
                    await PostHenXuLy();
                }
                else
                {
                    if (model_Module.IsXacMinh)
                    {
                        if (LstFile.ListTapTin != null)
                        {
                            if (LstFile.ListTapTin?.Count > 0)
                            {
                                // The list is rebuilt from scratch on every save, so earlier
                                // values are not appended twice. Each URL has the Url_Web prefix
                                // removed and is followed by "☺". For example, files "a.jpg" and
                                // "b.jpg" give "a.jpg☺b.jpg☺", with the separator trailing as
                                // well.
                                XacMinh.FileXacMinh = "";
                                foreach (Camera_FilePicker item in LstFile.ListTapTin)
                                {
                                    XacMinh.FileXacMinh += item?.UrlIMG.Replace(_connectAPI.Url_Web, "") + "☺";
                                }
                            }
                        }

                        // The verification is posted even when no files are attached. In that case
                        // FileXacMinh keeps whatever value XacMinh already had.
                        await PostXacMinh();
                    }
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                System.Diagnostics.Debugger.Break();
            }
        });

        /// <summary>
        /// Fire-and-forget because it is async void. If the API returns null, the previous ward
        /// list is kept.
        /// </summary>
        private async void GetPhuong()
        {
            try
            {
                var getPhuong = await _connectAPI.GetPhuong();
                if (getPhuong != null)
                    DmPhuongs = getPhuong;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Loads the streets of the given ward into DmDuongs. A null id becomes an empty string in
        /// the request. A null result leaves the current street list unchanged.
        /// </summary>
        private async void PhuongDaChon(int? phuongId)
        {
            try
            {
                var getDuong = await _connectAPI.GetDuong(phuongId.ToString());
                if (getDuong != null)
                    DmDuongs = getDuong;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

        public EditTT_DKSCViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
            : base(navigationService, common, appSettings)
        {

        }
        /// <summary>
        /// Does nothing unless a "Model" parameter is present. Every step runs inside one try
        /// block, so a failure at any point skips the rest of the setup, including the ward and
        /// street loading.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey("Model"))
            {

                try
                {
                    // A fresh Model_Module is created on each navigation, so flags from an earlier
                    // visit do not carry over.
                    model_Module = new Model_Module();
                    ThongTinNguoiNop = (DMThongTinCongTrinhModel)parameters["Model"];
                    switch (ThongTinNguoiNop.IDTinhTrang)
                    {
                        //Hẹn xác minh
                        case 2:
                            Title = "CẬP NHẬT THÔNG TIN LỊCH HẸN";

                            henXacMinh = new HenXacMinh();
                            model_Module.IsHenXacMinh = true;
                            model_Module.IsXacMinh = false;

                            if (ThongTinNguoiNop != null)
                            {
                                // A non-empty ToString of NguoiHenXacMinhID is read as an existing
                                // appointment, which is then loaded into the form. Otherwise the
                                // current user is preselected.
                                if (!string.IsNullOrEmpty(ThongTinNguoiNop.NguoiHenXacMinhID.ToString()))
                                {
                                    henXacMinh.NoiDungHenXacMinh = ThongTinNguoiNop.NoiDungHenXacMinh;
                                    Date = DateTime.Parse(ThongTinNguoiNop.NgayHenXacMinh.ToString());
                                    // The stored time is formatted as hours and minutes and parsed
                                    // back: 09:05 becomes the TimeSpan 09:05:00. A null time makes
                                    // TimeSpan.Parse throw, which lands in the catch below.
                                    Time = TimeSpan.Parse(ThongTinNguoiNop.GioHenXacMinh?.ToString("HH:mm"));
                                    UserItem = new DM_UserByPhuongXaID() { Id = int.Parse(ThongTinNguoiNop.NguoiHenXacMinhID.ToString()), FullName = ThongTinNguoiNop.TenNguoiHenXacMinh };
                                    placUser = UserItem.FullName;
                                }
                                else
                                {
                                    UserItem = new DM_UserByPhuongXaID() { Id = int.Parse(_appSetting.UserID.ToString()), FullName = _appSetting.UserName };
                                }
                                ThongTinNguoiNop.IsShowItemFile = false;
                                // The users of the record's ward fill the picker for who receives
                                // the appointment. This is awaited, so it finishes before the ward
                                // and street loading starts.
                                DmUserByPhuongXaID = await _connectAPI.GetDSUserByPhuongXaID(ThongTinNguoiNop.PhuongXaID);
                            }
                            break;
                        //Xác minh
                        case 3:
                            Title = "CẬP NHẬT THÔNG TIN XÁC MINH";
                            model_Module.IsXacMinh = true;
                            model_Module.IsHenXacMinh = false;
                            XacMinh = new XacMinh();
                            // The file group starts with an empty list. The loop below then
                            // replaces that list with the record's existing attachments.
                            LstFile = new FileDinhKen
                            {
                                ID = 1,
                                keyID = "1",
                                TenFile = "Tập tin xác minh đính kèm ",
                                ListTapTin = new List<Camera_FilePicker>(),
                                IsUpload = false
                            };
                            foreach (Camera_FilePicker camera_File in ThongTinNguoiNop.fileDinhKems)
                            {
                                // Leading slashes are trimmed from the stored path before it is
                                // appended to Url_Web, giving each item a full display URL.
                                camera_File.IMGShow = _connectAPI.Url_Web + camera_File.UrlIMG.TrimStart('/');
                            }

                            // The record's list is assigned by reference. Until LstFile.ListTapTin
                            // is replaced, uploads and deletes through LstFile_Temp also change
                            // ThongTinNguoiNop.fileDinhKems.
                            LstFile.ListTapTin = ThongTinNguoiNop.fileDinhKems;
                            break;
                    }
                    ThongTinNguoiNop.IsShowItemFile = false;
                    // Neither call is awaited, so the ward and street lists load in parallel after
                    // this method returns.
                    GetPhuong();
                    PhuongDaChon(int.Parse(ThongTinNguoiNop.PhuongXaID.ToString()));
                }
                catch (Exception)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }
        /// <summary>
        /// Builds the appointment from the form and the signed-in user, then checks the date and
        /// posts it. On success it sends notifications and navigates away, and the loading overlay
        /// is hidden on every path.
        /// </summary>
        public async Task PostHenXuLy()
        {
            _common.ShowLoading("Đang lưu...");
            try
            {

                henXacMinh.CongTrinhID = ThongTinNguoiNop.CongTrinhID;
                henXacMinh.NguoiHenXacMinhID = long.Parse(_appSetting.UserID.ToString());
                henXacMinh.TenNguoiHenXacMinh = _appSetting.FullName;
                // With no user picked, the current user is both the one who makes the appointment
                // and the one who receives it.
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
                // TimeSpan.ToString gives a value like "14:30:00", which parses to today's date at
                // that time. Only its TimeOfDay is used in the check below.
                henXacMinh.GioHenXacMinh = DateTime.Parse(Time.ToString());
                // Only the calendar date is compared, so an appointment later today at an hour
                // already past is still accepted.
                if (henXacMinh.NgayHenXacMinh.Date < DateTime.Now.Date)
                {
                    // With the date already in the past, this only picks which message to show:
                    // the hour message when the chosen time is later than now, otherwise the date
                    // message. In both cases nothing is posted.
                    if (henXacMinh.GioHenXacMinh?.TimeOfDay > DateTime.Now.TimeOfDay)
                    {
                        _common.Toast("Giờ hẹn phải lớn hơn giờ hiện tại...!", 2000, 3, Color.Red.ToHex());
                    }
                    else
                    {
                        _common.Toast("Ngày hẹn phải lớn hơn ngày hiện tại...!", 2000, 3, Color.Red.ToHex());
                    }

                    _common.HideLoading();
                    return;
                }

                // The server answers with a list of entries carrying a device token and a message.
                // A null or empty answer skips the notification but still navigates back.
                var getHenXacMinh = await _connectAPI.ThongTinCongTrinh_HenXacMinh(henXacMinh);

                //Push Notification
                if (getHenXacMinh != null && getHenXacMinh?.Count > 0)
                {
                    string tieuDe = "Thông báo";
                    // Every token receives the same text, taken from the first entry. The record
                    // id and "DKSC" are passed along with it.
                    string noiDung = getHenXacMinh.FirstOrDefault().thongBao;
                    List<string> token = new List<string>();
                    foreach (var item in getHenXacMinh)
                    {
                        token.Add(item.token);
                    }
                    await _connectAPI.PushNotifiAsync(token, tieuDe, noiDung, ThongTinNguoiNop.CongTrinhID.ToString(), "DKSC");
                }

                NavigationParameters NavigateParameter = new NavigationParameters();
                NavigateParameter.Add("Model", "HXM");
                // Goes two levels back to the lookup list. "HXM" tells that page which mode was
                // saved.
                await NavigationService.NavigateAsync("../../TraCuuDKSC_All", NavigateParameter);

                _common.HideLoading();

            }
            catch (Exception)
            {
                _common.HideLoading();
                _common.Toast("Lưu không thành công", 2000, 2);
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Copies the location, area and content fields from the edited record into XacMinh, stamps
        /// the current user and the time, and posts it. It then notifies and navigates the same way
        /// as PostHenXuLy, using "XM" as the mode.
        /// </summary>
        public async Task PostXacMinh()
        {
            _common.ShowLoading("Đang lưu...");
            try
            {
                XacMinh.CongTrinhID = ThongTinNguoiNop.CongTrinhID;
                XacMinh.NguoiXacMinhID = long.Parse(_appSetting.UserID.ToString());
                XacMinh.TenNguoiXacMinh = _appSetting.FullName;
                // The verification time is the moment of saving, not a value taken from the form.
                XacMinh.NgayXacMinh = DateTime.Now;
                XacMinh.NoiDungXacMinh = ThongTinNguoiNop.NoiDungXacMinh;
                XacMinh.LoDatSo = ThongTinNguoiNop.LoDatSo;
                XacMinh.DienTich = ThongTinNguoiNop.DienTich;
                XacMinh.PhuongID = ThongTinNguoiNop.PhuongXaID;
                XacMinh.TenPhuong = ThongTinNguoiNop.TenPhuongXa;
                XacMinh.DuongID = ThongTinNguoiNop.DuongID;
                XacMinh.TenDuong = ThongTinNguoiNop.TenDuong;

                var getPostXacMinh = await _connectAPI.ThongTinCongTrinh_XacMinh(XacMinh);

                //Push Notification
                if (getPostXacMinh != null && getPostXacMinh?.Count > 0)
                {
                    string tieuDe = "Thông báo";
                    string noiDung = getPostXacMinh.FirstOrDefault().thongBao;
                    List<string> token = new List<string>();
                    foreach (var item in getPostXacMinh)
                    {
                        token.Add(item.token);
                    }
                    await _connectAPI.PushNotifiAsync(token, tieuDe, noiDung, ThongTinNguoiNop.CongTrinhID.ToString(), "DKSC");

                }

                NavigationParameters NavigateParameter = new NavigationParameters();
                NavigateParameter.Add("Model", "XM");
                await NavigationService.NavigateAsync("../../TraCuuDKSC_All", NavigateParameter);

                _common.HideLoading();

            }
            catch (Exception)
            {
                _common.HideLoading();
                _common.Toast("Lưu không thành công", 2000, 2);
                System.Diagnostics.Debugger.Break();
            }
        }
        #region implement files đính kèm

        /// <summary>
        /// Opens the viewer at the tapped file, using its PicID as the starting position in
        /// ThongTinNguoiNop.fileDinhKems. This holds only while PicID equals the item's index.
        /// </summary>
        public Command TapTinDinhKiem => new Command<Camera_FilePicker>((obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            if (obj != null)
            {
                XemMedia(obj.PicID, ThongTinNguoiNop.fileDinhKems);

            }

            IsBusy = false;
            return;
        });
        /// <summary>
        /// Shows or hides the attachment section by flipping IsShowItemFile on the record.
        /// </summary>
        public Command ClickShowFile => new Command(() =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            ThongTinNguoiNop.IsShowItemFile = !ThongTinNguoiNop.IsShowItemFile;

            IsBusy = false;
            return;
        });
        public Command SelectDMFile => new Command(() =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // SelectOption is async void, so IsBusy is cleared as soon as the action sheet opens,
            // not when the upload ends.
            SelectOption(LstFile);

            IsBusy = false;
            return;
        });

        /// <summary>
        /// Converts every attachment into a full URL and passes the whole list to the modal viewer,
        /// with Pos as the index to show first.
        /// </summary>
        private async void XemMedia(int pos, List<Camera_FilePicker> camera_FilePicker)
        {
            NavigationParameters NavigateParameter = new NavigationParameters();
            List<string> ImgURL = new List<string>();
            foreach (Camera_FilePicker camera in camera_FilePicker)
            {
                ImgURL.Add((_connectAPI.Url_Web + camera.UrlIMG.TrimStart('/')));
            }
            NavigateParameter.Add("ImgURL", ImgURL);
            NavigateParameter.Add("Pos", pos);

            await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative), NavigateParameter);
        }

        /// <summary>
        /// Single-file variant: the viewer gets a list of one URL, and callers pass 0 as its
        /// position.
        /// </summary>
        private async void XemMedia(int pos, Camera_FilePicker camera_FilePicker)
        {
            NavigationParameters NavigateParameter = new NavigationParameters();
            List<string> ImgURL = new List<string>();

            ImgURL.Add((_connectAPI.Url_Web + camera_FilePicker.UrlIMG.TrimStart('/')));

            NavigateParameter.Add("ImgURL", ImgURL);
            NavigateParameter.Add("Pos", pos);

            await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative), NavigateParameter);
        }
        /// <summary>
        /// Offers the camera or a picker. iOS labels the picker "Album" and other platforms label
        /// it "Tập tin", but both labels lead to SelectFile.
        /// </summary>
        private async void SelectOption(FileDinhKen file)
        {
            string[] list;

            if (Device.RuntimePlatform == Device.iOS)
                list = new string[] { "Chụp hình", "Album" };
            else
                list = new string[] { "Chụp hình", "Tập tin" };

            var action = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, list);

            // Cancelling or dismissing the sheet returns a value that matches no case, so nothing
            // happens.
            switch (action)
            {
                case "Chụp hình":
                    TakePhoto(file);
                    break;
                case "Album":
                    SelectFile(file);
                    break;
                case "Tập tin":
                    SelectFile(file);
                    break;
            }
        }


        private async void TakePhoto(FileDinhKen file)
        {
            try
            {
                // A null result from the camera ends the method without uploading anything.
                var tapped = await _common.TakePhoto();

                if (tapped != null)
                {
                    var FileDinhKen = LstFile;
                    FileDinhKen.IsUpload = true;
                    // The upload adds the new item to the shared list and returns that whole list.
                    List<Camera_FilePicker> listFile = await UploadFile(file, tapped.Path, false);
                    FileDinhKen.IsUpload = false;
                    // A new List instance holding the same items is assigned, rather than the same
                    // reference.
                    FileDinhKen.ListTapTin = new List<Camera_FilePicker>(listFile);
                    SetHeightListFile();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async void SelectFile(FileDinhKen file)
        {
            try
            {
                // Files are uploaded one at a time. Each call returns the whole shared list, so
                // after the loop listFile holds every item, including those that were already
                // there.
                var files = await _common.PickMultiPhotosAsync();

                if (files != null)
                {
                    LstFile.IsUpload = true;
                    List<Camera_FilePicker> listFile = new List<Camera_FilePicker>();
                    foreach (var item in files)
                    {
                        if (item != null)
                        {
                            // The picked bytes are passed along with the path, so the upload can
                            // use the data the picker returned.
                            listFile = await UploadFile(file, item.Path, false, null, item.DataArray);
                        }
                    }
                    LstFile.IsUpload = false;
                    LstFile.ListTapTin = new List<Camera_FilePicker>(listFile);
                    SetHeightListFile();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        public Command FilePicker_Selected => new Command<Camera_FilePicker>((obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (obj != null)
            {
                XemMedia(0, obj);
            }
            IsBusy = false;
            return;
        });
        /// <summary>
        /// Removes the item whose PicID is its index, then renumbers the later items. Items 0,1,2,3
        /// with item 1 deleted become 0,2,3 and then 0,1,2. The result is reassigned as a new list.
        /// </summary>
        public ICommand FilePicker_Deleted => new Command<Camera_FilePicker>((file) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            var dmFile = LstFile_Temp;
            if (dmFile != null)
            {
                if (dmFile.ListTapTin != null)
                {
                    if (dmFile.ListTapTin.Count > 0)
                    {
                        int pos = file.PicID;

                        // RemoveAt trusts that PicID matches the item's current position. The
                        // renumbering loop below keeps that true for the next delete.
                        dmFile.ListTapTin.RemoveAt(pos);

                        for (int i = 0; i < dmFile.ListTapTin.Count; i++)
                        {
                            if (dmFile.ListTapTin[i].PicID >= pos)
                            {
                                dmFile.ListTapTin[i].PicID -= 1;
                            }
                        }

                    }
                }
            }
            LstFile.ListTapTin = new List<Camera_FilePicker>(dmFile.ListTapTin);
            IsBusy = false;
            return;
        });
        /// <summary>
        /// Uploads one file, appends it to the list behind LstFile_Temp with the next index as its
        /// PicID, and returns that list. On failure the list is returned unchanged.
        /// </summary>
        private async Task<List<Camera_FilePicker>> UploadFile(FileDinhKen file, string pathFile, bool isFile, string typeFile = null, byte[] b = null)
        {
            var idFile = 0;
            var dmFile = LstFile_Temp;
            try
            {
                var count = dmFile.ListTapTin?.Count;
                if (count > 0)
                {
                    // The post-increment yields the old count, so the new item's id is the current
                    // count: with 2 items the new PicID is 2.
                    idFile = (count++).Value;
                }
                else
                {
                    // A null or empty list is replaced by a new one, and the first upload gets
                    // PicID 0.
                    dmFile.ListTapTin = new List<Camera_FilePicker>();
                }

                // "DKSC" is passed along with the file path, the file flag and the optional bytes.
                // An empty result counts as a failed upload.
                var stringUpload = await _connectAPI.UploadFile(pathFile, "DKSC", isFile, b);
                if (!string.IsNullOrEmpty(stringUpload))
                {
                    // The returned string has the "\"~" sequence removed before the stored path is
                    // taken from it.
                    stringUpload = stringUpload.Replace("\\\"~", "");
                    // Files drop both the first and the last character. Images drop only the
                    // first: a 10-character result keeps 9 characters for an image and 8 for a
                    // file.
                    var urlIMG = isFile ? stringUpload.Substring(1, stringUpload.Length - 2) : stringUpload.Substring(1, stringUpload.Length - 1);
                    dmFile.ListTapTin.Add(new Camera_FilePicker()
                    {
                        PicID = idFile,
                        ID = idFile,
                        IMGShow = isFile ? "fileType.png" : pathFile,
                        UrlIMG = urlIMG,
                        IsFile = isFile
                    });
                }
                else
                {
                    _common.Toast("Tải tập tin không thành công", 2000, 2);
                }

                return dmFile.ListTapTin;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // Exceptions are tracked and the list is returned as it stood, so callers still
                // get something to assign.
                return dmFile.ListTapTin;
            }
        }

        /// <summary>
        /// Sets the item height on the file group: 150 when it holds at least one item, and 80 when
        /// its list is null or empty.
        /// </summary>
        private void SetHeightListFile()
        {
            var height = 0;
            if (_lstFile.ListTapTin != null && _lstFile.ListTapTin.Count > 0)
            {
                height += 150;
            }
            else
            {
                height = 80;
            }
            LstFile.HeightItem = height;
        }
        #endregion
    }
}
