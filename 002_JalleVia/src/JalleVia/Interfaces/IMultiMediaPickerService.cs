/*
 * Picks several photos or videos as MediaFile_Custom lists; photo picking also takes an isChat
 * flag.
 */
using JalleVia.Models.Media;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Interfaces
{
    public interface IMultiMediaPickerService
    {
        Task<IList<MediaFile_Custom>> PickPhotosAsync(bool isChat);
        Task<IList<MediaFile_Custom>> PickVideosAsync();
    }
}
