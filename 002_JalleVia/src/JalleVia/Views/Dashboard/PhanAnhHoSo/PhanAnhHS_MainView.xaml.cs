/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.PhanAnhHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanAnhHS_MainView : ContentPage
    {
        public PhanAnhHS_MainView()
        {
            // Creates the XAML-defined controls, which must exist before any code uses them.
            InitializeComponent();
        }
    }
}
