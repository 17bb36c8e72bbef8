using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using NugetNavigation;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QLXayDungModule.Medias
{
    /// <summary>
    /// The media viewer: the files whose addresses come in "ImgURL" (a list of strings), one slide
    /// each, opened at the slide "Pos". Each file's kind comes from its extension. The toolbar
    /// saves the file on screen to the phone, or shares its address.
    /// </summary>
    public class MediaViewModel : MainViewModelBase
    {
        public const string ListFileParam = "ImgURL";
        public const string PositionParam = "Pos";

        private List<MediaModel> _arrImage;
        private int _pos;

        public List<MediaModel> ArrImage
        {
            get => _arrImage;
            set => SetProperty(ref _arrImage, value);
        }

        public int Pos
        {
            get => _pos;
            set => SetProperty(ref _pos, value);
        }

        public MediaViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New && parameters.ContainsKey(ListFileParam))
            {
                ArrImage = ((IEnumerable<string>)parameters[ListFileParam])
                    .Select(url => new MediaModel { ImageURL = url, LoaiFile = GetLoaiFile(url) })
                    .ToList();
                if (parameters.ContainsKey(PositionParam))
                {
                    Pos = (int)parameters[PositionParam];
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Saves the file on screen: the phone opens its address to download it.
        /// </summary>
        public ICommand SavePhoto => new Command(async () =>
        {
            var url = ArrImage?.ElementAtOrDefault(Pos)?.ImageURL;
            if (!string.IsNullOrEmpty(url))
            {
                await Launcher.OpenAsync(url);
            }
        });

        /// <summary>
        /// Shares the address of the file on screen.
        /// </summary>
        public ICommand ShareImage => new Command(async () =>
        {
            var url = ArrImage?.ElementAtOrDefault(Pos)?.ImageURL;
            if (!string.IsNullOrEmpty(url))
            {
                await Share.RequestAsync(new ShareTextRequest { Text = url, Title = Title });
            }
        });

        /// <summary>
        /// Kind of a file by the extension of its address, as the module's other viewers tell it:
        /// ".jpg", ".jpeg", ".heic", ".png" an image, ".mp4" a video, anything else a document.
        /// </summary>
        private static LoaiTapTin GetLoaiFile(string url)
        {
            switch (System.IO.Path.GetExtension(url ?? string.Empty).ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".heic":
                case ".png":
                    return LoaiTapTin.Image;
                case ".mp4":
                    return LoaiTapTin.Video;
                default:
                    return LoaiTapTin.Documents;
            }
        }
    }
}
