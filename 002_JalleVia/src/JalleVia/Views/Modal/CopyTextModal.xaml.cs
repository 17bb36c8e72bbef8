/*
 * Code-behind for a XAML content view whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CopyTextModal : ContentView
    {
        public CopyTextModal()
        {
            // Builds the controls declared in the paired XAML, compiled at build time.
            InitializeComponent();
        }
    }
}
