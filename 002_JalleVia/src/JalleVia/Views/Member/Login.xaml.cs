/*
 * Builds the login page from compiled XAML, then gives its colorframe a translucent black
 * background.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Member
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        public Login()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates colorframe; with integer arguments,
            // alpha 80 of 255 gives about 31% opacity.
            colorframe.BackgroundColor = Color.FromRgba(0, 0, 0, 80);
        }
    }
}
