/*
 * Turns a url into a file path the popup can show. Remote urls are cached in an app folder under a
 * SHA-256-based name and are downloaded as base64 only when no cached file exists. Local paths are
 * used as given. The file extension then picks the media kind and the title, and for mp4 files
 * also a thumbnail. Loading runs from the constructor as async void, so ImageURL and the other
 * properties are set later.
 */
using JalleVia.Dependencys;
using JalleVia.Extensions;
using JalleVia.Interfaces;
using FFImageLoading;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PopupPages
{
    public class ImageAlfrescoPopupViewModel : MainViewModelBase
    {

        private const string UrlDocGoogle = "https://docs.google.com/gview?embedded=true&url=";

        public const string ListFileStrParam = "ImgURL";
        public const string SubUrlFileParam = "SubURL";
        public const string PositionsParam = "Pos";
        public const string IsLocalParam = "IsLocal";

        private IConfigUserDialog configUserDialog;

        private string _imageURL;

        public string ImageURL
        {
            get => _imageURL;
            set => SetProperty(ref _imageURL, value);
        }

		private System.Collections.Generic.List<Models.MediaModel> _arrImage;
		public System.Collections.Generic.List<Models.MediaModel> ArrImage
		{
			get => _arrImage;
			set => SetProperty(ref _arrImage, value);
		}
		private Models.LoaiTapTin loaiTapTin;
		public Models.LoaiTapTin LoaiTapTinMedia
		{
			get => loaiTapTin;
			set => SetProperty(ref loaiTapTin, value);
		}
		private Xamarin.Forms.ImageSource imageMedia;
		public Xamarin.Forms.ImageSource ImageMedia
		{
			get => imageMedia;
			set => SetProperty(ref imageMedia, value);
		}

		/// <summary>
		/// Each read creates a new Command. It ignores its parameter and pops the top popup with
		/// animation.
		/// </summary>
		public System.Windows.Input.ICommand Close
        {
            get
            {
                return new Command(async (file) =>
                {
                    await PopupNavigation.Instance.PopAsync(true);
                });
            }
        }
        public ImageAlfrescoPopupViewModel(INavigationService navigationService, string url, bool islocal) : base(navigationService)
        {
            // The last path segment is the file name; the cache name also depends on the whole url.
            var nameFile = url?.Split('/').Last();
            // The sub argument is passed empty. When url is null, nameFile is null too, but
            // InitData returns at once on a null or empty url.
            InitData(url, "" , nameFile, islocal);

        }

        /// <summary>
        /// Remote files are cached under a name built from url and fileName and only fetched when no cached copy exists.
        /// Local paths are shown as given.
        /// </summary>
        async void InitData(string url, string sub, string fileName, bool isLocal = false)
        {
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    string filedir;
                    if (!isLocal)
                    {
                        // Only the remote branch raises IsLoadingInit. The finally block clears it
                        // on every exit, including the early return.
                        IsLoadingInit = true;

                        filedir = GetPathFile(GetCacheName(url, fileName));
                        // A cached file for the same url and name is reused without another
                        // download.
                        if (!File.Exists(filedir))
                        {
                            var mediaFile = await DownloadFileManager.DownloadFileAlfresco(fileName, url);
                            if (!string.IsNullOrEmpty(mediaFile))
                            {
                                // The download comes back as base64 text. Invalid text throws
                                // FormatException, which the catch below logs.
                                byte[] imageAsBytes = Convert.FromBase64String(mediaFile);
                                File.WriteAllBytes(filedir, imageAsBytes);
                            }
                            else
                            {
                                // If the download is empty, ImageURL and the media kind stay
                                // unset.
                                return;
                            }
                        }
                    }
                    else
                    {
                        filedir = url;
                    }
                    // For "a/b/photo.JPG", fileName is "photo.JPG" and this gives ".JPG". A name
                    // with no dot gives "." plus the whole name, which falls to Documents.
                    var duoiFile = "." + fileName.Split('.').Last();
                    // This must be set before GetLoaiFile, because its mp4 branch reads _mediaPath
                    // to build the thumbnail.
                    _mediaPath = filedir;
                    LoaiTapTinMedia = GetLoaiFile(duoiFile);
       
                    ImageURL = filedir;
                }
                catch (Exception ex)
                {
                    // Errors are logged and not rethrown, since an async void caller cannot
                    // observe them.
                    WriteLogApp.ExceptionLog(ex, nameof(ImageAlfrescoPopupViewModel), nameof(InitData));
                }
                finally
                {
                    IsLoadingInit = false;
                }
            }
        }

        private string _mediaPath;

        /// <summary>
        /// Produces 64 uppercase hex characters from the url's SHA-256 hash, then "_" and fileName.
        /// Equal names from different urls get separate cache entries.
        /// </summary>
        internal static string GetCacheName(string url, string fileName)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                var hash = BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(url))).Replace("-", "");
                return hash + "_" + fileName;
            }
        }

        private ImageSource GetVideoThumb(string url)
        {
            return DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(url.ToString(), 1);
        }

        /// <summary>
        /// Returns null after logging if resolving or creating the folder throws.
        /// </summary>
        public string GetPathFile(string filename)
        {
            try
            {
                var folder = new Dependency().CreateDirectory().DirectoryPath("fileQLVPXD");
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                var filedir = Path.Combine(folder, filename);
                return filedir;
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(ImageAlfrescoPopupViewModel), nameof(GetPathFile));
                return null;
            }
        }

		private Models.LoaiTapTin GetLoaiFile(string duoiFile)
		{
			// The match ignores case. Besides returning the kind, it sets Title as a side effect.
			switch (duoiFile.ToLower())
			{
				case ".jpg":
				case ".png":
				case ".jpeg":
				case ".heic":

					this.Title = "Hình ảnh";
					return Models.LoaiTapTin.Image;
				// The thumbnail is generated from the local path in _mediaPath, not from the
				// remote url.
				case ".mp4":
					this.Title = "Video";
					ImageMedia = GetVideoThumb(_mediaPath);
					return Models.LoaiTapTin.Video;
				default:
					this.Title = "Tệp đính kèm";
					return Models.LoaiTapTin.Documents;
			}
		}
	}
}
