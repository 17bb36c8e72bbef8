/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from its XAML at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKe_MainView : ContentPage
    {
        public ThongKe_MainView()
        {
            // Builds the XAML-defined layout; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
