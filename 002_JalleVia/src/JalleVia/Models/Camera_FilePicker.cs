/*
 * Data item for one file entry, holding ids, image strings, flags and an IUploadFile. IsLoading,
 * HeightItem, IsLoadComplete and ProccessCurrent write through the inherited SetProperty, and the
 * rest are plain auto-properties.
 */
using FileManager.Plugin.Abstractions;

namespace JalleVia.Models
{
    public class Camera_FilePicker: ObservableProperty
    {
        public int ID { get; set; }
        public int PicID { get; set; }
        public string IMGShow { get; set; }
        public bool IsUpload { get; set; } = false;
        public string UrlIMG { get; set; }
        public bool IsFile { get; set; }
        public IUploadFile FileUpload { get; set; }

        bool _isLoading;
        public bool IsLoading { get { return _isLoading; } set { SetProperty(ref _isLoading, value); } }
        private int _heightItem = 80;
        public int HeightItem { get { return _heightItem; } set { SetProperty(ref _heightItem, value); } }
        bool _isLoadComplete;
        public bool IsLoadComplete { get { return _isLoadComplete; } set { SetProperty(ref _isLoadComplete, value); } }
        int _proccessCurrent;
        /// <summary>
        /// The inequality check means SetProperty runs only when the value changes, while the other
        /// three backed properties call it on every write.
        /// </summary>
        public int ProccessCurrent { get { return _proccessCurrent; } set { if (_proccessCurrent != value) { SetProperty(ref _proccessCurrent, value); } } }
    }
}
