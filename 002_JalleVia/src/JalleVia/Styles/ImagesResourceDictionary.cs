using Xamarin.Forms;

namespace JalleVia.Styles
{
    /// <summary>
    /// Image resources merged into the app's resources beside the fonts, colours and converters.
    /// The pages name their images by file name and no page asks for an image by key, so it holds
    /// no keys.
    /// </summary>
    public class ImagesResourceDictionary : ResourceDictionary
    {
    }
}
