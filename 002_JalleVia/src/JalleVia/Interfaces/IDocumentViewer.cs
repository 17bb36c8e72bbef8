/*
 * Opens local document files, online URLs, or downloaded files with a given MIME type.
 */
namespace JalleVia.Interfaces
{
    public interface IDocumentViewer
    {
        void ShowDocumentFile(string filepath);
        void ShowOnlineFile(string url);

        void OpenFileDownloaded(string filepath, string mimeType);
    }
}
