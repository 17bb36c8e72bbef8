/*
 * A view model for the screen that takes an existing task item and assigns it onward to chosen
 * users or units, with optional attached files. Forward navigation loads the parent item from
 * "GiaoViecObj". Back navigation from the picker page delivers the selection under "UserDonVi".
 * The file commands add ListFile_Upload entries and start background uploads, whose callbacks fill
 * in the server URL. PhanCongCommand validates everything, fills GiaoViecParams, posts it, then
 * refreshes cached statistics, sends a real-time notice and navigates back. IsBusy is the shared
 * guard that many commands check so that they do not overlap.
 */
using Acr.UserDialogs;
using JalleVia.Models;
using JalleVia.Models.Main;
using Microsoft.AppCenter.Crashes;
using NugetNavigation;
using Plugin.FilePicker.Abstractions;
using ProgressBarCustom.Control;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    public class PhanCongViewModel : ViewModelBase
    {
        /// <summary>
        /// Request object created once in the constructor; PhanCongCommand fills in the deadline,
        /// file list, parent id, assigner and assignee just before sending it.
        /// </summary>
        private GiaoViec_Params _giaoViecParams;
        /// <summary>
        /// Injected store, used here only to save refreshed statistics after a successful
        /// assignment.
        /// </summary>
        private JalleVia.Models.SQLite.SettingModule.ISettingSQLite _settingSQLite;
        /// <summary>
        /// Parent task received on forward navigation; its HanXuLy and NgayGiaoViec bound the
        /// allowed deadline, and its GiaoViecID becomes the parent id of the new assignment.
        /// </summary>
        private App_ThongKe_GiaoViecByUserID_Result _giaoViecItem;
        /// <summary>
        /// Attachments added by the three file commands; an entry's IsUpload stays true until its
        /// upload callback reports success.
        /// </summary>
        private ObservableCollection<ListFile_Upload> _listFileUpload;
        /// <summary>
        /// Null until the picker page returns; each return replaces it with a fresh copy of the
        /// returned list.
        /// </summary>
        private List<ListUser_DonVi_Result> _ListSelect;
        /// <summary>
        /// Default label for the selection button, restored when the picker returns an empty list.
        /// </summary>
        string _textChonCanBo = "Chọn cán bộ/đơn vị phân công";
        public string TextChonCanBo
        {
            get { return _textChonCanBo; }
            set
            {
                SetProperty(ref _textChonCanBo, value);
            }
        }
        public GiaoViec_Params GiaoViecParams
        {
            get { return _giaoViecParams; }
            set
            {
                SetProperty(ref _giaoViecParams, value);
            }
        }
        /// <summary>
        /// Starts true; CM_SelectPhoto turns it off once at least one file has been picked.
        /// </summary>
        bool _isShowTep = true;
        public bool IsShowTep
        {
            get { return _isShowTep; }
            set
            {
                SetProperty(ref _isShowTep, value);
            }
        }
        /// <summary>
        /// Date and time of the deadline are held apart and summed on submit, e.g. a date at
        /// midnight plus a TimeSpan of 14:30 gives that day at 14:30; both start from the moment of
        /// construction.
        /// </summary>
        DateTime _dateHanXuLy = System.DateTime.Now.Date;
        public DateTime DateHanXuLy
        {
            get { return _dateHanXuLy; }
            set
            {
                SetProperty(ref _dateHanXuLy, value);
            }
        }
        TimeSpan _timeHanXuLy = System.DateTime.Now.TimeOfDay;
        public TimeSpan TimeHanXuLy
        {
            get { return _timeHanXuLy; }
            set
            {
                SetProperty(ref _timeHanXuLy, value);
            }
        }

        public App_ThongKe_GiaoViecByUserID_Result GiaoViecItem
        {
            get { return _giaoViecItem; }
            set
            {
                SetProperty(ref _giaoViecItem, value);
            }
        }
        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get { return _listFileUpload; }
            set
            {
                SetProperty(ref _listFileUpload, value);
            }
        }
        /// <summary>
        /// Passes the current selection, possibly null, to the picker page; the chosen list comes
        /// back through the back-navigation branch of OnNavigationAsync. IsBusy is cleared only
        /// after the navigation call completes.
        /// </summary>
        public Command GoListUser
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    var navigationParams = new NavigationParameters();
                    navigationParams.Add("UserDonVi", _ListSelect);
                    await NavigationService.NavigateToAsync(typeof(ListUser_DonViViewModel), navigationParams);

                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Submission order: combine deadline, require a selection, require content, check the
        /// deadline window, require all uploads finished, build the request, post it. Any failed
        /// check shows an alert and stops before the API call.
        /// </summary>
        public Command PhanCongCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    // The loading indicator is shown before the try block, so every early return
                    // below has to hide it and clear IsBusy itself; the reset at the end of the
                    // command is skipped by those returns.
                    App._common.ShowLoading("Đang xử lý");
                    try
                    {
                        IsLoading = true;
                        // The deadline is combined before validation so that CheckHanXuLyPhanCong
                        // sees both the date and the time.
                        GiaoViecParams.HanXuLyGV = (DateHanXuLy + TimeHanXuLy);
                        if (_ListSelect == null || _ListSelect?.Count == 0)
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Vui lòng chọn Cán Bộ/Đơn Vị phân công", "Đồng ý");
                            IsBusy = false;
                            App._common.HideLoading();
                            return;
                        }

                        if (string.IsNullOrEmpty(GiaoViecParams.NoiDungGiaoViec))
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung phân công", "Đồng ý");
                            IsBusy = false;
                            App._common.HideLoading();
                            return;
                        }
                        // CheckHanXuLyPhanCong shows its own alert, so this branch only unwinds
                        // the busy state.
                        if (await CheckHanXuLyPhanCong(GiaoViecParams.HanXuLyGV) == false)
                        {
                            IsBusy = false;
                            App._common.HideLoading();
                            return;
                        }
                        // Each finished file appends its UrlFile and an '@' to TepTin; files with
                        // URLs "a" and "b" add "a@b@". Meeting a file still uploading clears
                        // TepTin and stops submission.
                        if (ListFileUpLoad?.Count > 0)
                        {
                            foreach (var item in ListFileUpLoad)
                            {
                                if (item.IsUpload == true)
                                {
                                    GiaoViecParams.TepTin = string.Empty;
                                    await Application.Current.MainPage.DisplayAlert("", "Vui lòng chờ up xong tập tin", "Đồng ý");
                                    IsBusy = false;
                                    App._common.HideLoading();
                                    return;
                                }
                                GiaoViecParams.TepTin += item.UrlFile + "@";
                            }
                        }

                        // GiaoViecItem comes from forward navigation; if it is null, this line
                        // throws and control goes to the catch block.
                        GiaoViecParams.GiaoViec_ParentID = GiaoViecItem.GiaoViecID;
                        GiaoViecParams.NguoiGiaoViecID = App._appSetting.PortalID;
                        GiaoViecParams.TenNguoiGiaoViec = App._appSetting.FullName;

                        string listCB = "";
                        // Every selected entry adds its Loai value followed by a comma to the list
                        // sent with the assignment and the real-time notice; the assignee name and
                        // id end up taken from the last entry with a positive UserID.
                        foreach (var item in _ListSelect)
                        {
                            // For example, two entries with Loai "A" and "B" give "A,B,".
                            listCB = listCB + item.Loai + ",";
                            if (item.UserID != null)
                            {
                                if (item.UserID > 0)
                                {
                                    GiaoViecParams.TenNguoiThucHien = item.FullName;
                                    GiaoViecParams.NguoiThucHienID = item.UserID;
                                }
                            }
                        }
                        GiaoViecParams.ListCB = listCB;

                        // A null result is treated as a failed send and handled by the else
                        // branch.
                        var resultPhanCong = await App._connectAPI.App_PhanCong_Ins(GiaoViecParams);
                        if (resultPhanCong != null)
                        {
                            // The statistics refresh runs in the background without being awaited,
                            // so the screen navigates back without waiting for it, and exceptions
                            // inside it never reach the catch block below.
                            _ = Task.Run(async () =>
                            {
                                var resultThongKeTong = await App._connectAPI.ThongKe_GiaoViec_Tong(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.RoleName);
                                if (resultThongKeTong != null)
                                {
                                    await _settingSQLite.SaveSettingModules_GiaoViec(resultThongKeTong, App._appSetting.UserName);
                                }
                            });

                            // The real-time notice is sent only while the client is connected or
                            // connecting. It carries the new assignment id and the same
                            // comma-separated list; group, user and unit ids are zero.
                            if (App._client.IsConnectedOrConnecting)
                            {
                                JalleVia.Models.MapRealtime.DataRealtime realTime = new JalleVia.Models.MapRealtime.DataRealtime
                                {
                                    loai = "GV",
                                    Id = resultPhanCong.GiaoViecID,
                                    groupId = 0,
                                    list = listCB,
                                    userId = 0,
                                    donviId = 0
                                };
                                App._client.RealTimeToServer(realTime);
                            }


                            // The page returned to receives IsGoBack = true; the confirmation
                            // alert appears only after the back navigation has finished.
                            var navigationParams = new NavigationParameters();
                            navigationParams.Add("IsGoBack", true);
                            await NavigationService.NavigateBackAsync(navigationParams);
                            await Application.Current.MainPage.DisplayAlert("", "Đã phân công giao việc", "Thoát");
                            IsLoading = false;
                        }
                        else
                        {
                            // TepTin is cleared so that a retry rebuilds the file list from the
                            // attachments again.
                            GiaoViecParams.TepTin = string.Empty;
                            await Application.Current.MainPage.DisplayAlert("", "Không gửi được vui lòng thử lại sau", "Đồng ý");
                            IsLoading = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception clears TepTin and is reported through Crashes.TrackError;
                        // Debugger.Break stops only when a debugger is attached.
                        GiaoViecParams.TepTin = string.Empty;
                        IsLoading = false;
                        Debugger.Break();
                        Crashes.TrackError(ex);
                    }
                    // Reached after success, API failure or exception, but not after the
                    // validation returns above.
                    App._common.HideLoading();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Toggles between the full content and its first 200 characters, and only for content
        /// longer than 200 characters. IsXemThem true means the text is currently shortened, so a
        /// tap shows the full text and a collapse label, then flips the flag; the next tap shortens
        /// it again.
        /// </summary>
        public Command XemThemCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (GiaoViecItem.NoiDungGiaoViec?.Length > 200)
                    {
                        if (GiaoViecItem.IsXemThem)
                        {
                            GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec;
                            GiaoViecItem.TextXemThem = " [Thu gọn]";
                        }
                        else
                        {
                            GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec.Substring(0, 200);
                            GiaoViecItem.TextXemThem = " ...[Xem thêm]";
                        }
                        GiaoViecItem.IsXemThem = !GiaoViecItem.IsXemThem;
                    }
                });
            }
        }

        /// <summary>
        /// Checks the deadline against three rules in order and returns false with an alert at the
        /// first one broken: not after the parent's HanXuLy, not before its NgayGiaoViec, and not
        /// on a date before today. Example: a parent given on day 1 and due on day 5 accepts a
        /// deadline on day 3, provided day 3 is today or later.
        /// </summary>
        private async Task<bool> CheckHanXuLyPhanCong(DateTime hxl)
        {
            try
            {
                if (hxl > GiaoViecItem.HanXuLy)
                {
                    await Application.Current.MainPage.DisplayAlert("", "Hạn xử lý phân công phải nhỏ hơn hoặc bằng hạn xử lý giao việc", "Đồng ý");
                    return false;
                }
                if (hxl < GiaoViecItem.NgayGiaoViec)
                {
                    await Application.Current.MainPage.DisplayAlert("", "Hạn xử lý phân công phải lớn hơn hoặc bằng ngày giao việc", "Đồng ý");
                    return false;
                }
                // Only dates are compared here, so a deadline earlier today still passes this
                // rule.
                if (hxl.Date < DateTime.Now.Date)
                {
                    await Application.Current.MainPage.DisplayAlert("", "Hạn xử lý ko được nhỏ hơn thời gian hiện tại", "Đồng ý");
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                Debugger.Break();
                return true;
            }
        }

        /// <summary>
        /// Counter behind FileID for new attachments. It is incremented for each added entry and
        /// decremented when an entry is removed after a failed or oversized upload; three added
        /// files get ids 1, 2 and 3, and one failure then takes the counter back to 2.
        /// </summary>
        int fileid;
        /// <summary>
        /// Picks several files at once, with 5000L passed to SelectMultiFile. For each file, an
        /// entry marked as uploading is added and an upload from its path is started. The callback
        /// either clears the flag and stores the returned URL, or removes the entry on error.
        /// Unlike most commands, this one does not check IsBusy.
        /// </summary>
        public Command CM_SelectPhoto
        {
            get
            {
                return new Command(async () =>
                {
                    var data = await App._common.SelectMultiFile("", 5000L);
                    if (data != null)
                    {
                        if (data.Count > 0)
                        {
                            IsShowTep = false;
                            foreach (var itemFileUpload in data)
                            {
                                // The file name is the text after the last '/' of the path; a path
                                // without '/' is used whole.
                                var fileName = itemFileUpload.Path.Split('/').LastOrDefault();
                                fileid++;
                                ListFile_Upload itemFileUploads = new ListFile_Upload
                                {
                                    FileID = fileid,
                                    FileName = fileName,
                                    FilePath = itemFileUpload.Path,
                                    IsUpload = true
                                };
                                // The entry is added before the upload starts, so PhanCongCommand
                                // sees it as pending until the callback clears IsUpload.
                                ListFileUpLoad.Add(itemFileUploads);
                                FileManager.Plugin.Abstractions.IUploadFile file = FileManager.Plugin.CrossFileManager.Current.CreateFileUpload(
                                App._connectAPI.Url_DB + "/api/UploadFileAlfresco/",
                                fileName,
                                itemFileUpload.Path);
                                file.FileUploadCallback += (object obj, FileManager.Plugin.Abstractions.FileResultStatus result) =>
                                {
                                    FileManager.Plugin.Abstractions.IUploadFile fileUpload = obj as FileManager.Plugin.Abstractions.IUploadFile;
                                    switch (result.StatusCode)
                                    {
                                        case FileManager.Plugin.Abstractions.FileStatus.Uploaded:
                                            // The entry is updated by reference, so other entries
                                            // removed before this callback runs do not affect it.
                                            itemFileUploads.IsUpload = false;
                                            // DataResult is parsed as a JSON string, so a quoted
                                            // string body yields the bare URL text.
                                            itemFileUploads.UrlFile = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(fileUpload.DataResult);
                                            break;
                                        case FileManager.Plugin.Abstractions.FileStatus.UploadError:
                                            ListFileUpLoad.Remove(itemFileUploads);
                                            fileid--;
                                            break;
                                    }
                                };
                                // The progress handler is empty; only the final status changes the
                                // entry.
                                file.FileUploadProgress += (object obj, FileManager.Plugin.Abstractions.FileResultProgress result) =>
                                {
                                };
                                FileManager.Plugin.CrossFileManager.Current.StartUploadFile(file);
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Same upload pattern for one camera photo. IsBusy is released once the upload has
        /// started, not when it finishes, so pending state is tracked by IsUpload instead.
        /// </summary>
        public Command CM_TakeImage
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    var mediaFile = await App._common.TakePhoto();
                    if (mediaFile != null)
                    {
                        fileid++;
                        // A null path gives a null file name, and that name is passed on to the
                        // upload.
                        string fileName = mediaFile.Path?.Split('/').Last();
                        ListFile_Upload itemFileUpload = new ListFile_Upload
                        {
                            FileID = fileid,
                            FileName = fileName,
                            FilePath = mediaFile.Path,
                            IsUpload = true
                        };
                        ListFileUpLoad.Add(itemFileUpload);
                        FileManager.Plugin.Abstractions.IUploadFile file = FileManager.Plugin.CrossFileManager.Current.CreateFileUpload(
                            App._connectAPI.Url_DB + "/api/UploadFileAlfresco/",
                            fileName,
                            mediaFile.Path);
                        file.FileUploadCallback += (object obj, FileManager.Plugin.Abstractions.FileResultStatus result) =>
                        {
                            FileManager.Plugin.Abstractions.IUploadFile fileUpload = obj as FileManager.Plugin.Abstractions.IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileManager.Plugin.Abstractions.FileStatus.Uploaded:
                                    // The finished photo's own entry receives the URL and loses
                                    // its pending flag.
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(fileUpload.DataResult);
                                    break;
                                case FileManager.Plugin.Abstractions.FileStatus.UploadError:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid--;
                                    break;
                            }
                        };
                        file.FileUploadProgress += (object obj, FileManager.Plugin.Abstractions.FileResultProgress result) =>
                        {
                        };
                        FileManager.Plugin.CrossFileManager.Current.StartUploadFile(file);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Picks one file. When the picker supplies its bytes, their size is checked with
        /// CheckFileSize and the upload is made from memory; without bytes, the upload is made from
        /// the file path. An oversized file has its entry removed, the counter restored and a toast
        /// shown.
        /// </summary>
        public Command CM_ChooseFile
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy == false)
                    {
                        IsBusy = true;
                        var fileItem = await Plugin.FilePicker.CrossFilePicker.Current.PickFile(null);
                        if (fileItem != null)
                        {
                            fileid++;
                            ListFile_Upload itemFileUpload = new ListFile_Upload
                            {
                                FileID = fileid,
                                FileName = fileItem.FileName,
                                FilePath = fileItem.FilePath,
                                IsUpload = true
                            };
                            ListFileUpLoad.Add(itemFileUpload);
                            FileManager.Plugin.Abstractions.IUploadFile file = null;

                            if (fileItem.DataArray != null && fileItem.DataArray.Length > 0)
                            {
                                if (App._common.CheckFileSize(fileItem.DataArray) == true)
                                {
                                    file = FileManager.Plugin.CrossFileManager.Current.CreateFileUpload(
                                   App._connectAPI.Url_DB + "/api/UploadFileAlfresco/",
                                   fileItem.FileName,
                                   fileItem.DataArray);
                                }
                                else
                                {
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid--;
                                    App._common.Toast("File vượt quá dung lượng (<=30 MB)",4000,3,"style","background");
                                }
                            }
                            else
                                file = FileManager.Plugin.CrossFileManager.Current.CreateFileUpload(
                                App._connectAPI.Url_DB + "/api/UploadFileAlfresco/",
                                fileItem.FileName,
                                fileItem.FilePath);

                            // The upload is null only in the oversized case, where the entry has
                            // already been removed.
                            if (file != null)
                            {
                                file.FileUploadCallback += (object obj, FileManager.Plugin.Abstractions.FileResultStatus result) =>
                                {
                                    FileManager.Plugin.Abstractions.IUploadFile fileUpload = obj as FileManager.Plugin.Abstractions.IUploadFile;
                                    switch (result.StatusCode)
                                    {
                                        case FileManager.Plugin.Abstractions.FileStatus.Uploaded:
                                            // Same rule as for photos: the entry of the file that
                                            // finished uploading receives the URL.
                                            itemFileUpload.IsUpload = false;
                                            itemFileUpload.UrlFile = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(fileUpload.DataResult);
                                            break;
                                        case FileManager.Plugin.Abstractions.FileStatus.UploadError:
                                            ListFileUpLoad.Remove(itemFileUpload);
                                            fileid--;
                                            // Unlike the photo commands, a failed upload here also
                                            // shows an error toast.
                                            App._common.Toast("Có lỗi xảy ra. Vui lòng thử lại",4000,3,"style","background");
                                            break;
                                    }
                                };
                                file.FileUploadProgress += (object obj, FileManager.Plugin.Abstractions.FileResultProgress result) =>
                                {
                                };
                                FileManager.Plugin.CrossFileManager.Current.StartUploadFile(file);
                            }
                        }
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Removes the given entry by reference, so it no longer adds to TepTin on submit.
        /// </summary>
        public Command DeleteFile
        {
            get
            {
                return new Command<ListFile_Upload>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    ListFileUpLoad.Remove(obj);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Opens only attachments that have a server URL; entries still uploading are ignored
        /// without a message.
        /// </summary>
        public Command XemFile
        {
            get
            {
                return new Command<ListFile_Upload>((obj) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.UrlFile))
                    {
                        App._common.OpenFileDocument(obj.FileName, obj.UrlFile, "", "NhiemVu", false);
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Shows a fixed information dialog through ConfirmYes and blocks other guarded commands
        /// while it is open.
        /// </summary>
        public Command CommandHelp
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    await App._common.ConfirmYes("Chức năng", "Hỗ trợ các định dạng Pdf, Word, Excel, PowerPoint", "Đóng");
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Opens an existing attachment of type ListFile by its name and path; an entry with an
        /// empty path is ignored.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.path))
                    {
                        App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu", false);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// The request object and attachment list are created here, so the commands can use them
        /// before any navigation. The parameter has the same name as the field, which is why the
        /// field is set through this.
        /// </summary>
        public PhanCongViewModel(INavigationService navigationService, JalleVia.Models.SQLite.SettingModule.ISettingSQLite _settingSQLite) : base(navigationService)
        {
            GiaoViecParams = new GiaoViec_Params();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
            this._settingSQLite = _settingSQLite;
        }

        /// <summary>
        /// Back navigation handles only the picker's result and returns early; forward navigation
        /// loads the parent item and sets up its shortened text.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Back)
            {
                if (parameters.ContainsKey("UserDonVi"))
                {
                    var listSelect = (List<ListUser_DonVi_Result>)parameters["UserDonVi"];
                    if (listSelect?.Count > 0)
                    {
                        TextChonCanBo = "Cán Bộ/Đơn Vị đã chọn: " + listSelect.Count.ToString();
                    }
                    else
                    {
                        TextChonCanBo = "Chọn cán bộ/đơn vị phân công";
                    }
                    // A new list is made, so later adds or removes on the picker page's list do
                    // not change the selection held here.
                    _ListSelect = new List<ListUser_DonVi_Result>(listSelect);
                }
                return base.OnNavigationAsync(parameters, navigationType);
            }

            if (parameters.ContainsKey("GiaoViecObj"))
            {
                GiaoViecItem = (App_ThongKe_GiaoViecByUserID_Result)parameters["GiaoViecObj"];
                if (GiaoViecItem != null)
                {
                    // Long content starts shortened to 200 characters with IsXemThem true,
                    // matching the first state that XemThemCommand expects; shorter content is
                    // shown whole.
                    if (GiaoViecItem.NoiDungGiaoViec?.Length > 200)
                    {
                        GiaoViecItem.IsXemThem = true;
                        GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec.Substring(0, 200);
                        GiaoViecItem.TextXemThem = " ...[Xem thêm]";
                    }
                    else
                    {
                        GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec;
                    }
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Biến copy
        /// <summary>
        /// State for a modal that acts on one piece of text: copying, sharing or forwarding it.
        /// </summary>
        bool _isModalCopy;
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set
            {
                SetProperty(ref _isModalCopy, value);
            }
        }
        string _textCopy;
        public string TextCopy
        {
            get { return _textCopy; }
            set
            {
                SetProperty(ref _textCopy, value);
            }
        }

        bool _isOption;
        public bool IsOption
        {
            get { return _isOption; }
            set
            {
                SetProperty(ref _isOption, value);
            }
        }
        #endregion

        #region Command
        public Command ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                });
            }
        }

        /// <summary>
        /// Stores the text passed as the command parameter and opens the modal; the copy, share and
        /// forward commands all read TextCopy.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>(item =>
                {
                    TextCopy = item;
                    IsModalCopy = true;

                });
            }
        }

        /// <summary>
        /// Closes the modal, puts TextCopy on the clipboard and confirms with a short toast.
        /// </summary>
        public Command ClickCopyText
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép", 3000, 3, "", "");
                });
            }
        }

        /// <summary>
        /// Closes the modal and hands TextCopy to the system share sheet through
        /// Xamarin.Essentials.
        /// </summary>
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                });
            }
        }

        /// <summary>
        /// Forwards TextCopy to the chat sharing page under "myUrl", with "img" set to "0"; the
        /// modal closes only after that navigation returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy == false)
                    {
                        IsBusy = true;
                        var navigationParams = new NavigationParameters();
                        navigationParams.Add("myUrl", TextCopy);
                        navigationParams.Add("img", "0");
                        await NavigationService.NavigateToAsync(typeof(Chats.ChatSharedImageViewModel), navigationParams);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
        #endregion
    }
}
