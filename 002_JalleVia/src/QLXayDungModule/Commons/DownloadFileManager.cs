using JalleVia.HttpConnect;
using System.Threading.Tasks;

namespace QLXayDungModule.Utils
{
    /// <summary>
    /// Fetches a file kept on the Alfresco store, as Base64 text (null when the service has none),
    /// through the services' DownloadFile call.
    /// </summary>
    public static class DownloadFileManager
    {
        public static Task<string> DownloadFileAlfresco(string fileName, string fileUrl, string urlAPI = null)
        {
            return new ConnectServices().DownloadFileBase64_Alfresco(fileName, fileUrl);
        }
    }
}
