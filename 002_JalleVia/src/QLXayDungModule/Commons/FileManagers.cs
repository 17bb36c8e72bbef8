using System;
using System.IO;
using System.Threading.Tasks;
using JalleVia;
using QLXayDungModule.ConfigSettings;

namespace QLXayDungModule.Utils
{
    /// <summary>
    /// Downloads a file kept on the document store; the answer is the file's content in Base64.
    /// </summary>
    public static class DownloadFileManager
    {
        public static Task<string> DownloadFileAlfresco(string fileName, string fileUrl, string urlAPI = null)
        {
            return App._connectAPI.DownloadFileBase64_Alfresco(fileName, fileUrl);
        }
    }

    /// <summary>
    /// Opens a document from the document store: downloads it into the module's document folder
    /// and hands it to the phone's document viewer.
    /// </summary>
    public static class OpenFileManager
    {
        public static async Task OpenDocumentAlfresco(string fileName, string fileUrl)
        {
            var content = await DownloadFileManager.DownloadFileAlfresco(fileName, fileUrl);
            if (string.IsNullOrEmpty(content))
                return;
            var fileManager = ServiceLocator.Instance.Resolve<IConfigFileManager>();
            var path = Path.Combine(fileManager.DocumentDirectoryPath(), fileName);
            File.WriteAllBytes(path, Convert.FromBase64String(content));
            fileManager.ShowDocumentFile(path);
        }
    }
}
