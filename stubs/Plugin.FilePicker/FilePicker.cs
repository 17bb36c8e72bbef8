// Stand-in for Xam.Plugin.FilePicker: the phone stand-in's file picker asks on its screen for the path of
// a file; an empty answer is a cancelled pick.
using System.IO;
using System.Threading.Tasks;
using Phone.Device;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static FilePickerImplementation Current { get; } = new FilePickerImplementation();
    }

    public class FilePickerImplementation
    {
        public async Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var path = (await Screen.Ask("file path"))?.Trim();
            if (string.IsNullOrEmpty(path))
                return null;
            if (!File.Exists(path))
            {
                Screen.Notice("file", "no such file: " + path);
                return null;
            }
            path = Path.GetFullPath(path);
            return new FileData { FilePath = path, FileName = Path.GetFileName(path), DataArray = File.ReadAllBytes(path) };
        }
    }
}

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public byte[] DataArray { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }
}
