using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Image embedded in the app's own assembly, named in XAML by its resource name, e.g.
    /// {converter:ImageResource Source=JalleVia.Styles.icon.png}. No Source gives no image.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResource : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }
            return ImageSource.FromResource(Source, typeof(ImageResource).Assembly);
        }
    }
}
