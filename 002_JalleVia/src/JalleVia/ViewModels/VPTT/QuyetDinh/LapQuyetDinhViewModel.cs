/*
 * Backs a screen where a user files a decision on a violation record. On navigation it starts
 * loading the decision-type list and, when given a ViPhamID, the violation detail, whose image
 * paths are prefixed with the web base URL. The user attaches photos from the camera or album.
 * Each photo first becomes a placeholder in DanhSachMedia, flagged IsUpload while its upload runs,
 * and is then filled with the server path or removed. Sending checks the inputs, joins the
 * uploaded paths with '@' into FileQD, posts the decision, broadcasts the violation ID through
 * MessagingCenter, pushes a notification and navigates back.
 */
using JalleVia.Models.Media;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Modal;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using NugetNavigation;
using System.IO;
using System.Collections.Generic;
using Xamarin.Essentials;
using JalleVia.Commons;

namespace JalleVia.ViewModels.VPTT.QuyetDinh
{
    public class LapQuyetDinhViewModel : ViewModelBase
    {
        /// <summary>
        /// Read from the "IsChiTiet" navigation parameter; when true, a successful send calls
        /// NavigateToAsyncWithPage(null, 2) before NavigateBackAsync.
        /// </summary>
        bool _isChiTiet = false;
        /// <summary>
        /// Backing field for IsQuanTam, set from the detail's QuanTam on load and from the result
        /// of QuanTamCommnand.
        /// </summary>
        bool _isQuanTam;
        public LapQuyetDinhViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Starts as an empty collection so the photo methods can call Add without a null
            // check; ChupHinhBBCommnand recreates it if it was set to null later.
            DanhSachMedia = new ObservableCollection<CameraModel>();
            _common = App._common;
        }


        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // GetQuyetDinh and GetChiTietVP are async void, so they are started but not awaited;
            // this method returns before their data arrives, and the bound properties fill in
            // later through SetProperty notifications.
            GetQuyetDinh();

            if (parameters.ContainsKey("ViPhamID"))
            {                
                    GetChiTietVP(parameters["ViPhamID"].ToString());
                // IsChiTiet is read only when ViPhamID is present, and its value must be a boxed
                // bool for the cast to succeed.
                if (parameters.ContainsKey("IsChiTiet"))
                {
                    _isChiTiet = (bool)parameters["IsChiTiet"];
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private ICommon _common;

        #region property

        private ViPhamDetail _chitietVP;
        public ViPhamDetail ChitietVP
        {
            get { return _chitietVP; }
            set { SetProperty(ref _chitietVP, value); }
        }
        /// <summary>
        /// Defaults to the current local time; only the date part is sent, formatted as yyyy-MM-dd,
        /// and NgayQD must hold a value when sending because .Value is read.
        /// </summary>
        private DateTime? _ngayQD = DateTime.Now;
        public DateTime? NgayQD
        {
            get { return _ngayQD; }
            set { SetProperty(ref _ngayQD, value); }
        }
        private ObservableCollection<LoaiQuyetDinh> dMQuyetDinh;
        public ObservableCollection<LoaiQuyetDinh> DMQuyetDinh
        {
            get { return dMQuyetDinh; }
            set { SetProperty(ref dMQuyetDinh, value); }
        }
        private LoaiQuyetDinh _quyetDinhItem;
        public LoaiQuyetDinh QuyetDinhItem
        {
            get { return _quyetDinhItem; }
            set { SetProperty(ref _quyetDinhItem, value); }
        }
        private string _noiDungQD;
        public string NoiDungQD
        {
            get { return _noiDungQD; }
            set { SetProperty(ref _noiDungQD, value); }
        }
        #endregion

        #region command

        public Command XemMediaCommand
        {
            get
            {
                // The tapped object is read dynamically for "Vitri", used as the start position,
                // while the gallery list is built from the detail's three URLs, which GetChiTietVP
                // has already prefixed with Url_Web; empty URLs are skipped.
                return new Command<object>(async (url) =>
                {
                    try
                    {
                        // IsBusy keeps a second tap from opening the viewer twice and is reset on
                        // both the success and the exception path.
                        if (IsBusy) return;
                        IsBusy = true;
                        var parameter = new NavigationParameters();
                        // The cast requires "Vitri" to be an int or null.
                        var ViTri = (int?)App._common.GetValObjDy(url, "Vitri");
                        var Url2 = (string)App._common.GetValObjDy(url, "Url");
                        var ImgList = new List<string>();
                        
                        if (!string.IsNullOrEmpty(ChitietVP?.URL1))
                            ImgList.Add(ChitietVP?.URL1);
                        if (!string.IsNullOrEmpty(ChitietVP?.URL2))
                            ImgList.Add(ChitietVP?.URL2);
                        if (!string.IsNullOrEmpty(ChitietVP?.URL3))
                            ImgList.Add(ChitietVP?.URL3);
                        parameter.Add("ImgURL", ImgList);
                        parameter.Add("Loai", "Link");
                        parameter.Add("Pos", ViTri);
                        await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(parameter);
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        Debugger.Break();
                    }
                });
            }
        }
        public Command ChupHinhBBCommnand
        {
            get
            {
                // Makes sure the media list exists, then opens the camera-or-album chooser through
                // Cam.
                return new Command<string>(loai =>
                {
                    if (DanhSachMedia == null)
                    {
                        DanhSachMedia = new ObservableCollection<CameraModel>();
                    }
                    Cam();
                });
            }
        }
        public bool IsQuanTam
        {
            get { return _isQuanTam; }
            set { SetProperty(ref _isQuanTam, value); }
        }
        public ICommand QuanTamCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    // Does nothing without loaded detail, so ChitietVP.ViPhamID is safe to read
                    // below.
                    if (IsBusy || ChitietVP == null) return;
                    IsBusy = true;

                    // Sends the violation ID, the user ID and the unit ID; a non-null result
                    // counts as success and publishes the ID under "_itemViPham" to subscribers.
                    var quanTam = await App._connectAPI.ViPhamQuanTam(ChitietVP.ViPhamID.ToString(), App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
                    if(quanTam != null)
                    {
                        MessagingCenter.Send<string>(ChitietVP.ViPhamID.ToString(), "_itemViPham");
                        // FirstOrDefault() on an empty result returns null, and then the current
                        // value is kept.
                        IsQuanTam = quanTam.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
                    }

                    IsBusy = false;
                });
            }
        }

        public Command MediaSelect
        {
            get
            {
                // Items still uploading ignore the tap. The index passed to XemMedia matches the
                // viewer list, because every item gets IMGShow ("camera.png" or a URL) when it is
                // created and XemMedia keeps only items with a non-empty IMGShow.
                return new Command<CameraModel>(async ItemMedia =>
                {
                    if (ItemMedia.IsUpload) return;
                    var pos = DanhSachMedia.IndexOf(ItemMedia);
                    // The chosen string is matched exactly; dismissing the sheet returns something
                    // other than the three cases, so nothing happens.
                    var actionSheet = await App.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, new String[] { "Xem", "Xóa" });

                    switch (actionSheet)
                    {
                        case "Xem":
                            XemMedia(pos);
                            break;
                        case "Xóa":
                            XoaMedia(ItemMedia);
                            break;
                        case "Hủy":
                            break;
                    }
                });
            }
        }        


        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async tep =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var parameter = new NavigationParameters();
                    var ImgList = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        foreach (var file in tep.Split('@'))
                        {
                            if (!string.IsNullOrEmpty(file))
                                ImgList.Add(App._connectAPI.Url_Web + file);
                        }
                    }

                    parameter.Add("ImgURL", ImgList);
                    parameter.Add("Loai", "Link");
                    parameter.Add("Pos", 0);

                    await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(parameter);
                    IsBusy = false;
                });
            }
        }

        #endregion

        /// <summary>
        /// Keeps only the first record returned. A null response leaves ChitietVP as a new empty
        /// ViPhamDetail, while an empty list makes FirstOrDefault return null and ChitietVP becomes
        /// null. On an exception the error is logged and ChitietVP keeps its previous value.
        /// </summary>
        private async void GetChiTietVP(string viphamID)
        {
            try
            {
                var ctVP = new ViPhamDetail();
                var _chitietVP = await App._connectAPI.ChiTietViPham(viphamID, null);
                if (_chitietVP != null)
                {
                    ctVP = _chitietVP.FirstOrDefault();
                    if (ctVP != null)
                    {
                        // Each non-empty relative path is turned into an absolute URL once here,
                        // so the viewer commands use the URLs as they are.
                        if (!string.IsNullOrEmpty(ctVP.URL1))
                            ctVP.URL1 = App._connectAPI.Url_Web + ctVP.URL1;
                        if (!string.IsNullOrEmpty(ctVP.URL2))
                            ctVP.URL2 = App._connectAPI.Url_Web + ctVP.URL2;
                        if (!string.IsNullOrEmpty(ctVP.URL3))
                            ctVP.URL3 = App._connectAPI.Url_Web + ctVP.URL3;

                        IsQuanTam = ctVP.QuanTam;
                    }
                }


                ChitietVP = ctVP;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        private async void GetQuyetDinh()
        {
            // A null response keeps the current DMQuyetDinh list.
            var _dmQD = await App._connectAPI.GetDMQuyetDinh();
            if (_dmQD != null)
            {
                DMQuyetDinh = _dmQD;
            }
        }

        #region Nhấn nút gửi tin

        public Command GuiTinCommnand
        {
            get
            {
                // Starts PostDataToServer without waiting for it, so the command returns at once.
                return new Command(() =>
                {
                    PostDataToServer();
                });
            }
        }
        private async void PostDataToServer()
        {
            try
            {
                // The loading indicator is shown before any check, so every exit path below must
                // hide it; the final HideLoading covers the validation branches.
                _common.ShowLoading("Đang xử lý");
                // The checks run in a fixed order and only the first missing input is reported.
                // NoiDungQD is tested for null or empty, so an empty string is refused too.
                if (string.IsNullOrEmpty(ChitietVP.SoQD))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa nhập số quyết định", "Đóng");
                }
                else if (DanhSachMedia == null || DanhSachMedia.Count == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa chụp hình biên bản", "Đóng");
                }
                else if (DanhSachMedia.Any(x => x == null || x.IsUpload || string.IsNullOrEmpty(x.UrlIMG)))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Hình ảnh chưa tải lên xong", "Đóng");
                }
                else if (QuyetDinhItem == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa chọn loại quyết định", "Đóng");
                }
                else if (string.IsNullOrEmpty(NoiDungQD))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa nhập nhập nội dung", "Đóng");
                }
                else
                {
                    ChitietVP.FileQD = null;
                    if (DanhSachMedia != null)
                    {
                        foreach (var item in DanhSachMedia)
                        {
                            if (item != null)
                            {
                                ChitietVP.FileQD += item.UrlIMG + "@";
                            }
                        }
                    }

                    // Arguments go in the order violation ID, user name, content, decision number,
                    // unit ID, decision type ID, file list, date; a non-null result is treated as
                    // success.
                    var quanTam = await App._connectAPI.GuiQuyetDinh(ChitietVP.ViPhamID.ToString(), App._appSetting.UserName, NoiDungQD, ChitietVP.SoQD, App._appSetting.DonViID.ToString(), QuyetDinhItem.ID.ToString(), ChitietVP.FileQD, NgayQD.Value.ToString("yyyy-MM-dd"));
                    if (quanTam != null)
                    {
                        MessagingCenter.Send<string>(ChitietVP.ViPhamID.ToString(), "_itemQuyetDinh");
                        // The push goes to the single token returned with the result, carrying its
                        // ViTri, the violation ID and the type "LQD".
                        var tokens = new List<string>();
                        tokens.Add(quanTam.Token);
                        await App._connectAPI.PushNotifiAsync(tokens, "Có phản hồi", quanTam.ViTri, ChitietVP.ViPhamID.ToString(), "LQD");

                        // Hidden before the alert so the indicator does not cover the success
                        // message.
                        _common.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");

                        if (_isChiTiet)
                        {
                            // Reached only when the screen was opened with IsChiTiet true; the
                            // extra navigation runs before the back step.
                            await NavigationService.NavigateToAsyncWithPage(null, 2);
                        }
                        await NavigationService.NavigateBackAsync();

                    }
                    else
                    {
                        _common.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin không thành công", "Đóng");
                    }
                }
                _common.HideLoading();
            }
            catch (Exception ex)
            {
                _common.HideLoading();
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region Hàm chụp hình
        /// <summary>
        /// chụp hình biên bản
        /// </summary>
        private int stthinh;
        ObservableCollection<CameraModel> _danhSachMedia;
        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { SetProperty(ref _danhSachMedia, value); }
        }
        private async void Cam()
        {
            // "Hủy" or a dismissed sheet matches no action, so nothing is added.
            var actionSheet = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, new String[] { "Chụp hình", "Album" });

            switch (actionSheet)
            {
                case "Chụp hình":
                    TakePhoto();
                    break;
                case "Album":
                    MultipleAlbum();
                    break;
                case "Hủy":
                    break;
            }
        }

        private async void TakePhoto()
        {
            try
            {
                // The counter moves before the camera opens, so a cancelled capture uses up a
                // number; this only leaves gaps in PicID.
                stthinh++;
                var CamRes = await _common.TakePhoto();
                if (CamRes != null)
                {
                    // A placeholder showing "camera.png" is added first so the list shows the
                    // photo while it uploads.
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            // Published before the upload so subscribers can show the media list
                            // at once.
                            MessagingCenter.Send<string>("true", "VisibleDSMedia");
                            item.IsUpload = true;

                            // If the upload returns null or empty, the placeholder is removed.
                            var rs = await App._connectAPI.UploadFile(CamRes.Path, null, false);
                            if (!string.IsNullOrEmpty(rs))
                            {
                                // The first character of the returned path is dropped: "/a.jpg"
                                // gives UrlIMG "a.jpg" and IMGShow Url_Web + "a.jpg". Clearing
                                // IsUpload then lets MediaSelect and PostDataToServer accept the
                                // item.
                                item.IMGShow = App._connectAPI.Url_Web + rs.Substring(1, rs.Length - 1);
                                item.UrlIMG = rs.Substring(1, rs.Length - 1);
                                item.IsUpload = false;
                            }
                            else
                            {
                                XoaMedia(item);
                            }
                            // Only the placeholder just added is processed, so the search stops at
                            // the first match.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private async void MultipleAlbum()
        {
            // Returns the picked files; a null or empty result adds nothing.
            IList<MediaFile_Custom> fileData = await App._common.SelectMultiFile("", 5000);
            if (fileData?.Count > 0)
            {
                MessagingCenter.Send<string>("true", "VisibleDSMedia");
                // Files are handled one at a time, each getting its own placeholder and awaited
                // upload before the next file starts.
                for (int i = 0; i < fileData.Count(); i++)
                {
                    stthinh++;
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });

                    for (int j = 0; j < DanhSachMedia.Count; j++)
                    {
                        if (DanhSachMedia[j].PicID == stthinh)
                        {
                            CameraModel media = DanhSachMedia[j];
                            media.IsUpload = true;
                            var rs = string.Empty;
                            try
                            {
                            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                            {
                                // On Android the platform service creates a new file from the
                                // picked path, that file is uploaded to the "VPTT" folder, and
                                // then it is cleared.
                                var newpart = DependencyService.Get<JalleVia.Interfaces.ISelectMultiMedia>().NewFilePart(fileData[i].Path);
                                rs = await App._connectAPI.UploadFile(newpart, "VPTT", false);
                                DependencyService.Get<JalleVia.Interfaces.ISelectMultiMedia>().ClearFiles(newpart);
                            }
                            else
                            {
                                // On other platforms the picked path is uploaded directly and then
                                // passed to ClearFiles.
                                rs = await App._connectAPI.UploadFile(fileData[i].Path, "VPTT", false);
                                DependencyService.Get<JalleVia.Interfaces.ISelectMultiMedia>().ClearFiles(fileData[i].Path);
                            }
                            }
                            catch (Exception ex)
                            {
                                // An IO error counts as an upload that returned nothing.
                                Console.WriteLine(ex);
                            }

                            if (!string.IsNullOrEmpty(rs))
                            {
                                // Same path handling as TakePhoto: the leading character is
                                // removed and Url_Web is prefixed for display.
                                media.UrlIMG = rs.Substring(1, rs.Length - 1);
                                media.IMGShow = App._connectAPI.Url_Web + media.UrlIMG;
                                media.IsUpload = false;
                            }
                            else
                            {
                                XoaMedia(media);
                            }
                            break;
                        }
                    }
                }
            }
        }
        private async void XemMedia(int pos)
        {
            // Shows all list images with Loai "Obj", opening at pos, the tapped item's index in
            // DanhSachMedia.
            var parameter = new NavigationParameters();
            var ImgList = new List<string>();

            if (DanhSachMedia?.Count > 0)
            {
                foreach (var item in DanhSachMedia)
                {
                    if (!string.IsNullOrEmpty(item.IMGShow))
                    {
                        ImgList.Add(item.IMGShow);
                    }
                }
            }
            parameter.Add("ImgURL", ImgList);
            parameter.Add("Loai", "Obj");
            parameter.Add("Pos", pos);

            await NavigationService.NavigateToAsync<Modal_ViewMediaViewModel>(parameter);
        }
        /// <summary>
        /// Matches by PicID rather than by reference, so an item is found even if it is a different
        /// instance with the same number. "NullMedia" is published when the list becomes empty.
        /// </summary>
        private void XoaMedia(CameraModel pic)
        {
            for (int i = 0; i < DanhSachMedia.Count; i++)
            {
                if (DanhSachMedia[i].PicID == pic.PicID)
                {
                    DanhSachMedia.RemoveAt(i);
                    if (DanhSachMedia.Count() == 0)
                    {
                        MessagingCenter.Send<string>("", "NullMedia");
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Unsubscribes this instance from the "TepTinQD", "NullMedia" and "VisibleDSMedia" message
        /// names after the base cleanup.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string, string>(this, "TepTinQD");
            MessagingCenter.Unsubscribe<string>(this, "NullMedia");
            MessagingCenter.Unsubscribe<string>(this, "VisibleDSMedia");
        }
    }
}
