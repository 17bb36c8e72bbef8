/*
 * Shows one attachment reached by navigation as an image, a video or a document. On a new
 * navigation the view model reads the file address and position from the parameters and starts
 * InitData without awaiting it. A remote file is taken from a cached copy or downloaded as base64
 * into the directory from GetPathFile, while a local file is used in place. The path goes to
 * ImageURL, and its extension sets the file kind, page title and, for video, a thumbnail.
 */
using JalleVia.Dependencys;
using JalleVia.Interfaces;
using MediaManager;
using Newtonsoft.Json;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.Medias
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Media_AlfrescoView : ContentPage
    {
        public Media_AlfrescoView()
        {
            InitializeComponent();
            // The static MediaManager event keeps a reference to this page for as long as the
            // handler stays attached, so it is detached while the page is not shown.
            CrossMediaManager.Current.StateChanged += OnCrossMediaManager;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removing before adding keeps a single subscription: the constructor has already
            // subscribed before the first display, and removing a handler that is not attached
            // does nothing.
            CrossMediaManager.Current.StateChanged -= OnCrossMediaManager;
            CrossMediaManager.Current.StateChanged += OnCrossMediaManager;
        }

        protected override void OnDisappearing()
        {
            CrossMediaManager.Current.StateChanged -= OnCrossMediaManager;
            base.OnDisappearing();
        }

        private void OnCrossMediaManager(object sender, MediaManager.Playback.StateChangedEventArgs e)
        {
        }

     

        /// <summary>
        /// Plays whatever media the shared MediaManager instance currently holds; the sender is
        /// cast to ImageButton, so the cast throws if another control raises this event.
        /// </summary>
        private async void btnPlay_Clicked(object sender, EventArgs e)
        {
            var button = (ImageButton)sender;
            await CrossMediaManager.Current.Play();
        }
    }

    /// <summary>
    /// Holds the values the media page binds to: the file path, the file kind and a video
    /// thumbnail, each raising change notifications through SetProperty.
    /// </summary>
    public class Media_AlfrescoViewModel : MainViewModelBase
    {
        private const string UrlDocGoogle = "https://docs.google.com/gview?embedded=true&url=";
        public const string ListFileStrParam = "ImgURL";
        public const string SubUrlFileParam = "SubURL";
        public const string PositionsParam = "Pos";
        public const string IsLocalParam = "IsLocal";
        IConfigUserDialog configUserDialog;
        private string _imageURL;
        private List<MediaModel> _arrImage;
        private LoaiTapTin loaiTapTin;
        private ImageSource imageMedia;

        public string ImageURL { get => _imageURL; set => SetProperty(ref _imageURL, value); }
        public List<MediaModel> ArrImage { get => _arrImage; set => SetProperty(ref _arrImage, value); }
        public LoaiTapTin LoaiTapTinMedia { get => loaiTapTin; set => SetProperty(ref loaiTapTin, value); }
        public ImageSource ImageMedia { get => imageMedia; set => SetProperty(ref imageMedia, value); }

        private int _pos;
        int count = 1;
        public Media_AlfrescoViewModel(INavigationService navigationService,
             IConfigUserDialog configUserDialog)
               : base(navigationService)
        {
            this.configUserDialog = configUserDialog;
            this.ArrImage = new List<MediaModel>();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // Only a fresh navigation loads the file, so returning to this page does not start
                // another download.
                if (navigationType == NavigationType.New)
                {
                    if (parameters.ContainsKey(ListFileStrParam))
                    {
                        string arrimagestr = parameters[ListFileStrParam].ToString();
                        // The position must be present as a boxed int whenever ImgURL is given;
                        // otherwise the cast throws, the error is logged below and no file is
                        // loaded.
                        _pos = (int)parameters[PositionsParam];
                        string txtname = arrimagestr.Split('/').Last();
                        // The local flag is the presence of the IsLocal key, whatever its value.
                        // InitData is async void, so this call returns at its first await and
                        // navigation carries on while the download runs.
                        InitData(arrimagestr, "", txtname, parameters.ContainsKey(IsLocalParam));
                    }

                }

                return base.OnNavigationAsync(parameters, navigationType);
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "Media_AlfrescoViewModel", "OnNavigationAsync");
                return base.OnNavigationAsync(parameters, navigationType);
            }
        }

        /// <summary>
        /// Does nothing on a null or empty url. Failures are logged rather than thrown, and the
        /// loading indicator is hidden on every exit, including the early return after a failed
        /// download.
        /// </summary>
        async void InitData(string url, string sub, string fileName, bool isLocal = false)
        {
            if (!String.IsNullOrEmpty(url))
            {
                try
                {
                    string filedir;
                    if (!isLocal)
                    {
                        configUserDialog.ShowLoading();
                        // The cache name also depends on the whole url, as for the popups.
                        filedir = GetPathFile(PopupPages.ImageAlfrescoPopupViewModel.GetCacheName(url, fileName));
                        // A file already stored under this cache name is reused, so it is not
                        // downloaded again.
                        if (!System.IO.File.Exists(filedir))
                        {
                            string result = await DownloadFileManager.DownloadFileAlfresco(fileName, url);
                            if (!string.IsNullOrEmpty(result))
                            {
                                System.IO.File.WriteAllBytes(filedir, Convert.FromBase64String(result));
                            }
                            else
                            {
                                configUserDialog.Toast("Tải không thành công");
                                return;
                            }
                        }
                    }
                    else
                    {
                        filedir = url;
                    }
                    // The extension is the text after the last dot: "clip.MP4" gives ".MP4",
                    // matched as video after lowering; a name with no dot, such as "readme", gives
                    // ".readme" and falls to the document case.
                    string type = "." + fileName.Split('.').Last();
                    ImageURL = filedir;
                    LoaiTapTinMedia = GetLoaiFile(type);

                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, "Media_AlfrescoViewModel", "InitData");
                }
                finally
                {
                    this.configUserDialog.HideLoading();
                }

            }

        }

        private ImageSource GetVideoThumb(string url)
        {
           
            return DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(url.ToString(), 1);
        }

        /// <summary>
        /// Returns the path for filename inside the fileQLVPXD directory from the platform
        /// dependency, creating the directory when missing; on any exception it logs and returns
        /// null.
        /// </summary>
        public string GetPathFile(string filename)
        {
            try
            {
                Dependency dependency = new Dependency();
                string DirectoryPath = dependency.CreateDirectory().DirectoryPath("fileQLVPXD");
                if (!System.IO.Directory.Exists(DirectoryPath))
                {
                    System.IO.Directory.CreateDirectory(DirectoryPath);
                }

                string filnalpath = System.IO.Path.Combine(DirectoryPath, filename);
                return filnalpath;
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "Media_AlfrescoViewModel", "GetPathFile");
                return null;
            }


        }

        /// <summary>
        /// Maps a dot-prefixed extension, compared case-insensitively, to a file kind and sets the
        /// page title to match; anything other than the four image extensions and .mp4 counts as a
        /// document.
        /// </summary>
        private LoaiTapTin GetLoaiFile(string duoiFile)
        {
            LoaiTapTin loaitap;
            switch (duoiFile.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".heic":
                case ".png":
                    Title = "Hình ảnh";
                    loaitap = LoaiTapTin.Image;
                    break;

                case ".mp4":
                    Title = "Video";
                    // The thumbnail is generated from the file path held in ImageURL, which
                    // InitData sets before this call.
                    ImageMedia = GetVideoThumb(ImageURL);
                    loaitap = LoaiTapTin.Video;
                    break;
                default:
                    Title = "Tệp đính kèm";
                    loaitap = LoaiTapTin.Documents;
                    break;
            }
            return loaitap;

        }
    }
}
