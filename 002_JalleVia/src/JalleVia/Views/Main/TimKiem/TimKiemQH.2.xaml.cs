/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.TimKiem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiemQH : ContentPage
    {
        public TimKiemQH()
        {
            // Builds the controls declared in XAML; must run before they are accessed.
            InitializeComponent();
        }
    }
}
