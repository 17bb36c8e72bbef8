/*
 * Plain holder for a picked file. It can keep a path, raw bytes in DataArray, or both, and it has
 * no behaviour.
 */
namespace JalleVia.Models.VPTT
{
    public class FilePickerModel
    {
        public string FileName { get; set; }
        public string FileType { get; set; }
        public string FilePath { get; set; }
        public bool IsFile { get; set; }
        public byte[] DataArray { get; set; }
    }
}
