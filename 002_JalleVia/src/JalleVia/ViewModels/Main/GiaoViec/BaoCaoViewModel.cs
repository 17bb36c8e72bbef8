/*
 * Backs a screen where the user writes a report on an item passed in by navigation, attaches files
 * that upload in the background, and submits. OnNavigatedTo must run first: it supplies
 * GiaoViecItem, copies its GiaoViecID into GiaoViecParams and prepares the 200-character preview
 * that XemThemCommand toggles. Photos, camera shots and picked files each add a ListFile_Upload to
 * ListFileUpLoad marked IsUpload, and the upload callback either fills UrlFile or removes the
 * entry. Submitting refuses while any entry is still uploading, then joins the URLs into
 * GiaoViecParams.TepTin and sends them through _connectAPI. A small modal can copy, share or
 * forward a chosen text.
 */
using Acr.UserDialogs;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using Newtonsoft.Json;
using Plugin.Clipboard;
using Plugin.FilePicker;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.GiaoViec
{
    /// <summary>
    /// Most commands share the IsBusy flag from ViewModelBase as a guard, so a second tap while one
    /// runs is ignored. Every command property builds a new Command on each read.
    /// </summary>
    public class BaoCaoViewModel : ViewModelBase
    {
        GiaoViec_Params _giaoViecParams;
        /// <summary>
        /// Created in the constructor. OnNavigatedTo sets GiaoViecID, the view supplies
        /// NoiDungGiaoViec, and TepTin is built only at submit time.
        /// </summary>
        public GiaoViec_Params GiaoViecParams
        {
            get => _giaoViecParams;
            set => SetProperty(ref _giaoViecParams, value);
        }

        App_ThongKe_GiaoViecByUserID_Result _giaoViecItem;
        public App_ThongKe_GiaoViecByUserID_Result GiaoViecItem
        {
            get => _giaoViecItem;
            set => SetProperty(ref _giaoViecItem, value);
        }

        /// <summary>
        /// Starts true and is set false by CM_SelectPhoto once at least one photo is picked; no
        /// code in this class sets it back to true.
        /// </summary>
        bool _isShowTep = true;
        public bool IsShowTep
        {
            get => _isShowTep;
            set => SetProperty(ref _isShowTep, value);
        }

        /// <summary>
        /// Both objects are created here so OnNavigatedTo and the attach commands can write to them
        /// without null checks.
        /// </summary>
        public BaoCaoViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            GiaoViecParams = new GiaoViec_Params();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();

        }


        public Command GuiBaoCaoCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Guards against a double tap sending the same report twice.
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    _common.ShowLoading("Đang xử lý");
                    try
                    {
                        IsLoading = true;

                        // This early return skips the shared cleanup at the end of the lambda, so
                        // it has to clear IsBusy and hide the loading indicator itself.
                        if (string.IsNullOrEmpty(GiaoViecParams.NoiDungGiaoViec))
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung báo cáo", "Đồng ý");
                            IsBusy = false;
                            _common.HideLoading();
                            return;
                        }

                        // Each finished entry appends its UrlFile plus '@', so entries with URLs a
                        // and b give "a@b@", with a trailing separator. If any entry still has
                        // IsUpload set, the partial string is cleared and the submit is abandoned.
                        if (ListFileUpLoad?.Count > 0)
                        {
                            foreach (var item in ListFileUpLoad)
                            {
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

                        // Any non-null result counts as success. The page goes back first, passing
                        // IsGoBack true to the previous page, and then shows the confirmation
                        // alert.
                        if (await _connectAPI.App_BaoCaoGiaoViec(GiaoViecParams) != null)
                        {
                            var p = new NavigationParameters();
                            p.Add("IsGoBack", true);
                            await NavigationService.GoBackAsync(p, false, true);
                            await Application.Current.MainPage.DisplayAlert("", "Đã báo cáo thành công", "Thoát");
                            IsLoading = false;
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Không gửi được vui lòng thử lại sau", "Đồng ý");
                            IsLoading = false;
                            // Because TepTin is built with +=, the failure and exception paths
                            // reset it so a retry does not append the same URLs again.
                            GiaoViecParams.TepTin = string.Empty;
                        }
                    }
                    catch (Exception ex)
                    {
                        GiaoViecParams.TepTin = string.Empty;
                        IsLoading = false;
                        // Breaks only when a debugger is attached, then reports the exception to
                        // App Center Crashes; control falls through to the cleanup below.
                        Debugger.Break();
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    }
                    // Reached after success, the server-failure branch and the catch block, so the
                    // busy flag and loading indicator are always released there.
                    _common.HideLoading();
                    IsBusy = false;
                });
            }
        }


        /// <summary>
        /// An entry with IsUpload true is still in flight; a completed one has UrlFile; a failed
        /// one is removed by its callback.
        /// </summary>
        ObservableCollection<ListFile_Upload> _listFileUpload;
        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get => _listFileUpload;
            set => SetProperty(ref _listFileUpload, value);
        }
        /// <summary>
        /// Running counter that supplies FileID. It is incremented for each new entry and
        /// decremented when an entry is dropped after an upload error or a failed size check.
        /// </summary>
        int fileid = 0;


        /// <summary>
        /// Has no IsBusy guard. Each picked photo is uploaded from its in-memory DataArray, and the
        /// uploads run side by side, each updating only its own entry.
        /// </summary>
        public Command CM_SelectPhoto
        {
            get => new Command(async () =>
            {
                try
                {

                    var mediaFile = await _common.PickMultiPhotosAsync();
                    if (mediaFile != null && mediaFile.Count > 0)
                    {
                        IsShowTep = false;
                        foreach (var item in mediaFile)
                        {
                            // The name is the text after the last '/', so
                            // "/storage/dcim/IMG_1.jpg" gives "IMG_1.jpg"; a path without '/' is
                            // used whole.
                            string nameFile = item.Path.Split('/').LastOrDefault();
                            fileid++;
                            ListFile_Upload _itemFileUpload = new ListFile_Upload
                            {
                                FileID = fileid,
                                FileName = nameFile,
                                FilePath = item.Path,
                                IsUpload = true,
                            };
                            ListFileUpLoad.Add(_itemFileUpload);
                            await Task.Delay(100);
                            var file = CrossFileManager.Current.CreateFileUpload(_connectAPI.Url_DB + "/api/UploadFileAlfresco/", nameFile, item.DataArray, null, null, null);
                            // The handler captures this iteration's _itemFileUpload, so each
                            // upload updates its own entry. On Completed, DataResult holds a JSON
                            // string that is deserialized to the file URL, and clearing IsUpload
                            // lets submit proceed. On Error the entry is removed. Other statuses
                            // are ignored.
                            file.FileUploadCallback += (obj, result) =>
                            {
                                IUploadFile _file = obj as IUploadFile;
                                switch ((FileStatus)result.StatusCode)
                                {
                                    case FileStatus.Completed:
                                        _itemFileUpload.IsUpload = false;
                                        _itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(_file.DataResult);
                                        break;
                                    case FileStatus.Error:
                                        ListFileUpLoad.Remove(_itemFileUpload);
                                        fileid--;
                                        break;
                                }
                            };
                            file.FileUploadProgress += (obj, result) =>
                            {
                            };
                            // Started only after both handlers are attached, so an early status
                            // event still reaches them.
                            CrossFileManager.Current.StartUploadFile(file);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any exception from picking or from setting up an upload stops the loop;
                    // after the debugger break it is otherwise dropped.
                    Debugger.Break();
                }
            });
        }


        /// <summary>
        /// Same flow as CM_SelectPhoto for a single camera photo, but uploaded from its file path
        /// instead of a byte array. IsBusy is released as soon as the upload starts, not when it
        /// finishes.
        /// </summary>
        public Command CM_TakeImage
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;

                var imageFile = await _common.TakePhoto();
                if (imageFile != null)
                {
                    fileid++;
                    string nameFile = imageFile.Path.Split('/').LastOrDefault();
                    ListFile_Upload _itemFileUpload = new ListFile_Upload
                    {
                        FileID = fileid,
                        FileName = nameFile,
                        FilePath = imageFile.Path,
                        IsUpload = true,
                    };
                    ListFileUpLoad.Add(_itemFileUpload);
                    var file = CrossFileManager.Current.CreateFileUpload(_connectAPI.Url_DB + "/api/UploadFileAlfresco/", nameFile, imageFile.Path, null, null, null);
                    file.FileUploadCallback += (obj, result) =>
                    {
                        IUploadFile _file = obj as IUploadFile;
                        switch ((FileStatus)result.StatusCode)
                        {
                            case FileStatus.Completed:
                                _itemFileUpload.IsUpload = false;
                                _itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(_file.DataResult);
                                break;
                            case FileStatus.Error:
                                ListFileUpLoad.Remove(_itemFileUpload);
                                fileid--;
                                break;
                        }
                    };
                    file.FileUploadProgress += (obj, result) =>
                    {
                    };
                    CrossFileManager.Current.StartUploadFile(file);
                }
                IsBusy = false;
            });
        }


        /// <summary>
        /// Set by ClickOpenModalCopy and cleared by the close, copy, share and forward commands.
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

        public Command ClickCloseModalCopy
        {
            get => new Command(() =>
            {
                IsModalCopy = false;
            });
        }


        /// <summary>
        /// Takes the text to act on as the command parameter and stores it in TextCopy for the
        /// modal's actions.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get => new Command<string>((item) =>
            {
                TextCopy = item;
                IsModalCopy = true;
            });
        }

        public Command ClickCopyText
        {
            get => new Command(() =>
            {
                IsModalCopy = false;
                // Copies whatever TextCopy holds, then shows a confirmation toast.
                CrossClipboard.Current.SetText(TextCopy);
                _common.Toast("Đã sao chép", 3000, 3);
            });
        }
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
        /// Removes the entry only. An upload still running for it keeps going; its callback then
        /// updates the detached object, or on error finds nothing to remove.
        /// </summary>
        public Command DeleteFile
        {
            get => new Command<ListFile_Upload>((obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                ListFileUpLoad.Remove(obj);
                IsBusy = false;
            });
        }
        /// <summary>
        /// Passes TextCopy as "myUrl" and "img" as "0" to the ChatSharedImage page; the modal
        /// closes only after navigation returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    NavigationParameters p = new NavigationParameters();
                    p.Add("myUrl", TextCopy);
                    p.Add("img", "0");
                    await NavigationService.NavigateAsync(new Uri("/ChatSharedImage", UriKind.Relative), p);
                    IsModalCopy = false;
                    IsBusy = false;
                }
            });
        }


        /// <summary>
        /// Opens only entries whose upload has finished, since UrlFile is empty until the Completed
        /// callback sets it.
        /// </summary>
        public Command XemFile => new Command<ListFile_Upload>((obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (!string.IsNullOrEmpty(obj.UrlFile))
            {
                _common.OpenFileDocument(obj.FileName, "", obj.UrlFile, "NhiemVu", false, false);
            }
            IsBusy = false;
        });

        /// <summary>
        /// Uploads from bytes when the picker returns them and from the file path otherwise. Byte
        /// data is size-checked first; if it fails, the new entry and the counter are rolled back
        /// and a red toast is shown.
        /// </summary>
        public Command CM_ChooseFile
        {
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    var fileData = await CrossFilePicker.Current.PickFile();
                    if (fileData != null)
                    {
                        fileid++;
                        ListFile_Upload _itemFileUpload = new ListFile_Upload
                        {
                            FileID = fileid,
                            FileName = fileData.FileName,
                            FilePath = fileData.FilePath,
                            IsUpload = true,
                        };
                        ListFileUpLoad.Add(_itemFileUpload);
                        IUploadFile file = null;
                        if (fileData.DataArray != null && fileData.DataArray.Length > 0)
                        {
                            if (_common.CheckFileSize(fileData.DataArray))
                            {
                                file = CrossFileManager.Current.CreateFileUpload(_connectAPI.Url_DB + "/api/UploadFileAlfresco/", fileData.FileName, fileData.DataArray, null, null, null);
                            }
                            else
                            {
                                ListFileUpLoad.Remove(_itemFileUpload);
                                fileid--;
                                _common.Toast("File vượt quá dung lượng (<=30 MB)", 4000, 3, "#E91812");
                            }
                        }
                        else
                        {
                            file = CrossFileManager.Current.CreateFileUpload(_connectAPI.Url_DB + "/api/UploadFileAlfresco/", fileData.FileName, fileData.FilePath, null, null, null);
                        }
                        // file stays null only when the size check rejected the data, so nothing
                        // is uploaded in that case.
                        if (file != null)
                        {
                            file.FileUploadCallback += (obj, result) =>
                            {
                                IUploadFile _file = obj as IUploadFile;
                                switch ((FileStatus)result.StatusCode)
                                {
                                    case FileStatus.Completed:
                                        _itemFileUpload.IsUpload = false;
                                        _itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(_file.DataResult);
                                        break;
                                    case FileStatus.Error:
                                        ListFileUpLoad.Remove(_itemFileUpload);
                                        fileid--;
                                        // Unlike the photo commands, a failed upload here also
                                        // tells the user with a toast.
                                        _common.Toast("Có lỗi xảy ra. Vui lòng thử lại", 4000, 3, "#E91812");
                                        break;
                                }
                            };
                            file.FileUploadProgress += (obj, result) =>
                            {
                            };
                            CrossFileManager.Current.StartUploadFile(file);
                        }
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Only shows an informational alert; the busy flag just blocks repeated taps while it is
        /// raised.
        /// </summary>
        public Command CommandHelp
        {
            get => new Command(() =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                _common.Alert("Chức năng", "Hỗ trợ các định dạng Pdf, Word, Excel, PowerPoint", "Đóng");
                IsBusy = false;
            });
        }

        /// <summary>
        /// Opens an existing attachment described by a ListFile, using its name and path; entries
        /// with an empty path are ignored.
        /// </summary>
        public Command TapTinDinhKiem => new Command<ListFile>((obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (!string.IsNullOrEmpty(obj.path))
            {
                _common.OpenFileDocument(obj.name, "", obj.path, "NhiemVu", false, false);
            }
            IsBusy = false;
        });

        /// <summary>
        /// Acts only on content longer than 200 characters. IsXemThem true means the preview is
        /// collapsed: a tap shows the full text with a collapse label, and the next tap shows the
        /// first 200 characters again. For 350 characters, the taps alternate between 350 and 200
        /// shown.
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

        /// <summary>
        /// Expects the item under "GiaoViecObj"; without that key nothing is set and GiaoViecParams
        /// keeps no GiaoViecID.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey("GiaoViecObj"))
            {
                GiaoViecItem = (App_ThongKe_GiaoViecByUserID_Result)parameters["GiaoViecObj"];
                if (GiaoViecItem != null)
                {
                    GiaoViecParams.GiaoViecID = GiaoViecItem.GiaoViecID;
                    // Starts collapsed for long text. When NoiDungGiaoViec is null, ?.Length gives
                    // null, the comparison is false, and the preview is set to null.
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
        }
    }
}
