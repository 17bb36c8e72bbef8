/*
 * Code-behind for a Xamarin.Forms view whose layout is compiled from its XAML at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CopyTextModal : ContentView
    {
        public CopyTextModal()
        {
            // Builds the XAML-declared controls; they don't exist before this call.
            InitializeComponent();
        }
    }
}
