/*
 * Runs a form for creating a new assignment record: it collects the chosen users or units, an
 * optional follower, a deadline, free text bound into GiaoViecParams, and attached files, then
 * submits everything through App._connectAPI. Both pickers open ListUser_DonViViewModel, and its
 * result comes back through OnNavigationAsync on backward navigation, where it fills _ListSelect
 * or UserNguoiTheoDoi. The gallery, camera and file-picker commands add an entry to ListFileUpLoad
 * and start a background upload; that upload's callback later marks the entry finished and stores
 * its server URL. ThemGiaoViecCommand refuses to submit while any entry is still uploading, so
 * submission depends on those callbacks having run. Most commands share the IsBusy flag from
 * ViewModelBase, so a second tap is ignored while one is running.
 */
using Acr.UserDialogs;
using JalleVia.Models.Main;
using JalleVia.Models.SQLite.SettingModule;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using NugetNavigation;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    public class ThemGiaoViecViewModel : ViewModelBase
    {
        /// <summary>
        /// Request payload. Bindings fill the text fields, and ThemGiaoViecCommand fills the rest
        /// just before sending.
        /// </summary>
        private GiaoViec_Params _giaoViecParams;
        private ISettingSQLite _settingSQLite;
        private ObservableCollection<ListFile_Upload> _listFileUpload;
        /// <summary>
        /// Stays null until the list page returns a selection. It is sent back to that page on the
        /// next visit, and at submit it must hold at least one entry.
        /// </summary>
        private List<ListUser_DonVi_Result> _ListSelect;
        /// <summary>
        /// Both defaults are taken once, when the view model is built. At submit they are added
        /// together, so a picked day at midnight plus 14:30 gives 14:30 on that day.
        /// </summary>
        private DateTime _dateHanXuLy = DateTime.Now.Date;
        private TimeSpan _timeHanXuLy = DateTime.Now.TimeOfDay;
        public GiaoViec_Params GiaoViecParams
        {
            get
            {
                return _giaoViecParams;
            }
            set
            {
                SetProperty(ref _giaoViecParams, value);
            }
        }
        public DateTime DateHanXuLy
        {
            get
            {
                return _dateHanXuLy;
            }
            set
            {
                SetProperty(ref _dateHanXuLy, value);
            }
        }
        public TimeSpan TimeHanXuLy
        {
            get
            {
                return _timeHanXuLy;
            }
            set
            {
                SetProperty(ref _timeHanXuLy, value);
            }
        }

        private string _textChonCanBo = "Vui lòng chọn Cán Bộ/Đơn Vị phân công";
        private string _textChonNguoiTheoDoi = "Vui lòng chọn Cán Bộ theo dõi";
        public string TextChonCanBo
        {
            get
            {
                return _textChonCanBo;
            }
            set
            {
                SetProperty(ref _textChonCanBo, value, nameof(TextChonCanBo));
            }
        }
        public string TextChonNguoiTheoDoi
        {
            get
            {
                return _textChonNguoiTheoDoi;
            }
            set
            {
                SetProperty(ref _textChonNguoiTheoDoi, value, nameof(TextChonNguoiTheoDoi));
            }
        }
        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get
            {
                return _listFileUpload;
            }
            set
            {
                SetProperty(ref _listFileUpload, value, nameof(ListFileUpLoad));
            }
        }
        /// <summary>
        /// Starts true. Only CM_SelectPhoto sets it, and it sets it to false once at least one file
        /// comes back from the gallery.
        /// </summary>
        private bool _isShowTep = true;
        public bool IsShowTep
        {
            get
            {
                return _isShowTep;
            }
            set
            {
                SetProperty(ref _isShowTep, value, nameof(IsShowTep));
            }
        }
        /// <summary>
        /// The parameter has the same name as the field, so the this. prefix is what stores the
        /// service; without it the parameter would be assigned to itself and the field would stay
        /// null.
        /// </summary>
        public ThemGiaoViecViewModel(INavigationService navigationService, ISettingSQLite _settingSQLite)
            : base(navigationService)
        {
            GiaoViecParams = new GiaoViec_Params();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
            this._settingSQLite = _settingSQLite;
        }
        /// <summary>
        /// Each read of the property builds a new Command. The current selection is passed along so
        /// the list page can start from what was chosen before.
        /// </summary>
        public Command GoListUser
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var param = new NavigationParameters();
                    param.Add("UserDonVi", _ListSelect);
                    await NavigationService.NavigateToAsync(typeof(ListUser_DonViViewModel), param);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Only a backward navigation, meaning a return from the list page, is inspected. When both
        /// keys are present, UserDonVi wins and the follower key is ignored.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Backward)
            {
                if (parameters.ContainsKey("UserDonVi"))
                {
                    // A direct cast, so a value of any other type throws an InvalidCastException;
                    // a null value passes through.
                    var param = (List<ListUser_DonVi_Result>)parameters["UserDonVi"];
                    // A returned list that is null or empty shows a reset prompt. The copy on the
                    // lines below is made from that list only when it is not null.
                    if (param?.Count > 0)
                    {
                        // For example, three returned entries give a label ending in "3".
                        TextChonCanBo = "Cán Bộ/Đơn Vị đã chọn: " + param.Count.ToString();
                    }
                    else
                    {
                        TextChonCanBo = "Chọn cán bộ/đơn vị phân công";
                    }
                    // Copying means _ListSelect no longer shares the list object that the other
                    // page built.
                    _ListSelect = param != null ? new List<ListUser_DonVi_Result>(param) : null;
                }
                else if (parameters.ContainsKey("UserNguoiTheoDoi"))
                {
                    // Goes through the property setter, so the follower label updates as well.
                    UserNguoiTheoDoi = (ListUser_DonVi_Result)parameters["UserNguoiTheoDoi"];
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private ListUser_DonVi_Result _userNguoiTheoDoi;
        /// <summary>
        /// The setter keeps TextChonNguoiTheoDoi in step: a user shows their FullName, and null
        /// restores the starting prompt.
        /// </summary>
        public ListUser_DonVi_Result UserNguoiTheoDoi
        {
            get
            {
                return _userNguoiTheoDoi;
            }
            set
            {
                SetProperty(ref _userNguoiTheoDoi, value, nameof(UserNguoiTheoDoi));
                if (_userNguoiTheoDoi != null)
                {
                    TextChonNguoiTheoDoi = _userNguoiTheoDoi.FullName;
                }
                else
                {
                    TextChonNguoiTheoDoi = "Vui lòng chọn Cán Bộ theo dõi";
                }
            }
        }

        /// <summary>
        /// Opens the same list page as GoListUser, but adds the isNguoiTheoDoi flag and the current
        /// follower. The answer comes back under the UserNguoiTheoDoi key.
        /// </summary>
        public Command GoUserNguoiTheoDoiCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var param = new NavigationParameters();
                    param.Add("UserNguoiTheoDoi", UserNguoiTheoDoi);
                    param.Add("isNguoiTheoDoi", true);
                    await NavigationService.NavigateToAsync(typeof(ListUser_DonViViewModel), param);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Lets the user pick several gallery files, passing "" and 5000 as they stand. Each file
        /// gets its own list entry and its own upload. Unlike the other pick commands, this one
        /// does not check or set IsBusy.
        /// </summary>
        public Command CM_SelectPhoto
        {
            get
            {
                return new Command(async () =>
                {
                    var media = await App._common.SelectMultiFile("", 5000);
                    if (media != null && media.Count > 0)
                    {
                        IsShowTep = false;
                        foreach (var i in media)
                        {
                            // The name is the last '/'-separated part of the path, so
                            // ".../DCIM/a.jpg" gives "a.jpg"; a path without '/' is used whole.
                            string file_Name = i.Path.Split('/').LastOrDefault();
                            // The shared counter goes up once per file before the entry is built,
                            // so the first file ever added gets ID 1.
                            fileid = fileid + 1;
                            var itemFileUpload = new ListFile_Upload()
                            {
                                FileID = fileid,
                                FileName = file_Name,
                                FilePath = i.Path,
                                IsUpload = true
                            };
                            ListFileUpLoad.Add(itemFileUpload);
                            var fileUpLoad = CrossFileManager.Current.CreateFileUpload(App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", file_Name, i.Path, null, null, null);
                            // The handler captures this loop's itemFileUpload, so each upload
                            // updates only its own entry. On Complete, IsUpload becomes false,
                            // which lets the entry pass the submit check, and the response body is
                            // read as a JSON string holding the file URL. On Failed, the entry is
                            // removed and the counter is stepped back.
                            fileUpLoad.FileUploadCallback += (object obj, FileResultStatus result) =>
                            {
                                var o = obj as IUploadFile;
                                switch (result.StatusCode)
                                {
                                    case FileStatus.Complete:
                                        itemFileUpload.IsUpload = false;
                                        itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(o.DataResult);
                                        break;
                                    case FileStatus.Failed:
                                        ListFileUpLoad.Remove(itemFileUpload);
                                        fileid--;
                                        break;
                                }
                            };
                            // Progress events are subscribed to but ignored.
                            fileUpLoad.FileUploadProgress += (object obj, FileResultProgress result) =>
                            {
                            };
                            // Both handlers are attached before the upload is started.
                            CrossFileManager.Current.StartUploadFile(fileUpLoad);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Same flow as the gallery command, but for one camera photo. If media.Path is null, the
        /// ?. operator leaves the file name null instead of throwing.
        /// </summary>
        public Command CM_TakeImage
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var media = await App._common.TakePhoto();
                    if (media != null)
                    {
                        fileid = fileid + 1;
                        string file_Name = media.Path?.Split('/').Last();
                        var itemFileUpload = new ListFile_Upload()
                        {
                            FileID = fileid,
                            FileName = file_Name,
                            FilePath = media.Path,
                            IsUpload = true
                        };
                        ListFileUpLoad.Add(itemFileUpload);
                        var fileUpLoad = CrossFileManager.Current.CreateFileUpload(App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", file_Name, media.Path, null, null, null);
                        fileUpLoad.FileUploadCallback += (object obj, FileResultStatus result) =>
                        {
                            var o = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.Complete:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(o.DataResult);
                                    break;
                                case FileStatus.Failed:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid--;
                                    break;
                            }
                        };
                        fileUpLoad.FileUploadProgress += (object obj, FileResultProgress result) =>
                        {
                        };
                        CrossFileManager.Current.StartUploadFile(fileUpLoad);
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// A picked file is uploaded either from its in-memory bytes, after a size check, or from
        /// its path when no bytes came back.
        /// </summary>
        public Command CM_ChooseFile
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    FileData fileData = await CrossFilePicker.Current.PickFile();
                    if (fileData != null)
                    {
                        fileid = fileid + 1;
                        var itemFileUpload = new ListFile_Upload()
                        {
                            FileID = fileid,
                            FileName = fileData.FileName,
                            FilePath = fileData.FilePath,
                            IsUpload = true
                        };
                        ListFileUpLoad.Add(itemFileUpload);
                        IUploadFile fileUpLoad = null;
                        // Only a non-empty byte array goes through CheckFileSize; an empty or null
                        // array falls back to uploading from the path.
                        if (fileData.DataArray != null && fileData.DataArray.Length > 0)
                        {
                            if (App._common.CheckFileSize(fileData.DataArray))
                            {
                                fileUpLoad = CrossFileManager.Current.CreateFileUpload(App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", fileData.FileName, fileData.DataArray, null, null, null);
                            }
                            else
                            {
                                // A file that is too large is added and then removed again, and
                                // the counter is restored. fileUpLoad stays null, so no upload
                                // starts below.
                                ListFileUpLoad.Remove(itemFileUpload);
                                fileid--;
                                App._common.Toast("File vượt quá dung lượng (<=30 MB)", 4000, 3, "style", "background");
                            }
                        }
                        else
                        {
                            fileUpLoad = CrossFileManager.Current.CreateFileUpload(App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", fileData.FileName, fileData.FilePath, null, null, null);
                        }

                        if (fileUpLoad != null)
                        {
                            fileUpLoad.FileUploadCallback += (object obj, FileResultStatus result) =>
                            {
                                var o = obj as IUploadFile;
                                switch (result.StatusCode)
                                {
                                    case FileStatus.Complete:
                                        itemFileUpload.IsUpload = false;
                                        itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(o.DataResult);
                                        break;
                                    case FileStatus.Failed:
                                        ListFileUpLoad.Remove(itemFileUpload);
                                        fileid--;
                                        // Of the three pick commands, only this one shows a toast
                                        // when an upload fails.
                                        App._common.Toast("Có lỗi xảy ra. Vui lòng thử lại", 4000, 3, "style", "background");
                                        break;
                                }
                            };
                            fileUpLoad.FileUploadProgress += (object obj, FileResultProgress result) =>
                            {
                            };
                            CrossFileManager.Current.StartUploadFile(fileUpLoad);
                        }
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Submits the form. Every early return below hides the loading indicator and clears IsBusy
        /// itself, because returning skips the shared cleanup at the end of the lambda.
        /// </summary>
        public Command ThemGiaoViecCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    App._common.ShowLoading("Đang xử lý");
                    try
                    {
                        IsLoading = true;
                        // Checks run in this order: at least one selection, non-empty content, a
                        // deadline date, then finished uploads.
                        if (_ListSelect == null || _ListSelect?.Count < 1)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Vui lòng chọn Cán Bộ/Đơn Vị phân công", "Đồng ý");
                            IsBusy = false;
                            App._common.HideLoading();
                            return;
                        }

                        if (string.IsNullOrEmpty(GiaoViecParams.NoiDungGiaoViec))
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung giao việc", "Đồng ý");
                            IsBusy = false;
                            App._common.HideLoading();
                            return;
                        }

                        // Only the date part is compared, so today passes even when the picked
                        // time has already gone by, for example 08:00 picked at 10:00.
                        if (DateHanXuLy < DateTime.Now.Date)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Hạn xử lý ko được nhỏ hơn thời gian hiện tại", "Đồng ý");
                            IsBusy = false;
                            App._common.HideLoading();
                            return;
                        }
                        // One entry still uploading clears TepTin and aborts. Otherwise each URL
                        // is appended to TepTin with a trailing '@', so u1 and u2 give "u1@u2@"; a
                        // null TepTin acts as empty in string concatenation.
                        if (ListFileUpLoad != null && ListFileUpLoad.Count > 0)
                        {
                            foreach (var item in ListFileUpLoad)
                            {
                                if (item.IsUpload == true)
                                {
                                    GiaoViecParams.TepTin = string.Empty;
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Vui lòng chờ up xong tập tin", "Đồng ý");
                                    IsBusy = false;
                                    App._common.HideLoading();
                                    return;
                                }
                                else
                                {
                                    GiaoViecParams.TepTin = GiaoViecParams.TepTin + item.UrlFile + "@";
                                }
                            }
                        }

                        GiaoViecParams.HanXuLyGV = DateHanXuLy + TimeHanXuLy;
                        // The current app user's PortalID and FullName are recorded as the person
                        // giving the assignment.
                        GiaoViecParams.NguoiGiaoViecID = App._appSetting.PortalID;

                        GiaoViecParams.TenNguoiGiaoViec = App._appSetting.FullName;
                        if (UserNguoiTheoDoi != null)
                        {
                            // .Value throws an InvalidOperationException when UserID has no value.
                            GiaoViecParams.NguoiTheoDoiID = UserNguoiTheoDoi.UserID.Value;
                            GiaoViecParams.TenNguoiTheoDoi = UserNguoiTheoDoi.FullName;
                        }
                        // Each selection's Loai is followed by a comma, so "a" and "b" give
                        // "a,b,". The same string is also sent in the realtime message.
                        string listCB = "";
                        foreach (var item in _ListSelect)
                        {
                            listCB += item.Loai + ",";
                        }
                        GiaoViecParams.ListCB = listCB;
                        // Success means a non-null result whose Row_Inserted is above zero;
                        // anything else shows the retry alert.
                        var CongTac_Token_Result = await App._connectAPI.App_GiaoViec_Ins(GiaoViecParams);
                        if (CongTac_Token_Result != null && CongTac_Token_Result.Row_Inserted > 0)
                        {
                            // After a successful insert, the totals are fetched again and cached
                            // in SQLite under the current user name; a null result skips the cache
                            // write.
                            var resultReload = await App._connectAPI.ThongKe_GiaoViec_Tong(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.RoleName);
                            if (resultReload != null)
                            {
                                await _settingSQLite.SaveSettingModules_GiaoViec(resultReload, App._appSetting.UserName);
                            }
                            // The realtime notice goes out only while the client is connected or
                            // connecting. It carries the new GiaoViecID and the selection list,
                            // with the other IDs set to 0.
                            if (App._client.IsConnectedOrConnecting)
                            {
                                Models.MapRealtime.DataRealtime dr = new Models.MapRealtime.DataRealtime
                                {
                                    loai = "GV",
                                    Id = CongTac_Token_Result.GiaoViecID,
                                    groupId = 0,
                                    list = listCB,
                                    userId = 0,
                                    donviId = 0
                                };
                                App._client.RealTimeToServer(dr);
                            }
                            // Shows the server's own message, then leaves the page.
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", CongTac_Token_Result.ThongBao, "Đóng");
                            await NavigationService.NavigateBackAsync();
                        }
                        else
                        {
                            // Clearing TepTin here and in the catch block means a retry rebuilds
                            // it from scratch; otherwise the URLs from the failed attempt would be
                            // appended a second time.
                            GiaoViecParams.TepTin = string.Empty;
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Không gửi được vui lòng thử lại sau", "Đồng ý");
                        }
                        IsLoading = false;
                    }
                    catch (Exception ex)
                    {
                        // A failure is reported through App Center Crashes, and the error does not
                        // reach the user as an alert.
                        GiaoViecParams.TepTin = string.Empty;
                        IsLoading = false;
                        Debugger.Break();
                        Crashes.TrackError(ex);
                    }
                    // Reached after success, after a failed insert, and after a caught exception;
                    // the validation returns skip it.
                    App._common.HideLoading();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Removes the entry from the list only. It leaves fileid unchanged and does not cancel an
        /// upload that is still running.
        /// </summary>
        public Command DeleteFile
        {
            get
            {
                return new Command<ListFile_Upload>((obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    ListFileUpLoad.Remove(obj);
                    IsBusy = false;
                });
            }
        }
        public Command CommandHelp
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await App._common.ConfirmYes("Chức năng", "Hỗ trợ các định dạng Pdf, Word, Excel, PowerPoint", "Đóng");
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Only entries that already have a UrlFile, which in this view model happens only after a
        /// Complete callback, are opened; the other arguments are passed as they stand.
        /// </summary>
        public Command XemFile
        {
            get
            {
                return new Command<ListFile_Upload>(async (obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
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
        /// One counter shared by the three pick commands and their failure handlers. It starts at 0
        /// and goes down again on each failure or rejected size.
        /// </summary>
        int fileid = 0;
    }
}
