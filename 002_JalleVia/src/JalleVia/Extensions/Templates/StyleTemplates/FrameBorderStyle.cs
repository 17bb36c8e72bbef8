/*
 * A Frame preset with rounded corners, inner padding, a light grey border and no shadow.
 */
using Xamarin.Forms;

namespace JalleVia.Extensions.Templates.StyleTemplates
{
    public class FrameBorderStyle : Frame
    {
        public FrameBorderStyle()
        {
            CornerRadius = 10;
            Padding = 10;
            BorderColor = Color.FromHex("#e6e8ee");
            HasShadow = false;
        }
    }
}
