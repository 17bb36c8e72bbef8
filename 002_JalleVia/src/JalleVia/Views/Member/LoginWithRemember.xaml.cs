/*
 * Loads the XAML page, then gives its frame a translucent white background.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Member
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginWithRemember : ContentPage
    {
        public LoginWithRemember()
        {
            InitializeComponent();

            // Needs InitializeComponent first; alpha 50 of 255 is about 20% opacity.
            this.framebackgroup.BackgroundColor = Color.FromRgba(255, 255, 255, 50);
        }
    }
}
