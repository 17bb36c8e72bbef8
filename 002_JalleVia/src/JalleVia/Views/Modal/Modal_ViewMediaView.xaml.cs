/*
 * Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Modal
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class Modal_ViewMediaView : ContentPage
    {
        public Modal_ViewMediaView ()
        {
            // Builds the page's XAML-defined content.
            InitializeComponent ();
        }
    }
}
