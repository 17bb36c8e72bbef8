/*
 * Collects report text and photos for one record whose ID arrives as a navigation parameter,
 * uploads each photo as soon as it is added, then submits the report. Camera capture and
 * multi-file picking both add a placeholder CameraModel with a fresh PicID and IsUpload set. They
 * then either fill UrlIMG and IMGShow from the upload result or remove the placeholder.
 * MediaSelect opens a viewer over the uploaded items or deletes one. GoSaveCommnand refuses to
 * submit until every item has finished uploading, then sends the report, pushes a notification,
 * broadcasts the ID and navigates back. OnNavigationAsync must run first so that _viphamid is set
 * before saving.
 */
using JalleVia.Commons;
using JalleVia.Interfaces;
using JalleVia.Models.Media;
using JalleVia.Models.VPTT;
using JalleVia.Services;
using JalleVia.ViewModels.Modal;
using NugetNavigation;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Settings;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.XuLy
{
    public class XuLyTaiChoViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields for the bound properties NoiDungBC and LyDoHuy; each setter goes through
        /// SetProperty.
        /// </summary>
        public string _noiDungBC;
        public string _lyDoHuy;

        public string NoiDungBC
        {
            get => _noiDungBC;
            set => SetProperty(ref _noiDungBC, value);
        }
        public string LyDoHuy
        {
            get => _lyDoHuy;
            set => SetProperty(ref _lyDoHuy, value);
        }
        /// <summary>
        /// Each read of the property builds a new Command. Its string parameter loai is ignored;
        /// the command only makes sure the list exists and opens the source chooser.
        /// </summary>
        public Command ChupHinhBBCommnand
        {
            get
            {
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

        /// <summary>
        /// Set from the ViPhamID navigation parameter and sent both with the report and in the push
        /// notification.
        /// </summary>
        private string _viphamid;
        /// <summary>
        /// When true, saving runs one extra navigation step before going back.
        /// </summary>
        private bool _isChiTiet;
        /// <summary>
        /// Counter that only increases and is never reset here, so each placeholder added during
        /// this view model's life gets a distinct PicID.
        /// </summary>
        private int stthinh;
        public XuLyTaiChoViewModel(NugetNavigation.INavigationService navigationService) : base(navigationService)
        {
            DanhSachMedia = new ObservableCollection<CameraModel>();
        }

        /// <summary>
        /// IsChiTiet is read only when ViPhamID is present. The (bool) cast throws if the value is
        /// not a boxed bool, and the exception is logged and rethrown.
        /// </summary>
        public override Task OnNavigationAsync(NugetNavigation.INavigationParameters parameters, NugetNavigation.NavigationType navigationType)
        {
            try
            {
                if (parameters.ContainsKey("ViPhamID"))
                {
                    _viphamid = parameters["ViPhamID"].ToString();
                    if (parameters.ContainsKey("IsChiTiet"))
                    {
                        _isChiTiet = (bool)(parameters["IsChiTiet"]);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #region"PhầnMedia"
        private ObservableCollection<CameraModel> _danhSachMedia;
        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set => SetProperty(ref _danhSachMedia, value);
        }

        /// <summary>
        /// A cancel or a dismissed sheet matches no action case, so nothing happens.
        /// </summary>
        private async void Cam()
        {
            string action = await App.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
            switch (action)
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

        /// <summary>
        /// The counter is raised before the camera opens, so a cancelled capture still uses up an
        /// ID. For example, IDs 1 and 2 may be followed by 4.
        /// </summary>
        private async void TakePhoto()
        {
            try
            {
                stthinh++;
                MediaFile CamRes = await App._common.TakePhoto();
                if (CamRes != null)
                {
                    DanhSachMedia.Add(new CameraModel() { PicID = stthinh, IMGShow = "camera.png" });
                    // Finds the placeholder just added by its PicID. The break is needed because
                    // XoaMedia may remove an item, and continuing a foreach over a changed
                    // ObservableCollection would throw.
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            MessagingCenter.Send("true", "VisibleDSMedia");
                            item.IsUpload = true;
                            // A null folder is passed here, while album uploads pass "VPTT".
                            var upload = await App._connectAPI.UploadFile(CamRes.Path, null, false);
                            if (!string.IsNullOrEmpty(upload))
                            {
                                // The first character of the returned server path is dropped. For
                                // example, "/a.jpg" is stored as "a.jpg", and the display URL is
                                // Url_Web plus that relative path. If the upload returns nothing,
                                // the placeholder is removed.
                                item.IMGShow = App._connectAPI.Url_Web + upload.Substring(1, upload.Length - 1);
                                item.UrlIMG = upload.Substring(1, upload.Length - 1);
                                item.IsUpload = false;
                            }
                            else
                            {
                                XoaMedia(item);
                            }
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

        /// <summary>
        /// Taps on items still uploading are ignored, so an item cannot be viewed or deleted
        /// mid-upload.
        /// </summary>
        public Command MediaSelect
        {
            get
            {
                return new Command<CameraModel>(async ItemMedia =>
                {
                    if (ItemMedia.IsUpload)
                    {
                        return;
                    }
                    // The position is taken among uploaded items only, matching the viewer's list.
                    int pos = DanhSachMedia.Where(x => !string.IsNullOrEmpty(x.UrlIMG)).ToList().IndexOf(ItemMedia);
                    string action = await App.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
                    switch (action)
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
        /// <summary>
        /// Files are handled one at a time. Each upload is awaited before the next placeholder is
        /// added, so at most one album item is uploading at once.
        /// </summary>
        private async void MultipleAlbum()
        {
            var fileData = await App._common.SelectMultiFile("", 5000);
            if (fileData?.Count > 0)
            {
                MessagingCenter.Send("true", "VisibleDSMedia");
                for (int i = 0; i < fileData.Count(); i++)
                {
                    stthinh++;
                    DanhSachMedia.Add(new CameraModel() { PicID = stthinh, IMGShow = "camera.png" });
                    for (int j = 0; j < DanhSachMedia.Count; j++)
                    {
                        if (DanhSachMedia[j].PicID == stthinh)
                        {
                            CameraModel media = DanhSachMedia[j];
                            media.IsUpload = true;
                            string _att = string.Empty;
                            try
                            {
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                // On Android the platform service supplies a new file path for the
                                // picked file. That path is uploaded and then cleared; other
                                // platforms upload and clear the picked path directly.
                                var newSrc = DependencyService.Get<ISelectMultiMedia>().NewFilePart(fileData[i].Path);
                                _att = await App._connectAPI.UploadFile(newSrc, "VPTT", false);
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(newSrc);
                            }
                            else
                            {
                                _att = await App._connectAPI.UploadFile(fileData[i].Path, "VPTT", false);
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(fileData[i].Path);
                            }
                            }
                            catch (Exception ex)
                            {
                                // An IO error counts as an upload that returned nothing.
                                Console.WriteLine(ex);
                            }
                            if (!string.IsNullOrEmpty(_att))
                            {
                                // The same leading-character strip as the camera path, but UrlIMG
                                // is set first and IMGShow is built from it.
                                media.UrlIMG = _att.Substring(1, _att.Length - 1);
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
        /// <summary>
        /// Builds full URLs for uploaded items only, in collection order, so pos from MediaSelect
        /// indexes this list. For example, with A uploaded, B uploading and C uploaded, tapping C
        /// gives pos 1 in [A, C].
        /// </summary>
        private async void XemMedia(int pos)
        {
            NugetNavigation.NavigationParameters parameterModal = new NugetNavigation.NavigationParameters();
            List<string> lstIMG = new List<string>();
            if (DanhSachMedia != null)
            {
                foreach (CameraModel item in DanhSachMedia)
                {
                    if (!string.IsNullOrEmpty(item.UrlIMG))
                    {
                        lstIMG.Add(App._connectAPI.Url_Web + item.UrlIMG);
                    }
                }
            }

            parameterModal.Add("ImgURL", lstIMG);
            parameterModal.Add("Loai", "Obj");
            parameterModal.Add("Pos", pos);
            await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), parameterModal);
        }
        /// <summary>
        /// Matches by PicID rather than by reference. When the last item goes, "NullMedia" is sent
        /// so listeners can react to an empty list.
        /// </summary>
        private void XoaMedia(CameraModel pic)
        {
            for (int i = 0; i < DanhSachMedia.Count; i++)
            {
                if (DanhSachMedia[i].PicID == pic.PicID)
                {
                    DanhSachMedia.RemoveAt(i);
                    if (DanhSachMedia.Count() == 0)
                        MessagingCenter.Send("", "NullMedia");
                }
            }
        }
        #endregion
        /// <summary>
        /// IsBusy blocks a second tap while a save is running. The checks run in order: report
        /// text, at least one photo, then every photo fully uploaded.
        /// </summary>
        public Command GoSaveCommnand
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
                    ICommon _common = new Common();
                    try
                    {
                        _common.ShowLoading("Đang xử lý");
                        string strimg = null;
                        // Null and empty report text are both rejected here.
                        if (string.IsNullOrEmpty(NoiDungBC))
                        {
                            await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa nhập nội dung", "Đóng");
                        }
                        else if (DanhSachMedia.Count == 0)
                        {
                            await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa chụp hình", "Đóng");
                        }
                        else if (DanhSachMedia.Any(x => x == null || x.IsUpload || string.IsNullOrEmpty(x.UrlIMG)))
                        {
                            await Application.Current.MainPage.DisplayAlert("Thông báo", "Hình ảnh chưa tải lên xong", "Đóng");
                        }
                        else
                        {
                            foreach (var item in DanhSachMedia)
                            {
                                if (item != null)
                                {
                                    strimg += item.UrlIMG + "@";
                                }
                            }
                            XuLyBaoCao a = await App._connectAPI.NoiDungBaoCao(_viphamid, App._appSetting.UserName, App._appSetting.FullName, NoiDungBC, "5", strimg);
                            // A null result means the report was not accepted, and the user stays
                            // on the page.
                            if (a != null)
                            {
                                List<string> _push = new List<string>();
                                // The push goes only to the single token returned in the report
                                // response, with that response's ViTri.
                                _push.Add(a.Token);
                                await App._connectAPI.PushNotifiAsync(_push, "Phản ánh của bạn đã được xử lý!", a.ViTri, _viphamid, "SXL");
                                // Subscribers to "_itemBienBan" receive the record ID so they can
                                // react to the submission.
                                MessagingCenter.Send(_viphamid, "_itemBienBan");
                                await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                                _common.HideLoading();
                                // Only when opened with IsChiTiet does this extra navigation call
                                // run before the normal back navigation.
                                if (_isChiTiet)
                                {
                                    await NavigationService.NavigateToAsyncWithPage(null, 2);
                                }
                                await NavigationService.NavigateBackAsync();
                            }
                            else
                            {
                                _common.HideLoading();
                                await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa gửi được", "Đóng");
                            }
                        }

                        // Also hides the loading indicator after any validation alert; on the
                        // success and failure paths it was already hidden above.
                        _common.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                        Console.WriteLine(ex);
                    }
                    // Reached after both success and a caught exception, so the command can run
                    // again.
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Unsubscribes this instance from both media message names after the base cleanup.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string>(this, "NullMedia");
            MessagingCenter.Unsubscribe<string>(this, "VisibleDSMedia");
        }
    }

}
