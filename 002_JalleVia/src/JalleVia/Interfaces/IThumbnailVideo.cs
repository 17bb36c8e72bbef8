/*
 * Builds an ImageSource thumbnail from a video URL at a time given as a long.
 */
using Xamarin.Forms;

namespace JalleVia.Interfaces
{
    public interface IThumbnailVideo
    {
        ImageSource GenerateThumbImage(string url, long usecond);
    }
}
