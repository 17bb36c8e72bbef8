/*
 * Code-behind for a Xamarin.Forms page whose layout comes from build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.PhanAnhHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanAnhHS_DetailView : ContentPage
    {
        public PhanAnhHS_DetailView()
        {
            // Builds the XAML controls; named XAML elements stay null until this runs.
            InitializeComponent();
        }
    }
}
