using Xamarin.Forms;

namespace QLXayDungModule.Models
{
    /// <summary>
    /// One file of a media viewer: its address, its kind, and for a video the thumbnail shown
    /// before it plays.
    /// </summary>
    public class MediaModel
    {
        public string ImageURL { get; set; }
        public LoaiTapTin LoaiFile { get; set; }
        public ImageSource VideoThumb { get; set; }
    }
}
