using Xamarin.Forms;

namespace JalleVia.CustomRenderers
{
    /// <summary>
    /// Picker that a platform renderer draws without its border or underline.
    /// </summary>
    public class PickerBorderless : Picker
    {
    }
}
