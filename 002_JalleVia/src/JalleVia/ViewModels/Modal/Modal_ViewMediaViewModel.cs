using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using NugetNavigation;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Modal
{
    /// <summary>
    /// The media viewer the screens open on their photos, videos and files: the addresses come in
    /// "ImgURL" (a list of strings), one slide each, opened at the slide "Pos"; "Loai" tells
    /// whether they are server links ("Link") or the screen's own files ("Obj"), and both are shown
    /// by address. A file's kind comes from its extension: "1" a photo, "2" a video, "3" a document.
    /// </summary>
    public class Modal_ViewMediaViewModel : ViewModelBase
    {
        private List<ArrayImage> _arrImage;
        public List<ArrayImage> ArrImage { get => _arrImage; set => SetProperty(ref _arrImage, value); }

        private int _pos;
        public int Pos { get => _pos; set => SetProperty(ref _pos, value); }

        public Modal_ViewMediaViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New && parameters.ContainsKey("ImgURL"))
            {
                var urls = (IEnumerable<string>)parameters["ImgURL"];
                ArrImage = urls.Select((url, i) => new ArrayImage { ID = i, ImageURL = url, LoaiFile = LoaiFile(url), XemFile = new Command(() => XemFileCommand.Execute(url)) }).ToList();
                if (parameters.ContainsKey("Pos"))
                    Pos = (int)parameters["Pos"];
                Title = ArrImage.Count > 0 ? (Pos + 1) + "/" + ArrImage.Count : "";
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        static string LoaiFile(string url)
        {
            var ext = Path.GetExtension(url?.Split('?')[0] ?? "").ToLowerInvariant();
            switch (ext)
            {
                case ".jpg":
                case ".jpeg":
                case ".png":
                case ".gif":
                case ".bmp":
                    return "1";
                case ".mp4":
                case ".mov":
                case ".3gp":
                    return "2";
                default:
                    return "3";
            }
        }

        string CurrentUrl => ArrImage?.ElementAtOrDefault(Pos)?.ImageURL;

        /// <summary>Downloads the file on screen to the phone.</summary>
        public Command SavePhoto => new Command(() =>
        {
            if (string.IsNullOrEmpty(CurrentUrl))
                return;
            var download = CrossFileManager.Current.CreateFileDownload(CurrentUrl);
            download.FileDownloadCallback += (file, result) =>
            {
                if (result.StatusCode == FileStatus.Success)
                    App._common.Toast("Đã lưu tập tin", 2000, 3);
                else if (result.StatusCode == FileStatus.Error)
                    App._common.Toast("Tải file không thành công", 3000, 3);
            };
            CrossFileManager.Current.StartDownloadFile(download);
        });

        /// <summary>Shares the address of the file on screen.</summary>
        public Command ShareImage => new Command(async () =>
        {
            if (!string.IsNullOrEmpty(CurrentUrl))
                await Share.RequestAsync(new ShareTextRequest { Text = CurrentUrl, Title = Title });
        });

        /// <summary>Opens a document slide in the phone's document viewer.</summary>
        public Command<string> XemFileCommand => new Command<string>(url =>
        {
            if (!string.IsNullOrEmpty(url))
                App._common.OpenFileDocument(url, "Media", true);
        });
    }
}
