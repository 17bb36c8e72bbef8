/*
 * View model for a screen that sends a report on one assigned task. Navigation supplies the task,
 * which is shown shortened to 200 characters with a toggle to expand it. Attachments come from a
 * multi-select picker, the camera or a file picker. Each one is added to ListFileUpLoad with
 * IsUpload set and its upload starts at once; the upload callback then stores the returned URL or
 * drops the entry. GuiBaoCaoCommand refuses to send while any entry is still uploading, joins the
 * URLs into GiaoViecParams.TepTin, posts the report, refreshes stored totals in the background and
 * navigates back. A copy modal holds TextCopy for the copy, share and forward commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using JalleVia.Models.Main;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using NugetNavigation;
using Plugin.Clipboard;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    public class BaoCaoViewModel : ViewModelBase
    {
        /// <summary>
        /// Running counter used as FileID for new attachment entries. It is incremented for each
        /// entry added and decremented when an entry is dropped on upload error or size rejection.
        /// </summary>
        int fileid;
        /// <summary>
        /// The params object and the attachment list are created here, so commands can write into
        /// them even before navigation has supplied a task.
        /// </summary>
        public BaoCaoViewModel(INavigationService navigationService, Models.SQLite.SettingModule.ISettingSQLite _settingSQLite) : base(navigationService)
        {
            GiaoViecParams = new GiaoViec_Params();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
            this._settingSQLite = _settingSQLite;
        }
        /// <summary>
        /// Request body for the report: GiaoViecID comes from navigation, NoiDungGiaoViec is
        /// checked before sending, and TepTin receives the joined attachment URLs.
        /// </summary>
        Models.Main.GiaoViec_Params _giaoViecParams;
        public Models.Main.GiaoViec_Params GiaoViecParams
        {
            get => _giaoViecParams;
            set => SetProperty(ref _giaoViecParams, value);
        }

        /// <summary>
        /// Used only after a successful report, to persist the refreshed task totals for the
        /// current user.
        /// </summary>
        Models.SQLite.SettingModule.ISettingSQLite _settingSQLite;

        Models.Main.App_ThongKe_GiaoViecByUserID_Result _giaoViecItem;
        public Models.Main.App_ThongKe_GiaoViecByUserID_Result GiaoViecItem
        {
            get => _giaoViecItem;
            set => SetProperty(ref _giaoViecItem, value);
        }

        /// <summary>
        /// Copies the task's ID into the request and prepares the shortened text before the base
        /// navigation handling runs.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {

            if (parameters.ContainsKey("GiaoViecObj"))
            {
                GiaoViecItem = (App_ThongKe_GiaoViecByUserID_Result)parameters["GiaoViecObj"];
                if (GiaoViecItem != null)
                {
                    GiaoViecParams.GiaoViecID = GiaoViecItem.GiaoViecID;
                    // A null NoiDungGiaoViec makes the comparison false, so the else branch copies
                    // null. Example: a 250-character content shows its first 200 characters plus "
                    // ...[Xem thêm]", and IsXemThem is set to true.
                    if (GiaoViecItem.NoiDungGiaoViec?.Length > 200)
                    {
                        GiaoViecItem.IsXemThem = true;
                        GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec.Substring(0, 200);
                        GiaoViecItem.TextXemThem = $" ...[Xem thêm]";
                    }
                    else
                    {
                        GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec;
                    }
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Starts true and is set false only by CM_SelectPhoto once at least one path is returned.
        /// The other attach commands leave it unchanged.
        /// </summary>
        bool _isShowTep =true;
        public bool IsShowTep
        {
            get => _isShowTep;
            set => SetProperty(ref _isShowTep, value);
        }
        
        /// <summary>
        /// A new Command is built on every get. The IsBusy check stops a second tap from sending
        /// while one send is in progress.
        /// </summary>
        public Command GuiBaoCaoCommand
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                App._common.ShowLoading("Đang xử lý");
                try
                {
                    IsLoading = true;
                    // The early return skips the shared cleanup at the end, so busy state and the
                    // loading overlay are reset here as well.
                    if (string.IsNullOrEmpty(GiaoViecParams.NoiDungGiaoViec))
                    {
                        await Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung báo cáo", "Đồng ý");
                        IsBusy = false;
                        App._common.HideLoading();
                        return;
                    }
                    else
                    {
                        // Builds TepTin by appending each URL followed by "@". Example: starting
                        // from null or empty, two finished uploads "a" and "b" give "a@b@".
                        if (ListFileUpLoad?.Count>0)
                        {
                            foreach (var item in ListFileUpLoad)
                            {
                                // A single entry still uploading aborts the send. TepTin is
                                // cleared so the URLs already appended from earlier entries are
                                // not kept for the next attempt.
                                if (item.IsUpload)
                                {
                                    GiaoViecParams.TepTin = string.Empty;
                                    await Application.Current.MainPage.DisplayAlert("", "Vui lòng chờ up xong tập tin", "Đồng ý");
                                    IsBusy = false;
                                    App._common.HideLoading();
                                    return;
                                }
                                else
                                    GiaoViecParams.TepTin += item.UrlFile + "@";
                            }
                        }

                        // Any non-null API result counts as success.
                        if (await App._connectAPI.App_BaoCaoGiaoViec(GiaoViecParams) != null)
                        {
                            NavigationParameters parametersUpdateGiaoViec = new NavigationParameters();
                            // Not awaited: the totals refresh runs in the background while
                            // navigation continues. Its result is saved to SQLite under the
                            // current user name only when it is non-null.
                            Task.Run(async () =>
                            {
                                var resultUpdateGiaoViec =
                                  await App._connectAPI.ThongKe_GiaoViec_Tong(App._appSetting.PortalID.ToString(),
                                  App._appSetting.DonViID.ToString(), App._appSetting.RoleName);
                                if (resultUpdateGiaoViec != null)
                                {
                                    await _settingSQLite.SaveSettingModules_GiaoViec(resultUpdateGiaoViec, App._appSetting.UserName);
                                }
                            });
                            // Tells the previous page, through the "IsGoBack" flag, that it is
                            // being returned to after a report.
                            parametersUpdateGiaoViec.Add("IsGoBack", true);
                            await NavigationService.NavigateBackAsync(parametersUpdateGiaoViec);
                            await Application.Current.MainPage.DisplayAlert("", "Đã báo cáo thành công", "Thoát");
                            IsLoading = false;
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Không gửi được vui lòng thử lại sau", "Đồng ý");
                            IsLoading = false;
                            GiaoViecParams.TepTin = string.Empty;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // TepTin is cleared so a retry rebuilds it from the list. Debugger.Break only
                    // has an effect when a debugger is attached, and the exception is then
                    // reported to App Center Crashes.
                    GiaoViecParams.TepTin = string.Empty;
                    IsLoading = false;
                    System.Diagnostics.Debugger.Break();
                    Crashes.TrackError(ex);
                }

                // Shared cleanup reached after success, API failure and caught exceptions alike.
                App._common.HideLoading();
                IsBusy = false;
            });
        }
      
        /// <summary>
        /// Attachment entries shown on screen. An entry's IsUpload stays true until its upload
        /// callback reports Completed, and UrlFile is filled only then.
        /// </summary>
        ObservableCollection<ListFile_Upload> _listFileUpload;
        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get => _listFileUpload;
            set => SetProperty(ref _listFileUpload, value);
        }

        /// <summary>
        /// Unlike the camera and file-picker commands, this one has no IsBusy guard. Every returned
        /// path gets its own entry and its own upload.
        /// </summary>
        public Command CM_SelectPhoto
        {
            get => new Command(async () =>
            {
                var filePaths = await App._common.SelectMultiFile();
                if (filePaths != null && filePaths.Count > 0)
                {
                    IsShowTep = false;
                    foreach (var item in filePaths)
                    {
                        // lay file
                        string fileName = item.Path.Split('/').LastOrDefault();
                        fileid++;
                        ListFile_Upload itemFileUpload = new ListFile_Upload
                        {
                            FileID = fileid,
                            FileName = fileName,
                            FilePath = item.Path,
                            IsUpload = true,
                        };
                        ListFileUpLoad.Add(itemFileUpload);
                        // Every attachment goes to Url_DB + "/api/UploadFileAlfresco/", and the
                        // upload starts as soon as its handlers are attached.
                        IUploadFile ufile = CrossFileManager.Current.CreateFileUpload(
                            App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", fileName, item.Path);

                        // The closure captures this iteration's itemFileUpload, so each upload
                        // updates only its own entry. On Completed, DataResult is read as a JSON
                        // string and becomes the file URL. Statuses other than Completed and Error
                        // are ignored.
                        ufile.FileUploadCallback += (object obj, FileResultStatus result) => {
                            var u = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.Completed:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(u.DataResult);
                                    break;
                                case FileStatus.Error:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid--;
                                    break;
                            }
                        };

                        // Progress events are subscribed but do nothing.
                        ufile.FileUploadProgress += (object obj, FileResultProgress result) => {
                        };

                        CrossFileManager.Current.StartUploadFile(ufile);
                    }
                }

            });
        }

        /// <summary>
        /// IsBusy covers only the capture and the start of the upload. The upload itself finishes
        /// later, tracked by the entry's IsUpload flag.
        /// </summary>
        public Command CM_TakeImage
        {
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    MediaFile mediaFile = await App._common.TakePhoto();
                    if (mediaFile != null)
                    {
                        fileid++;
                        // With a null Path, fileName is null too, and the upload is created with
                        // null name and path.
                        string fileName = mediaFile.Path?.Split('/').Last();
                        ListFile_Upload itemFileUpload = new ListFile_Upload
                        {
                            FileID = fileid,
                            FileName = fileName,
                            FilePath = mediaFile.Path,
                            IsUpload = true,
                        };
                        ListFileUpLoad.Add(itemFileUpload);
                        IUploadFile ufile = CrossFileManager.Current.CreateFileUpload(
                            App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", fileName, mediaFile.Path);

                        ufile.FileUploadCallback += (object obj, FileResultStatus result) => {
                            var u = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.Completed:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(u.DataResult);
                                    break;
                                case FileStatus.Error:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid--;
                                    break;
                            }
                        };

                        ufile.FileUploadProgress += (object obj, FileResultProgress result) => {
                        };

                        CrossFileManager.Current.StartUploadFile(ufile);
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Picks one file. The entry is added to the list before its size is checked, and is
        /// removed again if the check fails.
        /// </summary>
        public Command CM_ChooseFile
        {
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    FileData fileData = await CrossFilePicker.Current.PickFile();
                    if (fileData != null)
                    {
                        fileid++;
                        ListFile_Upload itemFileUpload = new ListFile_Upload
                        {
                            FileID = fileid,
                            FileName = fileData.FileName,
                            FilePath = fileData.FilePath,
                            IsUpload = true,                           
                        };
                        ListFileUpLoad.Add(itemFileUpload);
                        IUploadFile ufile = null;
                        // When the picker returns bytes, the upload is sent from memory after a
                        // size check. With no bytes, the file is uploaded from its path without a
                        // size check.
                        if (fileData.DataArray != null && fileData.DataArray.Length > 0)
                        {
                            // On a failed size check the entry is removed, the counter is rolled
                            // back, and a toast states the 30 MB limit. ufile then stays null, so
                            // no upload starts.
                            if (App._common.CheckFileSize(fileData.DataArray))
                                ufile = CrossFileManager.Current.CreateFileUpload(
                                    App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", fileData.FileName, fileData.DataArray);
                            else
                            {
                                ListFileUpLoad.Remove(itemFileUpload);
                                fileid--;
                                App._common.Toast("File vượt quá dung lượng (<=30 MB)", 4000, 3, "style", "background");

                            }
                        }
                        else
                        {
                            ufile = CrossFileManager.Current.CreateFileUpload(
                                  App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", fileData.FileName, fileData.FilePath);
                        }

                        if (ufile != null)
                        {
                            ufile.FileUploadCallback += (object obj, FileResultStatus result) => {
                                var u = obj as IUploadFile;
                                switch (result.StatusCode)
                                {
                                    case FileStatus.Completed:

                                        itemFileUpload.IsUpload = false;
                                        itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(u.DataResult);
                                        break;
                                    case FileStatus.Error:
                                        ListFileUpLoad.Remove(itemFileUpload);
                                        fileid--;
                                        // Only this command shows a toast when an upload fails.
                                        // The other two remove the entry silently.
                                        App._common.Toast("Có lỗi xảy ra. Vui lòng thử lại", 4000, 3, "style", "background");
                                        break;
                                }
                            };

                            ufile.FileUploadProgress += (object obj, FileResultProgress result) => {
                            };

                            CrossFileManager.Current.StartUploadFile(ufile);
                        }
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Removes the entry from the list only. An upload still running for it keeps going, and
        /// its callback then updates or removes an entry that is no longer listed.
        /// </summary>
        public Command DeleteFile
        {
            get => new Command<ListFile_Upload>((ListFile_Upload obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                ListFileUpLoad.Remove(obj);
                IsBusy = false;
            });
        }

        /// <summary>
        /// Opens an attachment only once its upload has completed, since UrlFile is empty before
        /// that.
        /// </summary>
        public Command XemFile
        {
            get => new Command<ListFile_Upload>((ListFile_Upload obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (!string.IsNullOrEmpty(obj.UrlFile))
                {
                    App._common.OpenFileDocument(obj.FileName, obj.UrlFile, "", "NhiemVu");
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Shows a dialog listing the supported formats (PDF, Word, Excel, PowerPoint) and keeps
        /// IsBusy set until it is closed.
        /// </summary>
        public Command CommandHelp
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                await App._common.ConfirmYes("Chức năng", "Hỗ trợ các định dạng Pdf, Word, Excel, PowerPoint", "Đóng");
                IsBusy = false;
            });
        }

        /// <summary>
        /// Visibility of the copy/share/forward modal, opened by ClickOpenModalCopy and closed by
        /// each action taken from it.
        /// </summary>
        bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

        string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }

        bool _isOption;
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
        }

        /// <summary>
        /// Command Click close ModalCopy
        /// </summary>
        public Command ClickCloseModalCopy
        {
            get => new Command(() =>
            {
                IsModalCopy = false;
            });
        }

        /// <summary>
        /// Command Option message
        /// </summary>
        public Command ClickOpenModalCopy
        {
            // Stores the tapped text, which the copy, share and forward commands all read, and
            // then shows the modal.
            get => new Command<string>((string item) =>
            {
                TextCopy = item;
                IsModalCopy = true;
            });
        }

        /// <summary>
        /// Closes the modal first, then puts TextCopy on the clipboard and confirms with a toast.
        /// </summary>
        public Command ClickCopyText
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;
                CrossClipboard.Current.SetText(TextCopy);
                App._common.Toast("Đã sao chép", 3000, 3, "", "");
            });
        }

        /// <summary>
        /// Passes TextCopy to the system share sheet with a fixed title.
        /// </summary>
        public Command ShareApp
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = TextCopy,
                    Title = "Chia sẻ tin nhắn"
                });
            });
        }
        /// <summary>
        /// Forwards TextCopy to the chat share page as "myUrl", with "img" set to "0". The modal is
        /// closed only after navigation returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get => new Command(async () =>
            {

                if (!IsBusy)
                {
                    IsBusy = true;
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("myUrl", TextCopy);
                    parameters.Add("img", "0");
                    await NavigationService.NavigateToAsync(typeof(Chats.ChatSharedImageViewModel), parameters);

                    IsModalCopy = false;
                    IsBusy = false;
                }

            });
        }

        /// <summary>
        /// Opens an existing attachment of the task by its path and name. Entries with an empty
        /// path are ignored.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get => new Command<ListFile>((ListFile obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (!string.IsNullOrEmpty(obj.path))
                {
                    App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu");
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Toggles between full and shortened text. Here IsXemThem true means the text is currently
        /// shortened. Trace for 250 characters: the first tap shows all 250 characters with " [Thu
        /// gọn]" and sets IsXemThem false; the next tap returns to 200 characters with " ...[Xem
        /// thêm]". Content of 200 characters or fewer is left as it is.
        /// </summary>
        public Command XemThemCommand
        {
            get => new Command(() =>
            {
                if (GiaoViecItem.NoiDungGiaoViec?.Length > 200)
                {
                    if (GiaoViecItem.IsXemThem)
                    {
                        GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec;
                        GiaoViecItem.TextXemThem = $" [Thu gọn]";
                    }
                    else
                    {
                        GiaoViecItem.noiDungRutGon=GiaoViecItem.NoiDungGiaoViec.Substring(0, 200);
                        GiaoViecItem.TextXemThem = $" ...[Xem thêm]";
                    }
                    GiaoViecItem.IsXemThem = !GiaoViecItem.IsXemThem;
                }                
            });
        }
    }
}
