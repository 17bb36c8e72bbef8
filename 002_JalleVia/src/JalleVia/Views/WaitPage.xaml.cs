/*
 * Shows a page defined entirely in XAML, with no added code-behind logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaitPage : ContentPage
    {
        public WaitPage()
        {
            InitializeComponent();
        }
    }
}
