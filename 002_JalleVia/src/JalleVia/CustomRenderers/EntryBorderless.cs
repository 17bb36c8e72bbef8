using Xamarin.Forms;

namespace JalleVia.CustomRenderers
{
    /// <summary>
    /// Entry that a platform renderer draws without its border or underline.
    /// </summary>
    public class EntryBorderless : Entry
    {
    }
}
