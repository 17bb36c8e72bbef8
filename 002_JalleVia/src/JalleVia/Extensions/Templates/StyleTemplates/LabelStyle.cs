using Xamarin.Forms;

namespace JalleVia.Extensions.Templates.StyleTemplates
{
    public class LabelStyle : Label
    {
        public LabelStyle()
        {
            // The plain text of the styled templates; values set afterwards replace these.
            TextColor = Color.Black;
            FontSize = 15;
        }
    }
}
