/*
 * Declares file helpers: open a document by path, get the document directory path, and download a
 * named file from a URL asynchronously, with an optional API base.
 */
using System.Threading.Tasks;

namespace QLXayDungModule.ConfigSettings
{
    public interface IConfigFileManager
    {
        void ShowDocumentFile(string filepath);
        string DocumentDirectoryPath();
        Task<string> DownloadFileAlfresco(string fileName, string fileUrl, string urlAPI = null);
    }
}
