using JalleVia.Models;
using Xamarin.Forms;

namespace QLXayDungModule.Models
{
    /// <summary>
    /// A photo or video taken for a record: shown in the list (IMGShow, TenFile) while it uploads
    /// (IsUpload, Progress); UrlIMG is the address the upload service answered with.
    /// </summary>
    public class CameraQLXDModel : ObservableProperty
    {
        private string _tenFile;
        public string TenFile { get => _tenFile; set => SetProperty(ref _tenFile, value); }

        public long SizeFile { get; set; }

        public string PathFile { get; set; }

        private ImageSource _imgShow;
        public ImageSource IMGShow { get => _imgShow; set => SetProperty(ref _imgShow, value); }

        private string _urlIMG;
        public string UrlIMG { get => _urlIMG; set => SetProperty(ref _urlIMG, value); }

        private bool _isUpload;
        public bool IsUpload { get => _isUpload; set => SetProperty(ref _isUpload, value); }

        private int _progress;
        public int Progress { get => _progress; set => SetProperty(ref _progress, value); }
    }
}
