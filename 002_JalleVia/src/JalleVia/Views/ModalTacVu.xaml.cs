/*
 * Xamarin.Forms content view whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.Views
{       
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalTacVu:ContentView
    {
        public ModalTacVu()
        {
            // Builds the XAML-defined children; without it the view stays empty.
            InitializeComponent();
        }
    }
}
