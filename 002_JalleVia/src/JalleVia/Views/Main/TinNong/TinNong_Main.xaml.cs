/*
 * Xamarin.Forms content view whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.TinNong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TinNong_Main : ContentView
    {
        public TinNong_Main()
        {
            // Builds the XAML-declared elements before the view is used.
            InitializeComponent();
        }
    }
}
