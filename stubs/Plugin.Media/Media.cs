// Stand-in for Xam.Plugin.Media: the phone stand-in's camera takes a blank picture (a white 1x1 JPEG) or
// a blank video (an MP4 movie with no frames) into the device folder (Phone.Device.Storage); picking a photo
// asks on its screen for the path of a file.
using System;
using System.IO;
using System.Threading.Tasks;
using Phone.Device;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        const string BlankJpeg = "/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAABAAEBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAACv/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8Afw//2Q==";
        const string BlankMp4 = "AAAAGGZ0eXBpc29tAAACAGlzb21tcDQxAAAAdG1vb3YAAABsbXZoZAAAAAAAAAAAAAAAAAAAA+gAAAAAAAEAAAEAAAAAAAAAAAAAAAABAAAAAAAAAAAAAAAAAAAAAQAAAAAAAAAAAAAAAAAAQAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAE=";

        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>
        /// These are fixed at true in this stub, unlike the plugin, which reports what the device
        /// offers.
        /// </summary>
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsTakeVideoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Capture(options, "IMG_", ".jpg", BlankJpeg);

        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options) => Capture(options, "VID_", ".mp4", BlankMp4);

        public async Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var path = (await Screen.Ask("photo path"))?.Trim();
            if (string.IsNullOrEmpty(path))
                return null;
            if (!File.Exists(path))
            {
                Screen.Notice("photo", "no such file: " + path);
                return null;
            }
            return new MediaFile(Path.GetFullPath(path));
        }

        /// <summary>
        /// Of the options only Name and Directory are read; quality, size, album saving, camera and
        /// video length are ignored here, while the plugin applies them.
        /// </summary>
        static Task<MediaFile> Capture(StoreCameraMediaOptions options, string prefix, string extension, string content)
        {
            var name = options?.Name ?? prefix + DateTime.Now.ToString("yyyyMMdd_HHmmss") + extension;
            var path = Storage.PathOf("Camera", options?.Directory ?? "", name);
            File.WriteAllBytes(path, Convert.FromBase64String(content));
            Screen.Notice("camera", path);
            return Task.FromResult(new MediaFile(path));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Medium, Full }

    public enum CameraDevice { Rear }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public int CompressionQuality { get; set; } = 100;
        public bool SaveToAlbum { get; set; }
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public CameraDevice DefaultCamera { get; set; }
    }

    public class StoreVideoOptions : StoreCameraMediaOptions
    {
        public TimeSpan DesiredLength { get; set; }
    }

    public class PickMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }
}
