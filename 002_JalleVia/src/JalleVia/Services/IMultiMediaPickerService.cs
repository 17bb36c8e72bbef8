/*
 * Declares async photo and video pickers that return MediaFileResult lists, a synchronous Clean,
 * and a MediaFileType enum.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Services
{
    public interface IMultiMediaPickerService
    {
        Task<IList<MediaFileResult>> PickPhotosAsync();

        Task<IList<MediaFileResult>> PickVideosAsync();

        void Clean();
    }

    public enum MediaFileType
    {
        Image,
        Video
    }
}
