using JalleVia.ViewModels.Modal;
using Xamarin.Forms;

namespace QLXayDungModule.Medias.DataTemplates
{
    /// <summary>
    /// The module's slide picker (ContentPages/PopupPages/Media) with the empty slide for an entry
    /// that holds no file.
    /// </summary>
    public class MediaViewTemplate : QLXayDungModule.ContentPages.PopupPages.Media.DataTemplates.MediaViewTemplate
    {
        public DataTemplate EmptyViewTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return string.IsNullOrEmpty((item as ArrayImage)?.ImageURL) ? EmptyViewTemplate : base.OnSelectTemplate(item, container);
        }
    }
}
