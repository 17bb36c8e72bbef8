/*
 * Collects a text entry and a set of photos for the item whose id arrives as the ViPhamID
 * navigation parameter, then submits them together through App._connectAPI. Photos come from the
 * camera or a multi-select album picker. Each one is added to DanhSachMedia as a placeholder
 * marked IsUpload, uploaded at once, and then either given its server path or removed again.
 * PostData submits only when the text is filled and every item has finished uploading with a path;
 * it joins those paths into one string, pushes a notification to the token the server returns, and
 * navigates back. MessagingCenter messages tell the page when the media list should be shown and
 * when it has become empty.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using NugetNavigation;
using JalleVia.Models.VPTT;
using System.Linq;
using System.Collections.ObjectModel;
using JalleVia.ViewModels.Modal;
using JalleVia.Models.Media;
using JalleVia.Interfaces;
using Plugin.Media.Abstractions;

namespace JalleVia.ViewModels.VPTT.BaoCaoViPham
{
    //Thêm Nội Dung Báo Cáo
    public class NoiDungBaoCaoViewModel : ViewModelBase
    {
        /// <summary>
        /// Id read from the navigation parameters; it is passed to the report call, used as the
        /// sender of the "_itemBaoCao" message and included in the push notification.
        /// </summary>
        string _viphamID;
        public string _noiDungBC;
        /// <summary>
        /// Set only when both ViPhamID and IsChiTiet arrive; when true, a successful submit calls
        /// NavigateToAsyncWithPage(null, 2) before navigating back.
        /// </summary>
        bool _isChiTiet;
        /// <summary>
        /// Counter that gives each new media item its PicID; it starts at 0, so the first item gets
        /// 1, and it never decreases, so ids stay unique even after items are removed.
        /// </summary>
        int stthinh;
        public NoiDungBaoCaoViewModel(INavigationService navigationService)
             : base(navigationService)
        {
            
        }

        /// <summary>
        /// Null until the photo command first runs; code locates items by PicID rather than by
        /// reference.
        /// </summary>
        ObservableCollection<CameraModel> _danhSachMedia;

        public string NoiDungBC
        {
            get => _noiDungBC;
            set => SetProperty(ref _noiDungBC, value, "NoiDungBC");
        }
        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get => _danhSachMedia;
            set => SetProperty(ref _danhSachMedia, value, "DanhSachMedia");
        }
        public Command ChupHinhBBCommnand
        {
            // Each read of these command properties builds a new Command instance.
            get
            {
                return new Command<string>(
                 loai =>
                 {
                     // Created lazily here because TakePhoto and MultipleAlbum add to the
                     // collection without a null check.
                     if (DanhSachMedia == null)
                     {
                         DanhSachMedia = new ObservableCollection<CameraModel>();
                     }
                     Cam();
                 });

            }
        }
        public Command GoSaveCommnand
        {
            get
            {
                return new Command(
                 () =>
                 {
                     PostData();
                 });

            }
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // IsChiTiet is only examined when ViPhamID is present, and the cast throws if the
            // value is anything but a bool.
            if(parameters.ContainsKey("ViPhamID"))
            {
                _viphamID = parameters["ViPhamID"].ToString();
                if(parameters.ContainsKey("IsChiTiet"))
                {
                    _isChiTiet = (bool)parameters["IsChiTiet"];
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);

        }
        /// <summary>
        /// Being async void, callers can't await it or observe its exceptions, so everything is
        /// caught here and written to the console.
        /// </summary>
        private async void PostData()
        {
            Commons.ICommon _common = new Commons.Common();
            try
            {
                
                _common.ShowLoading("Đang xử lý");
                string pathHinhBb = null;
                // The checks run in this order and stop at the first failure; the HideLoading
                // after the branches then clears the indicator.
                if (string.IsNullOrEmpty(NoiDungBC))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa nhập nội dung", "Đóng");
                }
                else if(DanhSachMedia==null||DanhSachMedia.Count==0)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa chụp hình biên bản", "Đóng");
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
                            pathHinhBb += item.UrlIMG + "@";
                        }
                    }
                    XuLyBaoCao BaoCaoRes = await App._connectAPI.NoiDungBaoCao(_viphamID, App._appSetting.UserName, App._appSetting.FullName, NoiDungBC, "4", pathHinhBb);
                    if (BaoCaoRes != null)
                    {
                        // Sent before the push call, so listeners receive the id even if the push
                        // notification then throws into the catch.
                        MessagingCenter.Send<string>(_viphamID, "_itemBaoCao");
                        List<string> token = new List<string>();
                        token.Add(BaoCaoRes.Token);
                        // The notification is addressed only to the single token in the server's
                        // reply.
                        await App._connectAPI.PushNotifiAsync(token, "Phản ánh của bạn đã được xử lý!", BaoCaoRes.ViTri, _viphamID, "SXL");
                        _common.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                        if (_isChiTiet)
                        {
                            await NavigationService.NavigateToAsyncWithPage(null, 2);
                        }
                        await NavigationService.NavigateBackAsync();
                    }
                    else
                    {
                        _common.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa gửi được thông tin vui lòng thử lại sau", "Đóng");
                    }


                }
                // Reached on every branch that doesn't throw, so validation failures clear the
                // indicator too; on success HideLoading has already run once before this.
                _common.HideLoading();
                
            }
            catch (Exception ex)
            {
                _common.HideLoading();
                Console.WriteLine(ex);
            }
        }
        private async  void Cam()
        {
            // Cancelling or dismissing the sheet falls into the cases that do nothing.
            string results = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
            switch (results)
            {
                case "Chụp hình":
                    // Neither TakePhoto nor MultipleAlbum is awaited, so Cam returns as soon as
                    // the chosen flow starts.
                    TakePhoto();
                    break;
                case "Album":
                    MultipleAlbum();
                    break;
                case "Hủy":
                    break;
                default:
                    break;
            }
        }
        private async void TakePhoto()
        {
            try
            {
                // Incremented before the camera opens, so a cancelled shot still consumes an id
                // and leaves a gap.
                stthinh += 1;
                MediaFile CamRes = await App._common.TakePhoto();
                if (CamRes != null)
                {
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png"
                    });
                    // The loop only finds the placeholder added above; the break after handling it
                    // ends the enumeration before a removal by XoaMedia, or additions made during
                    // the await, can invalidate it.
                    foreach (CameraModel pic in DanhSachMedia)
                    {
                        if (pic.PicID == stthinh)
                        {
                            MessagingCenter.Send("true", "VisibleDSMedia");
                            // While IsUpload is true, PostData refuses to submit and MediaSelect
                            // ignores taps on this item.
                            pic.IsUpload = true;
                            string url = await App._connectAPI.UploadFile(CamRes.Path, null, false);
                            if (!string.IsNullOrEmpty(url))
                            {
                                // The returned path loses its first character, so "/x/y.jpg"
                                // becomes "x/y.jpg"; that value is stored in UrlIMG and also
                                // appended to Url_Web for display.
                                pic.IMGShow = App._connectAPI.Url_Web + url.Substring(1, url.Length - 1);
                                pic.UrlIMG = url.Substring(1, url.Length - 1);
                                // Cleared when a URL came back; an empty reply removes the item.
                                pic.IsUpload = false;
                            }
                            else
                            {
                                XoaMedia(pic);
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
        private async void MultipleAlbum()
        {
            // The null-conditional check covers both a null result and an empty selection.
            IList<MediaFile_Custom> fileData = await App._common.SelectMultiFile("", Convert.ToInt64(5000));
            if (fileData?.Count > 0)
            {
                // Sent once per batch, before any placeholder is added.
                MessagingCenter.Send("true", "VisibleDSMedia");
                // Files are handled one after another, because each upload is awaited inside the
                // loop; a later file's placeholder appears only after the earlier upload ends.
                for (var i = 0; i < fileData.Count(); i++)
                {
                    stthinh += 1;
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png"
                    });
                    for (int j = 0; j < DanhSachMedia.Count; j++)
                    {
                        if (DanhSachMedia[j].PicID == stthinh)
                        {
                            // Keeping the item itself, rather than its index, keeps the right
                            // target even if the list shifts during the await.
                            CameraModel media = DanhSachMedia[j];
                            media.IsUpload = true;
                            var url = string.Empty;
                            try
                            {
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                // On Android the upload and the cleanup use the path returned by
                                // NewFilePart; on other platforms the picked file's own path is
                                // uploaded and then cleared.
                                var newpart = DependencyService.Get<ISelectMultiMedia>().NewFilePart(fileData[i].Path);
                                url = await App._connectAPI.UploadFile(newpart, "VPTT", false);
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(newpart);
                            }
                            else
                            {
                                url = await App._connectAPI.UploadFile(fileData[i].Path, "VPTT", false);
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(fileData[i].Path);
                            }
                            }
                            catch (Exception ex)
                            {
                                // An IO error counts as an upload that returned nothing.
                                Console.WriteLine(ex);
                            }
                            if (!string.IsNullOrEmpty(url))
                            {
                                media.UrlIMG = url.Substring(1, url.Length - 1);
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
        public Command MediaSelect
        {
            get
            {
                return new Command<CameraModel>(
                async ItemMedia =>
                {
                    // Taps on an item whose upload is still running are ignored.
                    if(ItemMedia.IsUpload)
                    {
                        return;
                    }
                    // The position is taken among uploaded items only, matching the viewer's list.
                    int pos = DanhSachMedia.Where(x => !string.IsNullOrEmpty(x.UrlIMG)).ToList().IndexOf(ItemMedia);
                    string results = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
                    switch (results)
                    {
                        case "Xem":
                            XemMedia(pos);
                            break;
                        case "Xóa":
                            XoaMedia(ItemMedia);
                            break;
                        case "Hủy":
                            break;
                        default:
                            break;
                    }
                });
            }
        }
        /// <summary>
        /// pos indexes into lstURL, because both use the same non-empty UrlIMG filter in collection
        /// order.
        /// </summary>
        private async void XemMedia(int pos)
        {
            NavigationParameters para = new NavigationParameters();
            List<string> lstURL = new List<string>() { };
            if (DanhSachMedia != null)
            {
                foreach (var item in DanhSachMedia)
                {
                    if (!string.IsNullOrEmpty(item.UrlIMG))
                    {
                        lstURL.Add(App._connectAPI.Url_Web + item.UrlIMG);
                    }
                }
            }
            para.Add("ImgURL", lstURL);
            para.Add("Loai", "Obj");
            para.Add("Pos", pos);
            await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), para);
        }
        private void XoaMedia(CameraModel pic)
        {
            // Items are matched by PicID, and since ids are unique at most one item is removed.
            for (int i = 0; i < DanhSachMedia.Count; i++)
            {
                if (DanhSachMedia[i].PicID == pic.PicID)
                {
                    DanhSachMedia.RemoveAt(i);
                    if (DanhSachMedia.Count() == 0)
                    {
                        // Tells the page that the list has emptied, so it can hide the media area.
                        MessagingCenter.Send("", "NullMedia");
                    }
                }
            }
        }
        /// <summary>
        /// Removes this instance's subscriptions to the two media messages after the base cleanup.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string>(this, "NullMedia");
            MessagingCenter.Unsubscribe<string>(this, "VisibleDSMedia");
            
        }
    }
}
