/*
 * Saves the image at a file path to the album and reports success as a bool.
 */
using System.Threading.Tasks;

namespace JalleVia.CustomRenderers
{
    public interface ISavePhotosToAlbum
    {
        Task<bool> SavePhotosWithFilePath(string Path);
    }
}
