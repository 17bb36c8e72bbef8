// Stand-in for FileManager.Plugin: uploads a file as a multipart form (field "file") to the given address and
// downloads a file into the device folder (Phone.Device.Storage), over HttpClient with the process proxy
// settings, reporting progress and the outcome through the callbacks the app subscribes to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using FileManager.Plugin.Abstractions;
using Phone.Device;
using Xamarin.Forms;

namespace FileManager.Plugin
{
    public static class CrossFileManager
    {
        public static FileManagerImplementation Current { get; } = new FileManagerImplementation();
    }

    public class FileManagerImplementation
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = true });

        public IUploadFile CreateFileUpload(string urlRequest, string fileName, string filePath,
            IDictionary<string, string> headers = null, IDictionary<string, string> parameters = null, string tag = null) =>
            new UploadFile(urlRequest, fileName, () => File.ReadAllBytes(filePath), headers, parameters);

        public IUploadFile CreateFileUpload(string urlRequest, string fileName, byte[] filePath,
            IDictionary<string, string> headers = null, IDictionary<string, string> parameters = null, string tag = null) =>
            new UploadFile(urlRequest, fileName, () => filePath, headers, parameters);

        public IDownloadFile CreateFileDownload(string url) => new DownloadFile(url);

        public async void StartUploadFile(IUploadFile file)
        {
            var upload = (UploadFile)file;
            upload.Report(FileStatus.Processing);
            try
            {
                var form = new MultipartFormDataContent();
                if (upload.Parameters != null)
                    foreach (var parameter in upload.Parameters)
                        form.Add(new StringContent(parameter.Value), parameter.Key);
                form.Add(new ByteArrayContent(upload.Content()), "file", upload.FileName);
                var request = new HttpRequestMessage(HttpMethod.Post, upload.Url) { Content = form };
                if (upload.Headers != null)
                    foreach (var header in upload.Headers)
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                upload.Progress(0);
                var response = await client.SendAsync(request);
                upload.DataResult = await response.Content.ReadAsStringAsync();
                upload.Progress(100);
                upload.Report(response.IsSuccessStatusCode ? FileStatus.Success : FileStatus.Error);
            }
            catch (Exception error)
            {
                upload.DataResult = error.Message;
                upload.Report(FileStatus.Error);
            }
        }

        public async void StartDownloadFile(IDownloadFile file)
        {
            var download = (DownloadFile)file;
            download.Report(FileStatus.Processing);
            try
            {
                using (var response = await client.GetAsync(download.Url, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();
                    var name = Path.GetFileName(Uri.UnescapeDataString(new Uri(download.Url).AbsolutePath));
                    var path = Storage.PathOf("Download", string.IsNullOrEmpty(name) ? "download" : name);
                    var total = response.Content.Headers.ContentLength;
                    using (var source = await response.Content.ReadAsStreamAsync())
                    using (var target = File.Create(path))
                    {
                        var buffer = new byte[81920];
                        long done = 0;
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await target.WriteAsync(buffer, 0, read);
                            done += read;
                            if (total > 0)
                                download.Progress(100.0 * done / total.Value);
                        }
                    }
                    download.Progress(100);
                    download.DestinationPathName = path;
                }
                download.Report(FileStatus.Success);
            }
            catch (Exception)
            {
                download.Report(FileStatus.Error);
            }
        }

        class UploadFile : IUploadFile
        {
            public UploadFile(string url, string fileName, Func<byte[]> content, IDictionary<string, string> headers, IDictionary<string, string> parameters)
            {
                Url = url;
                FileName = fileName;
                Content = content;
                Headers = headers;
                Parameters = parameters;
            }

            public string Url { get; }
            public string FileName { get; }
            public Func<byte[]> Content { get; }
            public IDictionary<string, string> Headers { get; }
            public IDictionary<string, string> Parameters { get; }
            public string DataResult { get; set; }

            public event EventHandler<FileResultStatus> FileUploadCallback;
            public event EventHandler<FileResultProgress> FileUploadProgress;

            public void Report(FileStatus status) => Device.BeginInvokeOnMainThread(() => FileUploadCallback?.Invoke(this, new FileResultStatus(status)));
            public void Progress(double percentage) => Device.BeginInvokeOnMainThread(() => FileUploadProgress?.Invoke(this, new FileResultProgress(percentage)));
        }

        class DownloadFile : IDownloadFile
        {
            public DownloadFile(string url) => Url = url;

            public string Url { get; }
            public string DestinationPathName { get; set; }

            public event EventHandler<FileResultStatus> FileDownloadCallback;
            public event EventHandler<FileResultProgress> FileDownloadProgress;

            public void Report(FileStatus status) => Device.BeginInvokeOnMainThread(() => FileDownloadCallback?.Invoke(this, new FileResultStatus(status)));
            public void Progress(double percentage) => Device.BeginInvokeOnMainThread(() => FileDownloadProgress?.Invoke(this, new FileResultProgress(percentage)));
        }
    }
}

namespace FileManager.Plugin.Abstractions
{
    /// <summary>
    /// The app's screens were written at different times and name the same four states differently
    /// (an upload that worked is Completed in one screen, Uploaded or UploadSuccess in others): each group of
    /// names below is one state.
    /// </summary>
    public enum FileStatus
    {
        Processing = 0, Downloading = Processing, SuccessDownloding = Processing,
        Success = 1, Complete = Success, Completed = Success, Uploaded = Success, UploadSuccess = Success, Downloaded = Success, SuccessDownloaded = Success,
        Error = 2, Failed = Error, UploadFailed = Error, UploadError = Error, DownloadFail = Error, ErrorDownload = Error,
        Cancel = 3, Cancelled = Cancel, CancelledDownload = Cancel,
    }

    public class FileResultStatus
    {
        public FileResultStatus(FileStatus statusCode) => StatusCode = statusCode;
        public FileStatus StatusCode { get; }
    }

    public class FileResultProgress
    {
        public FileResultProgress(double percentage) => Percentage = percentage;
        public double Percentage { get; }
    }

    public interface IUploadFile
    {
        /// <summary>The body of the server's answer.</summary>
        string DataResult { get; }
        event EventHandler<FileResultStatus> FileUploadCallback;
        event EventHandler<FileResultProgress> FileUploadProgress;
    }

    public interface IDownloadFile
    {
        /// <summary>Where the downloaded file was saved.</summary>
        string DestinationPathName { get; }
        event EventHandler<FileResultStatus> FileDownloadCallback;
        event EventHandler<FileResultProgress> FileDownloadProgress;
    }
}
