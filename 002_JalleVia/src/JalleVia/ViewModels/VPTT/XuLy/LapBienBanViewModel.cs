/*
 * Drives handling of a violation with a numbered record. It loads the violation detail, gets or
 * cancels a record number, collects photos of the record, and sends the handling text together
 * with the uploaded photo paths. ChitietVP holds the detail and the record number, and
 * DanhSachMedia holds the photos. Each photo is matched by a PicID taken from a counter. A photo
 * is added as a placeholder and marked as uploading, then the upload result either fills it in or
 * removes it. Sending is refused while any photo is still uploading. Destroy gives the number back
 * when the screen closes without a successful send.
 */
using JalleVia.Commons;
using JalleVia.Models.Media;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Modal;
using Newtonsoft.Json;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using JalleVia.Interfaces;

namespace JalleVia.ViewModels.VPTT.XuLy
{
    public class LapBienBanViewModel : ViewModelBase
    {
        #region GetSet

        /// <summary>
        /// Becomes true once LaySBBCommand takes a record number. DongYHuy sets it back to false
        /// after cancelling.
        /// </summary>
        private bool _isSoBB;
        public bool IsSoBB
        {
            get => _isSoBB;
            set => SetProperty(ref _isSoBB, value);
        }

        /// <summary>
        /// The cancel reason. DongYHuy requires it, while Destroy passes it as it is, which may be
        /// null.
        /// </summary>
        private string _lyDoHuy;
        public string LyDoHuy
        {
            get => _lyDoHuy;
            set => SetProperty(ref _lyDoHuy, value);
        }

        /// <summary>
        /// Becomes true only after GuiXuLy succeeds. Destroy reads it so that a number already used
        /// is not cancelled.
        /// </summary>
        private bool _daXuLy;
        /// <summary>
        /// Comes from navigation and adds an extra navigation step after a successful send.
        /// </summary>
        private bool _isChiTiet;

        private bool _isQuanTam;
        public bool IsQuanTam
        {
            get => _isQuanTam;
            set => SetProperty(ref _isQuanTam, value);
        }

        /// <summary>
        /// Returns early while ChitietVP is still null, that is, before GetChiTietVP has finished.
        /// A non-null reply broadcasts the violation id under "_itemViPham" and takes IsQuanTam
        /// from the first row of the reply.
        /// </summary>
        public ICommand QuanTamCommnand
        {
            get => new Command(async () =>
            {
                if (IsBusy || ChitietVP == null)
                    return;

                IsBusy = true;

                var ds = await App._connectAPI.ViPhamQuanTam(ChitietVP.ViPhamID.ToString(), App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
                if (ds != null)
                {
                    MessagingCenter.Send(ChitietVP.ViPhamID.ToString(), "_itemViPham");
                    // An empty reply keeps the current value.
                    IsQuanTam = ds.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
                }

                IsBusy = false;
            });
        }
        #endregion
        #region Declaration

        /// <summary>
        /// Asks for a number for the user's unit with the argument "1" and takes the first one
        /// returned. NgayLapBB is set to the device's current time. ChitietVP must already be
        /// loaded, because it is written without a null check. A null or empty reply changes
        /// nothing.
        /// </summary>
        public Command LaySBBCommand
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                var sbb = await App._connectAPI.GetSoBienBan(App._appSetting.DonViID.ToString(), "1");
                if (sbb?.Count() > 0)
                {
                    ChitietVP.SoBB = sbb[0];
                    ChitietVP.NgayLapBB = DateTime.Now;
                    IsSoBB = true;
                }

                IsBusy = false;
            });
        }

        /// <summary>
        /// Recreates the photo list if it is null, because the handlers started by Cam add to it
        /// directly.
        /// </summary>
        public Command ChupHinhBBCommnand
        {
            get => new Command<string>((loai) =>
            {
                if(DanhSachMedia == null)
                {
                    DanhSachMedia = new ObservableCollection<CameraModel>();
                }

                Cam();
            });
        }
        /// <summary>
        /// Needs a non-empty reason. The server's int result counts as success when it is non-zero.
        /// On success, the number, its date, the stored file list, the reason and the photos are
        /// all cleared, and "HuyBB" and "NullMedia" are sent with an empty payload. A zero result
        /// leaves everything as it was and shows no message.
        /// </summary>
        public Command DongYHuy
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;

                if (string.IsNullOrEmpty(LyDoHuy) || LyDoHuy == "")
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa nhập lý do hủy", "Đóng");
                }
                else
                {
                    int res = await App._connectAPI.HuySoBienBan(ChitietVP.ViPhamID.ToString(), App._appSetting.UserName, "1", ChitietVP.SoBB, App._appSetting.DonViID.ToString(), LyDoHuy);
                    if (res != 0)
                    {
                        IsSoBB = false;
                        ChitietVP.SoBB = null;
                        LyDoHuy = null;
                        ChitietVP.NgayLapBB = null;
                        ChitietVP.FileBB = null;
                        DanhSachMedia = new ObservableCollection<CameraModel>();
                        MessagingCenter.Send("", "HuyBB");
                        MessagingCenter.Send("", "NullMedia");
                    }
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Reads "Vitri" and "Url" from the tapped object by property name, and Vitri becomes the
        /// start position. The list holds the detail's URL1, URL2 and URL3 in that order, skipping
        /// empty ones, so at most three links go to the viewer in "Link" mode.
        /// </summary>
        public Command XemMediaCommand
        {
            get => new Command<object>(async (url) =>
            {
                try
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    var param = new NavigationParameters();
                    var pos = (int?)App._common.GetValObjDy(url, "Vitri");
                    var cl = (string)App._common.GetValObjDy(url, "Url");

                    List<string> lstTemp = new List<string>();
                    if (!string.IsNullOrEmpty(ChitietVP?.URL1))
                    {
                        lstTemp.Add(ChitietVP?.URL1);
                    }

                    if (!string.IsNullOrEmpty(ChitietVP?.URL2))
                    {
                        lstTemp.Add(ChitietVP?.URL2);
                    }

                    if (!string.IsNullOrEmpty(ChitietVP?.URL3))
                    {
                        lstTemp.Add(ChitietVP?.URL3);
                    }

                    param.Add("ImgURL", lstTemp);
                    param.Add("Loai", "Link");
                    param.Add("Pos", pos);

                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), param);
                    IsBusy = false;
                }
                catch (Exception)
                {
                    // Clearing IsBusy lets later taps work again. Debugger.Break stops an attached
                    // debugger.
                    IsBusy = false;
                    Debugger.Break();
                }
            });
        }
        #endregion
        #region Funtions
        /// <summary>
        /// The list is created here so the photo handlers can add to it before any other setup.
        /// </summary>
        public LapBienBanViewModel(INavigationService navigationService) : base(navigationService)
        {
            DanhSachMedia = new ObservableCollection<CameraModel>();
        }



        /// <summary>
        /// GetChiTietVP is not awaited, so ChitietVP stays null until the reply arrives, and
        /// commands that read it may run before then. IsChiTiet is read only when ViPhamID is
        /// present.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType = NavigationType.Forward)
        {
            if (parameters.ContainsKey("ViPhamID"))
            {
                GetChiTietVP(parameters["ViPhamID"].ToString());
                if (parameters.ContainsKey("IsChiTiet"))
                {
                    _isChiTiet = (bool)parameters["IsChiTiet"];
                }

            }



            return base.OnNavigationAsync(parameters, navigationType);
        }

        private ViPhamDetail _chitietVP;
        public ViPhamDetail ChitietVP
        {
            get => _chitietVP;
            set => SetProperty(ref _chitietVP, value);
        }

        /// <summary>
        /// Relative media paths are made absolute by adding Url_Web in front. For example,
        /// "img/a.jpg" becomes Url_Web + "img/a.jpg", and empty paths stay empty. A null reply
        /// leaves ChitietVP as a new empty detail. An empty list makes FirstOrDefault return null,
        /// which sets ChitietVP to null.
        /// </summary>
        private async void GetChiTietVP(string viphamID)
        {
            try
            {
                var chitiet = new ViPhamDetail();
                var ds = await App._connectAPI.ChiTietViPham(viphamID);
                if (ds != null)
                {
                    chitiet = ds.FirstOrDefault();
                    if (chitiet != null)
                    {
                        if (chitiet != null)
                        {
                            if (!string.IsNullOrEmpty(chitiet.URL1))
                            {
                                chitiet.URL1 = App._connectAPI.Url_Web + chitiet.URL1;
                            }
                        }

                        if (!string.IsNullOrEmpty(chitiet.URL2))
                        {
                            chitiet.URL2 = App._connectAPI.Url_Web + chitiet.URL2;
                        }

                        if (!string.IsNullOrEmpty(chitiet.URL3))
                        {
                            chitiet.URL3 = App._connectAPI.Url_Web + chitiet.URL3;
                        }

                        // IsQuanTam starts from the loaded value, and QuanTamCommnand updates it
                        // afterwards.
                        IsQuanTam = chitiet.QuanTam;
                    }
                }
                ChitietVP = chitiet;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Starts PostDataToServer without waiting for it. That method shows and hides its own
        /// loading overlay.
        /// </summary>
        public Command GuiTinCommnand
        {
            get => new Command(() =>
            {
                PostDataToServer();
            });
        }

        /// <summary>
        /// The checks run in order, and the first one that fails shows its alert. They require a
        /// number to be taken, handling text to be entered, at least one photo, and no photo that
        /// is null, still uploading or without a server path. A non-null reply from GuiXuLy counts
        /// as success. The reply's single Token gets one push, with ViTri as the body.
        /// </summary>
        private async void PostDataToServer()
        {
            ICommon _common = new Common();
            try
            {
                _common.ShowLoading("Đang xử lý");
                if (ChitietVP.SoBB == null)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa lấy số biên bản", "Đóng");
                }
                else if (string.IsNullOrEmpty(ChitietVP.NoiDungXuLy))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa nhập nội dung", "Đóng");
                }
                else if (DanhSachMedia.Count == 0)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa chụp hình biên bản", "Đóng");
                }
                else if (DanhSachMedia.Any(x => x == null || x.IsUpload || string.IsNullOrEmpty(x.UrlIMG)))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Hình ảnh chưa tải lên xong", "Đóng");
                }
                else
                {
                    ChitietVP.FileBB = null;
                    foreach (var item in DanhSachMedia)
                    {
                        // Thêm dấu @ giữa 2 URL
                        if (item != null)
                        {
                            // FileBB is built by appending "url@" for each photo, so the string
                            // always ends with "@". It is cleared before the loop, so a second
                            // attempt after a failure starts afresh.
                            ChitietVP.FileBB += item.UrlIMG + "@";
                        }
                    }
                    // The owner name comes from the detail, and FileBB carries all photo paths in
                    // one string.
                    var ds = await App._connectAPI.GuiXuLy(ChitietVP.ViPhamID.ToString(), App._appSetting.UserName, ChitietVP.NoiDungXuLy, ChitietVP.SoBB, App._appSetting.DonViID.ToString(), ChitietVP.TenChuViPham, ChitietVP.FileBB);
                    if (ds != null)
                    {
                        MessagingCenter.Send(ChitietVP.ViPhamID.ToString(), "_itemBienBan");
                        var lstTM = new List<string>();
                        lstTM.Add(ds.Token);
                        await App._connectAPI.PushNotifiAsync(lstTM, "Có phản hồi", ds.ViTri, ChitietVP.ViPhamID.ToString(), "LBB");
                        _common.HideLoading();
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                        // Set before navigating away, so Destroy does not cancel the number that
                        // was just used.
                        _daXuLy = true;
                        if(_isChiTiet)
                        {
                            await NavigationService.NavigateToAsyncWithPage(null, 2);
                        }
                        await NavigationService.NavigateBackAsync();
                    }
                    else
                    {
                        _common.HideLoading();
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa gửi được", "Đóng");
                    }
                }
                // This runs on every path that did not throw, so the overlay is also hidden after
                // the alerts shown by the checks.
                _common.HideLoading();
            }
            catch (Exception ex)
            {
                _common.HideLoading();
                Console.WriteLine(ex);
            }
        }

        private ObservableCollection<CameraModel> _danhSachMedia;
        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get => _danhSachMedia;
            set => SetProperty(ref _danhSachMedia, value);
        }

        /// <summary>
        /// Counter for PicID. It only goes up, even when a photo is cancelled, so every photo this
        /// instance adds gets its own id, even after others are removed. Placeholders are found
        /// again by this id rather than by index, because the list can change while an upload is
        /// awaited.
        /// </summary>
        int stthinh = 0;
        private async void Cam()
        {
            // Cancel, dismissal (null) and any other text fall through and do nothing.
            var action = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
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
        /// Adds a placeholder, marks it as uploading and uploads the photo from its local path. It
        /// then either fills in UrlIMG and shows the local file, or removes the placeholder. While
        /// IsUpload is true, MediaSelect ignores the item and sending is refused.
        /// </summary>
        private async void TakePhoto()
        {
            try
            {
                stthinh++;
                var CamRes = await App._common.TakePhoto();
                if (CamRes != null)
                {
                    DanhSachMedia.Add(new CameraModel { PicID = stthinh, IMGShow = "camera.png" });
                    MessagingCenter.Send("true", "VisibleDSMedia");
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            item.IsUpload = true;
                            var res = await App._connectAPI.UploadFile(CamRes.Path, null, false);
                            if (!string.IsNullOrEmpty(res))
                            {
                                item.IMGShow = CamRes.Path;
                                // Drops the first character of the upload reply; for example
                                // "/a/b.jpg" becomes "a/b.jpg". An empty reply removes the item.
                                item.UrlIMG = res.Substring(1, res.Length - 1);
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
        /// Uploads the picked files one after another, each with "VPTT" as the second argument, and
        /// each file gets its own placeholder first. Unlike TakePhoto, the image shown becomes
        /// Url_Web plus the server path.
        /// </summary>
        private async void MultipleAlbum()
        {
            var fileData = await App._common.SelectMultiFile("", 5000L);
            if (fileData?.Count > 0)
            {
                MessagingCenter.Send("true", "VisibleDSMedia");
                for (int i = 0; i < fileData.Count(); i++)
                {
                    // The counter goes up for each file, so the inner loop finds exactly the
                    // placeholder that was just added.
                    stthinh++;
                    DanhSachMedia.Add(new CameraModel { PicID = stthinh, IMGShow = "camera.png" });

                    for (int j = 0; j < DanhSachMedia.Count; j++)
                    {
                        if (DanhSachMedia[j].PicID == stthinh)
                        {
                            CameraModel media = DanhSachMedia[j];
                            media.IsUpload = true;
                            var res = string.Empty;
                            try
                            {
                            // On Android, NewFilePart gives the path that is uploaded and then
                            // passed to ClearFiles. On other platforms, the picked path itself is
                            // uploaded and then passed to ClearFiles.
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                var newpart = DependencyService.Get<ISelectMultiMedia>().NewFilePart(fileData[i].Path);
                                res = await App._connectAPI.UploadFile(newpart, "VPTT", false);
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(newpart);
                            }
                            else
                            {
                                res = await App._connectAPI.UploadFile(fileData[i].Path, "VPTT", false);
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(fileData[i].Path);
                            }
                            }
                            catch (Exception ex)
                            {
                                // An IO error counts as an upload that returned nothing.
                                Console.WriteLine(ex);
                            }
                            if (!string.IsNullOrEmpty(res))
                            {
                                media.UrlIMG = res.Substring(1, res.Length - 1);
                                // For an upload reply of "/x.jpg", UrlIMG is "x.jpg" and IMGShow
                                // is Url_Web + "x.jpg".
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
        /// Taps on a photo that is still uploading are ignored. The index is taken before the
        /// action sheet and passed to XemMedia as the start position.
        /// </summary>
        public Command MediaSelect
        {
            get => new Command<CameraModel>(async (ItemMedia) =>
            {
                if (ItemMedia.IsUpload) return;

                int pos = DanhSachMedia.IndexOf(ItemMedia);
                var action = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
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
        /// <summary>
        /// Shows every photo that has an IMGShow, local paths and web addresses alike, in "Obj"
        /// mode, starting at pos.
        /// </summary>
        private async void XemMedia(int pos)
        {
            var param = new NavigationParameters();
            var lstTemp = new List<string>();
            if (DanhSachMedia?.Count > 0)
            {
                foreach (var item in DanhSachMedia)
                {
                    if (!string.IsNullOrEmpty(item.IMGShow))
                    {
                        lstTemp.Add(item.IMGShow);
                    }
                }
            }
            param.Add("ImgURL", lstTemp);
            param.Add("Loai", "Obj");
            param.Add("Pos", pos);

            await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), param);
        }

        /// <summary>
        /// Removes by PicID, not by reference. PicIDs are distinct, so at most one item matches.
        /// "NullMedia" is sent when the last photo is removed.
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
                        MessagingCenter.Send("", "NullMedia");
                    }
                }
            }

        }
        #endregion

        /// <summary>
        /// Leaving without a successful send cancels the record number, so unused numbers are given
        /// back. The call is not awaited, and it runs only when a number was taken.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<List<string>>(this, "HuyBB");
            MessagingCenter.Unsubscribe<string>(this, "NullMedia");
            MessagingCenter.Unsubscribe<string>(this, "VisibleDSMedia");

            if(!_daXuLy && ChitietVP?.SoBB != null)
            {
                // The call is fired without await, so a failure is not seen here. LyDoHuy is
                // passed even if it is null.
                App._connectAPI.HuySoBienBan(ChitietVP.ViPhamID.ToString(), App._appSetting.UserName, "1", ChitietVP.SoBB, App._appSetting.DonViID.ToString(), LyDoHuy);
            }
        }

    }
}
