using QLXayDungModule.Models;
using Xamarin.Forms;

namespace QLXayDungModule.Medias.DataTemplates
{
    /// <summary>
    /// Picks the slide for one file of the media viewer by its kind: an image, a video, any other
    /// file, or the empty slide when there is no file.
    /// </summary>
    public class MediaViewTemplate : DataTemplateSelector
    {
        public DataTemplate ImageViewTemplate { get; set; }
        public DataTemplate VideoViewTemplate { get; set; }
        public DataTemplate FileViewTemplate { get; set; }
        public DataTemplate EmptyViewTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (!(item is MediaModel file) || string.IsNullOrEmpty(file.ImageURL))
            {
                return EmptyViewTemplate;
            }
            switch (file.LoaiFile)
            {
                case LoaiTapTin.Image:
                    return ImageViewTemplate;
                case LoaiTapTin.Video:
                    return VideoViewTemplate;
                default:
                    return FileViewTemplate;
            }
        }
    }
}
