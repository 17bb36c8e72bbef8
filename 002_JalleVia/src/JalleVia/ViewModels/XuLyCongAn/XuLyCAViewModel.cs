/*
 * Backs a screen where the user writes a follow-up report for one violation record, attaches
 * images and sends both to the server. On navigation it reads the ViPhamID parameter, loads that
 * record's saved report text and image paths, and rebuilds the media list from them. New images
 * come from the camera or a multi-picker. Each gets a placeholder entry keyed by the shared
 * counter stthinh, is uploaded, and then stores its server path. Saving joins the stored paths
 * with '@', posts them with the text, pushes a notification to the token the server returns and
 * navigates back. MessagingCenter messages tell the view when the media list should be shown or
 * has become empty.
 */
using System;
using JalleVia.Models.VPTT;
using System.Collections.ObjectModel;
using Prism.Navigation;
using Prism.Common;
using JalleVia.Commons.Settings;
using JalleVia.Commons;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using Plugin.Media.Abstractions;
using System.Diagnostics;
using Microsoft.AppCenter.Crashes;
using JalleVia.Services;

namespace JalleVia.ViewModels.XuLyCongAn
{
    public class XuLyCAViewModel : ViewModelBase
    {
        private string _noiDungBC;
        private string _lyDoHuy;
        private string _viphamid;
        /// <summary>
        /// Running counter used as PicID for every entry added to DanhSachMedia, whether it comes
        /// from loading, the camera or the album. It only ever increases, so PicIDs stay distinct
        /// within one instance, and each add method uses the PicID to find its own entry again
        /// after an await.
        /// </summary>
        private int stthinh;
        ObservableCollection<CameraModel> _danhSachMedia;
        string _destFile = string.Empty;
        /// <summary>
        /// The media list is created here so that the load started from OnNavigatedTo and the add
        /// methods can call Add on it at once.
        /// </summary>
        public XuLyCAViewModel(INavigationService navigationService,ICommon common,IAppSettings appSettings)
         : base(navigationService, common, appSettings)
        {
            DanhSachMedia = new ObservableCollection<CameraModel>();
        }

        public string NoiDungBC
        {
            get { return _noiDungBC; }
            set { SetProperty(ref _noiDungBC, value); }
        }

        public string LyDoHuy
        {
            get { return _lyDoHuy; }
            set { SetProperty(ref _lyDoHuy, value); }
        }

        /// <summary>
        /// Each read of the property builds a new command. Its string parameter is ignored, and its
        /// only action is opening the source chooser.
        /// </summary>
        public Command ChupHinhBBCommnand
        {
            get
            {
                return new Command<string>(loai =>
                {
                    // Recreates the list if it has been set to null, because Cam and the add
                    // methods call Add on it without checking.
                    if (DanhSachMedia == null)
                    {
                        DanhSachMedia = new ObservableCollection<CameraModel>();
                    }

                    Cam();

                });
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Without a ViPhamID parameter nothing is loaded and _viphamid stays null, which is
            // then the ID that GoSaveCommnand sends.
            if (parameters.ContainsKey("ViPhamID"))
            {
                _viphamid = parameters["ViPhamID"]?.ToString();
                // GetChiTietVP is async void and is not awaited, so the text and the list fill in
                // after OnNavigatedTo has returned.
                GetChiTietVP(_viphamid);
            }
        }

        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { SetProperty(ref _danhSachMedia, value); }
        }

        private async void Cam()
        {
            // Returns the text of the tapped button, or the cancel text. Only the exact strings
            // below route to the camera or the multi-picker; any other result does nothing.
            var action = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
            switch (action)
            {
                case "Hủy":
                    break;
                case "Chụp hình":
                    TakePhoto();
                    break;
                case "Album":
                    MultipleAlbum();
                    break;
            }
        }

        private async void TakePhoto()
        {
            try
            {
                // The counter advances before the camera opens, so it moves on even when no photo
                // is returned.
                stthinh += 1;
                var CamRes = await _common.TakePhoto();

                if (CamRes is null)
                    return;
                // The placeholder shows the local image camera.png until the upload replaces
                // IMGShow.
                DanhSachMedia.Add(new CameraModel()
                {
                    PicID = stthinh,
                    IMGShow = "camera.png",
                });
                // Finds the entry just added by its PicID. Setting IsUpload to true makes
                // MediaSelect ignore taps on it while the upload runs.
                foreach (var dsphanh in DanhSachMedia)
                {
                    if (dsphanh.PicID == stthinh)
                    {
                        MessagingCenter.Send("true", "VisibleDSMedia");
                        dsphanh.IsUpload = true;
                        string strURl = await _connectAPI.UploadFile(CamRes.Path);
                        if (!string.IsNullOrEmpty(strURl))
                        {
                            // Substring drops the first character of the returned path, so
                            // "/abc.jpg" becomes "abc.jpg". That value is appended to Url_Web for
                            // display and kept on its own in UrlIMG for saving. On an empty result
                            // the placeholder stays and IsUpload remains true.
                            dsphanh.IMGShow = _connectAPI.Url_Web + strURl.Substring(1, strURl.Length - 1);
                            dsphanh.UrlIMG = strURl.Substring(1, strURl.Length - 1);
                            dsphanh.IsUpload = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Same flow as TakePhoto, but the single image comes from _common.PickPhoto.
        /// </summary>
        private async void PhotoAlbum()
        {
            try
            {
                stthinh += 1;
                var CamRes = await _common.PickPhoto();
                if (CamRes is null)
                    return;

                DanhSachMedia.Add(new CameraModel()
                {
                    PicID = stthinh,
                    IMGShow = "camera.png",
                });

                foreach (var dsphanh in DanhSachMedia)
                {
                    if (dsphanh.PicID == stthinh)
                    {
                        MessagingCenter.Send("true", "VisibleDSMedia");
                        dsphanh.IsUpload = true;
                        string strURl = await _connectAPI.UploadFile(CamRes.Path);
                        if (!string.IsNullOrEmpty(strURl))
                        {
                            dsphanh.IMGShow = _connectAPI.Url_Web + strURl.Substring(1, strURl.Length - 1);
                            dsphanh.UrlIMG = strURl.Substring(1, strURl.Length - 1);
                            dsphanh.IsUpload = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

        public Command MediaSelect
        {
            get
            {
                return new Command<CameraModel>(async (ItemMedia) =>
                {
                    // Entries still uploading cannot be viewed or removed.
                    if (ItemMedia.IsUpload)
                        return;
                    // pos is the index in the full list, and XemMedia passes it to the viewer
                    // unchanged.
                    int pos = DanhSachMedia.IndexOf(ItemMedia);
                    var action = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
                    switch (action)
                    {
                        case "Hủy":
                            break;
                        case "Xem":
                            XemMedia(pos);
                            break;
                        case "Xóa":
                            XoaMedia(ItemMedia);
                            break;

                    }
                });
            }
        }

        async void MultipleAlbum()
        {
            try
            {
                IList<MediaFileResult> fileData = await DependencyService.Get<IMultiMediaPickerService>().PickPhotosAsync();

                // The null-conditional comparison is false both for a null result and for an empty
                // list, so in either case nothing is added.
                if (fileData?.Count > 0)
                {
                    MessagingCenter.Send("true", "VisibleDSMedia");
                    // Files are uploaded one at a time. Each upload is awaited before the next
                    // placeholder is added.
                    for (int i = 0; i < fileData.Count(); i++)
                    {
                        stthinh += 1;
                        DanhSachMedia.Add(new CameraModel()
                        {
                            PicID = stthinh,
                            IMGShow = "camera.png",
                        });
                        for (int j = 0; j < DanhSachMedia.Count; j++)
                        {
                            if (DanhSachMedia[j].PicID == stthinh)
                            {
                                var media = DanhSachMedia[j];
                                media.IsUpload = true;
                                // The upload receives both the file path and the file's byte
                                // array.
                                string strURl = await _common.UploadImage_Plus(fileData[i].Path, null, true, fileData[i].DataArray);
                                if (!string.IsNullOrEmpty(strURl))
                                {
                                    // The leading character is stripped as in TakePhoto, and
                                    // IMGShow is then built from the stripped UrlIMG.
                                    media.UrlIMG = strURl.Substring(1, strURl.Length - 1);
                                    media.IMGShow = _connectAPI.Url_Web + media.UrlIMG;
                                    media.IsUpload = false;
                                }
                                else
                                {
                                    // The item is removed by reference, and the loop ends right
                                    // after this match, so shifted indexes are not used.
                                    DanhSachMedia.Remove(media);
                                    _common.Toast("tải ảnh lên không thành công", 2000, 3);
                                }
                                break;
                            }
                        }
                    }
                    // Runs only when files were picked, after every upload has finished or failed.
                    DependencyService.Get<IMultiMediaPickerService>().Clean();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

        async void XemMedia(int pos)
        {
            NavigationParameters nav = new NavigationParameters();
            List<string> lstIMGURL = new List<string>();
            // Null entries and entries with an empty IMGShow are left out of the viewer's URL
            // list.
            foreach (var item in DanhSachMedia)
            {
                if (!string.IsNullOrEmpty(item?.IMGShow))
                {
                    lstIMGURL.Add(item?.IMGShow);
                }
            }
            nav.Add("ImgURL", lstIMGURL);
            nav.Add("Pos", pos);
            await NavigationService.NavigateAsync(new Uri("Modal_ViewMedia", UriKind.Relative), nav);
        }

        /// <summary>
        /// Removes every entry whose PicID matches the tapped item's PicID, and sends NullMedia
        /// once the list is empty.
        /// </summary>
        void XoaMedia(CameraModel pic)
        {
            for (int z = 0; z < DanhSachMedia.Count; z++)
            {
                if (DanhSachMedia[z].PicID == pic.PicID)
                {
                    DanhSachMedia.RemoveAt(z);
                    if (DanhSachMedia.Count() == 0)
                    {
                        MessagingCenter.Send("", "NullMedia");
                    }
                }
            }
        }

        public Command GoSaveCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // The loading indicator is hidden at the end of the try block and also in
                        // the catch block, so it closes whether or not an exception is thrown.
                        _common.ShowLoading("Đang xử lý");
                        string strDSHinhAnh = null;

                        // Null and empty content are both rejected here.
                        if (string.IsNullOrEmpty(NoiDungBC))
                        {
                            await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa nhập nội dung", "Đóng");
                        }
                        else
                        {
                            foreach (var url in DanhSachMedia)
                            {
                                if (url != null)
                                {
                                    strDSHinhAnh += url.UrlIMG + "@";
                                }
                            }
                            var data = await _connectAPI.NoiDungBaoCao(_viphamid, _appSetting.UserName, _appSetting.FullName, NoiDungBC,"19", strDSHinhAnh);
                            // A non-null response counts as success. Its Token is the single
                            // target of the push notification sent next.
                            if (data != null)
                            {
                                await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                                List<string> lsttoken = new List<string>();
                                lsttoken.Add(data.Token);
                                await _connectAPI.PushNotifiAsync(lsttoken, "Có phản hồi", "Phản ánh an ninh trật tự, an toàn giao thông của bạn đã được xử lý!", _viphamid, "VPTT");
                                // Leaves the page only after the success alert is closed and the
                                // notification call has returned.
                                await NavigationService.GoBackAsync(null, false, true);
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa gửi được", "Đóng");
                            }
                        }
                        _common.HideLoading();
                    }
                    catch(System.Exception ex)
                    {
                        _common.HideLoading();
                        Crashes.TrackError(ex);
                        System.Diagnostics.Debugger.Break();
                    }

                });
            }
        }

        private async void GetChiTietVP(string viphamID)
        {
            try
            {
                var item = await _connectAPI.ChiTietViPham(viphamID, _appSetting.UserName);
                if (item != null)
                {
                    // Fills the editor with the report text saved earlier, so saving again resends
                    // it unless it is edited.
                    NoiDungBC = item.NoiDungBaoCaoSauXL;
                    if (!string.IsNullOrEmpty(item.URLBaoCaoSauXL))
                    {
                        // Splitting on '@' reverses the join in GoSaveCommnand. The trailing '@'
                        // leaves an empty last piece, which the check below skips.
                        List<string> lsthinh = item.URLBaoCaoSauXL.Split('@').ToList();
                        foreach (var url in lsthinh)
                        {
                            if (!string.IsNullOrEmpty(url))
                            {
                                stthinh += 1;
                                // Loaded images take fresh PicIDs from the same counter, so later
                                // additions never share an ID with them. They are stored the same
                                // way as uploaded ones: first character dropped, with Url_Web
                                // prefixed for display.
                                DanhSachMedia.Add(new CameraModel()
                                {
                                    PicID = stthinh,
                                    IMGShow = _connectAPI.Url_Web + url.Substring(1, url.Length - 1),
                                    UrlIMG = url.Substring(1, url.Length - 1),
                                    IsUpload = false
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }
        /// <summary>
        /// Removes this instance's MessagingCenter registrations for both message names when the
        /// page is torn down.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string>(this, "NullMedia");
            MessagingCenter.Unsubscribe<string>(this, "VisibleDSMedia");
        }
    }
}
