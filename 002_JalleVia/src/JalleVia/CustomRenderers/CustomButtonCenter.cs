using Xamarin.Forms;

namespace JalleVia.CustomRenderers
{
    /// <summary>
    /// Button whose text a platform renderer centres in both directions; it sets nothing of its own.
    /// </summary>
    public class CustomButtonCenter : Button
    {
    }
}
