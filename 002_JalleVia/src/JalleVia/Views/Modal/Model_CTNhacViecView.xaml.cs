/*
 * Code-behind for a XAML-compiled page whose constructor just loads the markup-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.Views.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Model_CTNhacViecView : ContentPage
    {
        public Model_CTNhacViecView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
