/*
 * Lets the user attach pictures from the camera or the album, uploads each one, and then submits a
 * text report with the uploaded paths for the record whose ID arrives as "PhanAnhHoSoID". Each
 * picture becomes a CameraModel in DanhSachMedia, tagged with the running counter stthinh. It
 * shows a placeholder while IsUpload is true and switches to the server URL once the upload
 * returns a path; an empty result removes it again. MediaSelect opens a viewer or deletes an item.
 * GoSaveCommnand checks the text and uploads, posts the report, sends a push notification and
 * navigates back. MessagingCenter messages "VisibleDSMedia" and "NullMedia" announce added
 * pictures and an emptied list.
 */
using NugetNavigation;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using JalleVia.Models.VPTT;
using JalleVia.Views.Modal;
using JalleVia.ViewModels.Modal;
using Plugin.Media.Abstractions;
using JalleVia.Models.Media;
using JalleVia.Interfaces;
using System.IO;
using JalleVia.Commons;

namespace JalleVia.ViewModels.XuLyHoSo
{
    public class XuLyPAHSViewModel : ViewModelBase
    {
        /// <summary>
        /// Khai báo thuộc tính
        /// </summary>
        public string _noiDungBC, _lyDoHuy;
        /// <summary>
        /// Record ID taken from navigation; it is sent with the report and used as the
        /// "_itemBienBan" message payload, and stays null until OnNavigationAsync sees the key.
        /// </summary>
        private string _viphamid;
        /// <summary>
        /// Source of PicID values. It only ever increases, so IDs stay distinct within this view
        /// model even after deletions; for example, two album picks followed by one photo give 1, 2
        /// and 3.
        /// </summary>
        private int stthinh = 0;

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
        /// The string argument is not used. The command recreates the list if it is null and then
        /// opens the source chooser.
        /// </summary>
        public Command ChupHinhBBCommnand => new Command<string>((loai) =>
        {
            if (DanhSachMedia == null) DanhSachMedia = new ObservableCollection<CameraModel>();
            Cam();
        });
        private ObservableCollection<CameraModel> _danhSachMedia;
        private string _destFile = string.Empty;

        public XuLyPAHSViewModel(INavigationService navigationService) : base(navigationService)
        {
            DanhSachMedia = new ObservableCollection<CameraModel>();
        }
        /// <summary>
        /// The ID is stored as text via ToString. Any exception is written to the console and
        /// navigation still continues through the base call.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                if (parameters.ContainsKey("PhanAnhHoSoID"))
                {
                    _viphamid = parameters["PhanAnhHoSoID"].ToString();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get => _danhSachMedia;
            set => SetProperty(ref _danhSachMedia, value);
        }

        /// <summary>
        /// The chosen label selects the path. Cancel or any other answer matches no case, so
        /// nothing happens. The upload methods are not awaited, so this returns before they finish.
        /// </summary>
        private async void Cam()
        {
            var action = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
            switch (action)
            {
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
                // The counter advances before the camera opens, so the item added below gets
                // exactly this value as its PicID.
                stthinh++;
                MediaFile CamRes = await App._common.TakePhoto();
                if (CamRes != null)
                {
                    // A placeholder tile is added first so the user sees the picture slot while
                    // the upload runs.
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });
                    // Finds the item just added by its PicID. The break after handling it ends the
                    // loop right after XoaMedia may have changed the collection.
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            MessagingCenter.Send<string>("true", "VisibleDSMedia");
                            item.IsUpload = true;
                            // Camera uploads pass null as the second argument, while album uploads
                            // pass "VPTT".
                            string path = await App._connectAPI.UploadFile(CamRes.Path, null);
                            if (!String.IsNullOrEmpty(path))
                            {
                                // The first character of the returned path is dropped, so
                                // "/x/y.jpg" becomes "x/y.jpg". UrlIMG keeps that relative form
                                // for saving, and IMGShow prefixes Url_Web for display.
                                item.IMGShow = App._connectAPI.Url_Web + path.Substring(1, path.Length - 1);
                                item.UrlIMG = path.Substring(1, path.Length - 1);
                                item.IsUpload = false;
                            }
                            else
                            {
                                // A null or empty path counts as a failed upload and the tile is
                                // removed.
                                XoaMedia(item);
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private async void MultipleAlbum()
        {
            // A null result makes the ?.Count check false, so nothing is added and no message is
            // sent.
            IList<JalleVia.Models.Media.MediaFile_Custom> fileData = await App._common.SelectMultiFile("", 5000L);

            if (fileData?.Count > 0)
            {
                MessagingCenter.Send<string>("true", "VisibleDSMedia");

                // Files are handled one at a time and each upload is awaited, so pictures appear
                // and finish in selection order.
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
                            string path = string.Empty;
                            try
                            {
                            // On Android the selected path is first passed through NewFilePart,
                            // and that returned path is uploaded and then cleared. On other
                            // platforms the selected file itself is uploaded and then cleared.
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                string newpart = DependencyService.Get<ISelectMultiMedia>().NewFilePart(fileData[i].Path);
                                path = await App._connectAPI.UploadFile(newpart, "VPTT");
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(newpart);
                            }
                            else
                            {
                                path = await App._connectAPI.UploadFile(fileData[i].Path, "VPTT");
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(fileData[i].Path);
                            }
                            }
                            catch (Exception ex)
                            {
                                // An IO error counts as an upload that returned nothing.
                                Console.WriteLine(ex);
                            }
                            // The outcome is handled as in TakePhoto: a usable path fills the
                            // item, and anything else removes it.
                            if (!String.IsNullOrEmpty(path))
                            {
                                // UrlIMG is set first and IMGShow is built from it, which gives
                                // the same values as the camera path.
                                media.UrlIMG = path.Substring(1, path.Length - 1);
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

        #region MediaSelect
        /// <summary>
        /// Taps on items that are still uploading are ignored. pos is the item's index in the full
        /// list and is passed to the viewer as the starting picture.
        /// </summary>
        public Command MediaSelect => new Command<CameraModel>(async (ItemMedia) =>
        {
            if (ItemMedia.IsUpload) return;
            int pos = DanhSachMedia.IndexOf(ItemMedia);
            var action = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
            switch (action)
            {
                case "Xem":
                    XemMedia(pos);
                    break;
                case "Xóa":
                    XoaMedia(ItemMedia);
                    break;
            }
        });

        /// <summary>
        /// Every item gets an IMGShow value when it is created, either the placeholder or the
        /// server URL, so the collected list normally lines up with DanhSachMedia and pos points at
        /// the tapped picture.
        /// </summary>
        private async void XemMedia(int pos)
        {
            NavigationParameters navigationParams = new NavigationParameters();
            List<string> imgs = new List<string>();
            foreach (var item in DanhSachMedia)
            {
                if (!String.IsNullOrEmpty(item?.IMGShow))
                {
                    imgs.Add(item?.IMGShow);
                }
            }
            navigationParams.Add("ImgURL", imgs);
            navigationParams.Add("Pos", pos);
            await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), navigationParams);
        }

        /// <summary>
        /// Matches by PicID rather than by reference. When the last picture goes, "NullMedia" is
        /// sent so listeners can react to the empty list.
        /// </summary>
        private void XoaMedia(CameraModel pic)
        {
            for (int i = 0; i < DanhSachMedia.Count; i++)
            {
                if (DanhSachMedia[i].PicID == pic.PicID)
                {
                    DanhSachMedia.RemoveAt(i);
                    if(DanhSachMedia.Count() == 0)
                    {
                        MessagingCenter.Send<string>("", "NullMedia");
                    }
                }
            }
        }

        #endregion
        // save du lieu
        public Command GoSaveCommnand => new Command(async () => {
            // The loading indicator runs on a fresh Common instance. It is hidden after both a
            // normal finish and an exception.
            ICommon _common = new Common();
            try
            {
                _common.ShowLoading("Đang xử lý");
                string lsturl = null;
                // Checks run in order: text present, at least one picture, then every picture
                // uploaded. Only the first failing check is shown.
                if(string.IsNullOrEmpty(NoiDungBC))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa nhập nội dung", "Đóng");
                }
               else if (DanhSachMedia.Count()==0)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa chụp hình", "Đóng");
                }
                else if (DanhSachMedia.Any(x => x == null || x.IsUpload || String.IsNullOrEmpty(x.UrlIMG)))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Hình ảnh chưa tải lên xong", "Đóng");
                }
                else
                {
                    foreach (var item in DanhSachMedia)
                    {
                        if (item != null)
                            lsturl += item.UrlIMG + "@";
                    }
                    XuLyBaoCao data = await App._connectAPI.XuLyTaiChoPAHS(_viphamid, App._appSetting.UserName, App._appSetting.FullName, NoiDungBC, "15", lsturl);
                    // A non-null result means success. The record ID is then broadcast as
                    // "_itemBienBan", a notification goes to the returned Token with the returned
                    // NoiDung, and navigation goes back with "loadPage" set to true.
                    if(data!=null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                        MessagingCenter.Send<string>(_viphamid, "_itemBienBan");
                        List<string> ls = new List<string>();
                        ls.Add(data.Token);
                        await App._connectAPI.PushNotifiAsync(ls, "Có phản hồi", data.NoiDung, _viphamid, "XLHS");
                        NavigationParameters param = new NavigationParameters();
                        param.Add("loadPage", true);
                        await NavigationService.NavigateBackAsync(param);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa gửi được", "Đóng");
                    }
                }
                _common.HideLoading();
            }
            catch (Exception e)
            {
                _common.HideLoading();
                Console.WriteLine(e);
            }
           
        });

        /// <summary>
        /// Removes this instance's subscriptions to the two media message names when the view model
        /// is torn down.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string>(this, "NullMedia");
            MessagingCenter.Unsubscribe<string>(this, "VisibleDSMedia");
        }
    }
}
