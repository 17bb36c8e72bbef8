/*
 * Backs a page where decisions are recorded against one record identified by the ViPhamID
 * navigation parameter, each with its own uploaded attachments, and then submitted together in one
 * request. Arriving at the page starts background loads of that record's detail and of the
 * decision-type list. One form object, XuLyLapQuyetDinhTemp, is edited through bindings. Saving it
 * validates the fields, copies the current attachments into it, and adds or replaces an entry in
 * XuLyLapQuyetDinhs, whose IDs are kept equal to their 1-based positions. Attachments upload as
 * soon as they are picked, and submission serializes the decision list to JSON into ParamService
 * along with user and unit data.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using NugetNavigation;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using System.IO;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    /// <summary>
    /// Most commands here use the base IsBusy flag as a re-entrancy guard, so a second tap while
    /// one is running returns at once.
    /// </summary>
    internal class LapQuyetDinhViewModel : MainViewModelBase
    {
        private readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        private readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;
        private readonly IDanhMucDb danhMucDb;
        /// <summary>
        /// Navigation parameter keys; OnNavigationAsync reads both whenever the ViPhamID key is
        /// present.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string MALOAIVIPHAM_PARAM = "MaLoaiViPham";
        #region Property
        private string _maLoaiViPham;
        private long _quyetDinhID;
        private PhanAnhVPXD_ChiTiet_Result _chiTietViPham;
        private bool _isSuaXuLyQD;
        private ObservableCollection<CameraQLXDModel> _danhSachMedia;
        /// <summary>
        /// Entries carry ID 1..n matching their position; AddItemXuLyQuyetDinh and XoaXuLyQDCommand
        /// both keep this numbering.
        /// </summary>
        private ObservableCollection<XuLyLapQuyetDinhModel> _xuLyLapQuyetDinhs;
        /// <summary>
        /// Form being edited; ID 0 means a new decision and ID &gt; 0 means an edit of the list
        /// entry with that ID.
        /// </summary>
        private XuLyLapQuyetDinhModel _xuLyLapQuyetDinhTemp;
        private ObservableCollection<DM_LoaiQuyetDinh> _dm_LoaiQuyetDinhs;
        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham { get => _chiTietViPham; set => SetProperty(ref _chiTietViPham, value); }
        public bool IsSuaXuLyQD { get => _isSuaXuLyQD; set => SetProperty(ref _isSuaXuLyQD, value); }

        public ICommand CapNhatXuLyQDCommand { get; private set; }
        public ICommand SuaXuLyQDCommand { get; private set; }
        public ICommand XoaXuLyQDCommand { get; private set; }
        public ICommand HuyXuLyQDCommand { get; private set; }
        public ICommand SubmitCommand { get; private set; }
        public ICommand GoMediaViewCommand { get; private set; }
        public ICommand SelectedLoaiQuyetDinhCommand { get; private set; }
        /// <summary>
        /// The getter builds a new Command on every read, so the shared IsBusy flag is what blocks
        /// overlapping opens.
        /// </summary>
        public ICommand XemTapTinCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Attachments of the decision currently in the form, including placeholders whose upload
        /// has not finished (IsUpload true).
        /// </summary>
        public ObservableCollection<CameraQLXDModel> DanhSachMedia { get => _danhSachMedia; set => SetProperty(ref _danhSachMedia, value); }
        public ObservableCollection<XuLyLapQuyetDinhModel> XuLyLapQuyetDinhs { get => _xuLyLapQuyetDinhs; set => SetProperty(ref _xuLyLapQuyetDinhs, value); }
        public XuLyLapQuyetDinhModel XuLyLapQuyetDinhTemp { get => _xuLyLapQuyetDinhTemp; set => SetProperty(ref _xuLyLapQuyetDinhTemp, value); }
        public ObservableCollection<DM_LoaiQuyetDinh> DM_LoaiQuyetDinhs { get => _dm_LoaiQuyetDinhs; set => SetProperty(ref _dm_LoaiQuyetDinhs, value); }
        List<DM_LoaiQuyetDinh> ListLoaiQuyetDinhsTemp { get; set; }
        #endregion
        /// <summary>
        /// Created once and filled in two steps before sending: the JSON decision list by
        /// PushXuLyQDToParamService, then the record and user fields by OnSubmitCommand.
        /// </summary>
        public XuLy_PhanAnhVPXD_LapQuyetDinh_Param ParamService { get; set; }
        public LapQuyetDinhViewModel(INavigationService navigationService, 
                                    ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
                                    IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
                                    IConfigHttpService configHttpService, 
                                    IConfigUserDialog configUserDialog,
                                    IConfigUtils configUtils,
                                    IConfigMedia configMedia,
                                    IConfigData configData, IDanhMucDb danhMucDb) : base(navigationService)
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
            this.danhMucDb = danhMucDb;
            ParamService = new XuLy_PhanAnhVPXD_LapQuyetDinh_Param();
            XuLyLapQuyetDinhs = new ObservableCollection<XuLyLapQuyetDinhModel>();
            XuLyLapQuyetDinhTemp = new XuLyLapQuyetDinhModel();
            // A fresh form defaults its date to now; HuyXuLyQDCommand applies the same default
            // when it resets the form.
            XuLyLapQuyetDinhTemp.NgayXuLy = DateTime.Now;
            DanhSachMedia = new ObservableCollection<CameraQLXDModel>();

            // Checks type, number, suffix and content in that order, stopping at the first failure
            // with a toast; the finally block still clears IsBusy on those early returns.
            CapNhatXuLyQDCommand = new Command(() =>
            {
                if (IsBusy) return;
                IsBusy = true;
                try
                {
                    if (XuLyLapQuyetDinhTemp.LoaiQuyetDinh == null)
                    {
                        configUserDialog.Toast("Vui lòng chọn loại quyết định", 2000, 3, StyleMessageToast.WARNING);
                        return;
                    }
                    // SoQuyetDinh must be positive, so 0 counts as not entered.
                    if (XuLyLapQuyetDinhTemp.SoQuyetDinh <= 0)
                    {
                        configUserDialog.Toast("Vui lòng nhập số quyết định", 2000, 3, StyleMessageToast.WARNING);
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(XuLyLapQuyetDinhTemp.SufixSoQuyetDinh))
                    {
                        configUserDialog.Toast("Vui lòng nhập kí hiệu", 2000, 3, StyleMessageToast.WARNING);
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(XuLyLapQuyetDinhTemp.NoiDungXuLy))
                    {
                        configUserDialog.Toast("Vui lòng nhập nội dung", 2000, 3, StyleMessageToast.WARNING);
                        return;
                    }
                    //Push danh sách hình vào quyết định
                    bool pushFile = PushFilesXuLyToXuLyLapQuyetDinhs();
                    // Attachments must all be uploaded and at least one present, otherwise nothing
                    // is saved and the form stays as it is.
                    if (!pushFile) return;
                    //Insert & Update
                    if (XuLyLapQuyetDinhTemp.ID > 0) UpdateItemXuLyQuyetDinh();
                    else AddItemXuLyQuyetDinh();
                    // After a save the form is replaced by an empty one, so the object just stored
                    // in the list is no longer bound to the editor.
                    HuyXuLyQDCommand.Execute(null);
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, "LapQuyetDinhViewModel", "CapNhatXuLyQDCommand");
                }
                finally
                {
                    IsBusy = false;
                }
            });
            // Resets editing: new form with ID 0, edit mode off, and an empty attachment
            // collection that replaces the old one.
            HuyXuLyQDCommand = new Command(() =>
            {
                XuLyLapQuyetDinhModel XuLyLapQuyetDinh = new XuLyLapQuyetDinhModel();
                XuLyLapQuyetDinh.NgayXuLy = DateTime.Now;
                XuLyLapQuyetDinhTemp = UpdateViewXuLyQuyetDinh(XuLyLapQuyetDinh);
                IsSuaXuLyQD = false;
                DanhSachMedia = new ObservableCollection<CameraQLXDModel>();
            });
            // Edits a copy of the tapped entry, so changes reach the list only when
            // CapNhatXuLyQDCommand saves.
            SuaXuLyQDCommand = new Command<XuLyLapQuyetDinhModel>((item) =>
            {
                //Binding sure
                XuLyLapQuyetDinhTemp = UpdateViewXuLyQuyetDinh(item);
                IsSuaXuLyQD = true;
                // A new collection built from item.Medias, so adding or removing attachments while
                // editing does not change the entry's own list until it is saved.
                DanhSachMedia = new ObservableCollection<CameraQLXDModel>(item.Medias);
            });
            // Removing an entry shifts every later ID down by one to keep IDs equal to positions;
            // with IDs 1,2,3, removing 2 leaves 1 and 3, and 3 becomes 2.
            XoaXuLyQDCommand = new Command<XuLyLapQuyetDinhModel>((item) =>
            {
                XuLyLapQuyetDinhs.Remove(item);
                foreach (XuLyLapQuyetDinhModel xuly in XuLyLapQuyetDinhs)
                {
                    if (xuly.ID > item.ID)
                    {
                        xuly.ID -= 1;
                    }
                }
                // The form holds a copy, so its ID follows the same renumbering. If the decision
                // being edited was itself removed, the form is reset.
                if (XuLyLapQuyetDinhTemp.ID > item.ID) XuLyLapQuyetDinhTemp.ID -= 1;
                else if (XuLyLapQuyetDinhTemp.ID > 0 && XuLyLapQuyetDinhTemp.ID == item.ID) HuyXuLyQDCommand.Execute(null);
            });
            // Shows the loading indicator for the whole submit; the finally block hides it again
            // even when validation stops early or the request throws.
            SubmitCommand = new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                configUserDialog.ShowLoading();
                try
                {
                    // Needs at least one saved decision; an empty list shows a toast and sends
                    // nothing.
                    bool push = PushXuLyQDToParamService();
                    if (!push) return;
                    await OnSubmitCommand();
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, "LapQuyetDinhViewModel", "SubmitCommand");
                }
                finally
                {
                    configUserDialog.HideLoading();
                    IsBusy = false;
                }
            });
            GoMediaViewCommand = new Command<string>(async url =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // Looks the URL up in ChiTietViPham.ListURLFilePhanAnh and opens the entry at that
                // index.
                int tempIDValue = ChiTietViPham.ListURLFilePhanAnh.IndexOf(url);
                await OnNavigationFileViewerAlfresco(ChiTietViPham.ListURLFilePhanAnh[tempIDValue], false);
                IsBusy = false;
            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Loads data only on a DEFAULT navigation that carries a ViPhamID, so returning to
            // this page does not reload the record or the form.
            if (navigationType == NavigationType.DEFAULT && parameters.ContainsKey(VIPHAMID_PARAM))
            {
                _maLoaiViPham = parameters[MALOAIVIPHAM_PARAM].ToString();
                // The ViPhamID value must be a boxed long for this cast to succeed.
                long viPhamID = (long)parameters[VIPHAMID_PARAM];
                // Both init methods are async void and run without being awaited, so the base call
                // below runs before the data arrives.
                InitChiTietViPham(viPhamID);
                InitLoaiQuyetDinh();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// ChiTietViPham stays unset if the lookup returns null, and OnSubmitCommand reads its ID
        /// and MaLoaiViPham.
        /// </summary>
        private async void InitChiTietViPham(long viPhamID)
        {
            PhanAnhVPXD_ChiTiet_Result chiTiet = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh(viPhamID);
            if (chiTiet != null)
            {
                // UrlFilePhanAnh holds several paths joined by '@'; configUtils splits them into
                // ListURLFilePhanAnh with a prefix added.
                chiTiet.ListURLFilePhanAnh = configUtils.SplitStringToListFile(chiTiet.UrlFilePhanAnh, new string[] { "@" }, "https://qlxd.example/app/SourceWeb/");
                ChiTietViPham = chiTiet;
            }
        }
        /// <summary>
        /// Returns false when the form has no attachments or any attachment is still uploading;
        /// otherwise stores them on the form and returns true.
        /// </summary>
        private bool PushFilesXuLyToXuLyLapQuyetDinhs()
        {
            if (DanhSachMedia.Count > 0)
            {
                string tempStr = string.Empty;
                foreach (var item in DanhSachMedia)
                {
                    if (item.IsUpload)
                    {
                        configUserDialog.Toast("Tệp đính kèm đang được tải", 2000, 3, StyleMessageToast.WARNING);
                        return false;
                    }
                    // Each URL is followed by '@', so the string keeps a trailing separator: with
                    // URLs a and b it becomes "a@b@".
                    tempStr += item.UrlIMG + "@";
                }
                // ToList takes a snapshot, so later changes to DanhSachMedia do not alter the
                // saved list.
                XuLyLapQuyetDinhTemp.Medias = DanhSachMedia.ToList();
                XuLyLapQuyetDinhTemp.TepDinhKemQuyetDinh = tempStr;
            }
            else
            {
                configUserDialog.Toast("Vui lòng đính kèm thêm tập tin", 2000, 3, StyleMessageToast.WARNING);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Stores a copy of the form rather than the bound object itself.
        /// </summary>
        private void AddItemXuLyQuyetDinh()
        {
            //Binding sure
            XuLyLapQuyetDinhModel tempItem = UpdateViewXuLyQuyetDinh(XuLyLapQuyetDinhTemp);
            // The next position gives the ID: with 2 entries the new one gets ID 3.
            tempItem.ID = _xuLyLapQuyetDinhs.Count + 1;
            XuLyLapQuyetDinhs.Add(tempItem);
        }
        /// <summary>
        /// Relies on IDs equalling positions to find the entry being edited, then puts the form
        /// object itself in its place; HuyXuLyQDCommand then detaches the form from it.
        /// </summary>
        private void UpdateItemXuLyQuyetDinh()
        {
            XuLyLapQuyetDinhModel tempItem = XuLyLapQuyetDinhs.FirstOrDefault(x => x.ID == XuLyLapQuyetDinhTemp.ID);
            int indexItem = XuLyLapQuyetDinhs.IndexOf(tempItem);
            XuLyLapQuyetDinhs[indexItem] = XuLyLapQuyetDinhTemp;
        }
        /// <summary>
        /// Shallow field-by-field copy: the copy shares the same Medias list and LoaiQuyetDinh
        /// object as its source.
        /// </summary>
        private XuLyLapQuyetDinhModel UpdateViewXuLyQuyetDinh(XuLyLapQuyetDinhModel item)
        {
            XuLyLapQuyetDinhModel temp = new XuLyLapQuyetDinhModel
            {
                ID = item.ID,
                LoaiQuyetDinh = item.LoaiQuyetDinh,
                SoQuyetDinh = item.SoQuyetDinh,
                SufixSoQuyetDinh = item.SufixSoQuyetDinh,
                NoiDungXuLy = item.NoiDungXuLy,
                NgayXuLy = item.NgayXuLy,
                Medias = item.Medias,
                TepDinhKemQuyetDinh = item.TepDinhKemQuyetDinh
            };
            return temp;
        }

        #region Medias
        /// <summary>
        /// Only the photo and album choices are offered; cancelling the sheet falls through to the
        /// default branch.
        /// </summary>
        public ICommand ChonTapTinCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    string[] buttonMedias = new string[] { "Chụp hình", "Album" };
                    string action = await configUserDialog.ActionSheet("Chọn chức năng", "Hủy", null, buttonMedias);
                    switch (action)
                    {
                        case "Chụp hình":
                            TakePhoto();
                            break;
                        case "Quay phim":
                            TakeVideo();
                            break;
                        case "Album":
                            PhotoAlbum();
                            break;
                        default:
                            break;
                    }
                    // The capture and upload methods are async void, so IsBusy is cleared while
                    // the photo and its upload may still be in progress.
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Opening a file is ignored while its upload is pending, since UrlIMG is set only when the
        /// upload succeeds.
        /// </summary>
        public ICommand ClickedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (CameraQLXDModel item) =>
                {
                    if (item.IsUpload) return;
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(item.UrlIMG, false);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Asks for confirmation before removing the attachment from the form's list.
        /// </summary>
        public ICommand LongClickedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (CameraQLXDModel item) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var method = await configUserDialog.Confirm("Thông báo", "Bạn có muốn xóa không?", "Có", "Đóng");
                    if (method) XoaMedia(item);
                    IsBusy = false;
                });
            }
        }
        public ICommand MediaSelectedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (camera) =>
                {
                    if (camera == null) return;
                    if (IsBusy) return;
                    IsBusy = true;
                    string[] buttonMedias = new string[] { "Xem", "Xóa" };
                    string action = await configUserDialog.ActionSheet("Chọn chức năng", "Hủy", null, buttonMedias);
                    switch (action)
                    {
                        case "Xem":
                            // Passes the item's position in the full collection; XemMedia converts
                            // it to a position among attachments that have a URL.
                            XemMedia(_danhSachMedia.IndexOf(camera));
                            break;
                        case "Xóa":
                            XoaMedia(camera);
                            break;
                        default:
                            break;
                    }
                    IsBusy = false;
                });
            }
        }

        private async void TakePhoto()
        {
            MediaFile photo = await configMedia.TakePhoto();
            if (photo != null)
            {
                // A photo with an empty path is not uploaded.
                if (!string.IsNullOrEmpty(photo.Path))
                    UploadFile(photo.Path);
            }
        }
        private async void PhotoAlbum()
        {
            MediaFile photo = await configMedia.PickPhoto();
            if (photo != null)
            {
                UploadFile(photo.Path);
            }
        }
        private async void TakeVideo()
        {
            MediaFile photo = await configMedia.TakeVideo();
            if (photo != null)
            {
                UploadFile(photo.Path);
            }
        }
        /// <summary>
        /// Adds a placeholder to DanhSachMedia right away so it shows while uploading, then fills
        /// in UrlIMG on success or removes it on failure. When byteFile is given, those bytes are
        /// sent instead of the file at pathFile.
        /// </summary>
        private async void UploadFile(string pathFile, byte[] byteFile = null)
        {
            CameraQLXDModel camera = new CameraQLXDModel();
            try
            {
                string vptt = "PhanAnhVPXD";
                string typeFile = pathFile.Split('.').Last();
                // The extension is taken after the last '.' and the name gets a millisecond
                // timestamp, giving names like PhanAnhVPXD_<yyyyMMddHHmmssfff>.jpg.
                string nameFile = vptt + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + typeFile;
                camera.TenFile = nameFile;
                camera.IsUpload = true;
                bool istypeFile;
                // When the out flag is true, the local file itself is shown as the preview;
                // otherwise the returned icon for that file type is shown.
                var icon = configUtils.GetImageByTypeFile(typeFile, out istypeFile);
                if (istypeFile)
                {
                    camera.IMGShow = pathFile;
                }
                else
                {
                    camera.IMGShow = icon;
                }
                DanhSachMedia.Add(camera);
                IDictionary<string, string> param = new Dictionary<string, string>();
                // The upload is tagged with the current unit ID as form data.
                param.Add("donViID", configData.GetDonViID().ToString());
                string uRLFilePhanAnhs;
                string url = "https://qlxd.example/app/Service_QLXD/api/UploadFileAlfrescoFTP";
                if (byteFile != null)
                {
                    uRLFilePhanAnhs = await configHttpService.PostUploadFileAsync(url, nameFile, byteFile, param);
                }
                else
                {
                    uRLFilePhanAnhs = await configHttpService.PostUploadFileAsync(url, nameFile, pathFile, param);
                }
                // A non-empty response is taken as the stored file path and becomes UrlIMG; an
                // empty one counts as a failed upload.
                if (!string.IsNullOrEmpty(uRLFilePhanAnhs))
                {
                    camera.UrlIMG = uRLFilePhanAnhs;
                    camera.IsUpload = false;
                }
                else
                {
                    // IsUpload is cleared before removal so the failed placeholder no longer
                    // blocks PushFilesXuLyToXuLyLapQuyetDinhs.
                    camera.IsUpload = false;
                    XoaMedia(camera);
                    configUserDialog.Toast("Tải tập tin không thành công!", 2000, 2, StyleMessageToast.FAIL);
                }
            }
            catch (Exception ex)
            {
                camera.IsUpload = false;
                XoaMedia(camera);
                WriteLogApp.ExceptionLog(ex, "LapQuyetDinhViewModel", "UploadFile");
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Builds the viewer's file list from attachments that have a URL, then opens the one at
        /// the given index in DanhSachMedia.
        /// </summary>
        private void XemMedia(int index)
        {
            List<string> files = new List<string>();
            if (DanhSachMedia != null)
            {
                string domain = "https://qlxd.example/app/SourceWeb/";
                foreach (var item in DanhSachMedia)
                {
                    if (item != null && !string.IsNullOrEmpty(item.UrlIMG))
                    {
                        files.Add(domain + "/" + item.UrlIMG);
                    }
                }
            }
            // An attachment without a URL, such as one still uploading, is not opened.
            if (DanhSachMedia == null || DanhSachMedia[index] == null || string.IsNullOrEmpty(DanhSachMedia[index].UrlIMG)) return;
            // Counts the earlier attachments that have URLs to find this one's place in files;
            // with items A (URL), B (no URL) and C (URL), index 2 gives fileIndex 1, which is C.
            int fileIndex = DanhSachMedia.Take(index).Count(x => x != null && !string.IsNullOrEmpty(x.UrlIMG));
            OnNavigationFileViewerAlfresco(files[fileIndex], false);
        }
        private void XoaMedia(CameraQLXDModel item)
        {
            DanhSachMedia.Remove(item);
        }
        #endregion

        /// <summary>
        /// Maps each saved decision, plus its type's ID, name and code, into the request shape;
        /// LoaiQuyetDinh is non-null because CapNhatXuLyQDCommand refuses to save without it.
        /// </summary>
        private bool PushXuLyQDToParamService()
        {
            bool Continued = true;
            if (XuLyLapQuyetDinhs.Count > 0)
            {
                List<ThongTinXuLyQD_Param> tempStrXuLyQD = new List<ThongTinXuLyQD_Param>();
                foreach (XuLyLapQuyetDinhModel item in XuLyLapQuyetDinhs)
                {
                    DM_LoaiQuyetDinh tempItem = item.LoaiQuyetDinh;
                    tempStrXuLyQD.Add(new ThongTinXuLyQD_Param
                    {
                        LoaiQuyetDinhID = tempItem.LoaiQuyetDinhID,
                        TenLoaiQuyetDinh = tempItem.TenLoaiQuyetDinh,
                        MaLoaiQuyetDinh = tempItem.MaLoaiQuyetDinh,
                        NgayXuLy = item.NgayXuLy,
                        SoQuyetDinh = item.SoQuyetDinh,
                        SufixSoQuyetDinh = item.SufixSoQuyetDinh,
                        NoiDungXuLy = item.NoiDungXuLy,
                        TepDinhKemQuyetDinh = item.TepDinhKemQuyetDinh,
                    });
                }
                // All decisions go to the service as one JSON string rather than as separate
                // fields.
                ParamService.StrThongTinXuLyQD = JsonConvert.SerializeObject(tempStrXuLyQD);
            }
            else
            {
                configUserDialog.Toast("Vui lòng thêm quyết định!", 2000, 3, StyleMessageToast.WARNING);
                Continued = false;
            }
            return Continued;
        }
        /// <summary>
        /// Must run after PushXuLyQDToParamService, which has already set StrThongTinXuLyQD; this
        /// method adds the record, user and unit fields and sends the request.
        /// </summary>
        private async Task OnSubmitCommand()
        {
            ParamService.QuyetDinhID = _quyetDinhID;
            // Needs ChiTietViPham to be loaded; if it is still null this throws, and SubmitCommand
            // catches and logs the exception.
            ParamService.ViPhamXayDungID = ChiTietViPham.ID;
            ParamService.MaLoaiViPham = ChiTietViPham.MaLoaiViPham;
            ParamService.CanBoXuLy = configData.GetUserName();
            ParamService.TenCanBoXuLy = configData.GetFullName();
            ParamService.MaDonVi = configData.GetMaDonVi();
            ParamService.DonViID = configData.GetDonViID();
            ParamService.UserID = configData.GetUserID();
            bool? result = await XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_LapQuyetDinh(ParamService);
            // Only an explicit true counts as success; null or false shows the failure toast and
            // keeps the user on the page.
            if (result != null && result == true)
            {
                configUserDialog.Toast("Lưu thành công", 2000, 3, StyleMessageToast.SUCCESS);
                var nav = new NavigationParameters();
                // Tells the previous page to reload after a successful save.
                nav.Add("Refresh_Page", true);
                await NavigationService.NavigateBackAsync(nav);
            }
            else
            {
                configUserDialog.Toast("Lưu không thành công", 2000, 3, StyleMessageToast.FAIL);
            }
        }
        /// <summary>
        /// Loads the decision types for the current user and unit; a null result leaves
        /// DM_LoaiQuyetDinhs unset.
        /// </summary>
        private async void InitLoaiQuyetDinh()
        {
            ShareXayDung.Models.DanhMucParam Parameter = new ShareXayDung.Models.DanhMucParam()
            {
                UserID = configData.GetUserID(),
                MaDonVi = configData.GetMaDonVi(),
                DonViID = configData.GetDonViID(),
            };
            List<ShareXayDung.Models.DM_LoaiQuyetDinh> loaiQuyetDinhs = await danhMucDb.GetListLoaiQuyetDinh(Parameter);
            if (loaiQuyetDinhs != null)
            {
                DM_LoaiQuyetDinhs = new ObservableCollection<DM_LoaiQuyetDinh>(loaiQuyetDinhs);
                ListLoaiQuyetDinhsTemp = loaiQuyetDinhs;
            }
        }
    }
}
