namespace JalleVia.Models.Main
{
    /// <summary>
    /// A file the user attaches to a task, a report or a delegation: shown while it uploads
    /// (IsUpload), then sent by the address the upload answered (UrlFile).
    /// </summary>
    public class ListFile_Upload : ObservableProperty
    {
        public int FileID { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        private bool _isUpload;
        public bool IsUpload { get => _isUpload; set => SetProperty(ref _isUpload, value); }
        public string UrlFile { get; set; }
    }
}
