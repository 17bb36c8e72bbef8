/*
 * Gallery access contract: open the gallery, derive a new file path, and clear files.
 */
using Xamarin.Forms;

namespace JalleVia.Interfaces
{
    public interface ISelectMultiMedia
    {
        void OpenGallery();

        string NewFilePart(string path);

        void ClearFiles(string path);
    }
}
