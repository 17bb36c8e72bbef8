/*
 * A Label preset to black, bold, 19-point text for reuse as a heading style.
 */
using Xamarin.Forms;

namespace JalleVia.Extensions.Templates.StyleTemplates
{
    public class LabelBoldStyle : Label
    {
        public LabelBoldStyle()
        {
            TextColor = Color.Black;
            FontAttributes = FontAttributes.Bold;
            FontSize = 19;
        }
    }
}
