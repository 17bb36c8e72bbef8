namespace QLXayDungModule.ContentPages.PopupPages.Media.DataTemplates
{
    // The media popups name the viewer's slides under this namespace; each name here is the
    // same slide as in QLXayDungModule.Medias.DataTemplates.
    public class ImageViewTemplateXAML : global::QLXayDungModule.Medias.DataTemplates.ImageViewTemplateXAML { }
    public class VideoViewTemplateXAML : global::QLXayDungModule.Medias.DataTemplates.VideoViewTemplateXAML { }
    public class FileViewTemplateXAML : global::QLXayDungModule.Medias.DataTemplates.FileViewTemplateXAML { }
}
