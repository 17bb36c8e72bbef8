/*
 * Backs a screen where the user sub-assigns a received work item to chosen staff or units,
 * attaches files, and submits the assignment. OnNavigatedTo first receives the parent item under
 * "GiaoViecObj". Later back-navigations from the picker page opened by GoListUser deliver the
 * selection under "UserDonVi". The three attachment commands add entries to ListFileUpLoad and
 * start background uploads whose callbacks fill in each entry's URL. PhanCongCommand then
 * validates selection, content, deadline and upload state, builds GiaoViecParams and calls
 * App_PhanCong_Ins. Most commands share the IsBusy flag as a re-entry guard, and the upload
 * commands share the fileid counter.
 */
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using JalleVia.Models.Main;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using JalleVia.Commons;
using Newtonsoft.Json;
using JalleVia.Commons.Settings;
using System.Collections.ObjectModel;
using Prism.Navigation;
using JalleVia.Services;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;

namespace JalleVia.ViewModels.Main.GiaoViec
{
    public class PhanCongViewModel : ViewModelBase
    {
        #region Khai báo & Khởi tạo
        /// <summary>
        /// Constructor
        /// </summary>
        public PhanCongViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
                : base(navigationService, common, appSettings)
        {
            // Both objects are created here so the commands can write assignment fields and add
            // attachments without null checks.
            GiaoViecParams = new GiaoViec_Params();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
        }

        /// <summary>
        /// Default prompt text; OnNavigatedTo restores it whenever the returned selection is empty.
        /// </summary>
        private string _textChonCanBo = "Chọn cán bộ/đơn vị phân công";

        /// <summary>
        /// Cần bộ đơn vị được chọn
        /// </summary>
        public string TextChonCanBo
        {
            get { return _textChonCanBo; }
            set { SetProperty(ref _textChonCanBo, value); }
        }

        GiaoViec_Params _giaoViecParams;
        /// <summary>
        /// Object chi tiết giao việc
        /// </summary>
        public GiaoViec_Params GiaoViecParams
        {
            get => _giaoViecParams;
            set => SetProperty(ref _giaoViecParams, value);
        }

        /// <summary>
        /// Set to false by CM_SelectPhoto once at least one photo is picked; no other code here
        /// changes it.
        /// </summary>
        bool _isShowTep = true;

        public bool IsShowTep
        {
            get { return _isShowTep; }
            set { SetProperty(ref _isShowTep, value); }
        }

        /// <summary>
        /// The deadline defaults to the moment the view model is built and is split into a date
        /// part and a time-of-day part for separate pickers. PhanCongCommand adds them back
        /// together.
        /// </summary>
        DateTime _dateHanXuLy = DateTime.Now.Date;

        public DateTime DateHanXuLy
        {
            get { return _dateHanXuLy; }
            set { SetProperty(ref _dateHanXuLy, value); }
        }

        TimeSpan _timeHanXuLy = DateTime.Now.TimeOfDay;

        public TimeSpan TimeHanXuLy
        {
            get { return _timeHanXuLy; }
            set { SetProperty(ref _timeHanXuLy, value); }
        }

        /// <summary>
        /// Parent work item received on first navigation. Its HanXuLy and NgayGiaoViec bound the
        /// allowed deadline, and its GiaoViecID becomes the parent ID of the new assignment.
        /// </summary>
        App_ThongKe_GiaoViecByUserID_Result _giaoViecItem;
        /// <summary>
        /// Gets or sets dữ liệu dòng move tới trang thông tin
        /// </summary>
        public App_ThongKe_GiaoViecByUserID_Result GiaoViecItem
        {
            get => _giaoViecItem;
            set => SetProperty(ref _giaoViecItem, value);
        }

        /// <summary>
        /// Attachment entries. An entry with IsUpload true is still uploading, and UrlFile is
        /// filled only after the server confirms the upload.
        /// </summary>
        private ObservableCollection<ListFile_Upload> _listFileUpload;

        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get => _listFileUpload;
            set => SetProperty(ref _listFileUpload, value);
        }
        #endregion

        #region Xử lý giao viec
        /// <summary>
        /// button tới trang chọn cán bộ, đơn vị giao viêc
        /// </summary>
        public Command GoListUser
        {
            get
            {
                // Passes the current selection, which is null before the first pick, under the
                // same "UserDonVi" key that OnNavigatedTo reads on the way back.
                return new Command(async () =>
                {
                    if (IsBusy) { return; }

                    IsBusy = true;
                    NavigationParameters navigationParams = new NavigationParameters();
    
                    navigationParams.Add("UserDonVi", _ListSelect);
                    await NavigationService.NavigateAsync(new Uri("/ListUser_DonVi", UriKind.Relative), navigationParams);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Filled only in OnNavigatedTo on back navigation. It is always replaced by a new list
        /// copy, never mutated in place.
        /// </summary>
        private List<ListUser_DonVi_Result> _ListSelect;

        /// <summary>
        /// Running attachment counter used as FileID. Each upload command increments it per file
        /// and decrements it when that file is dropped or fails.
        /// </summary>
        int fileid;
        /// <summary>
        /// phân công
        /// </summary>
        public Command PhanCongCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    // Every validation failure below must reset IsBusy and hide the loading
                    // indicator itself, because returning skips the shared tail at the end of the
                    // lambda.
                    _common.ShowLoading("Đang xử lý");
                    try
                    {
                        IsLoading = true;
                        // Combining before validation ensures CheckHanXuLyPhanCong sees the real
                        // deadline. For example, the chosen day at midnight plus a TimeSpan of
                        // 14:30 gives that day at 14:30.
                        GiaoViecParams.HanXuLyGV = DateHanXuLy + TimeHanXuLy;

                        // The null test runs first so Count is only read on a real list.
                        if (_ListSelect == null || _ListSelect?.Count == 0)
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Vui lòng chọn Cán Bộ/Đơn Vị phân công", "Đồng ý");
                            IsBusy = false;
                            _common.HideLoading();
                            return;
                        }

                        if (string.IsNullOrEmpty(GiaoViecParams.NoiDungGiaoViec))
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung phân công", "Đồng ý");
                            IsBusy = false;
                            _common.HideLoading();
                            return;
                        }

                        // CheckHanXuLyPhanCong shows its own alert, so only cleanup is needed
                        // here.
                        if (!await CheckHanXuLyPhanCong(GiaoViecParams.HanXuLyGV))
                        {
                            IsBusy = false;
                            _common.HideLoading();
                            return;
                        }

                        // Builds TepTin as each uploaded URL followed by '@'. For example, URLs
                        // "a" and "b" give "a@b@". The attempt stops as soon as any entry is still
                        // uploading.
                        if (ListFileUpLoad?.Count > 0)
                        {
                            foreach (ListFile_Upload item in ListFileUpLoad)
                            {
                                if (item.IsUpload)
                                {
                                    // TepTin is cleared before returning so the next attempt
                                    // rebuilds the list instead of appending to a partial one.
                                    GiaoViecParams.TepTin = string.Empty;
                                    await Application.Current.MainPage.DisplayAlert("", "Vui lòng chờ up xong tập tin", "Đồng ý");
                                    IsBusy = false;
                                    _common.HideLoading();
                                    return;
                                }
                                else
                                {
                                    GiaoViecParams.TepTin = GiaoViecParams.TepTin + item.UrlFile + "@";
                                }
                            }
                        }

                        // Links the new assignment to the parent item and records the current user
                        // as the assigner.
                        GiaoViecParams.GiaoViec_ParentID = GiaoViecItem.GiaoViecID;
                        GiaoViecParams.NguoiGiaoViecID = _appSetting.UserID;
                        GiaoViecParams.TenNguoiGiaoViec = _appSetting.FullName;

                        // Collects each selected entry's Loai into a comma-terminated string, so
                        // Loai values 1 and 2 give "1,2,". Only entries with a positive UserID set
                        // the executor name and ID. When several qualify, the last one in the list
                        // wins.
                        string type = "";
                        foreach (var item in _ListSelect)
                        {
                            type = type + item.Loai + ",";
                            if (item.UserID != null)
                            {
                                if (item.UserID > 0)
                                {
                                    GiaoViecParams.TenNguoiThucHien = item.FullName;
                                    GiaoViecParams.NguoiThucHienID = item.UserID;
                                };
                            }
                        }
                        GiaoViecParams.ListCB = type;

                        // A non-null result counts as success. The page goes back with "IsGoBack"
                        // set to true, and the confirmation alert is shown after navigation.
                        if (await _connectAPI.App_PhanCong_Ins(GiaoViecParams) != null)
                        {
                            NavigationParameters navigationParams = new NavigationParameters();

                            navigationParams.Add("IsGoBack", true);
                            await NavigationService.GoBackAsync(navigationParams, false, true);
                            await Application.Current.MainPage.DisplayAlert("", "Đã phân công giao việc", "Thoát");
                            IsLoading = false;

                        }
                        else
                        {
                            // Clearing the file list lets a retry rebuild it from ListFileUpLoad
                            // without duplicated URLs.
                            GiaoViecParams.TepTin = string.Empty;
                            await Application.Current.MainPage.DisplayAlert("", "Không gửi được vui lòng thử lại sau", "Đồng ý");
                            IsLoading = false;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Same reset as the failure branch. The exception is then reported through
                        // App Center Crashes.
                        GiaoViecParams.TepTin = string.Empty;
                        IsLoading = false;
                        System.Diagnostics.Debugger.Break();
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    }
                    // Shared exit for the paths that reach the end of the try, whether they
                    // succeed, fail or throw.
                    _common.HideLoading();
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Xem thêm
        /// </summary>
        public Command XemThemCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Only content longer than 200 characters can be toggled; shorter text is left
                    // as set by OnNavigatedTo. IsXemThem true means the next tap expands. For a
                    // 250-character text, one tap shows all 250 with " [Thu gọn]", and the next
                    // shows the first 200 with " ...[Xem thêm]".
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
        /// Checks run in order, and the first failing rule shows its alert and returns false. The
        /// rules are: not after the parent's deadline, not before the parent's assignment date, and
        /// not on an earlier calendar day than today.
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
                // Only dates are compared here, so a time earlier today still passes this rule.
                if (hxl.Date < DateTime.Now.Date)
                {
                    await Application.Current.MainPage.DisplayAlert("", "Hạn xử lý ko được nhỏ hơn thời gian hiện tại", "Đồng ý");
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
                return true;
            }
        }
        #endregion

        #region Chuc nang gui hinh anh thay the upload file

        /// <summary>
        /// Chọn hình ảnh
        /// </summary>
        public Command CM_SelectPhoto
        {
            get
            {
                return new Command(async () =>
                {
                    // Unlike the other upload commands, this one does not check or set IsBusy.
                    var mediaResults = await _common.PickMultiPhotosAsync();
                    if (mediaResults != null && mediaResults.Count > 0)
                    {
                        IsShowTep = false;
                        foreach (var item in mediaResults)
                        {
                            // The file name is the last '/'-separated segment of the picked path.
                            var parts = item.Path.Split('/').LastOrDefault();

                            fileid++;
                            // The entry is added with IsUpload true before the upload starts, so
                            // PhanCongCommand refuses to submit until the callback clears it.
                            ListFile_Upload itemFileUpload = new ListFile_Upload()
                            {
                                FileID = fileid,
                                FileName = parts,
                                FilePath = item.Path,
                                IsUpload = true
                            };

                            ListFileUpLoad.Add(itemFileUpload);

                            // Photos are uploaded from their in-memory bytes, while the camera
                            // command uploads from its file path.
                            IUploadFile uploadFile = CrossFileManager.Current.CreateFileUpload(_connectAPI.Url_DB + "/api/UploadFileAlfresco/", parts, item.DataArray);

                            // On completion, DataResult holds a JSON string that is deserialized
                            // into the stored file URL. On failure, the entry is removed and the
                            // counter is rolled back.
                            uploadFile.FileUploadCallback += (object obj, FileResultStatus result) =>
                            {
                                IUploadFile callFile = obj as IUploadFile;
                                switch (result.StatusCode)
                                {
                                    case FileStatus.Completed:
                                        itemFileUpload.IsUpload = false;
                                        itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(callFile.DataResult);
                                        break;
                                    case FileStatus.Failed:
                                        ListFileUpLoad.Remove(itemFileUpload);
                                        fileid--;
                                        break;
                                }
                            };

                            uploadFile.FileUploadProgress += (object obj, FileResultProgress result) =>
                            {
                            };
                            // The upload runs in the background, so the lambda continues with the
                            // next photo without waiting.
                            CrossFileManager.Current.StartUploadFile(uploadFile);
                        }
                    }
                });

            }
        }
        /// <summary>
        /// Chụp hình
        /// </summary>
        public Command CM_TakeImage
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    // A null result, such as when no photo is taken, adds nothing and just
                    // releases IsBusy.
                    MediaFile file = await _common.TakePhoto();
                    if (file != null)
                    {
                        fileid++;
                        var parts = file.Path?.Split('/').Last();

                        ListFile_Upload itemFileUpload = new ListFile_Upload()
                        {
                            FileID = fileid,
                            FileName = parts,
                            FilePath = file.Path,
                            IsUpload = true
                        };

                        ListFileUpLoad.Add(itemFileUpload);

                        // The camera image is uploaded from its file path rather than from a byte
                        // array.
                        IUploadFile uploadFile = CrossFileManager.Current.CreateFileUpload(_connectAPI.Url_DB + "/api/UploadFileAlfresco/", parts, file.Path);

                        // The callback captures this particular entry, so completion or failure
                        // updates or removes only that row.
                        uploadFile.FileUploadCallback += (object obj, FileResultStatus result) =>
                        {
                            IUploadFile callFile = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.Completed:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(callFile.DataResult);
                                    break;
                                case FileStatus.Failed:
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
            }
        }

        public Command CM_ChooseFile
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;

                    // A null FileData, such as when no file is picked, leaves the list unchanged.
                    FileData file = await CrossFilePicker.Current.PickFile();
                    if (file != null)
                    {
                        fileid++;

                        ListFile_Upload itemFileUpload = new ListFile_Upload()
                        {
                            FileID = fileid,
                            FileName = file.FileName,
                            FilePath = file.FilePath,
                            IsUpload = true
                        };

                        // The entry is added before the size check and removed again if the file
                        // is rejected, which also undoes the fileid increment.
                        ListFileUpLoad.Add(itemFileUpload);

                        IUploadFile uploadFile = null;
                        // When bytes are available, they are size-checked and uploaded directly.
                        // Otherwise, the upload is created from the file path without a size
                        // check.
                        if ((file.DataArray != null) && (file.DataArray.Length > 0))
                        {
                            if (_common.CheckFileSize(file.DataArray))
                            {
                                uploadFile = CrossFileManager.Current.CreateFileUpload(_connectAPI.Url_DB + "/api/UploadFileAlfresco/", file.FileName, file.DataArray);
                            }
                            else
                            {
                                ListFileUpLoad.Remove(itemFileUpload);
                                fileid--;
                                // The toast states the limit as at most 30 MB; the actual test is
                                // inside CheckFileSize.
                                _common.Toast("File vượt quá dung lượng (<=30 MB)", 4000, 3);
                            }


                        }
                        else
                        {
                            uploadFile = CrossFileManager.Current.CreateFileUpload(_connectAPI.Url_DB + "/api/UploadFileAlfresco/", file.FileName, file.FilePath);
                        }
                        // uploadFile stays null only when the size check rejected the file, and
                        // then no upload starts.
                        if (uploadFile != null)
                        {
                            uploadFile.FileUploadCallback += (object obj, FileResultStatus result) =>
                            {
                                IUploadFile callFile = obj as IUploadFile;
                                switch (result.StatusCode)
                                {
                                    case FileStatus.Completed:
                                        itemFileUpload.IsUpload = false;
                                        itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(callFile.DataResult);
                                        break;
                                    case FileStatus.Failed:
                                        // Unlike the photo commands, a failed document upload also
                                        // tells the user with a toast.
                                        ListFileUpLoad.Remove(itemFileUpload);
                                        fileid--;
                                        _common.Toast("Có lỗi xảy ra. Vui lòng thử lại", 4000, 3);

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
                });
            }
        }

        public Command DeleteFile
        {
            get
            {
                return new Command<ListFile_Upload>((ListFile_Upload obj) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    // Removing an entry excludes its URL from the TepTin list that PhanCongCommand
                    // builds on submit.
                    ListFileUpLoad.Remove(obj);
                    IsBusy = false;
                });
            }
        }

        public Command XemFile
        {
            get
            {
                return new Command<ListFile_Upload>(obj =>
                {
                    if (IsBusy) { return; }

                    IsBusy = true;
                    // An entry can only be opened once its upload has completed and UrlFile is
                    // set.
                    if (!string.IsNullOrEmpty(obj.UrlFile))
                    {
                        _common.OpenFileDocument(obj.FileName, "", obj.UrlFile, "NhiemVu",false, false);
                    }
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
                    if (IsBusy) { return; }
                    IsBusy = true;
                    // The help dialog is awaited, so IsBusy stays set until it is closed.
                    await _common.ConfirmYes("Chức năng", "Hỗ trợ các định dạng Pdf, Word, Excel, PowerPoint", "Đóng");
                    IsBusy = false;
                });

            }
        }
        /// <summary>
        /// Xem tập tin định kèm
        /// </summary>
        public Command TapTinDinhKiem
        {
            get
            {
                // Opens ListFile items by their local path rather than by an uploaded URL. Items
                // with an empty path are ignored.
                return new Command<ListFile>(obj =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.path))
                    {
                        _common.OpenFileDocument(obj.name, obj.path, "","NhiemVu", false, false);
                    }
                    IsBusy = false;
                });

            }
        }



        #endregion

        #region PopUp copy tin nhắn
        /// <summary>
        /// Popup state for the copy/share dialog. ClickOpenModalCopy stores the text, and the other
        /// popup commands act on TextCopy and close the popup.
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
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                });
            }
        }
        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((item) =>
                {
                    // The text is stored before the popup is shown, so the copy, share and forward
                    // actions always act on the item that opened it.
                    TextCopy = item;
                    IsModalCopy = true;
                });
            }
        }
        public Command ClickCopyText
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                    // Copies through the Clipboard plugin and confirms with a three-second toast.
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 3000, 3);
                });
            }
        }
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    // Uses the Xamarin.Essentials system share sheet, so the popup is closed
                    // first.
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                });
            }
        }
        public Command ClickChuyenTiep
        {
            get
            {
                return new Command(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        NavigationParameters navigationParams = new NavigationParameters();
                        // Forwards the text under "myUrl" together with "img" set to "0" for the
                        // ChatSharedImage page.
                        navigationParams.Add("myUrl", (TextCopy));
                        navigationParams.Add("img", ("0"));
                        await NavigationService.NavigateAsync(new Uri("/ChatSharedImage", UriKind.Relative), navigationParams);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }

        #endregion

        #region override method

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // On back navigation, only the picker's selection is read. The early return keeps the
            // parent item and its display state from being reprocessed.
            if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.Back)
            {
                if (parameters.ContainsKey("UserDonVi"))
                {
                    // The count in the label reflects the returned list, and a new list copy is
                    // stored for PhanCongCommand.
                    var ListSelect = (List<ListUser_DonVi_Result>)(parameters["UserDonVi"]);
                    if (ListSelect?.Count > 0)
                    {
                        TextChonCanBo = "Cán Bộ/Đơn Vị đã chọn: " + ListSelect.Count;
                    }
                    else
                    {
                        TextChonCanBo = "Chọn cán bộ/đơn vị phân công";
                    }
                    _ListSelect = new List<ListUser_DonVi_Result>(ListSelect);

                }
                return;
            }
            // First arrival: the parent item is stored and its preview text is prepared. Content
            // over 200 characters is cut to 200 with IsXemThem true, so the first tap on
            // XemThemCommand expands it.
            if (parameters.ContainsKey("GiaoViecObj"))
            {
                GiaoViecItem = (App_ThongKe_GiaoViecByUserID_Result)parameters["GiaoViecObj"];
                if (GiaoViecItem != null)
                {
                    if (GiaoViecItem.NoiDungGiaoViec?.Length > 200)
                    {
                        GiaoViecItem.IsXemThem = true;
                        GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec.Substring(0, 200);
                        GiaoViecItem.TextXemThem = " ...[Xem thêm]";

                    }
                    else
                    {
                        // Short or null content is shown whole, and IsXemThem is left unchanged.
                        GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec;
                    }

                }
            }
        }
        #endregion
    }
}
