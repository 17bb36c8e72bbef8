/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKeApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GopYUngDung : ContentPage
    {
        public GopYUngDung()
        {
            // Builds the controls declared in XAML; they are unset before this call.
            InitializeComponent();
        }
    }
}
