/*
 * A WebView subclass that adds nothing; its constructor is empty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    public class ZoomImage : WebView
    {
        public ZoomImage()
        {
        }
    }
}
