/*
 * Declares async capture and pick actions, each yielding a Plugin.Media MediaFile for a photo or
 * video.
 */
using Plugin.Media.Abstractions;
using System.Threading.Tasks;

namespace QLXayDungModule.ConfigSettings
{
    public interface IConfigMedia
    {
        Task<MediaFile> TakePhoto();
        Task<MediaFile> TakeVideo();
        Task<MediaFile> PickPhoto();
    }
}
