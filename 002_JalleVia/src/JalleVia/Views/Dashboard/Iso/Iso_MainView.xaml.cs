/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.Iso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_MainView : ContentPage
    {
        public Iso_MainView()
        {
            // Builds the controls declared in this page's XAML.
            InitializeComponent();
        }
    }
}
