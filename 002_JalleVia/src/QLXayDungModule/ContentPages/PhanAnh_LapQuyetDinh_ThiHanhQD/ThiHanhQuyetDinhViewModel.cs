/*
 * Records the enforcement of a penalty decision for one construction report. OnNavigationAsync
 * reads the navigation parameters first and then loads the report, so a decision passed in takes
 * precedence over the report's last decision. The user attaches photos through ChonTapTinCommand,
 * and UploadFile adds each one to DanhSachMedia and fills in its store address once the upload
 * ends. SubmitCommand checks the content and attachments and joins the file addresses. It then
 * fills ParamService from the loaded report and the signed-in user, sends it, and on success goes
 * back with Refresh_Page.
 */
using NugetNavigation;
using Plugin.Media.Abstractions;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    /// <summary>
    /// Records the enforcement of a penalty decision: the report (ViPhamID) and its decision
    /// (QuyetDinhItem, else the report's last decision) are shown; the content and photos of the
    /// enforcement are sent, and the list behind is told to reload (Refresh_Page).
    /// </summary>
    class ThiHanhQuyetDinhViewModel : MainViewModelBase
    {
        /// <summary>
        /// Navigation keys: ViPhamID must be present on a new navigation for anything to load; the
        /// other three are optional.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string MALOAIVIPHAM_PARAM = "MaLoaiViPham";
        public const string QUYETDINHID_PARAM = "QuyetDinhID";
        public const string QUYETDINHITEM_PARAM = "QuyetDinhItem";

        private readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        private readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;
        /// <summary>
        /// Zero means no decision is known yet; OnNavigationAsync then falls back to the ID of the
        /// report's last decision.
        /// </summary>
        private long quyetDinhID;

        private PhanAnhVPXD_ChiTiet_Result _chiTietViPham;
        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham { get => _chiTietViPham; set => SetProperty(ref _chiTietViPham, value); }

        private object _quyetDinhItem;
        public object QuyetDinhItem { get => _quyetDinhItem; set => SetProperty(ref _quyetDinhItem, value); }

        private ObservableCollection<CameraQLXDModel> _danhSachMedia;
        public ObservableCollection<CameraQLXDModel> DanhSachMedia { get => _danhSachMedia; set => SetProperty(ref _danhSachMedia, value); }

        public XuLy_PhanAnhVPXD_ThiHanhQuyetDinh_Param ParamService { get; set; }

        /// <summary>
        /// IsBusy blocks a second open while one is in progress. The property builds a new Command
        /// on every read.
        /// </summary>
        public ICommand XemTapTinCommand => new Command<string>(async (url) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(url, false);
            IsBusy = false;
        });

        /// <summary>
        /// Both file-view bindings lead to the same handler.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand => XemTapTinCommand;

        /// <summary>
        /// A cancelled sheet or any other choice leaves photo null, so nothing is uploaded.
        /// </summary>
        public ICommand ChonTapTinCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            string action = await configUserDialog.ActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
            MediaFile photo = null;
            if (action == "Chụp hình") photo = await configMedia.TakePhoto();
            else if (action == "Album") photo = await configMedia.PickPhoto();
            // IsBusy is released before the upload starts, so other commands and further picks
            // stay usable while the file is sent.
            IsBusy = false;
            if (!string.IsNullOrEmpty(photo?.Path)) await UploadFile(photo.Path);
        });

        /// <summary>
        /// Items still uploading are not opened, because their UrlIMG is not set until the upload
        /// returns.
        /// </summary>
        public ICommand ClickedCommand => new Command<CameraQLXDModel>(async (item) =>
        {
            if (item.IsUpload || IsBusy) return;
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(item.UrlIMG, false);
            IsBusy = false;
        });

        /// <summary>
        /// The item is removed from the list only after the user confirms.
        /// </summary>
        public ICommand LongClickedCommand => new Command<CameraQLXDModel>(async (item) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            if (await configUserDialog.Confirm("Thông báo", "Bạn có muốn xóa không?", "Có", "Đóng"))
                DanhSachMedia.Remove(item);
            IsBusy = false;
        });

        public ICommand SubmitCommand => new Command(async () =>
        {
            // Nothing is submitted until the report detail has loaded.
            if (IsBusy || ChiTietViPham == null) return;
            IsBusy = true;
            configUserDialog.ShowLoading();
            try
            {
                // Checks run in order: content first, then at least one file, then no file still
                // uploading. Each early return still passes through finally, which hides the
                // loading dialog and clears IsBusy.
                if (string.IsNullOrWhiteSpace(ParamService.NoiDungXuLy))
                {
                    configUserDialog.Toast("Chưa nhập nội dung", 2000, 3, StyleMessageToast.WARNING);
                    return;
                }
                if (DanhSachMedia.Count == 0)
                {
                    configUserDialog.Toast("Vui lòng đính kèm thêm tập tin", 2000, 3, StyleMessageToast.WARNING);
                    return;
                }
                if (DanhSachMedia.Any(x => x.IsUpload))
                {
                    configUserDialog.Toast("Tệp đính kèm đang được tải", 2000, 3, StyleMessageToast.WARNING);
                    return;
                }
                // Every address is followed by "@", so the addresses a and b become "a@b@". This
                // is the same separator used to split the report's own file list.
                ParamService.TepDinhKemXuLy = string.Concat(DanhSachMedia.Select(x => x.UrlIMG + "@"));
                // Identity fields are filled just before sending, from the loaded report, the
                // chosen decision and the current user.
                ParamService.ViPhamXayDungID = ChiTietViPham.ID;
                ParamService.QuyetDinhID = quyetDinhID;
                ParamService.MaLoaiViPham = ChiTietViPham.MaLoaiViPham;
                ParamService.CanBoXuLy = configData.GetUserName();
                ParamService.TenCanBoXuLy = configData.GetFullName();
                ParamService.MaDonVi = configData.GetMaDonVi();
                ParamService.DonViID = configData.GetDonViID();
                ParamService.UserID = configData.GetUserID();
                // The result is nullable; only true counts as success, and both false and null
                // show the failure toast.
                bool? result = await XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_ThiHanhQuyetDinh(ParamService);
                if (result == true)
                {
                    configUserDialog.Toast("Lưu thành công", 2000, 3, StyleMessageToast.SUCCESS);
                    var nav = new NavigationParameters();
                    // Refresh_Page tells the page navigated back to that it should reload its
                    // list.
                    nav.Add("Refresh_Page", true);
                    await NavigationService.NavigateBackAsync(nav);
                }
                else
                {
                    configUserDialog.Toast("Lưu không thành công", 2000, 3, StyleMessageToast.FAIL);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the user sees no message, and finally still clears
                // the busy state.
                WriteLogApp.ExceptionLog(ex, "ThiHanhQuyetDinhViewModel", "SubmitCommand");
            }
            finally
            {
                configUserDialog.HideLoading();
                IsBusy = false;
            }
        });

        public ThiHanhQuyetDinhViewModel(INavigationService navigationService,
                                         ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
                                         IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
                                         IConfigHttpService configHttpService,
                                         IConfigUserDialog configUserDialog,
                                         IConfigUtils configUtils,
                                         IConfigMedia configMedia,
                                         IConfigData configData) : base(navigationService)
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
            this.configData = configData;
            // The enforcement date defaults to the moment the view model is built.
            ParamService = new XuLy_PhanAnhVPXD_ThiHanhQuyetDinh_Param { NgayXuLy = DateTime.Now };
            DanhSachMedia = new ObservableCollection<CameraQLXDModel>();
        }

        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Loading happens only on a new navigation with ViPhamID, so coming back to this page
            // keeps its state.
            if (navigationType == NavigationType.New && parameters.ContainsKey(VIPHAMID_PARAM))
            {
                if (parameters.ContainsKey(QUYETDINHITEM_PARAM))
                    QuyetDinhItem = parameters[QUYETDINHITEM_PARAM];
                if (parameters.ContainsKey(QUYETDINHID_PARAM))
                    quyetDinhID = (parameters[QUYETDINHID_PARAM] as long?) ?? 0;
                // The unboxing cast requires ViPhamID to be stored as a long.
                var chiTiet = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh((long)parameters[VIPHAMID_PARAM]);
                if (chiTiet != null)
                {
                    // The report's file string is split on "@", and each piece is prefixed with
                    // the file base address.
                    chiTiet.ListURLFilePhanAnh = configUtils.SplitStringToListFile(chiTiet.UrlFilePhanAnh, new string[] { "@" }, "https://qlxd.example/app/SourceWeb/");
                    ChiTietViPham = chiTiet;
                    // The last entry is taken as the current decision; a null or empty list gives
                    // null and leaves both fallbacks unused.
                    var quyetDinh = chiTiet.ListThongTinQuyetDinh?.LastOrDefault();
                    if (QuyetDinhItem == null) QuyetDinhItem = quyetDinh;
                    if (quyetDinhID == 0 && quyetDinh != null) quyetDinhID = quyetDinh.QuyetDinhID;
                }
            }
            // The base handler runs after loading, whichever branch was taken.
            await base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Shows the file at once and sends it to the file store; it is dropped when the store
        /// gives no address back.
        /// </summary>
        private async Task UploadFile(string pathFile)
        {
            // The name is "PhanAnhVPXD_", then a 17-digit timestamp, then the text after the
            // path's last dot, as in "PhanAnhVPXD_<17 digits>.jpg". A path with no dot puts the
            // whole path in as the extension.
            var camera = new CameraQLXDModel
            {
                TenFile = "PhanAnhVPXD_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + pathFile.Split('.').Last(),
                IMGShow = pathFile,
                PathFile = pathFile,
                IsUpload = true,
            };
            // The item is added before the upload with IsUpload true, so the thumbnail appears at
            // once with its progress bar.
            DanhSachMedia.Add(camera);
            // The unit ID is sent as a form field alongside the file.
            var param = new Dictionary<string, string> { { "donViID", configData.GetDonViID().ToString() } };
            string url = await configHttpService.PostUploadFileAsync("https://qlxd.example/app/Service_QLXD/api/UploadFileAlfrescoFTP", camera.TenFile, pathFile, param);
            // IsUpload is cleared on both outcomes, so the item stops blocking submit.
            camera.IsUpload = false;
            if (!string.IsNullOrEmpty(url))
            {
                camera.UrlIMG = url;
            }
            else
            {
                // A failed upload removes the item, so it never reaches the joined address list.
                DanhSachMedia.Remove(camera);
                configUserDialog.Toast("Tải tập tin không thành công!", 2000, 2, StyleMessageToast.FAIL);
            }
        }
    }
}
