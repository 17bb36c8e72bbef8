/*
 * Backs a screen for editing an existing task assignment, kept in GiaoViecParams and sent to
 * App_GiaoViec_Edit on save. When navigation brings a "GiaoViecObj", the task details are fetched
 * and copied into GiaoViecParams, the deadline pickers, the tracker selection and ListFileUpLoad.
 * The assignee and tracker are chosen on the ListUser_DonViViewModel screen and come back through
 * OnNavigationAsync on back navigation. The three add commands put an entry in ListFileUpLoad at
 * once and start a background upload whose callback either stores the server URL or removes the
 * entry. Saving is refused while any entry is still uploading, and the commands share IsBusy to
 * ignore taps while one of them runs.
 */
using Acr.UserDialogs;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using JalleVia.Models.Main;
using JalleVia.Models.Media;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive; 
using System.Threading.Tasks; 
using NugetNavigation; 
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    public class SuaGiaoViecViewModel : ViewModelBase
    {
        /// <summary>
        /// Request object for the edit call, filled in three steps: from the loaded details, from
        /// picks returned by back navigation, and at save time from the pickers and the file list.
        /// </summary>
        GiaoViec_Params _giaoViecParams;
        public GiaoViec_Params GiaoViecParams
        {
            get => _giaoViecParams;
            set
            {
                SetProperty(ref _giaoViecParams, value);
            }
        }
        /// <summary>
        /// Detail record returned by ThongKe_GiaoViecChiTiet; this class only reads it while
        /// copying fields into GiaoViecParams.
        /// </summary>
        App_ThongKe_GiaoViecByUserID_Result _giaoViecItem;

        public App_ThongKe_GiaoViecByUserID_Result GiaoViecItem
        {
            get => _giaoViecItem;
            set
            {
                SetProperty(ref _giaoViecItem, value);
            }
        }

        /// <summary>
        /// The deadline is kept as a separate date and time of day, starting at today and the
        /// current time when the view model is built; EditGiaoViecCommand adds them back together.
        /// </summary>
        DateTime _dateHanXuLy = DateTime.Now.Date;
        public DateTime DateHanXuLy
        {
            get => _dateHanXuLy;
            set
            {
                SetProperty(ref _dateHanXuLy, value);
            }
        }

        TimeSpan _timeHanXuLy = DateTime.Now.TimeOfDay;
        public TimeSpan TimeHanXuLy
        {
            get => _timeHanXuLy;
            set
            {
                SetProperty(ref _timeHanXuLy, value);
            }
        }

        /// <summary>
        /// Starts true and is set to false once any attachment exists, whether loaded or newly
        /// picked; nothing in this class sets it back to true, even when DeleteFile empties the
        /// list.
        /// </summary>
        bool _isShowTep = true;
        public bool IsShowTep
        {
            get => _isShowTep;
            set
            {
                SetProperty(ref _isShowTep, value);
            }
        }

        /// <summary>
        /// Prompt shown until an assignee is known; it is replaced by the assignee's name from the
        /// loaded details or from the picker screen.
        /// </summary>
        string _textChonCanBo = "Chọn Cán Bộ/Đơn Vị phân công";
        public string TextChonCanBo
        {
            get => _textChonCanBo;
            set
            {
                SetProperty(ref _textChonCanBo, value);
            }
        }

        string _textChonNguoiTheoDoi = "Vui lòng chọn Cán Bộ theo dõi";
        public string TextChonNguoiTheoDoi
        {
            get => _textChonNguoiTheoDoi;
            set
            {
                SetProperty(ref _textChonNguoiTheoDoi, value);
            }
        }

        /// <summary>
        /// The setter keeps TextChonNguoiTheoDoi in step with the selection: the user's FullName
        /// when set, the prompt again when set to null.
        /// </summary>
        ListUser_DonVi_Result _userNguoiTheoDoi;
        public ListUser_DonVi_Result UserNguoiTheoDoi
        {
            get => _userNguoiTheoDoi;
            set
            {
                SetProperty(ref _userNguoiTheoDoi, value);
                if (_userNguoiTheoDoi != null)
                    TextChonNguoiTheoDoi = _userNguoiTheoDoi.FullName;
                else
                    TextChonNguoiTheoDoi = "Vui lòng chọn Cán Bộ theo dõi";
            }
        }
        /// <summary>
        /// Opens the user list as a tracker picker, passing the current choice and the
        /// isNguoiTheoDoi flag; the pick comes back to OnNavigationAsync under the key
        /// "UserNguoiTheoDoi".
        /// </summary>
        public Command GoUserNguoiTheoDoiCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("UserNguoiTheoDoi", UserNguoiTheoDoi);
                    navigationParameters.Add("isNguoiTheoDoi", true);
                    await NavigationService.NavigateToAsync(typeof(ListUser_DonViViewModel), navigationParameters);

                    IsBusy = false;
                });
            }
        }
            
        /// <summary>
        /// Validates in a fixed order (assignee, content, pending uploads), then fills the file
        /// list, deadline and tracker into GiaoViecParams and sends it.
        /// </summary>
        public Command EditGiaoViecCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    // The overlay is shown before validation, so each early return below has to
                    // hide it and clear IsBusy itself, because a return skips the shared cleanup
                    // at the end.
                    App._common.ShowLoading("Đang xử lý");

                    try
                    {
                        IsLoading = true;
                     
                        // Either a person ID or a unit ID is enough to count as an assignee.
                        if (!GiaoViecParams.NguoiThucHienID.HasValue && !GiaoViecParams.DonViThucHienID.HasValue)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Vui lòng chọn cán bộ/đơn vị phân công", "Đồng ý");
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
                        // Each URL is appended followed by '@'; for example URLs a and b add
                        // "a@b@". The failure paths below reset TepTin to empty, so a later
                        // attempt rebuilds the list from the start.
                        if (ListFileUpLoad?.Count > 0)
                        {
                            foreach (var itemImage in ListFileUpLoad)
                            {
                                // An entry whose IsUpload is still true stops the save. Entries
                                // loaded from the existing task never set IsUpload, so they pass
                                // straight to the append.
                                if (itemImage.IsUpload == true)
                                {
                                    GiaoViecParams.TepTin = String.Empty;
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Vui lòng chờ up xong tập tin", "Đồng ý");
                                    IsBusy = false;
                                    App._common.HideLoading();
                                    return;
                                }
                                GiaoViecParams.TepTin += itemImage.UrlFile + "@";
                            }
                        }

                        // DateHanXuLy holds a date at midnight, so adding the TimeSpan gives the
                        // full deadline, e.g. a date at 00:00 plus 09:15:00 gives 09:15 on that
                        // day.
                        GiaoViecParams.HanXuLyGV = DateHanXuLy + TimeHanXuLy;


                        // The tracker is written only when one is selected; otherwise
                        // GiaoViecParams keeps whatever tracker fields it already had.
                        if (this.UserNguoiTheoDoi != null)
                        {
                            GiaoViecParams.NguoiTheoDoiID = this.UserNguoiTheoDoi.UserID.Value;
                            GiaoViecParams.TenNguoiTheoDoi = this.UserNguoiTheoDoi.FullName;
                        }
              
                        // Any non-null result counts as success; the content of the response is
                        // not inspected.
                        var result = await App._connectAPI.App_GiaoViec_Edit(GiaoViecParams);
                        if (result != null)
                        {

                            // Goes back with IsGoBack set so the previous screen can tell it is
                            // returning from an edit, and shows the success alert only after the
                            // navigation call completes.
                            NavigationParameters parameters = new NavigationParameters();
                            parameters.Add("IsGoBack", true);
                            await NavigationService.NavigateBackAsync(parameters);

                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Đã chỉnh sửa thành công", "Thoát");

                            IsLoading = false;
                        }
                        else
                        {
                            GiaoViecParams.TepTin = String.Empty;
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Không gửi được vui lòng thử lại sau", "Đồng ý");
                            IsLoading = false;
                        }

                    }
                    catch (Exception ex)
                    {
                        // An exception clears the file string, sends the error to App Center
                        // through Crashes.TrackError and shows no message to the user.
                        GiaoViecParams.TepTin = String.Empty;
                        IsLoading = false;
                        System.Diagnostics.Debugger.Break();
                        Crashes.TrackError(ex);
                    }
                    // Reached after success, after a failed response or after an exception, but
                    // not after the validation returns above.
                    App._common.HideLoading();
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// One entry per attachment. IsUpload is true while its upload runs, and UrlFile holds the
        /// server URL once it has finished or when the file came from the loaded task; list order
        /// becomes the order in TepTin.
        /// </summary>
        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get { return _listFileUpload; }
            set
            {
                SetProperty(ref _listFileUpload, value);
            }
        }

        private ObservableCollection<ListFile_Upload> _listFileUpload;
        /// <summary>
        /// Creates an empty request and file list so that the commands and GetChiTietGiaoViec can
        /// write into them before any navigation data arrives.
        /// </summary>
        public SuaGiaoViecViewModel(INavigationService navigationService) : base(navigationService)
        {
            GiaoViecParams = new GiaoViec_Params();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // On back navigation, "UserDonVi" carries an assignee pick and "UserNguoiTheoDoi" a
            // tracker pick; if both keys were present, only UserDonVi would be handled.
            if (navigationType == NavigationType.BackNavigation)
            {
                if (parameters.ContainsKey("UserDonVi"))
                {
                    var user = (ListUser_DonVi_Result)parameters["UserDonVi"];
                    GiaoViecParams.NguoiThucHienID = user.UserID.Value;
                    GiaoViecParams.TenNguoiThucHien = user.FullName;
                    TextChonCanBo = user.FullName;
                    // NguoiThucHienID is taken from UserID in both cases, and a unit entry also
                    // sets DonViThucHienID; a person pick leaves DonViThucHienID as it was.
                    if (user.IsDonVi)
                    {
                        GiaoViecParams.DonViThucHienID = user.DonViID.Value;
                    }
                }
                else if (parameters.ContainsKey("UserNguoiTheoDoi"))
                {
                    UserNguoiTheoDoi = (ListUser_DonVi_Result)parameters["UserNguoiTheoDoi"];
                }

            }
            // Checked for any navigation type. GetChiTietGiaoViec is async void and is not
            // awaited, so this method returns before the details arrive.
            if (parameters.ContainsKey("GiaoViecObj"))
            {
                var giaoViecItem = (App_ThongKe_GiaoViecByUserID_Result)parameters["GiaoViecObj"];
                this.GetChiTietGiaoViec(giaoViecItem.GiaoViecID);
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        //get chi tiêt

        private async void GetChiTietGiaoViec(long giaoViecID)
        {
            GiaoViecItem = await App._connectAPI.ThongKe_GiaoViecChiTiet(giaoViecID.ToString());
            
            if (GiaoViecItem != null)
            {
                GiaoViecParams.GiaoViecID = GiaoViecItem.GiaoViecID;
                GiaoViecParams.NoiDungGiaoViec = GiaoViecItem.NoiDungGiaoViec;
                this.TextChonCanBo = GiaoViecItem.TenNguoiThucHien;
                // A task with no deadline keeps the pickers' current values. Otherwise the value is
                // split back into the separate date and time pickers.
                if (GiaoViecItem.HanXuLy.HasValue)
                {
                    DateHanXuLy = GiaoViecItem.HanXuLy.Value.Date;
                    TimeHanXuLy = GiaoViecItem.HanXuLy.Value.TimeOfDay;
                }
                GiaoViecParams.NguoiThucHienID = GiaoViecItem.NguoiThucHienID;
                GiaoViecParams.TenNguoiThucHien = GiaoViecItem.TenNguoiThucHien;
                GiaoViecParams.DonViThucHienID = GiaoViecItem.DonViThucHienID;
                // The tracker is rebuilt from its ID and name so that the UserNguoiTheoDoi setter
                // updates the label and a later save sends the same tracker back.
                this.UserNguoiTheoDoi = new ListUser_DonVi_Result() { UserID = GiaoViecItem.NguoiTheoDoiID, FullName = GiaoViecItem.TenNguoiTheoDoi };
                // FileGiaoViec uses the same '@'-joined format that saving produces. For
                // "dir/a.pdf@dir/b.doc@" the split gives three pieces; the trailing empty piece is
                // skipped, leaving entries named a.pdf and b.doc.
                var tepTinGiaoViec = GiaoViecItem?.FileGiaoViec?.Split('@').ToList();
                if (tepTinGiaoViec?.Count > 0)
                {
                    // Split always returns at least one element, so any non-null FileGiaoViec,
                    // even an empty one, sets IsShowTep to false.
                    this.IsShowTep = false;
                    foreach (var item in tepTinGiaoViec)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            // Loaded files are numbered by list position (1, 2, ...) instead of
                            // the shared fileid counter. They carry UrlFile but no FilePath, and
                            // IsUpload is never set to true, so saving treats them as already
                            // uploaded.
                            int fileid = ListFileUpLoad.Count() + 1;
                            ListFileUpLoad.Add(new ListFile_Upload()
                            {
                                FileID = fileid,
                                FileName = item.Split('/').LastOrDefault(),
                                UrlFile = item
                            });
                        }
                    }
                }
            }    
        }

        /// <summary>
        /// Counter shared by the three add commands: it goes up once for each new attachment and
        /// down when an upload fails or a file is rejected for size.
        /// </summary>
        int fileid = 0;
        /// <summary>
        /// Adds several files from the device and uploads each one separately. Unlike the other
        /// commands it does not check or set IsBusy.
        /// </summary>
        public Command CM_SelectPhoto
        {
            get
            {
                return new Command(async () =>
                {
                    IList<MediaFile_Custom> listfile = await App._common.SelectMultiFile(String.Empty, 5000);
                    if (listfile != null && listfile.Count > 0)
                    {
                        this.IsShowTep = false;
                        foreach (var itemMedia in listfile)
                        {
                            // The display name is the last '/'-separated segment of the path.
                            string filename = itemMedia.Path.Split('/').LastOrDefault();
                            fileid++;
                            ListFile_Upload itemFileUpload = new ListFile_Upload()
                            {
                                FileID = fileid,
                                FileName = filename,
                                FilePath = itemMedia.Path,
                                IsUpload = true
                            };
                            // The entry is added before the upload starts, so it appears right
                            // away with IsUpload true, and that blocks saving until the callback
                            // runs.
                            ListFileUpLoad.Add(itemFileUpload);
                            var fileUploader = CrossFileManager.Current.CreateFileUpload(App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", filename, itemMedia.Path);
                            // On Uploaded, IsUpload is cleared and DataResult is deserialized as a
                            // JSON string to get the file's URL; on Failed, the entry is removed
                            // and the counter decremented. Other statuses leave the entry as it
                            // is.
                            fileUploader.FileUploadCallback += (object obj, FileResultStatus result) =>
                            {
                                var uploadFileCallBack = obj as IUploadFile;
                                switch (result.StatusCode)
                                {
                                    case FileStatus.Uploaded:
                                        itemFileUpload.IsUpload = false;
                                        itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(uploadFileCallBack.DataResult);
                                        break;
                                    case FileStatus.Failed:
                                        ListFileUpLoad.Remove(itemFileUpload);
                                        fileid--;
                                        break;
                                }
                            };

                            fileUploader.FileUploadProgress += (object obj, FileResultProgress result) =>
                            {
                            };

                            CrossFileManager.Current.StartUploadFile(fileUploader);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Same upload flow for one camera photo. IsBusy covers only the capture; the upload
        /// carries on in the background after IsBusy is cleared.
        /// </summary>
        public Command CM_TakeImage
        {
            get
            {
                return new Command(async () =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;

                    MediaFile photoTake = await App._common.TakePhoto();

                    if (photoTake != null)
                    {
                        string filename = photoTake.Path?.Split('/').Last();
                        fileid++;
                        ListFile_Upload itemFileUpload = new ListFile_Upload()
                        {
                            FileID = fileid,
                            FileName = filename,
                            FilePath = photoTake.Path,
                            IsUpload = true
                        };
                        ListFileUpLoad.Add(itemFileUpload);
                        var fileUploader = CrossFileManager.Current.CreateFileUpload(App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", filename, photoTake.Path);
                        fileUploader.FileUploadCallback += (object obj, FileResultStatus result) =>
                        {
                            var uploadFileCallBack = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.Uploaded:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(uploadFileCallBack.DataResult);
                                    break;
                                case FileStatus.Failed:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid--;
                                    break;
                            }
                        };

                        fileUploader.FileUploadProgress += (object obj, FileResultProgress result) =>
                        {
                        };

                        CrossFileManager.Current.StartUploadFile(fileUploader);
                    }

                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Picks one file. When the picker returns the file's bytes, they are size-checked and
        /// uploaded from memory; otherwise the file is uploaded from its path without a size check.
        /// </summary>
        public Command CM_ChooseFile
        {
            get
            {
                return new Command(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;

                        var file = await CrossFilePicker.Current.PickFile();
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
                            ListFileUpLoad.Add(itemFileUpload);
                            IUploadFile fileUploader = null;
                            if (file.DataArray != null && file.DataArray.Length > 0)
                            {
                                // A file that fails CheckFileSize is removed again, the counter is
                                // decremented and a toast is shown; fileUploader stays null, so no
                                // upload starts.
                                if (App._common.CheckFileSize(file.DataArray))
                                {
                                    fileUploader = CrossFileManager.Current.CreateFileUpload(App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", file.FileName, file.DataArray);
                                }
                                else
                                {
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid--;
                                    App._common.Toast("File vượt quá dung lượng (<=30 MB)", 4000, 3, "style", "background");

                                }
                            }
                            else
                            {
                                fileUploader = CrossFileManager.Current.CreateFileUpload(App._connectAPI.Url_DB + "/api/UploadFileAlfresco/", file.FileName, file.FilePath);
                            }

                            // fileUploader is null only when the size check rejected the file.
                            if (fileUploader != null)
                            {
                                fileUploader.FileUploadCallback += (object obj, FileResultStatus result) =>
                                {
                                    var uploadFileCallBack = obj as IUploadFile;
                                    switch (result.StatusCode)
                                    {
                                        case FileStatus.Uploaded:
                                            itemFileUpload.IsUpload = false;
                                            itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(uploadFileCallBack.DataResult);
                                            break;
                                        // Unlike the photo and camera commands, a failed upload
                                        // here also shows a toast.
                                        case FileStatus.Failed:
                                            ListFileUpLoad.Remove(itemFileUpload);
                                            fileid--;
                                            App._common.Toast("Có lỗi xảy ra. Vui lòng thử lại", 4000, 3, "style", "background");

                                            break;
                                    }
                                };

                                fileUploader.FileUploadProgress += (object obj, FileResultProgress result) =>
                                {
                                };

                                CrossFileManager.Current.StartUploadFile(fileUploader);
                            }
                        }
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Only removes the entry from the list. Nothing here stops an upload already started for
        /// it, and because TepTin is built from the list, the removed file is left out of the next
        /// save.
        /// </summary>
        public Command DeleteFile
        {
            get
            {
                return new Command<ListFile_Upload>((obj) =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    ListFileUpLoad.Remove(obj);

                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Opens only entries that have a URL, which means loaded files or finished uploads; taps
        /// on entries still uploading do nothing.
        /// </summary>
        public Command XemFile
        {
            get
            {
                return new Command<ListFile_Upload>(async (obj) =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.UrlFile))
                    {
                       
                        App._common.OpenFileDocument(obj.FileName, obj.UrlFile, String.Empty, "NhiemVu", false);
                    }

                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Shows a dialog listing the supported document formats; IsBusy stays set until the dialog
        /// is closed.
        /// </summary>
        public Command CommandHelp
        {
            get
            {
                return new Command(async () =>
                {
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;
                    await App._common.ConfirmYes("Chức năng", "Hỗ trợ các định dạng Pdf, Word, Excel, PowerPoint", "Đóng");

                    IsBusy = false;
                });
            }
        }
    }
}
