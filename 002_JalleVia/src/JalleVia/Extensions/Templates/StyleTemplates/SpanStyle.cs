using Xamarin.Forms;

namespace JalleVia.Extensions.Templates.StyleTemplates
{
    public class SpanStyle : Span
    {
        public SpanStyle()
        {
            // A part of a LabelStyle text, in the same colour and size.
            TextColor = Color.Black;
            FontSize = 15;
        }
    }
}
