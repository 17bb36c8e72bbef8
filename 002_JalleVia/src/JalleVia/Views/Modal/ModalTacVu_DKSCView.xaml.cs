/*
 * Code-behind for a XAML content view; its constructor only loads the compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalTacVu_DKSCView : ContentView
    {
        public ModalTacVu_DKSCView()
        {
            InitializeComponent();
        }
    }
}
