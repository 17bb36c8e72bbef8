/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.TkeIso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeTheoCapView : ContentPage
    {
        public ThongKeTheoCapView()
        {
            // Loads the XAML layout; named controls exist only after this call.
            InitializeComponent();
        }
    }
}
