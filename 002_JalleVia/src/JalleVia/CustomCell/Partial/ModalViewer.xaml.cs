/*
 * Code-behind for a Xamarin.Forms view whose content comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomCell.Partial
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalViewer : ContentView
    {
        public ModalViewer()
        {
            // Loads the child elements declared in the XAML into this view.
            InitializeComponent();
        }
    }
}
