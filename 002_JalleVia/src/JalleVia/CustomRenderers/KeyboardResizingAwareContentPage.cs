using Xamarin.Forms;

namespace JalleVia.CustomRenderers
{
    /// <summary>
    /// ContentPage that the platform renderer shrinks while the keyboard is up, so the chat's
    /// input bar stays above it.
    /// </summary>
    public class KeyboardResizingAwareContentPage : ContentPage
    {
    }
}
