/*
 * Xamarin.Forms content view whose layout is defined entirely in its build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomCell.Partial
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalOptionRight : ContentView
    {
        public ModalOptionRight()
        {
            // Builds the child elements declared in the XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
