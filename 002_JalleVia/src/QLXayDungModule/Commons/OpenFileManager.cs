using JalleVia;
using QLXayDungModule.ConfigSettings;
using System;
using System.IO;
using System.Threading.Tasks;

namespace QLXayDungModule.Utils
{
    /// <summary>
    /// Opens a document kept on the Alfresco store: it is downloaded once into the module's document
    /// folder, then shown by the phone's document viewer.
    /// </summary>
    public static class OpenFileManager
    {
        public static async Task OpenDocumentAlfresco(string fileName, string fileUrl)
        {
            var fileManager = ServiceLocator.Instance.Resolve<IConfigFileManager>();
            var folder = Path.Combine(fileManager.DocumentDirectoryPath(), ContentPages.PopupPages.ImageAlfrescoPopupViewModel.GetCacheName(fileUrl, ""));
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, fileName);
            if (!File.Exists(path))
            {
                var fileBase64 = await DownloadFileManager.DownloadFileAlfresco(fileName, fileUrl);
                if (string.IsNullOrEmpty(fileBase64))
                    return;
                File.WriteAllBytes(path, Convert.FromBase64String(fileBase64));
            }
            fileManager.ShowDocumentFile(path);
        }
    }
}
