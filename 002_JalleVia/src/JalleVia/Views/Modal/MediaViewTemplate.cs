/*
 * Fills the three template properties inherited from the base media template; each factory builds
 * a new view per item, and the nameof paths resolve against that view's BindingContext.
 */
using Xamarin.Forms;
using QLXayDungModule.Medias.DataTemplates;
using JalleVia.ViewModels.Modal;

namespace JalleVia.DataTemplates.MediaView
{
    /// <summary>
    /// The slides of the app's media viewer (Views/Modal), one per ArrayImage: a photo, a video, or
    /// a document opened through the item's XemFile command.
    /// </summary>
    public class MediaViewTemplate : QLXayDungModule.ContentPages.PopupPages.Media.DataTemplates.MediaViewTemplate
    {
        public MediaViewTemplate()
        {
            ImageViewTemplate = new DataTemplate(() =>
            {
                var view = new ImageViewTemplateXAML();
                // ImageURL holds the photo address here, while the video and file templates read
                // the same property as their media URL.
                view.SetBinding(ImageViewTemplateXAML.ImageSourceProperty, nameof(ArrayImage.ImageURL));
                return view;
            });
            VideoViewTemplate = new DataTemplate(() =>
            {
                var view = new VideoViewTemplateXAML();
                view.SetBinding(VideoViewTemplateXAML.UrlVideoProperty, nameof(ArrayImage.ImageURL));
                // The still preview comes from VideoThumb, separate from the playable URL bound
                // just above.
                view.SetBinding(VideoViewTemplateXAML.ImageSourceProperty, nameof(ArrayImage.VideoThumb));
                return view;
            });
            FileViewTemplate = new DataTemplate(() =>
            {
                var view = new FileViewTemplateXAML();
                view.SetBinding(FileViewTemplateXAML.UrlFileProperty, nameof(ArrayImage.ImageURL));
                // Opening the document runs the item's own XemFile command, not code in this
                // template.
                view.SetBinding(FileViewTemplateXAML.XemTapTinTappedProperty, nameof(ArrayImage.XemFile));
                return view;
            });
        }
    }
}
