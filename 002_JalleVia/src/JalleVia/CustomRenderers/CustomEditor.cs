using Xamarin.Forms;

namespace JalleVia.CustomRenderers
{
    /// <summary>
    /// Editor that a platform renderer draws without its native frame; the placeholder is the
    /// Editor's own.
    /// </summary>
    public class CustomEditor : Editor
    {
    }
}
