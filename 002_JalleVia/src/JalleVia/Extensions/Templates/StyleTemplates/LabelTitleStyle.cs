using Xamarin.Forms;

namespace JalleVia.Extensions.Templates.StyleTemplates
{
    public class LabelTitleStyle : Label
    {
        public LabelTitleStyle()
        {
            // A section title beside its icon; values set afterwards replace these.
            TextColor = Color.Black;
            FontAttributes = FontAttributes.Bold;
            FontSize = 17;
        }
    }
}
