/*
 * Bindable image entry. PicID and UrlIMG are plain properties, while IMGShow, IsUpload and IMGTemp
 * call OnPropertyChanged on every set, even when the value has not changed.
 */
namespace JalleVia.Models.VPTT
{
    public class CameraModel : ObservableProperty
    {
        /// <summary>
        /// Starts at 0, the same as the int default.
        /// </summary>
        public int PicID { get; set; } = 0;
        public string UrlIMG { get; set; }

        private string _imgShow;
        public string IMGShow
        {
            get => _imgShow;
            set
            {
                _imgShow = value;
                OnPropertyChanged();
            }
        }

        private bool _isUpload;
        public bool IsUpload
        {
            get { return _isUpload; }
            set
            {
                _isUpload = value;
                OnPropertyChanged();
            }
        }

        private string _IMGTemp;
        public string IMGTemp
        {
            get => _IMGTemp;
            set { _IMGTemp = value; OnPropertyChanged(); }
        }
    }
}
