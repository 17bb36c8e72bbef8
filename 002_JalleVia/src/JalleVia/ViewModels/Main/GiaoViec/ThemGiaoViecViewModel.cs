/*
 * Backs a form for creating a GiaoViec entry: the user picks staff or units on a separate page,
 * enters content, sets a due day and time, and attaches files from the gallery, the camera or the
 * file picker. Each attachment goes into ListFileUpLoad with IsUpload true and is uploaded at once
 * to the UploadFileAlfresco endpoint; its callback either stores the returned URL and clears
 * IsUpload or removes the item. ThemGiaoViecCommand validates the form, refuses to send while any
 * attachment is still uploading, packs URLs and selections into delimited strings on
 * GiaoViecParams and posts them through App_GiaoViec_Ins. Most commands share the IsBusy flag so
 * they do not run concurrently.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Forms;
using JalleVia.Models.Main;
using Microsoft.AppCenter.Crashes;
using FileManager.Plugin;
using Newtonsoft.Json;
using FileManager.Plugin.Abstractions;
using System.Diagnostics;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Commons.API;
using JalleVia.Services;
#endregion

namespace JalleVia.ViewModels.Main.GiaoViec
{
    public class ThemGiaoViecViewModel : ViewModelBase
    {
        #region Var        
        /// <summary>
        /// Request object filled in place by the bindings and by ThemGiaoViecCommand, then sent as
        /// a whole to App_GiaoViec_Ins.
        /// </summary>
        private GiaoViec_Params _giaoViecParams;
        private ObservableCollection<ListFile_Upload> _listFileUpload;
        
        /// <summary>
        /// The due day and the due time are kept apart for the pickers and only added together at
        /// submit; both start from the current moment.
        /// </summary>
        private DateTime _dateHanXuLy = DateTime.Now.Date;
        private TimeSpan _timeHanXuLy = DateTime.Now.TimeOfDay;
        /// <summary>
        /// Stays null until OnNavigatedTo receives a selection back from the user list page, which
        /// is why the submit check covers null as well as empty.
        /// </summary>
        private List<ListUser_DonVi_Result> _ListSelect;
        private String _textChonCanBo = "Vui lòng chọn Cán Bộ/Đơn Vị phân công";
        /// <summary>
        /// Running counter for FileID: each added attachment increments it, and it drops by one
        /// when an item is removed after a failed upload or a failed size check. DeleteFile does
        /// not change it.
        /// </summary>
        private int fileid = 0;
        /// <summary>
        /// Only CM_SelectPhoto changes this, setting it to false once at least one photo has been
        /// picked.
        /// </summary>
        private bool _isShowTep = true;
        #endregion

        #region Constructor
        public ThemGiaoViecViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            GiaoViecParams = new GiaoViec_Params();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
        }
        #endregion

        #region Properties
        public GiaoViec_Params GiaoViecParams
        {
            get => _giaoViecParams;
            set => SetProperty(ref _giaoViecParams, value);
        }

        public DateTime DateHanXuLy
        {
            get => _dateHanXuLy;
            set => SetProperty(ref _dateHanXuLy, value);
        }

        public TimeSpan TimeHanXuLy
        {
            get => _timeHanXuLy;
            set => SetProperty(ref _timeHanXuLy, value);
        }
        public String TextChonCanBo
        {
            get => _textChonCanBo;
            set => SetProperty(ref _textChonCanBo, value);
        }

        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get => _listFileUpload;
            set => SetProperty(ref _listFileUpload, value);
        }
        public bool IsShowTep
        {
            get => _isShowTep;
            set => SetProperty(ref _isShowTep, value);
        }
        #endregion

        #region Command        
        /// <summary>
        /// Passes the current selection under the key "UserDonVi"; OnNavigatedTo reads the same key
        /// when the user list page navigates back. Each read of an expression-bodied command
        /// property builds a new Command.
        /// </summary>
        public Command GoListUser => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            var navigationParams = new NavigationParameters();
            navigationParams.Add("UserDonVi", _ListSelect);
            await NavigationService.NavigateAsync(new Uri("/ListUser_DonVi", UriKind.Relative), navigationParams);
            IsBusy = false;
        });
        public Command CM_SelectPhoto => new Command(async () =>
        {
            try
            {
                // Several photos can come back at once; each one is added and uploaded separately
                // inside the loop.
                IList<MediaFileResult> Listplugin = await _common.PickMultiPhotosAsync();
                if (Listplugin != null && Listplugin.Count > 0)
                {
                    IsShowTep = false;

                    foreach (var item in Listplugin)
                    {
                        // Keeps the text after the last '/', so a path ending in "/img/a.jpg"
                        // gives the name "a.jpg".
                        string nameFile = item.Path.Split('/').LastOrDefault();
                        fileid++;
                        // IsUpload starts true so the submit command treats this file as pending
                        // until its success callback runs.
                        ListFile_Upload itemFileUpload = new ListFile_Upload { FileID = fileid, FileName = nameFile, FilePath = item.Path, IsUpload = true };
                        ListFileUpLoad.Add(itemFileUpload);
                        await Task.Delay(100);
                        // The upload callback updates and removes the item itself, so list shifts
                        // do not affect it.

                        IUploadFile file = CrossFileManager.Current.CreateFileUpload(urlRequest: $"{_connectAPI.Url_DB}/api/UploadFileAlfresco/",
                                                                             fileName: nameFile,
                                                                             filePath: item.DataArray);

                        file.FileUploadCallback += (object obj, FileResultStatus result) =>
                        {
                            IUploadFile uploadFile = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.UploadSuccess:
                                    itemFileUpload.IsUpload = false;
                                    // The server reply is a JSON string literal, so it is
                                    // deserialized to get the bare URL that XemFile opens and the
                                    // submit command joins.
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(uploadFile.DataResult);
                                    break;
                                case FileStatus.UploadFailed:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid--;
                                    break;
                            }
                        };
                        file.FileUploadProgress += (object obj, FileResultProgress result) =>
                        {
                        };
                        CrossFileManager.Current.StartUploadFile(file);
                    }
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        });
        /// <summary>
        /// A captured photo is added and uploaded the same way as a gallery pick, but a single file
        /// at a time and guarded by IsBusy.
        /// </summary>
        public Command CM_TakeImage => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            Plugin.Media.Abstractions.MediaFile file = await _common.TakePhoto();

            if (file != null)
            {
                fileid++;
                // The null-conditional leaves FileName null when the media file has no path.
                ListFile_Upload itemFileUpload = new ListFile_Upload { FileID = fileid, FileName = file.Path?.Split('/').Last(), FilePath = file.Path, IsUpload = true };
                ListFileUpLoad.Add(itemFileUpload);

                IUploadFile uploadFile = CrossFileManager.Current.CreateFileUpload(urlRequest: $"{_connectAPI.Url_DB}/api/UploadFileAlfresco/",
                                                                                   fileName: file.Path?.Split('/').Last(),
                                                                                   filePath: file.Path);

                uploadFile.FileUploadCallback += (object obj, FileResultStatus result) =>
                {
                    IUploadFile uploaded = obj as IUploadFile;
                    switch (result.StatusCode)
                    {
                        case FileStatus.UploadSuccess:
                            itemFileUpload.IsUpload = false;
                            itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(uploaded.DataResult);
                            break;
                        case FileStatus.UploadFailed:
                            ListFileUpLoad.Remove(itemFileUpload);
                            fileid--;
                            break;
                    }
                };
                uploadFile.FileUploadProgress += (object obj, FileResultProgress result) =>
                {
                };
                CrossFileManager.Current.StartUploadFile(uploadFile);
            }
            IsBusy = false;
        });
        /// <summary>
        /// Picked documents are checked for size only when their bytes are available; otherwise the
        /// upload is built from the file path with no size check.
        /// </summary>
        public Command CM_ChooseFile => new Command(async () =>
        {
            if (!IsBusy)
            {

                IsBusy = true;
                FileData file = await CrossFilePicker.Current.PickFile();
                if (file != null)
                {
                    fileid++;
                    ListFile_Upload itemFileUpload = new ListFile_Upload { FileID = fileid, FileName = file.FileName, FilePath = file.FilePath, IsUpload = true };
                    ListFileUpLoad.Add(itemFileUpload);

                    IUploadFile uploadFile = null;
                    // A file whose bytes came back empty or null falls through to the path-based
                    // upload.
                    if (file.DataArray != null && file.DataArray.Length >0)
                    {
                        // On a failed check the item that was just added is taken out again and
                        // the counter restored, and uploadFile stays null so no upload starts.
                        if(_common.CheckFileSize(file.DataArray))
                        {
                            uploadFile = CrossFileManager.Current.CreateFileUpload(urlRequest: $"{_connectAPI.Url_DB}/api/UploadFileAlfresco/",
                                                                              fileName: file.FileName,
                                                                              filePath: file.DataArray);
                        }
                        else
                        {
                            ListFileUpLoad.Remove(itemFileUpload);
                            fileid--;
                            _common.Toast("File vượt quá dung lượng (<=30 MB)");
                        }
                    }    
                    else
                    {
                        uploadFile = CrossFileManager.Current.CreateFileUpload(urlRequest: $"{_connectAPI.Url_DB}/api/UploadFileAlfresco/",
                                                                              fileName: file.FileName,
                                                                              filePath: file.FilePath);
                    }    

                    // Null here only when the size check failed, in which case nothing is
                    // subscribed or started.
                    if (uploadFile != null)
                    {
                        uploadFile.FileUploadCallback += (object obj, FileResultStatus result) =>
                        {
                            IUploadFile uploaded = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.UploadSuccess:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(uploaded.DataResult);
                                    break;
                                case FileStatus.UploadFailed:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid--;
                                    // Unlike the photo commands, a failed document upload also
                                    // tells the user with a toast.
                                    _common.Toast("Có lỗi xảy ra. Vui lòng thử lại");
                                    break;
                            }
                        };
                        uploadFile.FileUploadProgress += (object obj, FileResultProgress result) =>
                        {
                        };
                        CrossFileManager.Current.StartUploadFile(uploadFile);
                    }                    
                }
                IsBusy = false;
            }
        });
        public Command ThemGiaoViecCommand
        {
            get
            {
                // Each early exit below resets IsBusy and hides the loading overlay itself,
                // because returning skips the shared cleanup at the end of the lambda.
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    _common.ShowLoading("Đang xử lý");
                    try
                    {
                        IsLoading = true;

                        #region Check Infomation
                        // The second test can only run on a non-null list, so the null-conditional
                        // there has no effect beyond the first test.
                        if (_ListSelect == null || _ListSelect?.Count == 0)
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Vui lòng chọn Cán Bộ/Đơn Vị phân công", "Đồng ý");
                            IsBusy = false;
                            _common.HideLoading();
                            return;
                        }
                        if (string.IsNullOrEmpty(GiaoViecParams.NoiDungGiaoViec))
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung giao việc", "Đồng ý");
                            IsBusy = false;
                            _common.HideLoading();
                            return;
                        }
                        // Only the day is compared, so any time on today's date passes;
                        // TimeHanXuLy is not checked.
                        if (DateHanXuLy < DateTime.Now.Date)
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Hạn xử lý ko được nhỏ hơn thời gian hiện tại", "Đồng ý");
                            IsBusy = false;
                            _common.HideLoading();
                            return;
                        }
                        // TepTin is built with +=, so every path that stops or fails clears it to
                        // keep a retry from appending the same URLs again; two uploaded files with
                        // URLs "a" and "b" give "a@b@".
                        if (ListFileUpLoad?.Count > 0)
                        {
                            //Check Upload
                            foreach (var item in ListFileUpLoad)
                            {
                                // One pending upload stops the whole submit, including URLs
                                // already appended earlier in this loop.
                                if (item.IsUpload)
                                {
                                    GiaoViecParams.TepTin = string.Empty;
                                    await Application.Current.MainPage.DisplayAlert("", "Vui lòng chờ up xong tập tin", "Đồng ý");
                                    IsBusy = false;
                                    _common.HideLoading();
                                    return;
                                }
                                GiaoViecParams.TepTin += item.UrlFile + "@";
                            }
                        }
                        // Adds the time of day to the midnight date, so the chosen day plus a
                        // 14:30 time gives 14:30 on that day.
                        GiaoViecParams.HanXuLyGV = DateHanXuLy + TimeHanXuLy;

                        #endregion
                        GiaoViecParams.NguoiGiaoViecID = _appSetting.UserID;
                        GiaoViecParams.TenNguoiGiaoViec = _appSetting.FullName;
                        string ListCB = "";
                        // Each selected entry contributes its Loai value followed by a comma, so
                        // values "1" and "2" give "1,2,".
                        foreach (var item in _ListSelect)
                        {
                            ListCB += item.Loai + ",";
                        }
                        GiaoViecParams.ListCB = ListCB;
                        var result = await _connectAPI.App_GiaoViec_Ins(GiaoViecParams);
                        // Success is judged by Row_Inserted being above zero; a null result or
                        // zero rows both take the failure branch.
                        if (result != null && result.Row_Inserted > 0)
                        {
                            // The statistics call runs only after a successful insert and its
                            // result is not used here.
                            await _connectAPI.ThongKe_GiaoViec_Tong(_appSetting.UserID.ToString(), _appSetting.DonViID.ToString(), _appSetting.RoleName);
                            await Application.Current.MainPage.DisplayAlert("", result.ThongBao, "Đóng");
                            // The page is left only on success; on failure the form stays open
                            // with its fields and attachments intact.
                            await NavigationService.GoBackAsync(null, false, true);
                            IsLoading = false;
                        }
                        else
                        {
                            GiaoViecParams.TepTin = string.Empty;
                            await Application.Current.MainPage.DisplayAlert("", "Không gửi được vui lòng thử lại sau", "Đồng ý");
                            IsLoading = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is reported through App Center Crashes and the user gets
                        // no alert on this path.
                        GiaoViecParams.TepTin = string.Empty;
                        IsLoading = false;
                        Debugger.Break();
                        Crashes.TrackError(ex);
                    }
                    // Reached after success, failure or exception, but not after the validation
                    // returns above, which do their own cleanup.
                    _common.HideLoading();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Removes only the list entry; an upload already running for it is not stopped and its
        /// callback still holds the same object.
        /// </summary>
        public Command DeleteFile => new Command<ListFile_Upload>((obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Removing a file here shifts list positions; the upload callbacks above refer to
            // their items directly.
            ListFileUpLoad.Remove(obj);
            IsBusy = false;
        });

        public Command CommandHelp => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await _common.ConfirmYes("Chức năng", "Hỗ trợ các định dạng Pdf, Word, Excel, PowerPoint", "Đóng");
            IsBusy = false;
        });
        /// <summary>
        /// UrlFile is set only by a successful upload callback, so files still uploading cannot be
        /// opened.
        /// </summary>
        public Command XemFile => new Command<ListFile_Upload>((obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (!string.IsNullOrEmpty(obj.UrlFile))
            {
                // The fixed "NhiemVu" argument and the empty second argument are passed through to
                // _common.OpenFileDocument unchanged.
                _common.OpenFileDocument(obj.FileName, "", obj.UrlFile, "NhiemVu", false);
            }
            IsBusy = false;
        });
        #endregion

        #region Overrides
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only a back navigation carrying "UserDonVi" replaces the selection; other arrivals
            // leave the current selection and label as they are.
            if (parameters.GetNavigationMode() == NavigationMode.Back && parameters.ContainsKey("UserDonVi"))
            {
                List<ListUser_DonVi_Result> listUser = (List<ListUser_DonVi_Result>)parameters["UserDonVi"];
                if (listUser?.Count > 0)
                    TextChonCanBo = "Cán Bộ/Đơn Vị đã chọn: " + listUser.Count;
                else
                    TextChonCanBo = "Chọn cán bộ/đơn vị phân công";
                // The copy is a new list holding the same item references, so later changes to the
                // passed list's membership do not alter this selection.
                _ListSelect = new List<ListUser_DonVi_Result>(listUser);
            }
        }
        #endregion
    }
}
