/*
 * Loads one attachment for display after navigation. It takes the address and position from the
 * navigation parameters and uses the last '/' segment as the file name. A remote file is
 * downloaded once into a local cache folder, while a local path is used as it is. The extension
 * then sets the media type and page title, and videos get a thumbnail. ImageURL is assigned last,
 * after type and thumbnail are ready.
 */
using JalleVia.Interfaces;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.Medias
{
    public class VideoAlfrescoViewModel : MainViewModelBase
    {
        #region Constants
        private const string UrlDocGoogle = "https://docs.google.com/gview?embedded=true&url=";
        /// <summary>
        /// Keys read from the navigation parameters. IsLocalParam counts only by being present, and
        /// its value is never read.
        /// </summary>
        public const string ListFileStrParam = "ImgURL";
        public const string SubUrlFileParam = "SubURL";
        public const string PositionsParam = "Pos";
        public const string IsLocalParam = "IsLocal";
        #endregion

        #region Variables Binding
        private IConfigUserDialog configUserDialog;
        private string _imageURL;
        private List<MediaModel> _arrImage;
        private LoaiTapTin loaiTapTin;
        private ImageSource imageMedia;
        private int _pos;
        public string ImageURL
        {
            get { return _imageURL; }
            set { SetProperty(ref _imageURL, value); }
        }
        public List<MediaModel> ArrImage
        {
            get => _arrImage; set => SetProperty(ref _arrImage, value);
        }
        public LoaiTapTin LoaiTapTinMedia
        {
            get => loaiTapTin;
            set => SetProperty(ref loaiTapTin, value);
        }
        public ImageSource ImageMedia
        {
            get => imageMedia;
            set => SetProperty(ref imageMedia, value);
        }
        #endregion

        #region Private
        private int count = 1;
        #endregion

        #region Constructor
        public VideoAlfrescoViewModel(INavigationService navigationService, IConfigUserDialog configUserDialog) : base(navigationService)
        {
            this.configUserDialog = configUserDialog;
            ArrImage = new List<MediaModel>();
        }
        #endregion

        #region Method
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // Only a new navigation that carries ImgURL loads anything. Back navigation and
                // other types leave the current data as it is.
                if (navigationType == NavigationType.New && parameters.ContainsKey(ListFileStrParam))
                {
                    var arrStr = parameters[ListFileStrParam].ToString();
                    // Pos must be a boxed int; otherwise the cast throws and the catch below logs
                    // it.
                    _pos = (int)parameters[PositionsParam];
                    var arr = arrStr.Split('/');
                    // Example: "a/b/clip.mp4" splits into three parts and yields "clip.mp4". A
                    // value with no '/' yields itself.
                    var first = arr.Length == 1 ? arr[0] : arr[arr.Length - 1];
                    // InitData is async void, so this call returns before loading finishes, and
                    // its errors are handled inside it rather than by this try.
                    InitData(arrStr, "", first, parameters.ContainsKey(IsLocalParam));
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(VideoAlfrescoViewModel), "OnNavigationAsync");
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private async void InitData(string url, string sub, string fileName, bool isLocal = false)
        {
            // An empty url does nothing, and no loading indicator is shown.
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    string filedir;
                    if (!isLocal)
                    {
                        // The loading indicator appears only for remote files. The finally block
                        // hides it on every path, including the early return.
                        configUserDialog.ShowLoading();
                        // The cache name also depends on the whole url, as for the popups.
                        filedir = GetPathFile(PopupPages.ImageAlfrescoPopupViewModel.GetCacheName(url, fileName));
                        // A file already in the cache folder is reused without downloading again.
                        if (!File.Exists(filedir))
                        {
                            // The result is treated as base64 text, and the decoded bytes are
                            // written to the cache path.
                            var obj = await DownloadFileManager.DownloadFileAlfresco(fileName, url);
                            if (!string.IsNullOrEmpty(obj))
                            {
                                //Then write the file to phone
                                File.WriteAllBytes(filedir, Convert.FromBase64String(obj));
                            }
                            else
                            {    configUserDialog.Toast("Tải không thành công", 2000, 3, StyleMessageToast.SUCCESS);
                                return;
                            }
                        }
                    }
                    else
                    {
                        filedir = url;
                    }
                    // Example: "clip.MP4" gives ".MP4", which GetLoaiFile lowercases to ".mp4". A
                    // name with no dot gives "." plus the whole name and falls to Documents.
                    var loai = "." + fileName.Split('.').Last();
                    LoaiTapTinMedia = GetLoaiFile(loai);
                    // Only videos get a thumbnail, so ImageMedia keeps its earlier value for
                    // images and documents.
                    if (LoaiTapTinMedia == LoaiTapTin.Video)
                        ImageMedia = GetVideoThumb(filedir);
                    // Assigned after type and thumbnail so that views bound to ImageURL see a
                    // complete state.
                    ImageURL = filedir;
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, nameof(VideoAlfrescoViewModel), "InitData");
                }
                finally
                {
                    configUserDialog.HideLoading();
                }
            }
        }

        private ImageSource GetVideoThumb(string url)
        {
            var media = DependencyService.Get<IThumbnailVideo>();
            var image = media.GenerateThumbImage(url.ToString(), 1);
            return image;
        }

        public string GetPathFile(String filename)
        {
            try
            {
                var fileDirectory = new JalleVia.Dependencys.Dependency();
                // The folder name is fixed, so every cached attachment shares one directory, which
                // is created on first use.
                var dirpath = fileDirectory.CreateDirectory().DirectoryPath("fileQLVPXD");
                if (!Directory.Exists(dirpath))
                {
                    Directory.CreateDirectory(dirpath);
                }
                return Path.Combine(dirpath, filename);
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and null is returned. A null path then makes
                // the file write in InitData throw, and InitData's catch logs that.
                WriteLogApp.ExceptionLog(ex, nameof(VideoAlfrescoViewModel), "GetPathFile");
            }
            return null;
        }

        /// <summary>
        /// Besides returning the type, this sets the page Title.
        /// </summary>
        private LoaiTapTin GetLoaiFile(string duoiFile)
        {
            LoaiTapTin _lFile;
            // Lowercasing makes the match case-insensitive. Any extension not listed, including
            // other video formats, is treated as a document.
            switch (duoiFile.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".heic":
                case ".png":
                    Title = "Hình ảnh";
                    _lFile = LoaiTapTin.Image;
                    break;
                case ".mp4":
                    Title = "Video";
                    _lFile = LoaiTapTin.Video;
                    break;
                default:
                    Title = "Tệp đính kèm";
                    _lFile = LoaiTapTin.Documents;
                    break;
            }

            return _lFile;
        }
        #endregion
    }
}
