/*
 * Resolves one remote or local file for the media popup. The constructor takes a file name from
 * the url and starts InitData without awaiting it. For remote files, InitData reuses a cached copy
 * in the fileQLVPXD folder, or downloads the file as base64 and writes it there. It then
 * classifies the file by extension, which also sets Title and, for videos, a thumbnail. The view
 * binds to ImageURL, LoaiTapTinMedia and ImageMedia.
 */
using JalleVia.Dependencys;
using JalleVia.Extensions;
using JalleVia.Interfaces;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using NugetNavigation;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PopupPages
{
    public class VideoAlfrescoPopupViewModel : MainViewModelBase
    {
        const string UrlDocGoogle = "https://docs.google.com/gview?embedded=true&url=";
        public const string ListFileStrParam = "ImgURL";
        public const string SubUrlFileParam = "SubURL";
        public const string IsLocalParam = "IsLocal";

        private string _imageURL;
        public string ImageURL
        {
            get { return _imageURL; }
            set { SetProperty(ref _imageURL, value); }
        }

        private List<MediaModel> _arrImage;
        public List<MediaModel> ArrImage
        {
            get { return _arrImage; }
            set { SetProperty(ref _arrImage, value); }
        }

        private LoaiTapTin loaiTapTin;
        public LoaiTapTin LoaiTapTinMedia
        {
            get { return loaiTapTin; }
            set { SetProperty(ref loaiTapTin, value); }
        }


        private ImageSource imageMedia;
        public ImageSource ImageMedia
        {
            get { return imageMedia; }
            set { SetProperty(ref imageMedia, value); }
        }

        private int _pos;

        private string _mediaPath;

        private int count = 1;
        /// <summary>
        /// A new Command is built on every read. Running it pops the top popup from the
        /// Rg.Plugins.Popup stack and ignores the parameter.
        /// </summary>
        public ICommand Close
        {
            get
            {
                return new Command(async (file) =>
                {
                    await PopupNavigation.Instance.PopAsync();

                });
            }
        }

        public VideoAlfrescoPopupViewModel(INavigationService navigationService, string url, bool islocal) : base(navigationService)
        {
            ArrImage = new List<MediaModel>();

            // Takes the last path segment, so .../docs/clip.mp4 gives clip.mp4. A null url gives a
            // null name, and InitData then does nothing because the url is empty.
            string fileName = url?.Split('/').Last();
            InitData(url, "", fileName, islocal);
        }

        /// <summary>
        /// Runs as async void from the constructor, so nothing can await it and its exceptions are
        /// only logged. The view learns the result only through the property setters at the end.
        /// </summary>
        private async void InitData(string url, string sub, string fileName, bool isLocal = false)
        {
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    string filedir;
                    if (!isLocal)
                    {
                        // Only the download branch raises the loading flag. The finally block
                        // clears it on every exit, including the early return after an empty
                        // download.
                        IsLoadingInit = true;
                        // The cache name also depends on the whole url, as for images.
                        filedir = GetPathFile(ImageAlfrescoPopupViewModel.GetCacheName(url, fileName));
                        if (!File.Exists(filedir))
                        {
                            // The file is written only when the cache path does not exist yet. A
                            // second open of the same url reads the saved bytes instead of
                            // downloading again.
                            string fileBase64 = await DownloadFileManager.DownloadFileAlfresco(fileName, url, null);
                            if (!string.IsNullOrEmpty(fileBase64))
                            {
                                File.WriteAllBytes(filedir, Convert.FromBase64String(fileBase64));
                            }
                            else
                            {
                                // Returning here leaves ImageURL and the file type unset, so the
                                // popup shows nothing for this file.
                                return;
                            }
                        }
                    }
                    else
                    {
                        filedir = url;
                    }

                    // The extension is whatever follows the last dot. clip.MP4 gives .MP4, which
                    // matches as video after lowercasing. A name with no dot, such as clip, gives
                    // .clip and falls through to documents.
                    var loai = "." + fileName.Split('.').Last();
                    // _mediaPath must be set before GetLoaiFile runs, because the video case
                    // builds its thumbnail from it.
                    _mediaPath = filedir;
                    LoaiTapTinMedia = GetLoaiFile(loai);
                    // Set last, so the view receives the path only after the type and title are
                    // known.
                    ImageURL = filedir;
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, GetType().Name.ToString(), nameof(InitData));

                }
                finally
                {
                    IsLoadingInit = false;
                }
            }
        }

        /// <summary>
        /// Delegates to the platform IThumbnailVideo service registered with DependencyService.
        /// </summary>
        private ImageSource GetVideoThumb(string url)
        {
            return DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(url.ToString(), 1);
        }



        /// <summary>
        /// Returns a path inside the fileQLVPXD folder and creates that folder if needed. On any
        /// exception it logs the error and returns null.
        /// </summary>
        public string GetPathFile(string filename)
        {
            try
            {
                var dependency = new Dependency();
                var folder = dependency.CreateDirectory().DirectoryPath("fileQLVPXD");
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                return Path.Combine(folder, filename);
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, GetType().Name.ToString(), MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Maps an extension, dot included, to a file kind and sets Title as a side effect.
        /// Anything other than the four image extensions and .mp4 counts as documents.
        /// </summary>
        private LoaiTapTin GetLoaiFile(string duoiFile)
        {
            LoaiTapTin loaiTT;
            switch (duoiFile.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".heic":
                case ".png":
                    {
                        Title = "Hình ảnh";
                        loaiTT = LoaiTapTin.Image;
                        break;
                    }
                case ".mp4":
                    {
                        Title = "Video";
                        ImageMedia = GetVideoThumb(_mediaPath);
                        loaiTT = LoaiTapTin.Video;
                        break;
                    }
                default:
                    {
                        Title = "Tệp đính kèm";
                        loaiTT = LoaiTapTin.Documents;
                        break;
                    }
            }
            return loaiTT;
        }

    }
}
